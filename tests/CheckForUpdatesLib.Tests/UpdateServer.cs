using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CheckForUpdatesLib;
using Microsoft.Win32;

namespace CheckForUpdatesLib.Tests
{
    /// <summary>
    /// An update server on 127.0.0.1 that serves the files put into it, and points the location
    /// list setting (HKLM CheckForUpdates\LocationListURL) at its locations.xml while it runs.
    /// That setting is machine-wide, so one server at a time runs, across test processes too.
    /// </summary>
    public sealed class UpdateServer : IDisposable
    {
        private static readonly string LockFile = Path.Combine(Path.GetTempPath(), "update-server.lock");
        private readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
        private readonly HttpListener listener = new HttpListener();

        public UpdateServer()
        {
            TakeLock();
            Url = "http://127.0.0.1:" + FreePort() + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string Url { get; private set; }

        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public static void SetLocationListUrl(string url)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Commons.CheckForUpdatesRegKey))
            {
                if (url == null)
                    key.DeleteValue(Commons.LocationListURLRegValue, false);
                else
                    key.SetValue(Commons.LocationListURLRegValue, url);
            }
        }

        public string Put(string name, string content)
        {
            files[name] = Encoding.UTF8.GetBytes(content);
            return Url + name;
        }

        /// <summary>
        /// Serves one location named "Local" whose lists for the program are the given files.
        /// </summary>
        public void PutLocation(string program, params string[] lists)
        {
            var xml = new StringBuilder("<Locations>\n <Location>\n  <Name>Local</Name>\n  <Program>\n   <ProgramName>" + program + "</ProgramName>\n");
            foreach (string list in lists)
                xml.Append("   <List>\n    <ListName>" + list + "</ListName>\n    <URL>" + Url + list + ".xml</URL>\n   </List>\n");
            xml.Append("  </Program>\n </Location>\n</Locations>\n");
            Put("locations.xml", xml.ToString());
            SetLocationListUrl(Url + "locations.xml");
        }

        public void Dispose()
        {
            SetLocationListUrl(null);
            listener.Close();
            File.Delete(LockFile);
        }

        private static void TakeLock()
        {
            for (int tries = 0; ; tries++)
            {
                try
                {
                    File.Open(LockFile, FileMode.CreateNew).Close();
                    return;
                }
                catch (IOException)
                {
                    // A lock left by a test process that died is taken over after a minute.
                    if (tries > 600 || File.GetLastWriteTimeUtc(LockFile) < DateTime.UtcNow.AddMinutes(-1))
                        File.Delete(LockFile);
                    Thread.Sleep(100);
                }
            }
        }

        private void Serve()
        {
            try
            {
                while (true)
                {
                    HttpListenerContext context = listener.GetContext();
                    byte[] body;
                    if (files.TryGetValue(context.Request.Url.AbsolutePath.TrimStart('/'), out body))
                        context.Response.OutputStream.Write(body, 0, body.Length);
                    else
                        context.Response.StatusCode = 404;
                    context.Response.Close();
                }
            }
            catch (Exception)
            {
                // The listener was closed.
            }
        }
    }
}
