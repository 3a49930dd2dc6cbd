/*
 * Developer command that sets the calculation mode of every piping system type in the document to
 * DoNotCalculate, all inside one transaction. It demands no dataset and carries the
 * virtual-database-category value 28.
 */
using System;
using System.Collections.Generic;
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
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    [ARevDatasetDemand(false)]
    [ARevVirtualDbCategories(28)]
    public class CExtTestFunc1 : CExtBaseCommand
    {
        #region Protected Methods
        /// <summary>
        /// Returns true whenever no exception is thrown. An empty list of system types gives an
        /// empty commit and still returns true.
        /// </summary>
        private protected override bool performCommandTasks()
        {
            Transaction t = null;
            PipingSystemType pipingSystem;
            List<PipingSystemType> pipingSystems = null;

            pipingSystem = null;
            t = new Transaction(m_document, "turn off system calc");
            using (t)
            {
                t.Start();
                pipingSystems = ElementIter.PipingSystemTypes(m_document);

                foreach (PipingSystemType systemType in pipingSystems)
                {
                    // The duct enum value DoNotCalculate is the one passed for piping systems
                    // here.
                    CRevSystem.changeCalculationMode(systemType, DuctCalculationMethod.DoNotCalculate);
                }


                // A single commit, so either every system type changes or, if an exception escapes
                // first, none does.
                t.Commit();

                GC.KeepAlive(this);
                return true;
            }//using
        }//performCommandTasks

        #endregion

    }
}
