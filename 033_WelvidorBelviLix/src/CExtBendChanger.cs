/*
 * Registers the bend changer command id with manual transactions; the class adds no members, so
 * all behavior comes from CExtBaseCommand.
 */
namespace Welvidor.BelviLix
{
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.IFC;
    using Autodesk.Revit.DB.Mechanical;
    using Welvidor;
    using Welvidor.BelviLix.Command;
    using Welvidor.RevitAPI.Element;

    [CommandId(CommandId.BendChanger), Transaction(TransactionMode.Manual), Journaling(JournalingMode.NoCommandData), ARevDatasetDemand(false)]
    public class CExtBendChanger : CExtBaseCommand
    {
    }
}
