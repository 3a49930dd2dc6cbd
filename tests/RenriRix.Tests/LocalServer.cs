/*
 * Runs an HttpListener on a background task that answers every request with the same status and
 * body. It records each request's method, URL, headers and body as one string in Requests. Tests
 * start it on a prefix, exercise the code under test, then read Requests; disposing closes the
 * listener, which ends the loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace RenriRix.Tests
{
    /// <summary>An HTTP listener on this machine that answers every request with one status and body and keeps what it got.</summary>
    internal sealed class LocalServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        public LocalServer(string prefix, string body, HttpStatusCode status = HttpStatusCode.OK)
        {
            listener.Prefixes.Add(prefix);
            listener.Start();
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    // Closing the listener makes GetContext throw, which ends the task quietly.
                    try { context = listener.GetContext(); } catch (Exception) { return; }
                    // WebHeaderCollection.ToString writes headers as "Name: value" lines, so tests
                    // can match a header with Contains; the lock guards the list against the test
                    // thread.
                    using (var reader = new StreamReader(context.Request.InputStream))
                        lock (Requests) Requests.Add(context.Request.HttpMethod + " " + context.Request.Url + "\n" + context.Request.Headers + "\n" + reader.ReadToEnd());
                    var bytes = Encoding.UTF8.GetBytes(body);
                    context.Response.StatusCode = (int)status;
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            });
        }

        /// <summary>
        /// The property initialiser runs before the constructor body, so the list exists before the
        /// task can add to it.
        /// </summary>
        public List<string> Requests { get; } = new List<string>();

        public static int FreePort()
        {
            // Port 0 lets the system choose a free port; it is read and the socket released so a
            // LocalServer can take it.
            var l = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public void Dispose() => listener.Close();
    }
}
