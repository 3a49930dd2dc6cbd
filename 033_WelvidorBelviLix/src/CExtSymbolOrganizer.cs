/*
 * Defines a command limited to floor and ceiling plan views that demands a dataset. Its helper
 * keeps only those family instances whose family yields a non-empty symbol id from
 * CMagiProductData. A static constructor gives the class one generated id string.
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
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
    [Autodesk.Revit.Attributes.Journaling(Autodesk.Revit.Attributes.JournalingMode.NoCommandData)]
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    [CommandId(CommandId.CmdSymbolOrganizer)]
    [ARevDatasetDemand(true)]
    [ARevValidViewTypeAttribute(ViewType.FloorPlan, ViewType.CeilingPlan)]

    public class CExtSymbolOrganizer : CExtBaseCommand
    {
        /// <summary>
        /// Assigned once by the static constructor to a new GUID string, so every instance shares
        /// one value for the life of the process.
        /// </summary>
        private static string m_VmId;

        private List<FamilyInstance> m_elements;
        private XYZ m_location;

        /// <summary>
        /// Returns a new list, never null, in input order; elements that are not FamilyInstance are
        /// dropped, and an empty input gives an empty list.
        /// </summary>
        private List<FamilyInstance> getSelectedInstances(List<Element> elementList)
        {

            FamilyInstance fam = null;

            List<FamilyInstance> elementsToRepair = null;

            elementsToRepair = new List<FamilyInstance>();

            foreach (Element elem in elementList)
            {
                fam = elem as FamilyInstance;
                if (fam != null)
                {
                    CMagiProductData productData = new CMagiProductData(fam.Symbol.Family);
                    string systemTypeId = productData.symbolId;

                    // A null or empty symbol id drops the instance; any other value keeps it.
                    if (!String.IsNullOrEmpty(systemTypeId)) // it is belvilix element
                    {

                        elementsToRepair.Add(fam);


                    }

                }
            }

            // Keeps this instance reachable by the garbage collector until this point.
            GC.KeepAlive(this);

            return elementsToRepair;
        }



        /// <summary>
        /// Runs once, before the class is first used, so m_VmId is set before any instance code
        /// reads it.
        /// </summary>
        static CExtSymbolOrganizer()
        {
            Guid guid;
            guid = Guid.NewGuid();

            m_VmId = guid.ToString();
        }

    }
}
