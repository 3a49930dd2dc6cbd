/*
 * Checks, before a command runs, that the project has the dataset its property arrays come from; a
 * command that lists no arrays needs no dataset at all.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Project;
using Welvidor.BelviLix.Interfaces;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The command reads property arrays, which come from the project's dataset.
    /// </summary>
    public class CRevPropertyArrayDemand : IRevEnvironmentDemand
    {
        public List<PropertyArrayId> requiredArrays { get; } = new List<PropertyArrayId>();

        public bool isMet(Document document, out string message)
        {
            message = null;
            // The count test comes first and || stops there, so an empty list never builds a
            // DatasetDocumentReference and is met even on a project with no dataset.
            if (requiredArrays.Count == 0 || new DatasetDocumentReference(document).IsConnected)
            {
                return true;
            }
            message = CRevString.localStr(21038, "This command reads the dataset's " + string.Join(", ", requiredArrays) + " data, and the project has no dataset.");
            return false;
        }
    }
}
