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

    /// <summary>Lists the switchboards that have a range set and writes one file per switchboard.</summary>
    public class ExporterRapsodieNeutralFile
    {
        public Dictionary<NetLVSwitchboard, string> DataDict { get; } = new Dictionary<NetLVSwitchboard, string>();

        public List<NetLVSwitchboard> ListElements(Project project)
        {
            return project.CurrentElectricalNetwork.LVSwitchboardDictionary.Values.Where(b => !string.IsNullOrEmpty(b.Range.Value)).ToList();
        }

        public void ExportElements(List<NetLVSwitchboard> boards, string directory)
        {
            foreach (var board in boards)
            {
                var path = Path.Combine(directory, string.Format("Switchboard_{0}.xml", string.IsNullOrEmpty(board.Name.Value) ? board.Id.ToString() : board.Name.Value));
                new XDocument(new XElement("Switchboard", new XAttribute("Name", board.Name.Value ?? string.Empty),
                    new XAttribute("Range", board.Range.Value ?? string.Empty), new XAttribute("IP", board.IP.Value ?? string.Empty))).Save(path);
                DataDict[board] = path;
            }
        }
    }
}
