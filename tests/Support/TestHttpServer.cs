/*
 * Runs a small HTTP server for tests, answering each request through the handler the test
 * supplies. The constructor claims a free loopback port and starts a background loop. That loop
 * records each request in Requests and then writes the handler's status and body as the reply.
 * Dispose closes the listener, which makes the loop exit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace LorlaVel.Tests.Support
{
    /// <summary>
    /// An HttpListener on 127.0.0.1 that answers each request with what the test's handler returns
    /// (as JSON; a null body as an empty one with no content type) and keeps what it was sent.
    /// </summary>
    public sealed class TestHttpServer : IDisposable
    {
        /// <summary>
        /// A snapshot of one request: the verb, the path with its query string, and the whole body
        /// read as text.
        /// </summary>
        public sealed class Received
        {
            public string Method;
            public string Path;
            public string Body;
        }

        private readonly HttpListener _listener = new HttpListener();
        private readonly Func<Received, (int Status, string Body)> _handler;

        /// <summary>
        /// Serve adds to this list under a lock on the list itself, because requests arrive on the
        /// background loop.
        /// </summary>
        public List<Received> Requests { get; } = new List<Received>();
        public string Url { get; }

        public TestHttpServer(Func<Received, (int Status, string Body)> handler)
        {
            _handler = handler;
            Url = "http://127.0.0.1:" + FreePort() + "/";
            _listener.Prefixes.Add(Url);
            _listener.Start();
            // The accept loop runs on a thread-pool task, so the constructor returns while the
            // server keeps listening.
            Task.Run(Serve);
        }

        /// <summary>
        /// Binding to port 0 makes the OS pick an unused port. The socket is then stopped so that
        /// the HttpListener prefix can take that port.
        /// </summary>
        public static int FreePort()
        {
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            var port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            return port;
        }

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                // GetContextAsync throws once Dispose has closed the listener, and returning here
                // ends the loop.
                try { context = await _listener.GetContextAsync(); }
                catch { return; }
                var received = new Received
                {
                    Method = context.Request.HttpMethod,
                    Path = context.Request.Url.PathAndQuery,
                    Body = new StreamReader(context.Request.InputStream).ReadToEnd()
                };
                // The request is recorded before the handler runs, so it is kept even if the
                // handler fails.
                lock (Requests) Requests.Add(received);
                var (status, body) = _handler(received);
                // A null body becomes zero bytes; for example, (204, null) sends a 204 with an
                // empty body and no content type.
                var bytes = Encoding.UTF8.GetBytes(body ?? "");
                context.Response.StatusCode = status;
                if (body != null)
                    context.Response.ContentType = "application/json";
                // The length is set before writing, so the reply is sent with a fixed length
                // rather than chunked.
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
