using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Command;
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
    [ARevDatasetDemand(false)]
    [CommandId(CommandId.AddPlug)]
    public class CExtAddPlug : CExtAddProduct
    {
        private FamilySymbol m_familySymbol;

        private FamilyInstance m_familyInstance;

        private XYZ m_installationPoint;

        private Level m_installationLevel;

        private Reference m_reference;

        private Connector m_curveConnector;

        private List<FamilySymbol> m_plugTypes;

        private List<Connector> m_openEndConnectors;

        private bool m_userCanceled;

        /// <summary>
        /// Repeats the base add-product flow until visibility checking fails, so the user can place
        /// several plugs in one run of the command.
        /// </summary>
        private protected override bool performCommandTasks()
        {
            // Reset on each run, or a cancel left from an earlier run would end the loop before
            // any plug is placed.
            m_userCanceled = false;

            // The loop's only exit is m_userCanceled, which is set only in checkProductVisibility;
            // a base flow that never calls that hook would loop forever.
            while (m_userCanceled == false)
            {
                base.performCommandTasks();
            }

            // Always reports success, since ending the loop is the normal way to finish.
            return true;
        }

        /// <summary>
        /// The plug installed is the type of the selected fitting; with nothing selected the user has
        /// ended the placing, which ends the repeat loop.
        /// </summary>
        private protected override CRevProduct selectProduct()
        {
            CRevProduct product = selectedProduct();
            if (product == null)
            {
                m_userCanceled = true;
            }
            return product;
        }

        private protected override FamilySymbol loadProduct(CRevProduct product)
        {
            // The product's family symbol is used directly, with no loading step.
            var res = product.familySymbol;GC.KeepAlive(this);
            return res;
        }

        //
        // Summary:
        //     Hook for sub-classes to override when visibility issues are resolved
        //
        // Returns:
        //     True if product can be installed to Revit document; False otherwise
        private protected override bool checkProductVisibility()
        {
            // A failed visibility check is how the repeat loop ends, so the cancel flag is set
            // before returning false.
            if (base.checkProductVisibility() == false)
            {
                m_userCanceled = true;
                return false;
            }
            return true;
        }


        //
        // Summary:
        //     Hook for sub-classes to override when checking if product installation is possible
        //
        // Returns:
        //     True if product can be installed to Revit document; False otherwise
        private protected override bool isInstallationPossible()
        {
            // Plugs are always treated as installable; no check is done here.
            return true;
        }

        //
        // Summary:
        //     Hook for sub-classes to override when checking if installation information (i.e.
        //     insertion point, installation level) is needed
        //
        // Returns:
        //     True if installation information is needed; False otherwise
        private protected override bool installationDataNeeded()
        {
            // No insertion point or level is asked for.
            return false;
        }

        //
        // Summary:
        //     Hook for sub-classes to override when retrieving product installation data (i.e.
        //     insertion point, installation level)
        //
        // Returns:
        //     True if installation data was retrieved successfully; False otherwise
        private protected unsafe override bool getInstallationData(CRevProduct product, CMrvDeviceInstallationInfo* iData)
        {
            // The installation data is left untouched and reported as retrieved.
            return true;
        }
    }
}
