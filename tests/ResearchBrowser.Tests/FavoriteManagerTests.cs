/*
 * Runs FavoriteManager against the favorites file, icon folder and Config.xml that ManagerTestBase
 * prepares and restores. Each test writes the file or sets the adaptation, builds a loaded
 * manager, then checks the list, the file written back, or the icons on disk. Icon fetches go
 * through the base's proxy, which refuses every request unless an IconServer answers it. The
 * attribute turns off parallel runs for the whole assembly, because every test shares those files,
 * the cached configuration and the default web proxy.
 */
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Telbeno.Zalsatia.ResearchBrowser.Tests
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using ExtensionMethods;
    using Xunit;

    public class FavoriteManagerTests : ManagerTestBase
    {
        /// <summary>
        /// Only the CA adaptation brings regional defaults; with US the list ends at the home
        /// entry.
        /// </summary>
        [Theory]
        [InlineData("CA", new[] { "Telbeno® Web", "Bing", "Google" })]
        [InlineData("US", new string[0])]
        public void LoadFavoritesReadsTheFileInOrderAndWritesBackTheDefaultsOfTheAdaptation(string adaptation, string[] regional)
        {
            SetAdaptation(adaptation);
            WriteFavorites("Zulu", "http://zulu.example/", "Alpha", "http://alpha.example/");

            var manager = NewFavoriteManager();

            // The expected order is the file's entries as written, then the home entry, then the
            // adaptation's defaults. The file written back holds the same list.
            var expected = new[] { "Zulu", "Alpha", Home }.Concat(regional).ToArray();
            Assert.Equal(expected, Titles(manager));
            Assert.Equal(new[] { "http://zulu.example/", "http://alpha.example/" }, manager.Favorites.Take(2).Select(f => f.Url));
            Assert.Equal(expected, FileTitles());
        }

        [Fact]
        public void AddFavoriteKeepsTheFavoriteWithTheDefaultIconWhenNoIconCanBeFetched()
        {
            // No icon can be fetched, because the base's proxy refuses the request, so the
            // favorite keeps the default icon.
            var manager = NewFavoriteManager();
            bool updated = false;
            manager.OnFavoritesUpdatedEventHandler += () => updated = true;

            manager.AddFavorite(new Uri("http://news.example/today"), "News");

            Favorite added = manager.Favorites.Last();
            Assert.Equal("News", added.Title);
            Assert.Equal("http://news.example/today", added.Url);
            Assert.Equal(DefaultIcon, added.Icon.LocalFile);
            Assert.True(updated);
            Assert.Equal("News", FileTitles().Last());
        }

        [Fact]
        public void DeleteRenameAndSortAreKept()
        {
            WriteFavorites("Zulu", "http://zulu.example/", "Alpha", "http://alpha.example/", "Mike", "http://mike.example/");
            var manager = NewFavoriteManager();

            manager.DeleteFavorite(manager.Favorites.First(f => f.Title == "Mike"));
            Assert.Equal(new[] { "Zulu", "Alpha" }, UserTitles());

            // As Rename_Click renames.
            Favorite zulu = manager.Favorites.First(f => f.Title == "Zulu");
            // Renaming means deleting, changing the title, then inserting at the old index.
            // sortFavorite then writes the list, and UserTitles reads it back through a fresh
            // manager.
            int index = manager.Favorites.IndexOf(zulu);
            manager.DeleteFavorite(zulu);
            zulu.Title = "Yankee";
            manager.Favorites.Insert(index, zulu);
            manager.sortFavorite();
            Assert.Equal(new[] { "Yankee", "Alpha" }, UserTitles());

            // Sort reorders the list in memory. sortFavorite follows it, so the next manager reads
            // Alpha before Yankee.
            manager.Favorites.Sort("Title", ListSortDirection.Ascending);
            manager.sortFavorite();
            Assert.Equal(new[] { "Alpha", "Yankee" }, UserTitles());
        }

        [Fact]
        public void AFavoritesCommandOpensItsUrl()
        {
            WriteFavorites("Alpha", "http://alpha.example/");
            var manager = NewFavoriteManager();
            string opened = null;
            manager.OnFavoritesClickedEventHandler += url => opened = url;

            // The command raises OnFavoritesClickedEventHandler with the favorite's Url.
            manager.Favorites.First().Command.Execute(null);

            Assert.Equal("http://alpha.example/", opened);
        }

        [Fact]
        public void AnEntryThatLacksAnElementEndsTheLoad()
        {
            WriteFavorites("Alpha", "http://alpha.example/", "Bravo", "http://bravo.example/");
            // Bravo's Url element is removed. The expected list then holds Alpha only, without
            // even the defaults a full load appends.
            File.WriteAllText(FavoritesFile, File.ReadAllText(FavoritesFile).Replace("<Url>http://bravo.example/</Url>", string.Empty));

            Assert.Equal(new[] { "Alpha" }, Titles(NewFavoriteManager()));
        }

        [Fact]
        public void AFavoriteWithoutATitleOrWithItsIconElsewhereIsLoadedWithTheOthers()
        {
            WriteFavorites("Alpha", "http://alpha.example/", "Bravo", "http://bravo.example/", "Charlie", "http://charlie.example/");
            // Alpha's icon path is moved out of the icon folder and Bravo's Title element is
            // removed. Both still load: Bravo with a null title, Alpha with the default icon.
            File.WriteAllText(FavoritesFile, File.ReadAllText(FavoritesFile).Replace(IconFolder + "Alpha.png", @"D:\Icons\Alpha.png").Replace("<Title>Bravo</Title>", string.Empty));

            var manager = NewFavoriteManager();

            Assert.Equal(new[] { "Alpha", null, "Charlie" }, Titles(manager).Take(3));
            Assert.Equal(DefaultIcon, manager.Favorites[0].Icon.LocalFile);
        }

        [Fact]
        public void RegionalDefaultsGiveWayToAFavoriteOfTheirUrlAndReplaceAnEntryOfTheirName()
        {
            SetAdaptation("CA");
            WriteFavorites("My Bing", "http://www.bing.com/?cc=ca", "Google", "http://google.old.example/");

            var manager = NewFavoriteManager();

            // A default whose address is already a favorite is not added. An entry named like a
            // default is given the default's address.
            Assert.DoesNotContain("Bing", Titles(manager));
            Assert.Contains("My Bing", Titles(manager));
            Assert.Equal("http://www.google.ca/", manager.Favorites.Single(f => f.Title == "Google").Url);
        }

        [Fact]
        public void AnIconIsDownloadedOnlyWhenItsAddressAnswersWithAnImage()
        {
            var manager = NewFavoriteManager();
            byte[] image = { 137, 80, 78, 71 };

            // The IconServer acts as proxy for every host, so these made-up addresses reach it,
            // and the content type decides whether the body is stored as the icon.
            using (new IconServer("image/png", image))
            {
                manager.AddFavorite(new Uri("http://icon.example/"), "Icon");
            }

            Favorite withIcon = manager.Favorites.Last();
            Assert.StartsWith(IconFolder, withIcon.Icon.LocalFile);
            Assert.Equal(image, File.ReadAllBytes(withIcon.Icon.LocalFile));

            using (new IconServer("text/html", image))
            {
                manager.AddFavorite(new Uri("http://page.example/"), "Page");
            }

            // A text/html answer carries the same bytes, yet the favorite keeps the default icon.
            Assert.Equal(DefaultIcon, manager.Favorites.Last().Icon.LocalFile);
        }

        [Fact]
        public void IconsThatNoEntryNamesAreDeletedOnLoad()
        {
            string favoritesOrphan = Path.Combine(Common, "TelbenoNexis", "Favorites", "orphan.png");
            string historyOrphan = Path.Combine(HistoryFolder, "orphan.png");
            string notes = Path.Combine(HistoryFolder, "notes.txt");
            // Two orphan .png files are made, one per icon folder, with a text file beside them.
            // The history folder is made here because the base makes only the favorites folders.
            Directory.CreateDirectory(HistoryFolder);
            File.WriteAllText(favoritesOrphan, string.Empty);
            File.WriteAllText(historyOrphan, string.Empty);
            File.WriteAllText(notes, string.Empty);

            // Loading a favorites manager and building a history manager is expected to delete
            // both orphans; notes.txt, which is not a .png, stays.
            NewFavoriteManager();
            NewHistoryManager();

            Assert.False(File.Exists(favoritesOrphan));
            Assert.False(File.Exists(historyOrphan));
            Assert.True(File.Exists(notes));
        }
    }
}
