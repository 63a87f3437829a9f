/*
 * Tests the only FeedViewModel tab of a new MainViewModel: adding folders of MP3 files, moving and
 * removing a block of selected tracks, and which selection commands can run for a given selection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Feeder.Models;
using Feeder.ViewModels;
using Xunit;

namespace Feeder.Tests
{
    public class FeedViewModelTests : TestFiles
    {
        private readonly FeedViewModel feed;

        public FeedViewModelTests()
        {
            feed = new MainViewModel().Tabs.OfType<FeedViewModel>().Single();
        }

        /// <summary>
        /// AddDirectory is non-public, so it is found by reflection through its overload that takes
        /// one string.
        /// </summary>
        private void AddDirectory(string path)
        {
            // Only the folder dialog reaches it in the program.
            typeof(FeedViewModel).GetMethod("AddDirectory", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(string) }, null)
                .Invoke(feed, new object[] { path });
        }

        private string[] Titles()
        {
            return feed.Tracks.Select(t => t.Title).ToArray();
        }

        [Fact]
        public void AddsAFolderShortestNameFirstThenItsSubfolders()
        {
            Mp3("10.mp3", "Ten", "Book");
            // Untagged, so the assert below expects its title to be the file name without its
            // extension.
            Mp3("2.mp3");
            Mp3("sub/1.mp3", "One");

            AddDirectory(Folder);
            // A folder that does not exist adds nothing and throws nothing.
            AddDirectory(Folder + "/missing");

            // "2.mp3" comes before "10.mp3" because its name is shorter, though "10" sorts first
            // as text; the file in the subfolder comes after all files of the parent folder.
            Assert.Equal(new[] { "2", "Ten", "One" }, Titles());
            Assert.Equal("Book", feed.Tracks[1].Album);
        }

        [Fact]
        public void SelectedBlockMovesTogetherAndIsRemoved()
        {
            foreach (var name in new[] { "a", "b", "c", "d", "e" }) feed.Tracks.Add(new Track(Mp3(name + ".mp3")));
            // The selection holds the Track objects themselves, so it still names b and c after
            // each move changes their indexes.
            ICollection<object> selection = new List<object> { feed.Tracks[1], feed.Tracks[2] };

            // Trace: b and c sit at indexes 1 and 2, moving down one puts d above them; to bottom
            // then gives a,d,e,b,c; up swaps them with e; to top gives b,c,a,d,e; removing leaves
            // a,d,e.
            feed.MoveTracksDownCommand.Execute(selection);
            Assert.Equal(new[] { "a", "d", "b", "c", "e" }, Titles());
            feed.MoveTracksToBottomCommand.Execute(selection);
            Assert.Equal(new[] { "a", "d", "e", "b", "c" }, Titles());
            feed.MoveTracksUpCommand.Execute(selection);
            Assert.Equal(new[] { "a", "d", "b", "c", "e" }, Titles());
            feed.MoveTracksToTopCommand.Execute(selection);
            Assert.Equal(new[] { "b", "c", "a", "d", "e" }, Titles());
            feed.RemoveTracksCommand.Execute(selection);
            Assert.Equal(new[] { "a", "d", "e" }, Titles());
        }

        [Fact]
        public void SelectionCommandsAreDisabledWhereTheyCannotAct()
        {
            foreach (var name in new[] { "a", "b", "c", "d" }) feed.Tracks.Add(new Track(Mp3(name + ".mp3")));
            var commands = new[] { feed.RemoveTracksCommand, feed.MoveTracksUpCommand, feed.MoveTracksDownCommand, feed.MoveTracksToTopCommand, feed.MoveTracksToBottomCommand };
            // Both a null and an empty selection disable all five commands.
            Assert.All(commands, c => Assert.False(c.CanExecute(null)));
            Assert.All(commands, c => Assert.False(c.CanExecute(new List<object>())));

            var top = new List<object> { feed.Tracks[0], feed.Tracks[1] };
            // Order is remove, up, down, top, bottom: a block already at the top cannot move up or
            // to the top, and one at the bottom cannot move down or to the bottom, while removal
            // stays possible.
            Assert.Equal(new[] { true, false, true, false, true }, commands.Select(c => c.CanExecute(top)));
            var bottom = new List<object> { feed.Tracks[2], feed.Tracks[3] };
            Assert.Equal(new[] { true, true, false, true, false }, commands.Select(c => c.CanExecute(bottom)));
        }
    }
}
