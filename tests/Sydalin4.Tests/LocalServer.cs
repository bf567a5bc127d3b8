/*
 * Runs a small HTTP listener on a free loopback port: the constructor picks the port, starts
 * listening and starts a background loop that records each request's path and body in a queue and
 * replies with the fixed JSON text. Dispose closes the listener, which ends the loop.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Sydalin4.Tests
{
    /// <summary>
    /// An HTTP server on 127.0.0.1 that answers every request with the same JSON and keeps the
    /// bodies it was sent. The tests point the URL set at it.
    /// </summary>
    public sealed class LocalServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _answer;

        public LocalServer(string answer)
        {
            _answer = answer;
            // Port 0 lets the system choose a free port; the probe is stopped so HttpListener can
            // take that port right after.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            Address = $"http://127.0.0.1:{port}/";
            _listener.Prefixes.Add(Address);
            _listener.Start();
            // Serve is not awaited; the constructor returns as soon as listening has started.
            Task.Run(Serve);
        }

        public string Address { get; }

        public ConcurrentQueue<(string Path, string Body)> Requests { get; } = new ConcurrentQueue<(string, string)>();

        public void Dispose() => _listener.Close();

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // Once the listener is closed this call throws, and the loop exits quietly.
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }

                using (var reader = new StreamReader(context.Request.InputStream))
                {
                    // The request is queued before the reply is sent, so a test that has its reply
                    // can read the request.
                    Requests.Enqueue((context.Request.Url.AbsolutePath, reader.ReadToEnd()));
                }

                var bytes = Encoding.UTF8.GetBytes(_answer);
                context.Response.ContentType = "application/json";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }
    }
}
