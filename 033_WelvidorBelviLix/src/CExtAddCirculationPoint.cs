using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Command;
using Welvidor.RevitAPI.Element;
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    //
    // Summary:
    //     Specifies the protocol for confirming changes to the Revit database. This attribute
    //     should only be applied to classes that implement either the IExternalCommand or
    //     IExternalApplication interfaces.
    //
    [Transaction(TransactionMode.Manual)]
    //
    // Summary:
    //     Specifies the journaling that the Revit user interface will make to the Revit
    //     journal file. This attribute should only be applied to implementations of the
    //     IExternalCommand or IExternalApplication interfaces.
    //
    [Journaling(JournalingMode.NoCommandData)]
    [CommandId(CommandId.AddCirculationPoint)]
    [ARevDatasetDemand(true)]
    [ARevVirtualDbCategories(BuiltInCategory.OST_MechanicalEquipment)]
    public class CExtAddCirculationPoint : CExtAddProduct
    {
        private protected override CRevProduct selectProduct()
        {
            return selectedProduct();
        }

        /// <summary>The installation data is taken as given.</summary>
        private protected override unsafe bool getInstallationData(CRevProduct product, CMrvDeviceInstallationInfo* iData)
        {
            return true;
        }

        /// <summary>
        /// Installation is handed to installProductNew.
        /// </summary>
        private protected override bool installProduct(CRevProduct product)
        {
            return installProductNew(product);
        }

        /// <summary>
        /// Sets MC_R to half of a neighbouring pipe's diameter, looking through a pipe fitting to
        /// the element beyond it. For example, a diameter of 0.1 gives 0.05 in internal units. With
        /// several pipes, the last one found wins.
        /// </summary>
        private protected void setSize(CRevElement revElement)
        {
            Element element = null;
            CRevElement cRevElement = null;
            Pipe pipe = null;
            List<Element> list = null;
            // 0 is passed as the excluded ID, so all neighbours are listed.
            list = revElement.neighbourElements(0L);
            foreach (Element item in list)
            {
                element = item;
                if (ElementBase.CategoryOf64(element) == (long)BuiltInCategory.OST_PipeFitting)
                {
                    using (CRevElement fitting = new CRevElement(element))
                    {
                        cRevElement = fitting;
                        // The fitting's neighbours are listed without the starting element, so the
                        // search does not step back to it. The list is reassigned while the outer
                        // foreach still iterates the enumerator it took at the start.
                        list = cRevElement.neighbourElements(ElemId.GetValue(revElement.element.Id));
                        if (list.Count != 0)
                        {
                            // Only the first element beyond the fitting is checked.
                            element = list[0];
                        }
                    }
                }

                if (ElementBase.CategoryOf64(element) == (long)BuiltInCategory.OST_PipeCurves)
                {
                    pipe = (Pipe)element;
                    revElement.Parameters.setValue("MC_R", pipe.Diameter / 2.0);
                }
            }

            GC.KeepAlive(this);
        }
    }
}
