// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ExportRapsodie
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using JaldeMex.CustomerSoftware.Kernel.Controller;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalNetworkCalculation;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalTopology;
    using JaldeMex.Kernel.ExportNeutralFile;

    /// <summary>The neutral file of a network with its switchboard files listed.</summary>
    public class ExportNeutralFileRapsodie
    {
        private readonly ExporterNeutralFile exporter;
        private readonly Dictionary<NetLVSwitchboard, string> files;

        public ExportNeutralFileRapsodie(ElectricalNetwork network, JaldeMex.Kernel.ExportNeutralFile.Data.ElectricalProject project, NetworkCalculationController calculation, Dictionary<NetLVSwitchboard, string> files)
        {
            exporter = new ExporterNeutralFile(network, project, calculation);
            this.files = files;
        }

        public void Export(string path)
        {
            var doc = exporter.Build();
            doc.Root.Add(new XElement("Switchboards", files.Select(f => new XElement("Switchboard", new XAttribute("Name", f.Key.Name.Value ?? string.Empty), new XAttribute("File", Path.GetFileName(f.Value))))));
            doc.Save(path);
        }
    }
}
