using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.RevitCommonUtils.Environment
{
    /// <summary>
    /// A monitored Revit command that is about to run, and the document it runs on.
    /// </summary>
    public class CommandUsageArgs : EventArgs
    {
        public CommandUsageArgs(Document document, RevitCommandId commandId)
        {
            Document = document;
            CommandId = commandId;
        }

        public Document Document { get; }

        public RevitCommandId CommandId { get; }
    }
}
