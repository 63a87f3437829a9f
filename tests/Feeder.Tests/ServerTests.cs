/*
 * Exercises Server directly over raw TCP: the status lines for an unknown path, a wrong method and
 * a malformed request, refusal of a second Start or Stop, and what a client receives when a served
 * track's file has been deleted.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using Feeder.Models;
using Feeder.Models.Server;
using Xunit;

namespace Feeder.Tests
{
    public class ServerTests : TestFiles
    {
        [Fact]
        public void AnswersErrorsAndRefusesADoubleStartOrStop()
        {
            var server = new Server();
            server.Start();
            Assert.Throws<InvalidOperationException>(() => server.Start());

            Assert.StartsWith("HTTP/1.1 404 Not Found\r\n", Request(server.Address, "GET /missing HTTP/1.1\r\n\r\n"));
            // The 405 answer also carries an Allow header naming GET as the only accepted method.
            var post = Request(server.Address, "POST / HTTP/1.1\r\n\r\n");
            Assert.StartsWith("HTTP/1.1 405 Method Not Allowed\r\n", post);
            Assert.Contains("\r\nAllow: GET\r\n", post);
            // A request line without method, path and version gets 400.
            Assert.StartsWith("HTTP/1.1 400 Bad Request\r\n", Request(server.Address, "HELLO\r\n\r\n"));

            server.Stop();
            Assert.Throws<InvalidOperationException>(() => server.Stop());
        }

        [Fact]
        public void ClosesTheConnectionForATrackWhoseFileIsGone()
        {
            var server = new Server();
            var path = Mp3("gone.mp3");
            // ServedObjects is keyed by request path; the file is deleted after adding, so reading
            // it fails when served.
            server.ServedObjects.Add("/gone.mp3", new Track(path));
            File.Delete(path);
            // Port 0 lets the system choose a free port; the test accepts the socket itself
            // instead of calling Start, so it can pass the accept result to ProcessConnection.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var accept = listener.BeginAcceptSocket(null, listener);
            using (var client = new TcpClient("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port))
            {
                var request = Encoding.ASCII.GetBytes("GET /gone.mp3 HTTP/1.1\r\n\r\n");
                client.GetStream().Write(request, 0, request.Length);
                // Waits until the accept has completed, so the result holds the connected socket
                // before ProcessConnection runs.
                accept.AsyncWaitHandle.WaitOne();

                // The server's accept callback, run on this thread: the test host swallows what a
                // pool thread lets out, where the program would end.
                typeof(Server).GetMethod("ProcessConnection", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(server, new object[] { accept });

                // The server closes the connection without writing a byte, so ReadToEnd returns an
                // empty string.
                Assert.Equal(string.Empty, new StreamReader(client.GetStream()).ReadToEnd());
            }
            listener.Stop();
        }
    }
}
