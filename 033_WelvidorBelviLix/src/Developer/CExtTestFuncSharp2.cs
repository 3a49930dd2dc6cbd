/*
 * Developer command that passes the UI application and the selector 2 to DeveloperFeature.Do and
 * returns that call's result. It uses manual transactions, demands no dataset and carries the
 * virtual-database-category value 28.
 */
using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Architecture;



using Welvidor.RevitCommonUtils;
using Welvidor.RevitAPI.Element;


using Welvidor.BelviLix.Features.Developer;

namespace Welvidor.BelviLix.Developer
{
    [Journaling(JournalingMode.NoCommandData)]
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    [ARevDatasetDemand(false)]
    [ARevVirtualDbCategories(28)]
    public class CExtTestFuncSharp2 : CExtBaseCommand
    {
        #region Protected Methods
        private protected override bool performCommandTasks()
        {
            // The command succeeds exactly when DeveloperFeature.Do returns true. Changing the
            // number selects a different entry in DeveloperFeature.
            bool status = DeveloperFeature.Do(m_uiApplication, 2);
            GC.KeepAlive(this);
            return status;
        }//performCommandTasks

        #endregion
    }
}
