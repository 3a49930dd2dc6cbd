/*
 * Registers a developer preview command that uses manual transactions, skips view checking,
 * demands no dataset and declares no members of its own.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Architecture;



using Welvidor.RevitCommonUtils;
using Welvidor.RevitAPI.Element;


namespace Welvidor.BelviLix.Developer
{
    [Journaling(JournalingMode.NoCommandData)]
    [ARevIgnoreViewChecking(true)]
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    [ARevDatasetDemand(false)]
    public class CExtPreviewTool : CExtBaseCommand
    {
        #region Protected Methods
        #endregion
    }
}
