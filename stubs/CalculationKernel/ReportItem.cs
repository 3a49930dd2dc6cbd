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

    /// <summary>One report to generate: the main report, or the one of a switchboard.</summary>
    public class ReportItem
    {
        public Guid Id { get; } = Guid.NewGuid();
        public string Type { get; set; }
        public string Name { get; set; }
        public List<string> SwitchBoards { get; } = new List<string>();
        public ReportGenerationStatus Status { get; set; }
    }
}
