/*
 * Checks serving a feed: ServeAudiobookCommand opens a ServerViewModel dialog whose ServerAddress
 * answers with an RSS document and with each track's bytes, and closing that dialog stops the
 * server; also covers MIME types, serving with no tracks, and newest-first dates.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using Feeder.Models;
using Feeder.ViewModels;
using Microsoft.Win32;
using Xunit;

namespace Feeder.Tests
{
    public class ServeTests : TestFiles
    {
        public ServeTests()
        {
            // As Windows has it.
            Registry.ClassesRoot.CreateSubKey(".mp3").SetValue("Content Type", "audio/mpeg");
        }

        [Fact]
        public void ServesTheAudiobookUntilTheDialogCloses()
        {
            var main = new MainViewModel();
            var feed = main.Tabs.OfType<FeedViewModel>().Single();
            // Added b before a, with titles unlike the file names, so the asserts show the feed
            // keeps the list's order and uses tag titles.
            feed.Tracks.Add(new Track(Mp3("b.mp3", "Chapter One")));
            feed.Tracks.Add(new Track(Mp3("a.mp3", "Chapter Two")));
            feed.FeedTitle = "The Book";

            feed.ServeAudiobookCommand.Execute(null);

            var server = (ServerViewModel)main.DialogViewModel;
            var client = new WebClient();
            var rss = XDocument.Load(new MemoryStream(client.DownloadData(server.ServerAddress)));
            Assert.Equal("The Book", rss.Root.Element("channel").Element("title").Value);
            var items = rss.Descendants("item").ToList();
            Assert.Equal(new[] { "Chapter One", "Chapter Two" }, items.Select(i => i.Element("title").Value));
            var urls = items.Select(i => i.Element("enclosure").Attribute("url").Value).ToList();
            // Each enclosure URL is the server address followed by the track's UniqueName.
            Assert.Equal(feed.Tracks.Select(t => server.ServerAddress + t.UniqueName), urls);
            Assert.All(items, i => Assert.Equal("audio/mpeg", i.Element("enclosure").Attribute("type").Value));
            // The second URL returns the exact bytes of a.mp3, sent with the audio/mpeg content
            // type.
            Assert.Equal(File.ReadAllBytes(feed.Tracks[1].Path), client.DownloadData(urls[1]));
            Assert.Equal("audio/mpeg", client.ResponseHeaders["Content-Type"]);

            server.CloseCommand.Execute(null);

            Assert.Null(main.DialogViewModel);
            // After CloseCommand the same address no longer answers, so the download throws.
            Assert.Throws<WebException>(() => client.DownloadData(server.ServerAddress));
        }

        [Fact]
        public void TrackWithoutExtensionHasNoMimeType()
        {
            // The file has no extension, so no content type can be looked up and MimeType is null.
            Assert.Null(new Track(Mp3("noextension")).MimeType);
        }

        [Fact]
        public void CannotServeWithoutTracks()
        {
            // A new feed has no tracks, so serving is disabled.
            Assert.False(new MainViewModel().Tabs.OfType<FeedViewModel>().Single().ServeAudiobookCommand.CanExecute(null));
        }

        [Fact]
        public void NewestFirstOrderingRunsTheDatesBackwards()
        {
            var main = new MainViewModel();
            var feed = main.Tabs.OfType<FeedViewModel>().Single();
            var settings = main.Tabs.OfType<SettingsViewModel>().Single();
            feed.Tracks.Add(new Track(Mp3("1.mp3")));
            feed.Tracks.Add(new Track(Mp3("2.mp3")));
            // The finally sets the option back to false whether or not serving throws; the
            // document read afterwards still has reversed dates, so ordering is fixed when the
            // command runs.
            try
            {
                settings.NewestFirstOrdering = true;
                feed.ServeAudiobookCommand.Execute(null);
            }
            finally
            {
                settings.NewestFirstOrdering = false;
            }

            var server = (ServerViewModel)main.DialogViewModel;
            var rss = XDocument.Load(new MemoryStream(new WebClient().DownloadData(server.ServerAddress)));
            server.CloseCommand.Execute(null);
            var dates = rss.Descendants("pubDate").Select(d => DateTime.Parse(d.Value)).ToList();
            // With newest first, the second item (2.mp3) carries an earlier date than the first.
            Assert.True(dates[1] < dates[0]);
        }
    }
}
