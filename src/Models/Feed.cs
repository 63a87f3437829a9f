/*
 * Builds an RSS document in memory from a list of tracks and exposes it through IServable so the
 * server can send it. Each track becomes an item with an enclosure that links to Address plus the
 * track's UniqueName, and Length and Bytes serialize the current document anew on each read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Feeder.Models.Server;

namespace Feeder.Models
{
    /// <summary>
    /// Wraps an RSS document generated from a list of Tracks.
    /// Can be served as a podcast or output as an RSS document.
    /// </summary>
    internal class Feed : BindableObject, Feeder.Models.Server.IServable
    {
        /// <summary>
        /// Read only in SetTracks, so a change takes effect on the next SetTracks call.
        /// </summary>
        public bool ReverseSortOrder { get; set; }
        private XDocument document;
        private XElement channelRoot;
        public string Title
        {
            get
            {
                var titleElement = channelRoot.Element("title");

                if (titleElement == null)
                    return string.Empty;
                else
                    return titleElement.Value;
            }
            set
            {
                // If no title element exists yet, it is created and appended at the end of the
                // channel, after any items already added.
                var titleElement = channelRoot.Element("title");
                if (titleElement == null)
                {
                    titleElement = new XElement("title", value);
                    channelRoot.Add(titleElement);
                }

                titleElement.Value = value;
            }
        }
        public string Address { get; private set; }

        public Feed(string address)
        {
            channelRoot = new XElement("channel");
            document = new XDocument(new XElement("rss", channelRoot));

            this.Address = address;
        }

        public void SetTracks(IList<Track> tracks)
        {
            // Existing items are removed first, so repeated calls replace the track list rather
            // than adding to it.
            channelRoot.Elements("item").ToList().Remove();

            // Dates start one year before now and step one day per track: with three tracks in
            // normal order they are now-1y, now-1y+1d and now-1y+2d, so the first track is the
            // oldest; with ReverseSortOrder they step backwards and the first track is the newest.
            var date = DateTime.Now.AddYears(-1);
            foreach (var track in tracks)
            {
                var element = CreateXElement(track);

                element.Add(new XElement("pubDate", date.ToString("R")));
                date = date.AddDays(ReverseSortOrder ? -1 : 1);

                channelRoot.Add(element);
            }
        }

        private XElement CreateXElement(Track track)
        {
            var root = new XElement("item");

            root.Add(new XElement("title", track.Title));

            var media = new XElement("enclosure");
            // The URL is Address joined directly to UniqueName, so Address needs its own trailing
            // separator.
            media.SetAttributeValue("url", Address + track.UniqueName);
            media.SetAttributeValue("length", track.Length);
            media.SetAttributeValue("type", track.MimeType);

            root.Add(media);
            return root;
        }

        #region Servable
        public string MimeType
        {
            get { return "application/rss+xml"; }
        }

        public long Length
        {
            get
            {
                // Serializes the whole document to measure it, so Length matches the byte count
                // Bytes returns for an unchanged document.
                using (var stream = new MemoryStream())
                {
                    document.Save(stream);

                    return stream.Length;
                }
            }
        }

        public byte[] Bytes
        {
            get
            {
                using (var stream = new MemoryStream())
                {
                    document.Save(stream);

                    return stream.ToArray();
                }
            }
        }
        #endregion
    }
}
