// Stand-in for the licence entitlement and organisation SOAP services (EntitlementOrderService,
// UserOrgHierarchyService) that 013_FnoConnection calls. These licence servers can't be had; the
// stand-in refuses every request as unauthorised, whatever the credentials.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace EntitlementServices
{
    public sealed class EntitlementServices : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Thread worker;

        /// <summary>
        /// Starts listening on 127.0.0.1 at a free port.
        /// </summary>
        public EntitlementServices()
        {
            int port = FreePort();
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            worker = new Thread(Serve) { IsBackground = true };
            worker.Start();
        }

        /// <summary>
        /// The base address; both services answer under it.
        /// </summary>
        public string Url { get; private set; }

        /// <summary>
        /// How many requests were refused.
        /// </summary>
        public int Refused { get; private set; }

        public void Dispose()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                Refused++;
                context.Response.StatusCode = (int)HttpStatusCode.Unauthorized;
                context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"licences\"");
                context.Response.Close();
            }
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }
}
