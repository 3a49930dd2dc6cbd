/*
 * Developer command using manual transactions and the virtual-database-category value 28, with no
 * dataset demand. Its body declares no members.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Architecture;

using Welvidor.RevitAPI.Element;

using Welvidor.RevitCommonUtils;



namespace Welvidor.BelviLix.Developer
{
    [Journaling(JournalingMode.NoCommandData)]
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    [ARevDatasetDemand(false)]
    [ARevVirtualDbCategories(28)]
    public class CExtTestFunc3 : CExtBaseCommand
    {
        #region Protected Methods
        #endregion

    }
}
