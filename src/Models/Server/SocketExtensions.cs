/*
 * Adds Send overloads that write a string or a response header to a socket as ASCII bytes, doing
 * nothing when the socket is not connected.
 */
using System.Net.Sockets;
using System.Text;

namespace Feeder.Models.Server
{
    /// <summary>
    /// Extends the Socket class with extra sending methods.
    /// </summary>
    internal static class SocketExtensions
    {
        public static void Send(this Socket socket, string content)
        {
            if (!socket.Connected) return;

            var contentBytes = Encoding.ASCII.GetBytes(content);
            socket.Send(contentBytes);
        }

        public static void Send(this Socket socket, HttpResponseHeader header)
        {
            if (!socket.Connected) return;

            // The header text is sent through the string overload.
            socket.Send(header.ToString());
        }
    }
}
