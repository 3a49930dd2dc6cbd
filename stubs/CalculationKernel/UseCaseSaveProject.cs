// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.Controller
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalManualChoiceController;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalNetworkCalculation;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalNetworkSelectivity;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalResources;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalTopology;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalTopology.FunctionalBlocks;
    using JaldeMex.CustomerSoftware.Kernel.Notifying;

    /// <summary>Saves the project as XML: every block with its components and their property values.</summary>
    public class UseCaseSaveProject : UseCase
    {
        public UseCaseSaveProject(KernelController kc) : base(kc) { }
        public bool LaunchUseCase(Stream stream)
        {
            var network = Kc.CurrentProject.CurrentElectricalNetwork;
            if (network.FunctionalBlocks.Count == 0) return false;
            var doc = new XDocument(new XElement("Project",
                network.FunctionalBlocks.Select(b => new XElement("Block", new XAttribute("Type", b.BlockType),
                    b.ElectricalComponents.Values.Select(JaldeMex.Kernel.ExportNeutralFile.ExporterNeutralFile.ComponentElement)))));
            doc.Save(stream);
            return true;
        }
    }
}
