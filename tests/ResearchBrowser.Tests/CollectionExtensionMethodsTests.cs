/*
 * Checks two collection extension methods. Sort reorders a collection in place, by a property name
 * or by a dotted property path, in either direction. AddRange given null leaves the collection
 * unchanged.
 */
namespace Telbeno.Zalsatia.ResearchBrowser.Tests
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using ExtensionMethods;
    using Xunit;

    public class CollectionExtensionMethodsTests
    {
        [Fact]
        public void SortOrdersByAPropertyAndByAPropertyPathInBothDirections()
        {
            // Title and Icon.Url put the items in different orders, so each assertion shows which
            // key was used. Sorted by Url, the order is c (1), b (2), a (3).
            var favorites = new Collection<Favorite>
            {
                new Favorite { Title = "b", Icon = new Icon { Url = "2" } },
                new Favorite { Title = "c", Icon = new Icon { Url = "1" } },
                new Favorite { Title = "a", Icon = new Icon { Url = "3" } },
            };

            favorites.Sort("Title", ListSortDirection.Ascending);
            Assert.Equal("abc", string.Concat(favorites.Select(f => f.Title)));
            favorites.Sort("Title", ListSortDirection.Descending);
            Assert.Equal("cba", string.Concat(favorites.Select(f => f.Title)));
            favorites.Sort("Icon.Url", ListSortDirection.Ascending);
            Assert.Equal("cba", string.Concat(favorites.Select(f => f.Title)));
            favorites.Sort("Icon.Url", ListSortDirection.Descending);
            Assert.Equal("abc", string.Concat(favorites.Select(f => f.Title)));
        }

        [Fact]
        public void AddRangeOfNothingAddsNothing()
        {
            var numbers = new Collection<int> { 1 };

            // Null counts as nothing to add: no exception is thrown, and the one item stays.
            numbers.AddRange(null);

            Assert.Equal(new[] { 1 }, numbers);
        }
    }
}
