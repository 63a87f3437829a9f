/*
 * Holds the status line and header fields of an HTTP response and renders them as the text written
 * before a body. Defaults are HTTP/1.1, 200 OK and a Server field; callers change StatusCode or
 * Version, or add Fields, before sending.
 */
using System.Collections.Generic;
using System.Text;

namespace Feeder.Models.Server
{
    /// <summary>
    /// Contains all data needed to generate the HTTP response header.
    /// </summary>
    internal class HttpResponseHeader
    {
        #region Constants
        public static string StatusOk = "200 OK";
        public static string StatusBadRequest = "400 Bad Request";
        public static string StatusNotFound = "404 Not Found";
        public static string StatusMethodNotAllowed = "405 Method Not Allowed";
        #endregion

        #region Members
        public string Version { get; set; }

        public string StatusCode { get; set; }

        /// <summary>
        /// Dictionary keys are unique, so adding a field that already exists, such as Server,
        /// throws.
        /// </summary>
        public Dictionary<string, string> Fields { get; private set; }
        #endregion

        public HttpResponseHeader()
        {
            this.Version = "HTTP/1.1";
            this.StatusCode = HttpResponseHeader.StatusOk;

            this.Fields = new Dictionary<string, string>();

            this.Fields.Add("Server", "Feeder.WP7 Server");
        }

        /// <summary>
        /// Yields, for example, "HTTP/1.1 404 Not Found\r\nServer: ...\r\n\r\n"; the trailing empty
        /// line ends the header.
        /// </summary>
        public override string ToString()
        {
            var header = new StringBuilder();

            header.Append(string.Format("{0} {1}\r\n",
                this.Version,
                this.StatusCode));

            foreach (var field in Fields)
            {
                header.Append(string.Format("{0}: {1}\r\n",
                    field.Key,
                    field.Value));
            }

            header.Append("\r\n");

            return header.ToString();
        }
    }
}
