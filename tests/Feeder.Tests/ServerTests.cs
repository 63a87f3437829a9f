using System;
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
            var post = Request(server.Address, "POST / HTTP/1.1\r\n\r\n");
            Assert.StartsWith("HTTP/1.1 405 Method Not Allowed\r\n", post);
            Assert.Contains("\r\nAllow: GET\r\n", post);
            Assert.StartsWith("HTTP/1.1 400 Bad Request\r\n", Request(server.Address, "HELLO\r\n\r\n"));

            server.Stop();
            Assert.Throws<InvalidOperationException>(() => server.Stop());
        }
    }
}
