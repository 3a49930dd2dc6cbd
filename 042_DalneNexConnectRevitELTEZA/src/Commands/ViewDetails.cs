/*
 * Collects the distinct firestop detail values from mechanical equipment instances of the
 * configured manufacturer in the active Revit document, serializes them as a JSON string array,
 * and stores that array as the product selection's operation data. StartPreOperation expects
 * ExternalCommandData as its first parameter, and productSelection must initialize from it before
 * the scan runs. Any exception is shown in a message box and reported as false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using BelviLix.Plugins.ForMCC;
using BelviLix.Plugins.Revit;
using BelviLix.Plugins.Revit.ForMCC;

using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.MCC;
using DalneNex.Connect.Revit.Commands;

namespace DalneNex.Connect.Revit.ELTEZA.Commands {
    [Transaction(TransactionMode.Manual)]
    public sealed class ViewDetails : InsertCommandBase, IExternalCommand {
        private UIDocument revitUiDoc;

        public ViewDetails() : base() {
            // The product selection is built from the shared settings and this command's feature
            // info, then object-handle collection is switched off on that same info.
            productSelection = new ProductSelection(MCCApp.AllSettings, Info);
            Info.CollectObjectHandles = false;
            InvokeOnFeatureCreated();
        }

        /// <summary>
        /// Static, so every instance reads and writes the same feature info through Info.
        /// </summary>
        public static ConnectFeatureInfo FeatureInfo { get; set; }
        public override ConnectFeatureInfo Info { get => FeatureInfo; set => FeatureInfo = value; }
        protected override string AppName => MCCApp.AllSettings.AppName;

        public override bool StartPreOperation(params object[] parameters) {
            try {
                // A missing, empty or non-ExternalCommandData argument yields null, which the next
                // check turns into false without showing a message.
                ExternalCommandData cmdData = (parameters?.Length > 0) ? parameters.First() as ExternalCommandData : null;
                if (cmdData?.Application.ActiveUIDocument == null || !productSelection.Initialize(cmdData)) return false;

                revitUiDoc = cmdData.Application.ActiveUIDocument;
                List<string> productDetails = new List<string>();

                IEnumerable<Element> products = RevitUtils.GetFamilyInstancesByCategoryAndManufacturer(revitUiDoc, BuiltInCategory.OST_MechanicalEquipment, MCCApp.AllSettings.ManufacturerName);
                // Thrown exceptions are caught below and become the message box text.
                if (!products.Any()) throw new Exception("Could not find any products from the project. Please insert products first.");

                foreach (Element product in products) {
                    string detail = product.GetNamedStringParameter("ELTEZA firestop detail", out _);
                    // Linear search keeps first-seen order; a null detail is added once and then
                    // compared like any other value.
                    if (!productDetails.Exists(d => string.Equals(d, detail))) productDetails.Add(detail);
                }

                if (!productDetails.Any()) throw new Exception("Could not read products details from the project.");

                // For example, details "A", "B", "A" become ["A","B"].
                string operationData = Newtonsoft.Json.JsonConvert.SerializeObject(productDetails);
                productSelection.OperationData = operationData;
                return true;
            }
            catch (Exception ex) {
                MessageBox.Show($"View product details failed.{Environment.NewLine}{ex.Message}", AppName, MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }
        }

        /// <summary>
        /// Revit's entry call is forwarded to the inherited Execute.
        /// </summary>
        Result IExternalCommand.Execute(ExternalCommandData commandData, ref string message, ElementSet elements) => Execute(commandData, ref message, elements);
    }
}
