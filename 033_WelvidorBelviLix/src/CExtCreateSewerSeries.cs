/*
 * Declares the sewer-series command through attributes alone: journaling from command data, pipe
 * and fitting categories, a required dataset and manual transactions; all its behaviour is
 * inherited from CExtBaseCommand.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Interop.Calculation;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    [JournalingAttribute(JournalingMode.UsingCommandData)]
    [ARevVirtualDbCategories(BuiltInCategory.OST_PipeCurves, BuiltInCategory.OST_PipeFitting)]
    [CommandId(Welvidor.BelviLix.Command.CommandId.CreateSewerSeries)]
    [ARevDatasetDemandAttribute(true)]
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    public class CExtCreateSewerSeries : CExtBaseCommand
    {
    }
}
