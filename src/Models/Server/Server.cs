/*
 * Runs a minimal HTTP server on a loopback port chosen by the system, serving IServable objects
 * looked up by the exact request target. Start opens the listener and a background thread whose
 * loop posts one accept at a time. Each accepted connection is handled in the callback, which
 * reads the request head and answers a GET for a known target with a header and the object's
 * bytes, or with 400, 405 or 404 otherwise. Each connection gets one response and is then closed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;

namespace Feeder.Models.Server
{
    /// <summary>
    /// A simple HTTP server for Feeder.
    /// Can start responding to connections bound 
    /// to localhost on a random port.
    /// Serves IServable objects.
    /// </summary>
    internal class Server : BindableObject
    {
        /// <summary>
        /// Keys are compared with the request target exactly as sent, for example "/abc.mp3", with
        /// no decoding and no query stripping.
        /// </summary>
        public Dictionary<string, IServable> ServedObjects { get; private set; }
        private TcpListener server;
        private Thread serverThread;
        public bool IsRunning { get; private set; }
        /// <summary>
        /// Shared between the listen loop and the accept callback to pace accepts.
        /// </summary>
        private ManualResetEvent clientConnected = new ManualResetEvent(false);
        /// <summary>
        /// Meaningful only after Start has set Port; before that it contains port 0.
        /// </summary>
        public string Address { get { return "http://127.0.0.1:" + Port + "/"; } }
        public int Port { get; private set; }

        public Server()
        {
            ServedObjects = new Dictionary<string, IServable>();
        }

        public void Start()
        {
            if (IsRunning) throw new InvalidOperationException();
            IsRunning = true;

            // Port 0 lets the system pick a free port, which is then read back from the bound
            // endpoint.
            server = new TcpListener(IPAddress.Parse("127.0.0.1"), 0);
            server.Start();

            Port = (server.LocalEndpoint as IPEndPoint).Port;

            serverThread = new Thread(Listen);
            // A background thread does not keep the process alive when the application exits.
            serverThread.IsBackground = true;
            serverThread.Start();
        }

        public void Stop()
        {
            if (!IsRunning) throw new InvalidOperationException();
            serverThread.Abort();
            serverThread = null;
            server.Stop();
            IsRunning = false;
        }

        private void Listen()
        {
            while (true)
            {
                // Only one accept is pending at a time; the next one is posted once the callback
                // has signalled that the accept completed.
                clientConnected.Reset();
                server.BeginAcceptSocket(ProcessConnection, server);
                clientConnected.WaitOne();
            }
        }

        private void ProcessConnection(IAsyncResult parameter)
        {
            var listener = parameter.AsyncState as TcpListener;
            // Signalled before the accept is ended and the request is read, so a failed accept or
            // a slow client does not block the next accept.
            clientConnected.Set();

            try
            {
                using (var client = listener.EndAcceptSocket(parameter))
                {
                    // The one-second timeout makes a silent client fail with a SocketException in
                    // ReadRequest, which returns empty so the connection is closed without a
                    // reply.
                    client.ReceiveTimeout = 1000;
                    var field = ReadRequest(client);
                    if (string.IsNullOrEmpty(field))
                    {
                        // Request not valid
                        return;
                    }

                    var response = new HttpResponseHeader();
                    // For "GET /x.mp3 HTTP/1.1" this gives method GET, url /x.mp3 and version
                    // HTTP/1.1.
                    var requestLineRegex = new Regex(@"(?<method>\w+)\s(?<url>\S+)\s(?<version>HTTP\S+)");
                    var match = requestLineRegex.Match(field);
                    if (!match.Success)
                    {
                        response.StatusCode = HttpResponseHeader.StatusBadRequest;
                        client.Send(response);
                        return;
                    }

                    var method = match.Groups["method"].Value;
                    // ToUpper makes the method check case-insensitive, so "get" is accepted too.
                    if (method.ToUpper() != "GET")
                    {
                        response.StatusCode = HttpResponseHeader.StatusMethodNotAllowed;
                        response.Fields.Add("Allow", "GET");
                        client.Send(response);
                        return;
                    }

                    var url = match.Groups["url"].Value;
                    var version = match.Groups["version"].Value;
                    // The reply echoes the client's version string.
                    response.Version = version;

                    if (!ServedObjects.ContainsKey(url))
                    {
                        response.StatusCode = HttpResponseHeader.StatusNotFound;
                        client.Send(response);
                        return;
                    }

                    var serveObject = ServedObjects[url];

                    // Content-Length comes from Length before Bytes is read, so both must describe
                    // the same content.
                    response.Fields.Add("Content-Type", serveObject.MimeType);
                    response.Fields.Add("Content-Length", serveObject.Length.ToString());
                    response.Fields.Add("Accept-Ranges", "bytes");

                    client.Send(response);
                    client.Send(serveObject.Bytes);
                }
            }
            catch (ObjectDisposedException)
            {
                // a client has disconnected abnormally
            }
            catch (SocketException e)
            {
                Debug.WriteLine(e.Message);
                // a client has disconnected abnormally
            }
            catch (IOException e)
            {
                Debug.WriteLine(e.Message);
                // a served file has been deleted or locked
            }
        }

        /// <summary>
        /// Reads 256-byte chunks, decoded as ASCII, until the accumulated text contains the blank
        /// line that ends the header; a connection closed by the peer or a socket error yields an
        /// empty string.
        /// </summary>
        private string ReadRequest(Socket socket)
        {
            var finalString = string.Empty;

            try
            {
                while (!finalString.Contains("\r\n\r\n"))
                {
                    var buffer = new byte[256];
                    var read = socket.Receive(buffer);
                    if (read == 0) return string.Empty;
                    var stringPart = System.Text.Encoding.ASCII.GetString(buffer, 0, read);
                    finalString += stringPart;
                }
            }
            catch (SocketException e)
            {
                Debug.WriteLine(e.Message);
                return string.Empty;
            }

            return finalString;
        }
    }
}
