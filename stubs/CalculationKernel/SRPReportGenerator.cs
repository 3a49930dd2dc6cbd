// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.SRP.Report
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading.Tasks;
    using JaldeMex.CustomerSoftware.Kernel.Controller;
    using JaldeMex.CustomerSoftware.SRP.CompositeApplication.Infrastructure.Data;

    /// <summary>
    /// Stand-in report generator: writes a plain-text report of the calculated project (one line per component with
    /// its solution and results) in place of the word-processor document, on a worker thread.
    /// </summary>
    public class SRPReportGenerator
    {
        private readonly CultureInfo culture;
        private Project project;
        public SRPReportGenerator(CultureInfo culture) { this.culture = culture; }
        public event EventHandler<ReportGeneratorEventArgs> ReportGenerationComplete;

        public List<ReportItem> SplitReport(Project project, int mode)
        {
            var items = new List<ReportItem> { new ReportItem { Type = "Main", Name = project.CurrentElectricalNetwork.Name.DisplayedValue } };
            foreach (var board in project.CurrentElectricalNetwork.LVSwitchboardDictionary.Values)
                items.Add(new ReportItem { Type = "Switchboard", Name = board.Name.Value });
            return items;
        }

        public void InitBuilder(string srpDoc, string cascadingDoc, string discriminationDoc, string cablesDoc, CultureInfo culture, Project project, GuiProject guiProject, Image image, bool withImages)
        {
            this.project = project;
        }

        public void BuildReportAsync(string kind, Guid id, string type, string name, List<string> switchBoards)
        {
            Task.Run(() =>
            {
                var text = new StringBuilder();
                text.AppendLine(string.Format(culture, "Report {0}: {1}", kind, project.CurrentElectricalNetwork.Name.DisplayedValue));
                foreach (var c in project.CurrentElectricalNetwork.ElectricalComponents.Values)
                {
                    Kernel.ElectricalNetworkCalculation.ComponentCalculation r;
                    project.NetworkCalculationController.NetworkComponentCalculationDictionary.TryGetValue(c.Id, out r);
                    text.AppendLine(string.Format(culture, "{0}\t{1}\t{2}\t{3}", c.ElectricalNetworkComponentType, c.Name.DisplayedValue,
                        c.CurrentSolution != null ? c.CurrentSolution.SolutionLabel : string.Empty, r != null ? r.Ib.ToString("0.##", culture) + " A" : string.Empty));
                }
                var stream = new MemoryStream(Encoding.UTF8.GetBytes(text.ToString()));
                ReportGenerationComplete?.Invoke(this, new ReportGeneratorEventArgs(stream));
            });
        }
    }
}
