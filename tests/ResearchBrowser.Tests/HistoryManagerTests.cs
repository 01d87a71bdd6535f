/*
 * Checks HistoryManager round trips through the per-user history folder. An entry saved by one
 * manager comes back with all its fields in a new one, and a missing title doesn't drop entries.
 * An entry's command reports its Url, DeleteHistory leaves nothing to read, and adding null
 * changes nothing.
 */
namespace Telbeno.Zalsatia.ResearchBrowser.Tests
{
    using System;
    using System.Linq;
    using Xunit;

    public class HistoryManagerTests : ManagerTestBase
    {
        /// <summary>
        /// Set once for the class to today at midnight minus three days, so ViewedDate can be
        /// compared exactly after the round trip.
        /// </summary>
        private static readonly DateTime Viewed = DateTime.Today.AddDays(-3);

        [Fact]
        public void ASavedEntryIsReadBack()
        {
            SaveOneEntry();

            HistoryItem item = Assert.Single(NewHistoryManager().History);

            Assert.Equal("News", item.Title);
            Assert.Equal("http://news.example/", item.Url);
            Assert.Equal(2, item.VisitedCount);
            Assert.Equal(Viewed, item.ViewedDate);
        }

        [Fact]
        public void AnEntrySavedWithoutATitleIsReadBackWithTheOthers()
        {
            HistoryManager manager = NewHistoryManager();
            manager.AddItemtoHistory(new HistoryItem { Url = "http://untitled.example/", VisitedCount = 1, ViewedDate = Viewed });
            manager.AddItemtoHistory(new HistoryItem { Title = "News", Url = "http://news.example/", VisitedCount = 2, ViewedDate = Viewed });
            manager.SaveHistory();

            // The untitled entry comes first, and the titled one after it still loads, in the
            // order they were added.
            Assert.Equal(new[] { null, "News" }, NewHistoryManager().History.Select(h => h.Title));
        }

        [Fact]
        public void AnEntrysCommandOpensItsUrl()
        {
            SaveOneEntry();
            HistoryManager manager = NewHistoryManager();
            string opened = null;
            manager.OnHistoryItemClickedEventHandler += url => opened = url;

            manager.History[0].Command.Execute(null);

            Assert.Equal("http://news.example/", opened);
        }

        [Fact]
        public void DeleteHistoryLeavesNoHistory()
        {
            SaveOneEntry();

            // DeleteHistory is static; a manager built after it finds no entries.
            HistoryManager.DeleteHistory();

            Assert.Empty(NewHistoryManager().History);
        }

        [Fact]
        public void NoItemAddsNothing()
        {
            HistoryManager manager = NewHistoryManager();

            manager.AddItemtoHistory(null);

            Assert.Empty(manager.History);
        }

        private static void SaveOneEntry()
        {
            // Writes through its own manager, so the manager each test checks reads the entry from
            // disk.
            HistoryManager manager = NewHistoryManager();
            manager.AddItemtoHistory(new HistoryItem { Title = "News", Url = "http://news.example/", VisitedCount = 2, ViewedDate = Viewed });
            manager.SaveHistory();
        }
    }
}
