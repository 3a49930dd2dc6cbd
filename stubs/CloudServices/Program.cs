// Stand-in for the sign-in, cloud-project and project-storage servers: the command line that starts them.
using System;
using System.Threading;

namespace CloudServices
{
    /// <summary>
    /// CloudServices.exe [--port 8770] --user name:password [--user ...]
    /// Serves until it is stopped (Ctrl+C).
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = 8770;
            var store = new CloudStore();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port")
                {
                    port = int.Parse(args[i + 1]);
                }
                else if (args[i] == "--user")
                {
                    string[] user = args[i + 1].Split(new[] { ':' }, 2);
                    store.AddUser(user[0], user.Length > 1 ? user[1] : "");
                }
            }

            using (var server = new CloudServer(port, store))
            {
                server.Start();
                Console.WriteLine("Serving sign-in, cloud projects and project storage at {0}", server.BaseUrl);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
