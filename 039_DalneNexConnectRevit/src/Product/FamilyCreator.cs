/*
 * Builds a Revit family symbol for a product inside one transaction on the active document. Create
 * fills CProductDataSettings from the product data and reads its dimensions. It then passes the
 * settings and the open transaction to CFamilyCreator, which works from the FamilyTemplates folder
 * next to this assembly. The transaction is rolled back with an error listing on API failure and
 * committed otherwise.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DalneNex.Connect.Common;
using DalneNex.Connect.Revit.Product.Hood;
using RenriRix.Interfaces;
using System;
using System.Linq;
using Welvidor.RevitCommonUtils;
using PCommon = Welvidor.RevitCommonUtils;

namespace DalneNex.Connect.Revit.Product
{
    public class FamilyCreator
    {
        private readonly UIDocument uiDocument;
        private readonly Application application;
        private readonly string appName;
        /// <summary>
        /// Written through ref by CreateFamily and returned by Create; being a field, it persists
        /// between calls on the same instance.
        /// </summary>
        private FamilySymbol familySymbol;

        public FamilyCreator(UIDocument uiDocument,
                        Application application,
                        string appName)
        {
            this.uiDocument = uiDocument;
            this.application = application;
            this.appName = appName;
        }

        public FamilySymbol Create(IProductData productData)
        {
            string TransactionName = "Create family";

            var tran = new Transaction(uiDocument.Document, TransactionName);

            tran.Start();

            // For SizingMode 2 or lower, a non-blank VariantID replaces the product ID. For
            // example, SizingMode 1 with VariantID "V-7" uses "V-7", while SizingMode 3 uses
            // ProductID.
            CProductDataSettings cProductDataSettings = new CProductDataSettings
            {
                SourceQb = productData.QpdStream,
                ProductID = productData.SizingMode <= 2 && !string.IsNullOrWhiteSpace(productData.VariantID) ? productData.VariantID : productData.ProductID,
                VariantID = productData.VariantID,
                SizingMode = productData.SizingMode,
                RfaName = RfaNameFormatter.GetRfaName(productData, this.uiDocument)
            };

            // Called before CreateFamily so the settings carry the product dimensions when they
            // are passed on.
            cProductDataSettings.GetProductDimensions();

            var action = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + @"\FamilyTemplates";
            var result = new CFamilyCreator(application, uiDocument.Document, action).CreateFamily(cProductDataSettings, tran, ref familySymbol);

            // Only apiOperationFailure rolls back; every other result type is committed, and each
            // result entry is listed in the error text as objectId: description.
            if (result.result == COperationResult.ResultType.apiOperationFailure)
            {
                tran.RollBack();
            ErrorUtils.ShowErrorMessage(String.Join(Environment.NewLine, result.Select(o => o.objectId + ": " + o.description)));

            }
            else
            {
                tran.Commit();
            }

            return familySymbol;
        }
    }
}
