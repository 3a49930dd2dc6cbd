/*
 * Inserts ELTEZA fire-stop products into the open Revit document from a product data set. Install
 * deserializes the set's CustomData JSON into ProvisionProducts, writes each product's embedded
 * family stream to one of four fixed .rfa paths, attaches the parameter-name mapping, and hands
 * everything to RevitProvisionProductsService. The four family paths are computed when the object
 * is created and read MCCApp.AllSettings, so the module must be initialized first. Empty data or
 * family failures show a message box and then throw, while a service failure only shows a message.
 */
using Autodesk.Revit.UI;
using BelviLix.Plugins.Extensions;
using BelviLix.Plugins.Models.Provision;
using BelviLix.Plugins.Revit.ProvisionForVoid;
using DalneNex.Connect.Common;
using RenriRix.Data;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace DalneNex.Connect.Revit.ELTEZA
{
    public class ProductInstaller
    {
        /// <summary>
        /// All four paths share the manufacturer's temp folder and differ only by file name; each
        /// insert overwrites them.
        /// </summary>
        public string CircularFamilyFile { get; set; } = Path.Combine(GenericUtils.GetSelectionToolTempPath(MCCApp.AllSettings.ManufacturerName), "ELTEZA_Circular.rfa");
        public string RectangularFamilyFile { get; set; } = Path.Combine(GenericUtils.GetSelectionToolTempPath(MCCApp.AllSettings.ManufacturerName), "ELTEZA_Rectangular.rfa");
        public string CircularResFamilyFile { get; set; } = Path.Combine(GenericUtils.GetSelectionToolTempPath(MCCApp.AllSettings.ManufacturerName), "ELTEZA_Circular_Res.rfa");
        public string RectangularResFamilyFile { get; set; } = Path.Combine(GenericUtils.GetSelectionToolTempPath(MCCApp.AllSettings.ManufacturerName), "ELTEZA_Rectangular_Res.rfa");

        public ProductInstaller(UIDocument revitUiDocument, string appName, ProductDataSet productDataSet, ProvisionForVoids provisionForVoids)
        {
            RevitUiDoc = revitUiDocument;
            AppName = appName;
            ProductDataSet = productDataSet;
            ProvisionForVoids = provisionForVoids;
        }

        public ProvisionForVoids ProvisionForVoids { get; set; }
        public UIDocument RevitUiDoc { get; set; }
        public string AppName { get; set; }
        public ProductDataSet ProductDataSet { get; set; }

        /// <summary>
        /// Returns true whenever it completes; each failure before insertion shows an error box and
        /// throws instead of returning false.
        /// </summary>
        public bool Install(System.Type commandType)
        {
            string resultMessage;
            var customData = ProductDataSet.CustomData;
            if (string.IsNullOrEmpty(customData))
            {
                resultMessage = "No products for insert operation.";
                MessageBox.Show(resultMessage, AppName, MessageBoxButton.OK, MessageBoxImage.Error);
                throw new Exception(resultMessage);
            }

            // A JSON null literal deserializes to null, which the check below treats like an empty
            // product list.
            var products = JsonConvert.DeserializeObject<ProvisionProducts>(customData);
            if (products == null || !products.Any())
            {
                resultMessage = "No products for insert operation.";
                MessageBox.Show(resultMessage, AppName, MessageBoxButton.OK, MessageBoxImage.Error);
                throw new Exception(resultMessage);
            }

            // Fills products.FamilyInfo with paths to freshly written .rfa files, which the
            // service receives below.
            if (!HandleFamilyFiles(ref products))
            {
                resultMessage = "Revit family handling failure.";
                MessageBox.Show(resultMessage, AppName, MessageBoxButton.OK, MessageBoxImage.Error);
                throw new Exception(resultMessage);
            }

            SetProductsData(ref products);

            var voidIds = new List<string>();
            // Only the InsertForVoid command passes the unique ids of the given provisions; other
            // commands pass an empty list.
            if (commandType == typeof(Commands.InsertForVoid))
            {
                voidIds.AddRange(ProvisionForVoids.Select(p => p.UniqueId));
            }

            var service = new RevitProvisionProductsService(RevitUiDoc, products, voidIds);
            // ElementKey comes from AppSettings, where initialization sets it to the module's
            // element key.
            var result = service.AddProducts(ProvisionForVoids, MCCApp.AllSettings.ElementKey, out int addedCount, out string errors);

            MessageBoxImage msgBoxImg;
            if (result)
            {
                // Example: addedCount 3 gives "3 products inserted to project."; 1 gives "1
                // product inserted to project."
                var txt = addedCount == 1 ? " product" : " products";
                resultMessage = addedCount + txt + " inserted to project.";
                msgBoxImg = MessageBoxImage.Information;
            }
            else
            {
                // On failure the count only picks singular or plural wording, e.g. 0 yields
                // "Products insert failed."
                var txt = addedCount == 1 ? "Product" : "Products";
                resultMessage = txt + " insert failed.";
                msgBoxImg = MessageBoxImage.Error;
            }

            MessageBox.Show(resultMessage, AppName, MessageBoxButton.OK, msgBoxImg);

            return true;
        }

        /// <summary>
        /// Reports every failure as false rather than throwing, including exceptions caught below;
        /// Install turns false into its error message.
        /// </summary>
        private bool HandleFamilyFiles(ref ProvisionProducts products)
        {
            try
            {
                var productDatas = ProductDataSet.ProductDataList.Where(productData => productData.HasRfaStream).ToList();
                // No product carrying a family stream means nothing can be inserted, so this
                // counts as failure.
                if (!productDatas.Any()) return false;

                // Family files left from an earlier run are removed before new streams are
                // written.
                if (!string.IsNullOrEmpty(CircularFamilyFile)) if (File.Exists(CircularFamilyFile)) File.Delete(CircularFamilyFile);
                if (!string.IsNullOrEmpty(CircularResFamilyFile)) if (File.Exists(CircularResFamilyFile)) File.Delete(CircularResFamilyFile);
                if (!string.IsNullOrEmpty(RectangularFamilyFile)) if (File.Exists(RectangularFamilyFile)) File.Delete(RectangularFamilyFile);
                if (!string.IsNullOrEmpty(RectangularResFamilyFile)) if (File.Exists(RectangularResFamilyFile)) File.Delete(RectangularResFamilyFile);

                // Replaces any FamilyInfo that came from the JSON, so only the entries built here
                // reach the service.
                products.FamilyInfo = new List<BelviLix.Plugins.Models.Provision.FamilyInfo>();
                foreach (var productData in productDatas)
                {
                    string familyFile = string.Empty;
                    // Classification is by substring of the lowercased code, with "circ" tested
                    // before "rec"; e.g. "CIRC-RES-110" contains both "circ" and "res" and maps to
                    // the circular revisable family.
                    var pCode = productData.ProductCode.ToLower();
                    if (pCode.Contains("circ") && !pCode.Contains("res"))
                    {
                        familyFile = CircularFamilyFile;
                        products.FamilyInfo.Add(new BelviLix.Plugins.Models.Provision.FamilyInfo()
                        { FilePath = familyFile, Name = "ELTEZA - Circular", Type = FamilyType.Circular });
                    }
                    else if (pCode.Contains("circ") && pCode.Contains("res"))
                    {
                        familyFile = CircularResFamilyFile;
                        products.FamilyInfo.Add(new BelviLix.Plugins.Models.Provision.FamilyInfo()
                        { FilePath = familyFile, Name = "ELTEZA - CircularRes", Type = FamilyType.CircularRevisable });
                    }
                    else if (pCode.Contains("rec") && !pCode.Contains("res"))
                    {
                        familyFile = RectangularFamilyFile;
                        products.FamilyInfo.Add(new BelviLix.Plugins.Models.Provision.FamilyInfo()
                        { FilePath = familyFile, Name = "ELTEZA - Rectangular", Type = FamilyType.Rectangular });
                    }
                    else if (pCode.Contains("rec") && pCode.Contains("res"))
                    {
                        familyFile = RectangularResFamilyFile;
                        products.FamilyInfo.Add(new BelviLix.Plugins.Models.Provision.FamilyInfo()
                        { FilePath = familyFile, Name = "ELTEZA - RectangularRes", Type = FamilyType.RectangularRevisable });
                    }

                    // A code matching none of the four shapes aborts the whole step; files already
                    // written stay on disk.
                    if (string.IsNullOrEmpty(familyFile)) return false;

                    // Products of the same shape target the same path, so a later stream
                    // overwrites an earlier one while each still adds a FamilyInfo entry.
                    var result = productData.RfaStream.WriteToFile(familyFile);
                    if (!result) return false;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Maps product data keys such as VolumeL to the ELTEZA Revit parameter names;
        /// products.ParameterNames must be non-null after deserialization, or Add throws.
        /// </summary>
        private void SetProductsData(ref ProvisionProducts products)
        {
            products.ParameterNames.Add("ProductCode", ParameterNames.ProductCode);
            products.ParameterNames.Add("ProductDetail", ParameterNames.ProductDetail);
            products.ParameterNames.Add("VolumeL", ParameterNames.Volume);
            products.ParameterNames.Add("LengthM", ParameterNames.Length);
            products.ParameterNames.Add("AreaSqM", ParameterNames.Area);
            products.ParameterNames.Add("Amount", ParameterNames.Amount);
        }
    }
}
