// Stand-in for the host program of 064's calculation service (the code base holds the service, not its host):
// a console program hosting EcodialCalculationServer.CalculationService with WCF on this machine.
//   mono CalculationServiceHost.exe [http://127.0.0.1:8733/CalculationService]
// The binding is the one the plug-in's client uses (PluginManager.GetCalculationService). Enter, the end of
// the input, or the service's own StopService operation stops it.
using System;
using System.ServiceModel;
using System.Threading;
using EcodialCalculationServer;

namespace CalculationServiceHost
{
    public static class Program
    {
        /// <param name="args">The address to serve at; default the plug-in's setting CalculationServiceAddress.</param>
        public static void Main(string[] args)
        {
            string address = args.Length > 0 ? args[0] : "http://127.0.0.1:8733/CalculationService";
            var stop = new ManualResetEvent(false);
            var service = new CalculationService { StopServiceEvent = () => stop.Set() };
            var binding = new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue };
            binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            var host = new ServiceHost(service, new Uri(address));
            host.AddServiceEndpoint(typeof(ICalculationService), binding, "");
            host.Open();
            Console.WriteLine("Listening on " + address + " (Enter stops)");
            new Thread(() => { Console.ReadLine(); stop.Set(); }) { IsBackground = true }.Start();
            stop.WaitOne();
            host.Close();
        }
    }
}
