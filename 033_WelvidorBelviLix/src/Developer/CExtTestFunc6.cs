/*
 * Developer command with manual transactions, no dataset demand and the virtual-database-category
 * value 28. It declares no members of its own.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Architecture;


namespace Welvidor.BelviLix.Developer
{
    [Journaling(JournalingMode.NoCommandData)]
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    [ARevDatasetDemand(false)]
    [ARevVirtualDbCategories(28)]
    public class CExtTestFunc6 : CExtBaseCommand
    {
        #region Protected Methods
        #endregion
    }
}
