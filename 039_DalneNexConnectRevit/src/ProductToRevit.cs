/*
 * Inserts a catalogue product into the open Revit document as a family and, when asked, places an
 * instance of it. AddProduct is the entry point: it picks a free family name with RenameRfa, then
 * works inside one transaction group. There it reuses a same-named family (RFA streams only),
 * loads the RFA stream through a temporary file, or builds the family from the product's QPD data
 * with CFamilyCreator, one variant at a time for multi-variant inserts. Results are written back
 * to the product data as InsertState values per variant and overall. The familySymbol field
 * carries the family from that step to the permalink, property and instance-placement methods.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Welvidor.BelviLix.API.V1;
using Welvidor.RevitCommonUtils;
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Enums;
using DalneNex.Connect.Revit.Extensions;
using DalneNex.Connect.Revit.Product;
using RenriRix;
using RenriRix.Data;
using RenriRix.Data.Cloud;
using MagiQpdSrv;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Welvidor.RevitAPI.Unit.ForgeSupport;
using DalneNex.Connect.Revit.Events;
using DalneNex.Connect.Revit.Data.Symbol;
using System.Diagnostics;
using DalneNex.Connect.Common.Exceptions;
using Welvidor.RevitAPI.Element;
using Autodesk.Revit.DB.Electrical;
using RenriRix.Enums;

namespace DalneNex.Connect.Revit
{
    public class ProductToRevit
    {
        protected Autodesk.Revit.ApplicationServices.Application app;
        protected UIDocument uiDoc;
        protected ProductData productData;
        /// <summary>
        /// rfaName is the cleaned base name set in the constructor; newRfaName is the name actually
        /// used, which RenameRfa may extend with a numeric suffix.
        /// </summary>
        protected string rfaName;
        protected string newRfaName;
        /// <summary>
        /// Set by whichever step gets the family (reuse, load or creation) and read later by
        /// AddPermalink, AddProperty and CreateFamilyInstance; it stays null until one of those
        /// steps sets it.
        /// </summary>
        protected FamilySymbol familySymbol;
        protected TransactionGroup CurrentTransactionGroup { get; set; }
        protected Transaction CurrentTransaction { get; set; }
        protected ApplicationSettings applicationSettings;
        /// <summary>
        /// ClearValues resets these flags, while AddProduct tracks the same conditions in local
        /// variables of its own.
        /// </summary>
        protected bool UseRfaStream { get; set; }
        protected bool FamilyReused { get; set; }
        protected bool FamilyCreatedOrLoaded { get; set; }
        protected string OrigVariantId { get; set; }
        protected List<string> VariantIds { get; set; }

        public ProductToRevit(ApplicationSettings appSettings, Autodesk.Revit.ApplicationServices.Application app, UIDocument uiDoc, ProductData productData)
        {
            this.applicationSettings = appSettings;
            this.app = app;
            this.uiDoc = uiDoc;
            this.productData = productData;

            // The product code is preferred; when it is blank, the product data must be a
            // ProductDataCloud to supply ProductID, or the cast throws.
            rfaName = !string.IsNullOrWhiteSpace(this.productData.ProductCode)
                ? this.productData.ProductCode
                : ((ProductDataCloud)this.productData).ProductID;

            // The name is cleaned once here, and every later name, numbered candidates included,
            // is built from this value.
            StaticUtils.RemoveIllegalRfaCharacters(ref rfaName);

            this.newRfaName = rfaName;
        }

        /// <summary>
        /// Creates product family to Revit.
        /// </summary>
        /// <returns>True if operation was successful and false otherwise.</returns>
        public virtual bool AddProduct()
        {
            ClearValues();
            var success = false;
            // Renaming happens before the transaction group opens, so the group title already
            // carries the final name.
            RenameRfa();
            using (var transGroup = new TransactionGroup(uiDoc.Document, "Insert " + this.newRfaName))
            {
                transGroup.Start();
                try
                {
                    // A null UseRfa counts as false and sends the product down the creation path.
                    var useRfaStream = (productData.UseRfa != null && productData.UseRfa.Value);

                    var familyCreatedOrLoaded = false;
                    // Reuse is tried only for RFA streams, and generated families are always built
                    // fresh. Because RenameRfa has already moved away from clashing names, a
                    // family still found under newRfaName here is one RenameRfa allowed: for
                    // non-BelviLix apps, one whose types all match the product's part class ID.
                    var familyReused = useRfaStream && ReuseExistingFamily();
                    if (!familyReused)
                    {
                        CurrentTransaction = new Transaction(uiDoc.Document, "Create family");
                        CurrentTransaction.Start("Create family");

                        // The IsFamilyInsert flag decides whether CreateFamily(bool) builds every
                        // listed variant or only the current one.
                        familyCreatedOrLoaded = useRfaStream ? LoadNewFamilyStream() : CreateFamily(((ProductDataCloud)productData).IsFamilyInsert);
                        if (familyCreatedOrLoaded)
                        {
                            // The family transaction is committed before the permalink and the
                            // symbol properties are written, so those writes run outside
                            // CurrentTransaction.
                            CurrentTransaction.Commit();
                            AddPermalink();
                            ProductPropertyService.WriteFamilySymbolProperties(this.uiDoc, this.familySymbol, ProductPropertyService.InvokeSymbolCreated(this.uiDoc, this.familySymbol));
                        }
                        else
                        {
                            CurrentTransaction.RollBack();
                        }
                    }
                    // The updater and instance placement run for both reused and newly made
                    // families; when CreateInstanceToDrawing is false, success is true without
                    // anything being placed.
                    if (familyReused || familyCreatedOrLoaded)
                    {
                        ProductPropertyService.StartDynamicModelUpdater(uiDoc, productData.ClassID.ToBuiltInCategory());
                        success = (!productData.CreateInstanceToDrawing) || CreateFamilyInstance();
                        ProductPropertyService.InvokeDynamicModelUpdaterAfterInsert(uiDoc);
                    }                 
                    // Assimilate merges the group's transactions into a single undo step.
                    transGroup.Assimilate();
                }
                catch (Exception e)
                {                 
                    success = false;
                    // Only a transaction still in the Started state is rolled back; one that a
                    // helper already committed or rolled back is left alone.
                    if (CurrentTransaction != null && CurrentTransaction.IsValidObject && CurrentTransaction.GetStatus() == TransactionStatus.Started)
                        CurrentTransaction.RollBack();
                    transGroup.RollBack();
                    ErrorUtils.HandleError(e, ConnectErrorCode.InsertProductToRevitFailed);
                }
                finally
                {
                    // This runs on every path, so the updater is stopped and the transaction field
                    // is cleared even after an error, and the next call starts with
                    // CurrentTransaction null.
                    ProductPropertyService.EndDynamicModelUpdater();
                    CurrentTransaction?.Dispose();
                    CurrentTransaction = null;
                }
            }
            return (success);
        }

        protected void ClearValues()
        {
            UseRfaStream = false;
            FamilyReused = false;
            FamilyCreatedOrLoaded = false;
        }

        protected bool LoadNewFamilyStream()
        {
            string tmpFile = null;
            try
            {
                tmpFile = CreateRfaTempFile();
                Family family;               
                var loaded = this.uiDoc.Document.LoadFamily(tmpFile, out family);
                // Takes the first non-null symbol of the loaded family as the one used from here
                // on.
                this.familySymbol = family.Symbols().FirstOrDefault(s => s != null);
               
                if (!loaded)
                {
                    CurrentTransaction.RollBack();
                    ErrorUtils.ShowErrorMessage("Failed to add RFA " + tmpFile + " to Revit.");
                }
                else
                {
                    // A successful load marks every listed variant as Success in one pass.
                    TryMarkVariants(InsertState.Success);
                }

                return loaded;            
            }
            finally
            {
                // The temporary RFA is removed whether loading succeeded, failed or threw.
                if (!string.IsNullOrEmpty(tmpFile) && File.Exists(tmpFile))
                    File.Delete(tmpFile);
            }
        }

        protected bool ReuseExistingFamily()
        {
            return RfaFileExistence(this.newRfaName, out this.familySymbol);
        }

        private string CreateRfaTempFile()
        {
            // Files go into an RFAs subfolder of the plugin temp path and are named after
            // newRfaName, which Revit uses as the loaded family's name.
            string tempFolder = ConfigManager.Path.MCCTempPath + "\\RFAs";
            if (!Directory.Exists(tempFolder))
                Directory.CreateDirectory(tempFolder);
            string tmpFile = tempFolder + "\\" + newRfaName + ".rfa";

            // A leftover file with the same name is deleted first, then the whole stream is
            // written to a fresh file.
            if (!string.IsNullOrEmpty(tmpFile) && File.Exists(tmpFile))
                File.Delete(tmpFile);
           
            using (var fileStream = File.Create(tmpFile))
            {
                productData.RfaStream.WriteTo(fileStream);
                fileStream.Flush();
                fileStream.Close();
            }

            return tmpFile;
        }

        // Obtains resulting family or data representing this family from ConnectionManager
        // and writes it to Revit. It also adds a few parameters to the family that Revit
        // doesn't know how to describe and are added to family's properties instead.
        // Returns true if family was successfully created.
        protected bool CreateFamily(bool isFamilyInsert)
        {
            var sw = Stopwatch.StartNew();
            try
            {
                if (isFamilyInsert)
                {
                    // Multi-variant insert: returns false at once when no variant IDs are listed;
                    // otherwise each variant is built by the parameterless CreateFamily after it
                    // is set as the current VariantID.
                    if (productData.VariantIDs == null || productData.VariantIDs.Count == 0)
                    {
                        return false;
                    }
                    var success = true;
                    var origVariantId = ((ProductDataCloud)this.productData).VariantID;
                    var variantIds = new List<string>(productData.VariantIDs.Keys);
                    // Variants are processed in the reverse of the dictionary's key order.
                    variantIds.Reverse();

                    productData.InsertState = InsertState.InProcess;

                    foreach (var variantId in variantIds)
                    {
                        ((ProductDataCloud)this.productData).VariantID = variantId;

                        var singleVariantSuccess = CreateFamily();

                        productData.VariantIDs[variantId] = singleVariantSuccess
                                                                   ? InsertState.Success
                                                                   : InsertState.Failed;

                        // Stops at the first failure, and later variants keep their previous
                        // state. Example: keys A, B, C are run as C, B, A; if B fails, C is
                        // Success, B is Failed, A is unchanged and the overall state is Failed.
                        success &= singleVariantSuccess;
                        if (!success)
                            break;
                    }

                    // The overall state follows the loop, and then the original VariantID is put
                    // back so later code sees the product's own variant again.
                    productData.InsertState = success ? InsertState.Success : InsertState.Failed;
                    ((ProductDataCloud)this.productData).VariantID = origVariantId;

                    return success;
                }
                else
                {
                    var success = CreateFamily();

                    productData.InsertState = success
                                                    ? InsertState.Success
                                                    : InsertState.Failed;

                    // Single insert: the current variant's entry is updated only if the dictionary
                    // already has that key, and no new key is added.
                    if ((productData.VariantIDs != null) && productData.VariantIDs.ContainsKey(((ProductDataCloud)this.productData).VariantID))
                    {
                        productData.VariantIDs[((ProductDataCloud)this.productData).VariantID] = success
                                                                                   ? InsertState.Success
                                                                                   : InsertState.Failed;
                    }

                    return success;
                }
            }
            finally
            {
                // ConversionTime covers the whole call, all variants included, and is also
                // recorded on early return or exception.
                if (this.productData != null && sw != null)
                    this.productData.ConversionTime = sw.Elapsed;
            }
        }

        protected bool CreateFamily()
        {
            var createFamilySuccess = false;
            var creationErrors = string.Empty;

            var cloudData = (ProductDataCloud)productData;
            var productDataSettings = new CProductDataSettings
            {
                SourceQb = productData.QpdStream,
                ProductID = productData.SizingMode <= 2 && !string.IsNullOrWhiteSpace(cloudData.VariantID) ? cloudData.VariantID : cloudData.ProductID, //We only want to include target product for dynamic creation of this product
                VariantID = cloudData.VariantID, //variant of source QPD to include for families that support multiple variants
                SizingMode = productData.SizingMode,
                RfaName = this.newRfaName
            };

            productDataSettings.GetProductDimensions();

            // Family templates are read from a FamilyTemplates folder next to the executing
            // assembly.
            string cmpPath = $@"{Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)}\{"FamilyTemplates"}";
            var fcSettings = new CFamilyCreator(this.app, this.uiDoc.Document, cmpPath);

            // CFamilyCreator fills familySymbol through the ref argument and works inside
            // CurrentTransaction, which the caller must already have started.
            var msg = fcSettings.CreateFamily(productDataSettings, this.CurrentTransaction, ref familySymbol);
            if (msg.result == COperationResult.ResultType.Error)
            {
                // On error, the transaction is rolled back here and every message is shown
                // together, one per line as objectId: description.
                CurrentTransaction.RollBack();
                foreach (var creationError in msg)
                    creationErrors += creationError.objectId + ": " + creationError.description + Environment.NewLine;
                ErrorUtils.ShowErrorMessage(creationErrors);
            }
            else
            {
                createFamilySuccess = true;
            }

            return createFamilySuccess;
        }

        [Obsolete("Use AddPermalink instead.")]
        private void AddPermalinkToRevitsUrlProperty()
        {
            var elementParams = new CElementParameters(this.uiDoc.Document.GetElement(this.familySymbol.Id));
            elementParams.setValue(BuiltInParameter.ALL_MODEL_URL, ((ProductDataCloud)productData).Permalink);
        }

        protected bool AddPermalink()
        {
            var symbolProperty = new SymbolProperty
            {
                Name = "MC Cloud Permalink",
                Type = FParameterType.GetId("URL"),
                Value = new SymbolPropertyString
                {
                    Value = ((ProductDataCloud)productData).Permalink
                }
            };

            // AddProduct ignores the returned flag, so a failed permalink write does not fail the
            // insert.
            return ProductPropertyService.AddSymbolProperty(uiDoc, familySymbol, symbolProperty);
        }

        /// <summary>
        /// The text and number overloads differ only in parameter type and value object; the number
        /// form also carries a display unit and an optional formula, which defaults to empty.
        /// </summary>
        protected bool AddProperty(string propertyName, string value)
        {
            var symbolProperties = new SymbolProperty
            {
                Name = propertyName,
                Type = FParameterType.GetId("Text"),
                Value = new SymbolPropertyString
                {
                    Value = value
                }
            };                       
            return ProductPropertyService.AddSymbolProperty(uiDoc, familySymbol, symbolProperties);
        }

        protected bool AddProperty(string propertyName, double value, ForgeTypeId unit, string formula = "")
        {
            var symbolProperty = new SymbolProperty
            {
                Name = propertyName,
                Type = FParameterType.GetId("Number"),
                Value = new SymbolPropertyDouble
                {
                    Value = value,
                    Formula = formula,
                    DisplayUnitType = unit
                }
            };
            return ProductPropertyService.AddSymbolProperty(uiDoc, familySymbol, symbolProperty);
        }

        private bool CreateFamilyInstance()
        {
            var success = false;
            if (this.familySymbol != null)
            {
                // Placement is attempted only when a symbol exists; placeInstances returns nothing
                // that is checked, so success means only that it ran without throwing.
                var insertInstance = new CInstanceCreator(this.app, this.uiDoc, this.familySymbol);
                insertInstance.placeInstances();
                success = true;
            }
            else
            {
                ErrorUtils.ShowErrorMessage("Family symbol is null");
            }

            return success;
        }

        /// <summary>
        /// Marks variantIds as successfull or failed as specified by the input. Returns true if any change has been made. 
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        protected bool TryMarkVariants(InsertState state)
        {
            try
            {
                if (productData?.VariantIDs != null)
                {
                    // The keys are copied to a list first so entries can be assigned during the
                    // loop.
                    foreach (var variant in productData.VariantIDs.Keys.ToList())
                    {
                        productData.VariantIDs[variant] = state;
                    }
                    // Returns true whenever the dictionary exists, even when it is empty.
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only logged, and the method then falls through to return false.
                ErrorUtils.LogMessage(ex.ToString(), ConnectErrorLevel.High);
            }

            return false;
        }

        protected void RenameRfa()
        {
            // Keeps newRfaName from the constructor when the base name is free; otherwise it tries
            // suffixes 0001 through 9998 and stops at the first free name. If all of them clash,
            // the last one tried is kept. Example: "Fan" in use gives "Fan_0001", and "Fan_" also
            // gives "Fan_0001", with no second underscore.
            var counter = 1;
            var rfaExists = RfaFileExistenceInOtherFamilyTypes(this.applicationSettings.AppType, this.rfaName);
            while (rfaExists && counter < 9999)
            {
                if (rfaName.EndsWith("_"))
                {
                    this.newRfaName = $"{rfaName}{counter.ToString("0000")}";
                }
                else
                {
                    this.newRfaName = $"{rfaName}_{counter.ToString("0000")}";
                }
                counter++;
                rfaExists = RfaFileExistenceInOtherFamilyTypes(this.applicationSettings.AppType, this.newRfaName);
            }
        }

        /// <summary>
        /// Name matching ignores case. For BelviLix, any family with that name counts as a conflict.
        /// Otherwise there is a conflict only if a type has a different part class ID. A type
        /// without the parameter reads as 0.
        /// </summary>
        private bool RfaFileExistenceInOtherFamilyTypes(CommonSettings.ApplicationType appType, string rfaNameToValidate)
        {
            var families = new FilteredElementCollector(this.uiDoc.Document).WherePasses(new ElementClassFilter(typeof(Family))).Cast<Family>().Where(family => family.Name.ToLower().Equals(rfaNameToValidate.ToLower()));
            if (families != null && families.Count() > 0)
            {
                if (appType == ApplicationSettings.ApplicationType.BelviLix)
                {
                    return true;
                }
                else
                {
                    foreach (var family in families)
                    {
                        var symbolIds = family.GetFamilySymbolIds();
                        foreach (var symbolId in symbolIds)
                        {
                            var elemParams = new CElementParameters(this.uiDoc.Document.GetElement(symbolId));
                            // The value stays 0 when tryGetValue finds nothing, so such a type
                            // clashes unless the product's PartClassID is also 0.
                            int partClassIdOrig = 0;
                            elemParams.tryGetValue(CParamId.IgsPartClassId, ref partClassIdOrig);
                            // A single mismatching type in any same-named family is enough to
                            // report a clash.
                            if (partClassIdOrig != ((ProductDataCloud)this.productData).PartClassID)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        private bool RfaFileExistence(string rfaNameToValidate)
        {
            FamilySymbol foundSymbol;
            return RfaFileExistence(rfaNameToValidate, out foundSymbol);
        }

        private bool RfaFileExistence(string rfaNameToValidate, out FamilySymbol symbol)
        {
            var families = new FilteredElementCollector(this.uiDoc.Document).WherePasses(new ElementClassFilter(typeof(Family))).Cast<Family>().Where(family => family.Name.ToLower().Equals(rfaNameToValidate.ToLower()));
            if (families != null && families.Count() > 0)
            {
                // When several families match, ignoring case, only the first one supplies the
                // symbol.
                symbol = families.First()?.LookupSymbol();
                return true;
            }
            symbol = null;
            return false;
        }
    }
}
