using System.Diagnostics;
using JaldeMex.EAP.Plugin.Helpers;

namespace JaldeMex.EAP.Plugin
{
    /// <summary>
    /// The trace of the calculation steps (Calculate.Call_ViewFoliotage): each entry goes to the
    /// plug-in's trace output, as PluginManager's measures do.
    /// </summary>
    public class Analysis
    {
        public static Analysis Instance
        {
            get { return LazySingleton<Analysis>.Instance; }
        }

        public void AppendData(string data)
        {
            Trace.WriteLine(data);
        }
    }
}
