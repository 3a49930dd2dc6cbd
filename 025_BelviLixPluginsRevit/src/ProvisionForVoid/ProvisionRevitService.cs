/*
 * Revit side of the provision service. GetProvisions gathers provision-for-void instances, from
 * the pre-selection or else from an interactive pick limited by ProvisionFilter, and reads them
 * with ProvisionReader. InsertProvisionProduct inserts one product through
 * RevitProvisionProductsService and reports the result in a message box. Initialize must run first
 * so that RevitUiApp and UiDocument are set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using BelviLix.Plugins.Common;
using BelviLix.Plugins.Models.CustomerData;
using BelviLix.Plugins.Models.Provision;
using BelviLix.Plugins.Revit.Filters;
using BelviLix.Plugins.Services;

namespace BelviLix.Plugins.Revit.ProvisionForVoid
{
    public class ProvisionRevitService : global::BelviLix.Plugins.Services.ProvisionService
    {
        protected UIApplication RevitUiApp { get; set; }
        protected UIDocument UiDocument { get; set; }

        public void Initialize(UIApplication revitUiApplication, UIDocument revitUiDocument)
        {
            RevitUiApp = revitUiApplication;
            UiDocument = revitUiDocument;
        }

        public override ProvisionForVoids GetProvisions(bool selectSingle = false)
        {
            var reader = new ProvisionReader(RevitUiApp);

            // A pre-selection wins over prompting; in single mode more than one pre-selected
            // instance throws.
            if (reader.PreSelectedInstances(out var familyInstances))
            {
                if (selectSingle && familyInstances.Count > 1)
                    throw new Exception("Only single pre-selected provision for void instance is allowed.");
            }
            else
            {
                var caption = CustomerSpecificData.ApplicationNameAndVersion;
                if (selectSingle)
                {
                    var element = UiDocument.SelectSingle(new ProvisionFilter(), caption,
                        "Select single provision for void instance, cancel selection with ESC button",
                        out var cancelOperation, ObjectType.Element);
                    // A cancelled pick adds nothing, so the list stays empty and GetProvisions
                    // returns null.
                    if (!cancelOperation)
                        familyInstances.Add(element as FamilyInstance);
                }
                else
                {
                    var elements = UiDocument.SelectSingleOrMultiple(new ProvisionFilter(), caption,
                        "Select single or multiple provision for void instances, cancel selection with ESC button",
                        out var cancelOperation, ObjectType.Element);
                    if (!cancelOperation)
                        familyInstances = elements.Select(element => element as FamilyInstance).ToList();
                }
            }

            // Null, not an empty collection, means no instance was chosen.
            return familyInstances.Any() ? reader.ReadProvisionData(familyInstances) : null;
        }

        public override string InsertProvisionProduct(ProvisionForVoids provisionForVoids, ProvisionProducts provisionProducts)
        {
            // More than one product throws before anything is inserted.
            if (provisionProducts.Count > 1) throw new Exception("Only single product is allowed");

            var insertedInstances = new List<string>();
            var service = new RevitProvisionProductsService(UiDocument, provisionProducts, insertedInstances);

            var success = service.AddProducts(provisionForVoids, CustomerSpecificData.XRecordApplicationName, out int productsAmount, out string error);

            var header = CustomerSpecificData.ApplicationNameAndVersion;
            string message;
            if (success)
            {
                // The word follows the count, so 1 gives "product" and 0 or 3 gives "products".
                var productText = productsAmount == 1 ? "product" : "products";
                message = $"Fire seal {productText} inserted to project and model.";
                MessageBox.Show(message, header, MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                var productText = productsAmount == 1 ? "product" : "products";
                message = $"Fire seal {productText} insert failed." + Environment.NewLine + error;
                MessageBox.Show(message, header, MessageBoxButton.OK, MessageBoxImage.Error);
            }

            // The result is reported only through the message box; the return value is always
            // empty.
            return string.Empty;
        }
    }
}
