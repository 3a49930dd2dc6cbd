// Stand-in for the calculation service's host (the installed Windows service, not in the code base):
// serves 064's CalculationService over a basic HTTP binding on a local address until StopService or Enter.
// Its address is the one the client is set to: 054's ServiceAddress setting (the default here), or the AutoCAD
// plug-in's CalculationServiceAddress (http://127.0.0.1:8733/CalculationService).
using System;
using System.IO;
using System.ServiceModel;
using System.Threading;
using EcodialCalculationServer;
using JaldeMex.EAP.Common;

namespace EcodialServiceHost
{
    public static class Program
    {
        public const string DefaultAddress = "http://127.0.0.1:8733/EcodialCalculationService";

        /// <summary>
        /// Opens the service on the address. The neutral-file folder is prepared first, as the
        /// AutoCAD plug-in does on its start.
        /// </summary>
        public static ServiceHost Open(CalculationService service, string address)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(PathFinder.Instance.NeutralFilePath));
            var binding = new BasicHttpBinding
            {
                MaxReceivedMessageSize = int.MaxValue,
                MaxBufferSize = int.MaxValue,
                SendTimeout = TimeSpan.FromMinutes(10),
                ReceiveTimeout = TimeSpan.FromMinutes(10),
            };
            binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            var host = new ServiceHost(service, new Uri(address));
            host.AddServiceEndpoint(typeof(ICalculationService), binding, "");
            host.Open();
            return host;
        }

        public static int Main(string[] args)
        {
            string address = args.Length > 0 ? args[0] : DefaultAddress;
            var stopped = new ManualResetEvent(false);
            var service = new CalculationService { StopServiceEvent = () => stopped.Set() };
            using (var host = Open(service, address))
            {
                Console.WriteLine("Calculation service at " + address + " (Enter stops it)");
                // A closed input (a service run) leaves only StopService to end it.
                new Thread(() => { if (Console.ReadLine() != null) stopped.Set(); }) { IsBackground = true }.Start();
                stopped.WaitOne();
                host.Close();
            }
            return 0;
        }
    }
}
