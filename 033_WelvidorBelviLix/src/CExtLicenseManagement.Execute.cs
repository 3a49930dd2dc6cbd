/*
 * Runs the license-management command through the shared command executer and maps its boolean
 * outcome to a Revit Result; with no open document the executer receives null.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
    public partial class CExtLicenseManagement
    {
        public CommandId Id => CommandUtils.SeekForCommandId(GetType());

        /// <summary>Runs the command through the command executer, with no model demands.</summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return CommandExecuter.Instance.ExecuteCommand(this, commandData.Application.ActiveUIDocument?.Document) ? Result.Succeeded : Result.Failed;
        }
    }
}
