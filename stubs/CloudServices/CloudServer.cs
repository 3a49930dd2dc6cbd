// Stand-in for the sign-in, cloud-project and project-storage servers that the service clients
// call (069 and 005): an HttpListener on this machine that keeps everything in memory.
using System;
using System.Net;
using System.Threading;

namespace CloudServices
{
    /// <summary>
    /// Serves /oauth and /ims (sign-in), /spim and /spim-document (cloud projects of 069) and
    /// /plm (project storage of 005) under http://127.0.0.1:port/.
    /// </summary>
    public class CloudServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly SignInApi signIn;
        private readonly ProjectApi projects;
        private readonly StorageApi storage;
        private Thread thread;

        public CloudServer(int port, CloudStore store)
        {
            BaseUrl = string.Format("http://127.0.0.1:{0}", port);
            listener.Prefixes.Add(BaseUrl + "/");
            signIn = new SignInApi(store);
            projects = new ProjectApi(store);
            storage = new StorageApi(store);
        }

        public string BaseUrl { get; private set; }

        public void Start()
        {
            listener.Start();
            thread = new Thread(Listen) { IsBackground = true };
            thread.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        private void Listen()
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
                ThreadPool.QueueUserWorkItem(_ => Serve(new Exchange(context)));
            }
        }

        private void Serve(Exchange exchange)
        {
            try
            {
                switch (exchange.Segments[0])
                {
                    case "oauth":
                    case "ims":
                        signIn.Serve(exchange);
                        break;
                    case "spim":
                    case "spim-document":
                        projects.Serve(exchange);
                        break;
                    case "plm":
                        storage.Serve(exchange);
                        break;
                    default:
                        exchange.Send(HttpStatusCode.NotFound, new { error = "not_found" });
                        break;
                }
            }
            catch (Exception ex)
            {
                exchange.Send(HttpStatusCode.BadRequest, new { error = "bad_request", message = ex.Message });
            }
        }
    }
}
