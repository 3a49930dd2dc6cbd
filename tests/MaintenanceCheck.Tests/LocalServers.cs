/*
 * Runs loopback servers for tests on background threads. ServeHttp answers every request with the
 * same UTF-8 body labelled application/xml and records the path and query it was asked for.
 * ServeQueries answers each TCP connection with one reply computed from its first read, then
 * closes it. Both return at once with the address to use, and Run keeps serving until Dispose
 * closes the listeners.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace MaintenanceCheck.Tests
{
    /// <summary>
    /// Test servers on 127.0.0.1: an HTTP server that answers every GET with one body, and a TCP
    /// server that answers each query command with its own text and closes the connection.
    /// </summary>
    public sealed class LocalServers : IDisposable
    {
        private HttpListener http;
        private TcpListener tcp;

        public static int FreePort()
        {
            // Binding port 0 lets the system pick a free port, which is read back and released so
            // the caller can bind it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public string LastHttpPath { get; private set; }

        public string ServeHttp(string body)
        {
            string url = "http://127.0.0.1:" + FreePort();
            http = new HttpListener();
            http.Prefixes.Add(url + "/");
            http.Start();
            // Each served request overwrites LastHttpPath from the background thread, so it holds
            // only the latest request.
            Run(() =>
            {
                var context = http.GetContext();
                LastHttpPath = context.Request.Url.PathAndQuery;
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                context.Response.ContentType = "application/xml";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            });
            return url;
        }

        public int ServeQueries(Func<string, string> answer)
        {
            tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            Run(() =>
            {
                using (var client = tcp.AcceptTcpClient())
                {
                    var buffer = new byte[256];
                    // A single Read of up to 256 bytes is taken as the whole query, so a longer or
                    // split query reaches answer cut short.
                    int count = client.GetStream().Read(buffer, 0, buffer.Length);
                    byte[] reply = Encoding.ASCII.GetBytes(answer(Encoding.ASCII.GetString(buffer, 0, count)));
                    client.GetStream().Write(reply, 0, reply.Length);
                }
            });
            // The port is read after Start because the listener was bound to port 0.
            return ((IPEndPoint)tcp.LocalEndpoint).Port;
        }

        public void Dispose()
        {
            if (http != null) http.Close();
            if (tcp != null) tcp.Stop();
        }

        /// <summary>
        /// Loops until serveOne throws, which happens once Dispose closes the listener under a
        /// blocked accept; the background flag keeps the thread from holding the test process open.
        /// </summary>
        private static void Run(Action serveOne)
        {
            new Thread(() =>
            {
                try
                {
                    while (true) serveOne();
                }
                catch (Exception)
                {
                    // The listener was closed.
                }
            }) { IsBackground = true }.Start();
        }
    }
}
