using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using EcodialCalculationServer;
using Welvidor.BelviLix.Electrical.Ecodial;

// Revit calls its add-ins on one thread; the tests drive the same API one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace WelvidorBelviLixElectrical.Tests
{
    /// <summary>
    /// What the electrical calculation command (051) does before its window opens: the calculation
    /// service runs on this machine (the stand-in host over 064, on a free 127.0.0.1 port), the
    /// engine setting names it, the model is read and the main panels are initialised.
    /// </summary>
    internal static class Electrical
    {
        private static ServiceHost host;

        public static string ServiceAddress { get; private set; }

        public static void StartService()
        {
            if (host != null)
            {
                return;
            }
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            ServiceAddress = "http://127.0.0.1:" + port + "/EcodialCalculationService";
            host = EcodialServiceHost.Program.Open(new CalculationService(), ServiceAddress);
        }

        public static Document Load(string model, Func<string, string> change = null)
        {
            var lines = File.ReadAllLines(Path.Combine(Path.GetDirectoryName(typeof(Electrical).Assembly.Location), "Models", model));
            var path = Path.GetTempFileName();
            File.WriteAllLines(path, change == null ? lines : lines.Select(change));
            var application = (Application)Activator.CreateInstance(typeof(Application), true);
            return RevitHost.ModelFile.Load(application, path);
        }

        /// <summary>The main panels, their parameters read, and the project parameters, as 051's command prepares them.</summary>
        public static List<EcodialPanel> MainPanels(Document doc, string serviceAddress = null, CalculationMethod method = CalculationMethod.Circuits)
        {
            var epm = EcodialParameterManager.Instance;
            epm.CalculationMethod = method;
            epm.CalculationEngines = new List<EcodialEngineSettings>
            {
                new EcodialEngineSettings { RegulationArea = "IEC", ServiceAddress = serviceAddress ?? ServiceAddress, UIName = "IEC engine" },
            };
            var mainPanels = new List<EcodialPanel>();
            if (!EcodialPanel.GetMainPanels(doc, ref mainPanels))
            {
                return mainPanels;
            }
            foreach (var panel in mainPanels)
            {
                if (!epm.InitParameters(panel))
                {
                    throw new InvalidOperationException("Initialization of parameter data failed");
                }
            }
            using (var t = new Transaction(doc, "Create data element"))
            {
                t.Start();
                epm.GetProjectParameterGroup(new EcodialProject(doc), out EcodialParameterGroup _);
                t.Commit();
            }
            return mainPanels;
        }
    }
}
