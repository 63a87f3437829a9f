using System;
using System.IO;
using System.Runtime.InteropServices;
using Feeder.Models.Server;
using Microsoft.Win32;
using Shell32;

namespace Feeder.Models
{
    /// <summary>
    /// Wraps a file on the HDD related to a Feed.
    /// Details of the file are provided by Shell.
    /// Tracks can be served as streaming using a partially implemented 
    /// server.
    /// </summary>
    internal class Track : BindableObject, IServable
    {
        private string title;

        public string Title
        {
            get { return title; }
            set
            {
                if (this.title != value)
                {
                    this.title = value;
                    OnPropertyChanged("Title");
                }
            }
        }

        /// <summary>
        /// Each read starts a new Shell lookup, which scans the whole folder.
        /// </summary>
        public string Album { get { return GetShellAttribute(Path, "Album"); } }
        public string Path { get; private set; }
        public string UniqueName { get; private set; }

        public Track(string path)
        {
            this.Path = path;

            this.Title = GetTitle(path);

            // if still nothing, set it to filename
            if (string.IsNullOrEmpty(Title)) Title = System.IO.Path.GetFileNameWithoutExtension(Path);

            // A new random name on every construction keeps served URLs unique even for equal file
            // names, but they change between runs.
            UniqueName = System.Guid.NewGuid().ToString("N") + System.IO.Path.GetExtension(Path);
        }

        /// <summary>
        /// Returns the 'Title' tag of the file from shell32.
        /// </summary>
        private string GetTitle(string path)
        {
            return GetShellAttribute(path, "Title");
        }

        /// <summary>
        /// Returns a detail value of the file from shell32.
        /// Looks up the index of the detail column by its name,
        /// then reads that column for the item with the file's name.
        /// </summary>
        private static string GetShellAttribute(string path, string attributeName)
        {
            // Creates the Shell automation object through its interop's coclass.
            var shell = new Shell();
            Folder folder = shell.NameSpace(System.IO.Path.GetDirectoryName(path));

            int attributeIndex = 0;
            // Column headers are read until the first empty one; the last match wins if a name
            // repeats.
            for (int i = 0; i < short.MaxValue; i++)
            {
                string attribute = folder.GetDetailsOf(null, i);
                if (attribute == attributeName) attributeIndex = i;
                if (string.IsNullOrEmpty(attribute)) break;
            }

            // Column 0 is treated as not found, so a detail in column 0 can never be returned.
            if (attributeIndex == 0) return null;

            var fileName = System.IO.Path.GetFileName(path);
            foreach (FolderItem2 item in folder.Items())
            {
                // Items are matched by display name; if the shell hides extensions, this
                // comparison with the full file name fails and null is returned.
                if (item.Name == fileName) return folder.GetDetailsOf(item, attributeIndex);
            }

            return null;
        }

        public string MimeType
        {
            get { return GetMimeType(Path); }
        }

        public long Length
        {
            get
            {
                var info = new FileInfo(Path);
                return info.Length;
            }
        }

        public byte[] Bytes
        {
            get
            {
                // Throws if the file has been removed since the track was added.
                if (!System.IO.File.Exists(Path)) throw new FileNotFoundException(Path);

                using (var stream = System.IO.File.Open(Path, FileMode.Open, FileAccess.Read))
                {
                    var bytes = new byte[stream.Length];
                    // A single Read call; the code assumes the file stream fills the whole array.
                    stream.Read(bytes, 0, bytes.Length);

                    return bytes;
                }
            }
        }

        /// <summary>
        /// Looks it up in the Registry.
        /// </summary>
        private static string GetMimeType(string filename)
        {
            try
            {
                var extension = System.IO.Path.GetExtension(filename);

                if (string.IsNullOrEmpty(extension)) return null;

                extension = extension.ToLower();

                // The MIME type comes from the "Content Type" value under the extension's registry
                // key; null if there is none.
                using (var regKey = Registry.ClassesRoot.OpenSubKey(extension))
                {
                    if (regKey == null || regKey.GetValue("Content Type") == null) return null;

                    return regKey.GetValue("Content Type") as string;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
