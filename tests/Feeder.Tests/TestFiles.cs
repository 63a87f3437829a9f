using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Feeder.Tests
{
    /// <summary>
    /// Temporary audio files, and the test thread's Dispatcher that the program's lists need.
    /// </summary>
    public abstract class TestFiles : IDisposable
    {
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        protected TestFiles()
        {
            // The WPF Application reads it on its UI thread; under Mono a DispatcherObject has no
            // Dispatcher until then.
            var dispatcher = Dispatcher.CurrentDispatcher;
            Directory.CreateDirectory(Folder);
        }

        /// <summary>
        /// Writes an MP3 of one silent frame, tagged when a title or album is given.
        /// </summary>
        protected string Mp3(string name, string title = null, string album = null)
        {
            var path = Path.Combine(Folder, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var frame = new byte[417];
            frame[0] = 0xFF;
            frame[1] = 0xFB;
            frame[2] = 0x90;
            File.WriteAllBytes(path, frame);
            if (title == null && album == null) return path;

            using (var file = TagLib.File.Create(path))
            {
                file.Tag.Title = title;
                file.Tag.Album = album;
                file.Save();
            }

            return path;
        }

        /// <summary>
        /// Sends a raw request to the server at the address and reads the whole answer.
        /// </summary>
        protected static string Request(string address, string request)
        {
            var uri = new Uri(address);
            using (var client = new TcpClient(uri.Host, uri.Port))
            {
                var stream = client.GetStream();
                var bytes = Encoding.ASCII.GetBytes(request);
                stream.Write(bytes, 0, bytes.Length);
                return new StreamReader(stream, Encoding.ASCII).ReadToEnd();
            }
        }

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }
    }
}
