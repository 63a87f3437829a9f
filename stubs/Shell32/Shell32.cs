// Stand-in for the Windows Shell's automation objects (the Shell32 COM interop), which these
// machines lack: only the members Feeder's Track calls, with the file details read by TagLibSharp.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace Shell32
{
    /// <summary>
    /// The Shell automation object; "new Shell()" creates a ShellClass, as with a COM interop.
    /// </summary>
    [ComImport, Guid("5B1C0C4E-7D0A-4F3C-9E0B-2A8D6F1E4C37"), CoClass(typeof(ShellClass))]
    public interface Shell
    {
        Folder NameSpace(string folder);
    }

    public class ShellClass : Shell
    {
        public Folder NameSpace(string folder)
        {
            return new Folder(folder);
        }
    }

    /// <summary>
    /// A folder whose files are listed with the detail columns Name, Title and Album.
    /// </summary>
    public class Folder
    {
        private static readonly string[] columns = { "Name", "Title", "Album" };
        private readonly string path;

        public Folder(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// With a null item, gives the name of the column, and "" past the last one.
        /// </summary>
        public string GetDetailsOf(object item, int column)
        {
            if (column < 0 || column >= columns.Length) return string.Empty;
            var folderItem = item as FolderItem2;
            if (folderItem == null) return columns[column];
            if (column == 0) return folderItem.Name;

            try
            {
                using (var file = TagLib.File.Create(folderItem.Path))
                {
                    return (column == 1 ? file.Tag.Title : file.Tag.Album) ?? string.Empty;
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public IEnumerable Items()
        {
            return Directory.GetFiles(this.path).Select(file => new FolderItem2(file)).ToList();
        }
    }

    public class FolderItem2
    {
        public FolderItem2(string path)
        {
            this.Path = path;
        }

        public string Path { get; private set; }

        /// <summary>
        /// The file name with its extension.
        /// </summary>
        public string Name { get { return System.IO.Path.GetFileName(this.Path); } }
    }
}
