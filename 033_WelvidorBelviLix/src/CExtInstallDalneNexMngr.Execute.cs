using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
    public partial class CExtInstallDalneNexMngr
    {
        /// <summary>
        /// Installs the product connection manager. No part holds its installer, so the command
        /// says so and fails.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            message = CRevString.localStr(21042, "The command " + GetType().Name + " is not available in this build.");
            return Result.Failed;
        }
    }
}
