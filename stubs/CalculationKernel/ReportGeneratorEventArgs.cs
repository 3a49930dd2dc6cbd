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

    public class ReportGeneratorEventArgs : EventArgs
    {
        public ReportGeneratorEventArgs(MemoryStream stream) { ReportStream = stream; }
        public MemoryStream ReportStream { get; }
    }
}
