/*
 * Tests MiscOps.GetDemos against a TcpListener on the loopback address that acts as a one-shot
 * HTTP server for the demos.json beside the test binary. Each test starts the listener and queues
 * a background task that answers a single request and hands back its request line. It then calls
 * GetDemos and checks GlobalVariables.Demos. The request line shows whether the call went straight
 * to the address or through a proxy.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using GrapeCity.Apps.Tools.SamplesExplorer.Operations;
using GrapeCity.Apps.Tools.SamplesExplorer.Variables;
using Xunit;

namespace GrapeCity.Apps.Tools.SamplesExplorer.Tests
{
    public class MiscOpsDemosTests
    {
        [Fact]
        public void GetDemos_ReadsTheListServedAtTheAddress()
        {
            var listener = StartListener();
            var requestLine = AnswerWithDemosList(listener);

            MiscOps.GetDemos("http://127.0.0.1:" + Port(listener) + "/demos.json");
            listener.Stop();

            // Reading Result waits for the answering task, so the request line is compared only
            // after the server has replied.
            Assert.Equal("GET /demos.json HTTP/1.1", requestLine.Result);
            Assert.Equal(new[] { "WinForms Grid Demo GridDemo.cmd", "WPF Chart Demo ChartDemo.cmd" },
                GlobalVariables.Demos.Select(d => d["Edition"] + " " + d["Name"] + " " + d["Program"]));
        }

        [Fact]
        public void GetDemos_GoesThroughTheProxyFound()
        {
            var listener = StartListener();
            var requestLine = AnswerWithDemosList(listener);
            // ProxyUri is given as host and port with no scheme, and pointing it at the listener
            // makes the listener serve as the proxy.
            GlobalVariables.ProxyUri = "127.0.0.1:" + Port(listener);

            try
            {
                // A name under .invalid never resolves, so the list can only come back through the
                // proxy.
                MiscOps.GetDemos("http://demos.invalid/demos.json");
            }
            finally
            {
                // Reset in finally so later tests fetch without a proxy even when GetDemos throws.
                GlobalVariables.ProxyUri = "";
                listener.Stop();
            }

            // A request sent to a proxy carries the absolute URL in its request line, unlike the
            // path-only line in the direct test.
            Assert.Equal("GET http://demos.invalid/demos.json HTTP/1.1", requestLine.Result);
            Assert.Equal(2, GlobalVariables.Demos.Count);
        }

        [Fact]
        public void GetDemos_OfAnAddressThatAnswersNothingIsEmpty()
        {
            var listener = StartListener();
            // The free port is read and its listener is then stopped, so connecting to it is
            // refused. The test expects an empty list rather than an exception.
            var port = Port(listener);
            listener.Stop();

            MiscOps.GetDemos("http://127.0.0.1:" + port + "/demos.json");

            Assert.Empty(GlobalVariables.Demos);
        }

        private static TcpListener StartListener()
        {
            // Port 0 lets the system pick a free port, which Port reads back.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            return listener;
        }

        private static int Port(TcpListener listener)
        {
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        /// <summary>
        /// Answers one request with the stub server's demos list and gives its request line.
        /// </summary>
        private static Task<string> AnswerWithDemosList(TcpListener listener)
        {
            return Task.Run(() =>
            {
                using (var client = listener.AcceptTcpClient())
                using (var stream = client.GetStream())
                {
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    var requestLine = reader.ReadLine();
                    // Header lines are read up to the blank line that ends them. ReadLine gives
                    // null at the end of the stream, and that also stops the loop.
                    while (!string.IsNullOrEmpty(reader.ReadLine()))
                    {
                    }

                    var body = File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "demos.json"));
                    // Content-Length and Connection: close tell the client where the body ends.
                    var head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                    stream.Write(head, 0, head.Length);
                    stream.Write(body, 0, body.Length);
                    // Once stopped, the listener accepts no second connection.
                    listener.Stop();
                    return requestLine;
                }
            });
        }
    }
}
