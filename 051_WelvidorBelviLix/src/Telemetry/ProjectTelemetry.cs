using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Telemetry
{
    /// <summary>
    /// One project's telemetry session: its id and the commands run in it, counted per application.
    /// </summary>
    class ProjectTelemetry
    {
        private readonly Dictionary<CommandCountApp, int> commandCounts = new Dictionary<CommandCountApp, int>();

        public ProjectTelemetry(Document doc)
        {
            Id = ProjectTelemetryId(doc);
        }

        public Guid Id { get; }

        /// <summary>True once the project's document is closing.</summary>
        public bool Closing { get; private set; }

        /// <summary>The same id for the same project file in every session: made from its path (or title when unsaved).</summary>
        public static Guid ProjectTelemetryId(Document doc)
        {
            string name = string.IsNullOrEmpty(doc.PathName) ? doc.Title : doc.PathName;
            using (var md5 = MD5.Create())
            {
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(name ?? string.Empty)));
            }
        }

        public int GetCommandCount(CommandCountApp app)
        {
            return commandCounts.TryGetValue(app, out int count) ? count : 0;
        }

        public void IncreaseCommandCount(CommandCountApp app)
        {
            commandCounts[app] = GetCommandCount(app) + 1;
        }

        public void ResetCommandCount(CommandCountApp app)
        {
            commandCounts[app] = 0;
        }

        public void PrepareClosing()
        {
            Closing = true;
        }
    }
}
