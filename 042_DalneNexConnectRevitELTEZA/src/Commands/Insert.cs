/*
 * Runs a three-stage product insertion for provision-for-void family instances. StartPreOperation
 * takes preselected provisions, the user's pick, or every provision in the document, and reads
 * their data into ProvisionForVoids. In the take-all case, HandleExistingProducts first reconciles
 * the manufacturer's products already placed: a product that still matches its provision is kept,
 * its provision is resized and dropped from the list, and any other product is deleted. The
 * remaining provisions are serialized into productSelection.OperationData. StartOperation checks
 * that product data came back, and StartPostOperation installs it. revitUiDoc and
 * ProvisionForVoids are set in the first stage and read by the later ones, so the stages must run
 * in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using BelviLix.Plugins.Models.Provision;
using BelviLix.Plugins.Revit;
using BelviLix.Plugins.Revit.Filters;
using BelviLix.Plugins.Revit.ProvisionForVoid;
using BelviLix.Plugins.Revit.Updater;
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Common.Enum;
using DalneNex.Connect.Revit.Commands;
using DalneNex.Connect.Json;
using DalneNex.Connect.Json.Data;
using DalneNex.Connect.Revit;
using RenriRix.Data;
using Environment = System.Environment;
using MessageBox = System.Windows.MessageBox;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using Newtonsoft.Json;

namespace DalneNex.Connect.Revit.ELTEZA.Commands
{
    /// <summary>
    /// Manual mode means this command opens and commits its own transactions, as
    /// HandleExistingProducts and AdjustProvisionSize do.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public sealed class Insert : InsertCommandBase, IExternalCommand
    {
        /// <summary>
        /// Set in StartPreOperation and used by every later stage and helper; it stays null if the
        /// pre-operation stops early.
        /// </summary>
        private UIDocument revitUiDoc;

        /// <summary>
        /// Builds productSelection from the application settings and the shared Info, turns off
        /// object-handle collection, and only then calls InvokeOnFeatureCreated.
        /// </summary>
        public Insert() : base()
        {
            var settings = (ApplicationSettings)MCCApp.AllSettings;
            productSelection = new ProductSelection(settings, Info);
            Info.CollectObjectHandles = false;
            InvokeOnFeatureCreated();
        }

        /// <summary>
        /// Static, so every Insert instance reads and writes the same Info through the override
        /// below.
        /// </summary>
        public static ConnectFeatureInfo FeatureInfo { get; set; }
        public override ConnectFeatureInfo Info { get => FeatureInfo; set => FeatureInfo = value; }

        /// <summary>
        /// Filled in StartPreOperation; HandleExistingProducts removes matched entries, and what
        /// remains is both serialized for product selection and passed to ProductInstaller.
        /// </summary>
        public ProvisionForVoids ProvisionForVoids { get; set; }

        protected override string AppName => ((CommonSettings)MCCApp.AllSettings).AppName;

        public override bool StartPreOperation(params object[] parameters)
        {
            try
            {
                // Only the first parameter is used; if it is not ExternalCommandData, the cast
                // yields null and the check below stops the command.
                var commandData = (parameters != null && parameters.Length > 0) ? parameters.First() as ExternalCommandData : null;

                // Stops if there is no active document or if productSelection cannot initialize
                // against this command data.
                if (commandData?.Application.ActiveUIDocument == null || !productSelection.Initialize(commandData))
                {
                    return false;
                }

                revitUiDoc = commandData.Application.ActiveUIDocument;

                // Becomes true only when the user picks nothing and every provision in the
                // document is taken; only that case reconciles existing products.
                bool provisionDataCheckDisabled = false;
                ProvisionReader provisionReader = new ProvisionReader(commandData.Application);
                // A true result means preselected provision instances were found and fill the out
                // list, so no prompt is shown.
                bool begin = provisionReader.PreSelectedInstances(out var provisionForVoidInstances);

                if (!begin)
                {
                    // ProvisionFilter limits the pick to provision instances; an empty result,
                    // such as pressing Esc, falls through to taking all provisions.
                    List<Element> elements = RevitUtils.SelectSingleOrMultiple(
                        revitUiDoc,
                        new ProvisionFilter(),
                        AppName,
                        "Select provision for void instances for product selection. Cancel selection and select all with ESC button.",
                        out bool selectionCanceled,
                        ObjectType.Element);

                    if (elements.Any())
                    {
                        // Picked elements are cast to FamilyInstance before being added to the
                        // list.
                        provisionForVoidInstances.AddRange(elements.Select(element => element as FamilyInstance));
                    }
                    else
                    {
                        // Replaces the list with every provision instance and flags that products
                        // already in the model must be checked against them.
                        provisionForVoidInstances = provisionReader.GetAllInstances();
                        provisionDataCheckDisabled = true;
                    }
                }

                if (provisionForVoidInstances.Any())
                {
                    // Converts the instances into provision data; this list is what the
                    // reconciliation and serialization below work on.
                    ProvisionForVoids = provisionReader.ReadProvisionData(provisionForVoidInstances);

                    if (provisionDataCheckDisabled)
                    {
                        // Gathers mechanical equipment instances whose manufacturer matches the
                        // configured name; these are the candidate products already placed.
                        List<Element> productInstances = RevitUtils.GetFamilyInstancesByCategoryAndManufacturer(revitUiDoc, BuiltInCategory.OST_MechanicalEquipment, ((CommonSettings)MCCApp.AllSettings).ManufacturerName);

                        // A false result only comes from an exception inside
                        // HandleExistingProducts, after its transactions have been rolled back.
                        if (!HandleExistingProducts(productInstances))
                        {
                            return false;
                        }
                    }

                    // After reconciliation, the list holds only provisions without a matching
                    // product; if none remain, there is nothing to select.
                    if (ProvisionForVoids.Any())
                    {
                        // The remaining provisions, serialized as JSON, become the input for the
                        // product selection step.
                        string operationData = JsonConvert.SerializeObject(ProvisionForVoids);
                        productSelection.OperationData = operationData;
                        
                        return true;
                    }
                    MessageBox.Show("All provision for void elements are already configured with products.", AppName, MessageBoxButton.OK, MessageBoxImage.Asterisk);

                    return false;
                }
                // Reached when no provision instances were preselected, picked or found in the
                // document.
                MessageBox.Show($"BelviLix provision for void elements not found.{Environment.NewLine}" + "Please use Provision for Builderswork Automatic feature in BelviLix to create the elements.", AppName, MessageBoxButton.OK, MessageBoxImage.Asterisk);

                return false;
            }
            catch
            {
                // Any exception in this stage ends the command with false and no message.
                return false;
            }
        }

        /// <summary>
        /// Calls the base operation and succeeds only if a data set came back with product data and
        /// the first product carries CustomData; later products are not checked.
        /// </summary>
        public override bool StartOperation(params object[] parameters)
        {
            try
            {
                base.StartOperation(parameters);
                return productSelection.ProductDataSet != null
                    && productSelection.ProductDataSet.HasProductDatas()
                    && productSelection.ProductDataSet.ProductDataList.First().CustomData != null;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Relies on revitUiDoc and ProvisionForVoids from the pre-operation; the command type is
        /// passed to Install.
        /// </summary>
        public override bool StartPostOperation(params object[] parameters)
        {
            try
            {
                ProductInstaller productInstaller = new ProductInstaller(revitUiDoc, AppName, productSelection.ProductDataSet, ProvisionForVoids);
                return productInstaller.Install(typeof(Insert));
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads each product's stored provision JSON and compares it with the current provision
        /// that has the same UniqueId. A product is kept only if its structural element, MEP
        /// element and size, insulation and location all match. Kept products resize their
        /// provision and remove it from ProvisionForVoids. All other products are queued and then
        /// deleted. Products without readable metadata, or marked with "-Element-Deleted", are
        /// neither kept nor deleted. Returns false only on an exception.
        /// </summary>
        private bool HandleExistingProducts(List<Element> products)
        {
            TransactionGroup transactionGroup = null;
            Transaction transaction = null;
            List<string> productIdsToRemove = new List<string>();
            int count = ProvisionForVoids.Count; // Keep the original count before modifying the list
            int totalRevit = 0;
            try
            {
                // Every transaction inside, including those in AdjustProvisionSize, runs under
                // this group, so Assimilate makes the whole reconciliation one undo step.
                using (transactionGroup = new TransactionGroup(revitUiDoc.Document, "Handle " + ((CommonSettings)MCCApp.AllSettings).ManufacturerName + " products"))
                {
                    transactionGroup.Start();

                    foreach (Element product in products)
                    {
                        // The product's provision snapshot is stored as JSON under the settings'
                        // ElementKey.
                        string provisionData = RevitUtils.GetElementMetaData(product, MCCApp.AllSettings.ElementKey);
                        ProvisionForVoid productProvisionData = JsonConvert.DeserializeObject<ProvisionForVoid>(provisionData);

                        // Skipped products stay in the model untouched; they are not queued for
                        // deletion.
                        if (productProvisionData == null || productProvisionData.UniqueId.Contains("-Element-Deleted"))
                        {
                            continue;
                        }

                        // A product whose stored provision id is not among the current provisions
                        // is deleted.
                        ProvisionForVoid provisionForVoid = ProvisionForVoids.FirstOrDefault(p => p.UniqueId == productProvisionData.UniqueId);

                        if (provisionForVoid == null)
                        {
                            productIdsToRemove.Add(product.UniqueId);
                            continue;
                        }

                        // Only the first structural element on each side is compared; an empty
                        // list makes First throw, which rolls back the whole group.
                        StructuralElement structuralElement = provisionForVoid.StructuralElements.First();
                        StructuralElement productStructuralElement = productProvisionData.StructuralElements.First();

                        // Any difference in identity, name, material or fire rating means the
                        // product no longer fits, so it is deleted.
                        if (!structuralElement.UniqueId.Equals(productStructuralElement.UniqueId)
                            || !structuralElement.Name.Equals(productStructuralElement.Name)
                            || !structuralElement.MaterialCategory.Equals(productStructuralElement.MaterialCategory)
                            || !structuralElement.MaterialClass.Equals(productStructuralElement.MaterialClass)
                            || !structuralElement.MaterialName.Equals(productStructuralElement.MaterialName)
                            || !structuralElement.FireRating.Equals(productStructuralElement.FireRating))
                        {
                            productIdsToRemove.Add(product.UniqueId);
                            continue;
                        }

                        MepElement mepElement = provisionForVoid.MepElements.First();
                        MepElement productMepElement = productProvisionData.MepElements.First();

                        // A null MEP element on either side skips the identity and size checks,
                        // and the insulation lookup below treats a null there as no insulation.
                        if (mepElement != null && productMepElement != null)
                        {
                            if (!mepElement.UniqueId.Equals(productMepElement.UniqueId)
                                || !mepElement.Category.Equals(productMepElement.Category)
                                || !mepElement.Description.Equals(productMepElement.Description)
                                || !mepElement.MaterialCode.Equals(productMepElement.MaterialCode))
                            {
                                productIdsToRemove.Add(product.UniqueId);
                                continue;
                            }

                            // Diameters are truncated to whole millimetres before comparing, so
                            // 110.4 and 110.9 match but 110.9 and 111.0 do not. If only one side
                            // is circular, the width and height branch below is used.
                            if (mepElement.Size.IsCircular && productMepElement.Size.IsCircular)
                            {
                                if ((int)mepElement.Size.DiameterMm != (int)productMepElement.Size.DiameterMm)
                                {
                                    productIdsToRemove.Add(product.UniqueId);
                                    continue;
                                }
                            }
                            else
                            {
                                // Width and height are truncated the same way, so 300.2 and 300.7
                                // mm count as equal.
                                if ((int)mepElement.Size.WidthMm != (int)productMepElement.Size.WidthMm
                                    || (int)mepElement.Size.HeightMm != (int)productMepElement.Size.HeightMm)
                                {
                                    productIdsToRemove.Add(product.UniqueId);
                                    continue;
                                }
                            }
                        }

                        MepInsulation insulation = mepElement?.Insulation;
                        MepInsulation productInsulation = productMepElement?.Insulation;

                        // Both sides without insulation passes; exactly one side with insulation
                        // deletes the product. Unlike the sizes, ThicknessMm is compared exactly.
                        if (insulation == null && productInsulation == null)
                        {
                            // Do nothing
                        }
                        else if (insulation != null && productInsulation != null)
                        {
                            // Check if insulation values are the same
                            if (!insulation.UniqueId.Equals(productInsulation.UniqueId)
                                || !insulation.Description.Equals(productInsulation.Description)
                                || !insulation.CoatingMaterialCode.Equals(productInsulation.CoatingMaterialCode)
                                || !insulation.MaterialCode.Equals(productInsulation.MaterialCode)
                                || !insulation.Code.Equals(productInsulation.Code)
                                || !insulation.NationalCode.Equals(productInsulation.NationalCode)
                                || !insulation.ThicknessMm.Equals(productInsulation.ThicknessMm))
                            {
                                productIdsToRemove.Add(product.UniqueId);
                                continue;
                            }
                        }
                        else
                        {
                            productIdsToRemove.Add(product.UniqueId);
                            continue;
                        }

                        // The product is kept only if its stored location and the provision's
                        // current location compare as the same point in millimetres.
                        if (RevitUtils.PointsInSamePositionMillimeters(
                            new XYZ(provisionForVoid.Location.X, provisionForVoid.Location.Y, provisionForVoid.Location.Z),
                            new XYZ(productProvisionData.Location.X, productProvisionData.Location.Y, productProvisionData.Location.Z)))

                        {
                            // On a match, the provision takes the product's outer size and is
                            // removed from the list, so it is not sent to product selection again.
                            AdjustProvisionSize(product, provisionForVoid.UniqueId);
                            ProvisionForVoids.Remove(provisionForVoid);
                        }
                        else
                        {
                            productIdsToRemove.Add(product.UniqueId);
                            continue;
                        }
                    }

                    // Deletion runs after the loop, in one transaction, for every product queued
                    // above.
                    using (transaction = new Transaction(revitUiDoc.Document, "Delete " + ((CommonSettings)MCCApp.AllSettings).ManufacturerName + " products"))
                    {
                        transaction.Start();
                        RevitUtils.DeleteFamilyInstances(revitUiDoc, productIdsToRemove);
                        transaction.Commit();
                    }

                    // Provisions still in the list have no kept product, so their product relation
                    // value is cleared to an empty string.
                    using (transaction = new Transaction(revitUiDoc.Document, "Remove provisions product relations"))
                    {
                        transaction.Start();
                        foreach (ProvisionForVoid provision in ProvisionForVoids)
                        {
                            FamilyInstance provisionInstance = revitUiDoc.Document.GetElement(provision.UniqueId) as FamilyInstance;
                            provisionInstance.SetMcInstanceObjectVariable1(string.Empty);
                            totalRevit++;
                        }
                        transaction.Commit();
                    }

                    // Merges the committed transactions into a single undo entry.
                    transactionGroup.Assimilate();
                }
                return true;
            }
            catch
            {
                // The validity and started checks keep rollback from running on an object that its
                // using block has already disposed or that never started.
                if (transaction != null && transaction.IsValidObject && transaction.HasStarted()) transaction.RollBack();
                if (transactionGroup != null && transactionGroup.IsValidObject && transactionGroup.HasStarted()) transactionGroup.RollBack();
                return false;
            }
        }

        /// <summary>
        /// Reads the product's DiameterOuter, HeightOuter and WidthOuter in millimetres and writes
        /// them to the provision: a positive diameter sets the radius, otherwise width and height
        /// are set. This runs in its own transaction inside the caller's group. A failure is rolled
        /// back and swallowed, so the caller still removes the provision from the list.
        /// </summary>
        private void AdjustProvisionSize(Element product, string provisionUniqueId)
        {
            Transaction transaction = null;
            try
            {
                using (transaction = new Transaction(revitUiDoc.Document, "Adjust provision size"))
                {
                    transaction.Start();
                    // Get diameters and width and height of product instance
                    FamilyInstance productInstance = product as FamilyInstance;
                    double parameterDiameter = productInstance.GetNamedParameter("DiameterOuter", out bool parameterExists, UnitTypeId.Millimeters);
                    double parameterHeight = productInstance.GetNamedParameter("HeightOuter", out parameterExists, UnitTypeId.Millimeters);
                    double parameterWidth = productInstance.GetNamedParameter("WidthOuter", out parameterExists, UnitTypeId.Millimeters);

                    FamilyInstance provisionInstance = revitUiDoc.Document.GetElement(provisionUniqueId) as FamilyInstance;

                    // Circular instance
                    if (parameterDiameter > 0)
                    {
                        // The radius is half the outer diameter, for example 160 mm gives 80 mm.
                        provisionInstance.SetMcInstanceRadius(parameterDiameter / 2);
                    }
                    // Rectangular instance
                    else
                    {
                        // Used whenever the diameter is zero or negative, which is how a
                        // rectangular product is detected.
                        provisionInstance.SetMcInstanceWidth(parameterWidth);
                        provisionInstance.SetMcInstanceHeight(parameterHeight);
                    }
                    transaction.Commit();
                }
            }
            catch
            {
                // Only this transaction is rolled back; the exception is not rethrown to
                // HandleExistingProducts.
                if (transaction != null && transaction.IsValidObject && transaction.HasStarted()) transaction.RollBack();
            }
        }
    }
}
