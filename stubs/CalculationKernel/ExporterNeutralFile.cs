// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.Kernel.ExportNeutralFile
{
    using System.Globalization;
    using System.Linq;
    using System.Xml.Linq;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalNetworkCalculation;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalTopology;

    /// <summary>Writes a calculated network as neutral-file XML: each component with its properties, solution and results.</summary>
    public class ExporterNeutralFile
    {
        private readonly ElectricalNetwork network;
        private readonly Data.ElectricalProject project;
        private readonly NetworkCalculationController calculation;

        public ExporterNeutralFile(ElectricalNetwork network, Data.ElectricalProject project, NetworkCalculationController calculation)
        {
            this.network = network; this.project = project; this.calculation = calculation;
        }

        public XDocument Build()
        {
            return new XDocument(new XElement("NeutralFile",
                new XElement("Project", new XAttribute("Name", project.Name ?? string.Empty),
                    new XElement("Network", new XAttribute("Name", network.Name.Value ?? string.Empty),
                        network.ElectricalComponents.Values.Select(c => WithResults(ComponentElement(c), c))))));
        }

        public void Export(string path) { Build().Save(path); }

        private XElement WithResults(XElement element, ElectricalNetworkComponent c)
        {
            ComponentCalculation r;
            if (calculation != null && calculation.NetworkComponentCalculationDictionary.TryGetValue(c.Id, out r))
            {
                element.Add(new XElement("Results",
                    new XAttribute("Ib", F(r.Ib)), new XAttribute("In", F(r.In)), new XAttribute("Csa", F(r.Csa)), new XAttribute("Iz", F(r.Iz)),
                    new XAttribute("DeltaU", F(r.DeltaU)), new XAttribute("CumulatedDeltaU", F(r.CumulatedDeltaU)), new XAttribute("Ik", F(r.Ik))));
            }
            return element;
        }

        private static string F(double d) { return d.ToString("0.###", CultureInfo.InvariantCulture); }

        /// <summary>A component as XML: type, name, solution and every electrical property by key.</summary>
        public static XElement ComponentElement(ElectricalNetworkComponent c)
        {
            var props = c.ElectricalComponent.GetType().GetProperties()
                .Where(p => typeof(ElectricalProperty).IsAssignableFrom(p.PropertyType))
                .Select(p => (ElectricalProperty)p.GetValue(c.ElectricalComponent, null))
                .Where(p => p != null);
            return new XElement("Component",
                new XAttribute("Id", c.Id), new XAttribute("Type", c.ElectricalNetworkComponentType), new XAttribute("Name", c.Name.Value ?? string.Empty),
                new XAttribute("Solution", c.CurrentSolution != null ? c.CurrentSolution.SolutionLabel ?? string.Empty : string.Empty),
                props.Select(p => new XElement("Property", new XAttribute("Key", p.Key), Convert(p.RawValue))));
        }

        private static string Convert(object o) { return System.Convert.ToString(o, CultureInfo.InvariantCulture) ?? string.Empty; }
    }
}
