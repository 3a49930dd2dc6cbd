/*
 * Places provision products as Revit family instances next to existing provision-for-void
 * instances and links the two. AddProducts works inside one transaction group. It loads every
 * configured family, adds the product parameters to them, and for each MEP or reservation product
 * finds its provision and source instance. It then picks a family by the product's valid shape,
 * adds a type named after the product code and places an instance. SetFamilyInstanceParams writes
 * sizes from CurrentProduct, which AddProducts sets per product before creating the instance.
 * Afterwards the source provision is either deleted or resized and linked, and the provision is
 * stored as JSON on the product.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using BelviLix.Plugins.Models.Provision;
using BelviLix.Plugins.Revit;
using Newtonsoft.Json;
using TransactionGroup = Autodesk.Revit.DB.TransactionGroup;

namespace BelviLix.Plugins.Revit.ProvisionForVoid
{
    using ProvisionForVoid = BelviLix.Plugins.Models.Provision.ProvisionForVoid;

    public sealed class RevitProvisionProductsService : RevitProductServiceBase
    {
        /// <summary>
        /// Suffix appended to a provision's UniqueId once its source instance has been deleted, so
        /// the JSON saved on the product records the deletion.
        /// </summary>
        public const string UniqueIdDeleted ="-Element-Deleted";
        public RevitProvisionProductsService(Autodesk.Revit.UI.UIDocument revitUidoc, 
                                             ProvisionProducts products,
                                             List<string> deleteProvisions) 
                                            :base(revitUidoc)
        {
            ProvisionProducts = products;
            DeleteProvisions = deleteProvisions;
        }
        /// <summary>
        /// Unique ids of provisions whose source instance is deleted after its product is placed,
        /// instead of being resized and linked.
        /// </summary>
        public List<string> DeleteProvisions { get; set; }
        public ProvisionProducts ProvisionProducts { get; set; }

        /// <summary>
        /// Product currently being placed; SetFamilyInstanceParams reads its size and quantities.
        /// </summary>
        public ProvisionProduct CurrentProduct { get; set; }

        /// <summary>
        /// Returns true with the number of placed products, or false with the exception message; on
        /// failure the whole group is rolled back, but installed keeps the count reached before the
        /// error.
        /// </summary>
        public bool AddProducts(ProvisionForVoids provisions, string elementKey, out int installed, out string errorMessage)
        {
            installed = 0;
            errorMessage = string.Empty;
            var transactionGroup = default(TransactionGroup);

            try
            {
                using (transactionGroup = new TransactionGroup(RevitDoc, "Insert provision products"))
                {
                    transactionGroup.Start();

                    // Any family that fails to load throws, which ends the run and rolls back
                    // everything done so far.
                    foreach (var familyInfo in ProvisionProducts.FamilyInfo)
                    {
                        if (LoadFamily(familyInfo.FilePath, familyInfo.Name) == null)
                        {
                            throw new Exception($"Family load failed: {familyInfo.Name}");
                        }
                    }

                    // The parameters must exist on the loaded families before products are placed,
                    // since SetFamilyInstanceParams writes the same six names.
                    CreateFamilyParameters();

                    foreach (var product in ProvisionProducts)
                    {
                        if (product.IsMepProduct || product.IsReservationProduct)
                        {
                            CurrentProduct = product;

                            // First throws when no provision shares the product's UniqueId, which
                            // also aborts and rolls back the whole insertion.
                            var provision = provisions.First(pr => pr.UniqueId == product.UniqueId);

                            // The product's UniqueId names the existing provision instance; if
                            // that element is not a FamilyInstance, the product is skipped and not
                            // counted.
                            var instance = RevitDoc.GetElement(product.UniqueId) as FamilyInstance;

                            if (instance == null)
                            {
                                continue;
                            }

                            var familyName = string.Empty;

                            // The first valid shape in this order chooses the family, and First
                            // throws if FamilyInfo has no entry of that type; a product with no
                            // valid shape leaves the name empty and is skipped below.
                            if (product.IsValidCircular)
                                familyName = ProvisionProducts.FamilyInfo
                                    .First(fi => fi.Type == FamilyType.Circular).Name;
                            else if (product.IsValidCircularRes)
                                familyName = ProvisionProducts.FamilyInfo
                                    .First(fi => fi.Type == FamilyType.CircularRes).Name;
                            else if (product.IsValidRectangular)
                                familyName = ProvisionProducts.FamilyInfo
                                    .First(fi => fi.Type == FamilyType.Rectangular).Name;
                            else if (product.IsValidRectangularRes)
                                familyName = ProvisionProducts.FamilyInfo
                                    .First(fi => fi.Type == FamilyType.RectangularRes).Name;
                            else if (product.IsValidRectangularCircular)
                                familyName = ProvisionProducts.FamilyInfo
                                    .First(fi => fi.Type == FamilyType.RectangularCircular).Name;

                            if (string.IsNullOrEmpty(familyName))
                            {
                                continue;
                            }

                            var familySymbolName = product.ProductCode;

                            // A family type named by the product code is added to the chosen
                            // family before placement.
                            AddFamilySymbol(familyName, familySymbolName);

                            var level = RevitDoc.GetElement(instance.LevelId) as Level;

                            // The elevation is taken as millimetres and converted to internal
                            // units, e.g. 3000 mm becomes about 9.843 ft.
                            var elevation = instance.GetElevation(out var success);

                            if (!success)
                                throw new Exception("Provision elevation read failed.");
                            
                            elevation = UnitUtils.ConvertToInternalUnits(elevation, UnitTypeId.Millimeters);

                            // If the provision type matches neither name below, both vectors stay
                            // zero and the product lands on the provision point with no offset.
                            var handOrientation = new XYZ() ;
                            var facingOrientation = new XYZ();
                            

                            // BelviLix provisions keep the hand direction and use hand × facing as
                            // the new facing; Generic ones use −(hand × facing) as hand and the
                            // reversed facing.
                            if (provision.Type == Models.Provision.Type.BelviLix.ToString())
                            {
                                handOrientation = instance.HandOrientation;
                                facingOrientation = instance.HandOrientation.CrossProduct(instance.FacingOrientation);
                                
                            }
                            else  if (provision.Type == Models.Provision.Type.Generic.ToString())
                            {
                                handOrientation =  instance.HandOrientation.CrossProduct(instance.FacingOrientation).Negate();
                                facingOrientation = instance.FacingOrientation.Negate();
                                
                            }

                            // Half the product length in internal units, e.g. 600 mm gives 300 mm
                            // (about 0.984 ft), by which the placement point is moved along the
                            // hand direction.
                            var sizeValueInMm = UnitUtils.ConvertToInternalUnits(product.Size.LengthMm, UnitTypeId.Millimeters) / 2;
                            
                            // X and Y come from the provision data, Z from the converted instance
                            // elevation.
                            var currentProductLocation =
                                new XYZ(provision.Location.X , provision.Location.Y, elevation)
                                + handOrientation * sizeValueInMm ;

                            // The instance's own facing is passed along with the computed hand and
                            // facing vectors; the returned ids and name are not used afterwards.
                            success = CreateFamilyInstance(new RevitFamilyInstanceLocation(currentProductLocation,
                                                              instance.FacingOrientation,
                                                              handOrientation,
                                                              facingOrientation),
                                                          level,
                                                          out var famInstanceIds,
                                                          out ElementId familyInstanceId, 
                                                          out string newFamilyName,
                                                          familyName,
                                                          familySymbolName);
                            
                            // A placement failure throws, so the whole group is rolled back.
                            if (!success)
                                throw new Exception("Revit family instance creation failed.");
                                
                            // The id is checked before the suffix is appended; the delete helper
                            // swallows its errors, so the suffix is added even if the instance
                            // remains.
                            if (DeleteProvisions.Contains(provision.UniqueId))
                            {
                                DeleteProvisionForVoidInstance(provision.UniqueId);
                                provision.UniqueId += UniqueIdDeleted;
                            }
                            else
                            {
                                // Set provision size same as the product size
                                if (product.AdjustSize)
                                    SetProvisionSize(instance, product);

                                // Set relation to the product, i.e. MC object variable 1
                                SetProvisionProductRelation(instance, product);
                            }
                            

                            // Serialize provision data to product instances
                            SaveProvisionDataToProduct(provision, elementKey);

                            // Counted even when saving the JSON failed, because that helper
                            // swallows its errors.
                            installed++;
                        }
                    }

                    // Assimilate merges all inner transactions into a single undoable operation.
                    transactionGroup.Assimilate();
                }

                return true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;

                // The variable stays null if the constructor threw, and the using block has
                // already disposed the group by this point, so RollBack runs only on a valid,
                // started group.
                if (transactionGroup != null && transactionGroup.IsValidObject && 
                    transactionGroup.HasStarted())
                    transactionGroup.RollBack();
                
                return false;
            }
        }

        /// <summary>
        /// Sets Length for every product, then only the dimensions the matched shape uses, all in
        /// millimetres; a product with no valid shape returns before the code, detail and quantity
        /// parameters are written.
        /// </summary>
        public override void SetFamilyInstanceParams()
        {
            var revitUnits = UnitTypeId.Millimeters;
            
            FamilyInstances.First().SetNamedParameter("Length", CurrentProduct.Size.LengthMm, revitUnits);

            if (CurrentProduct.IsValidCircular)
            {
                FamilyInstances.First()
                    .SetNamedParameter("DiameterInner", CurrentProduct.Size.DiameterInnerMm, revitUnits);
                FamilyInstances.First()
                    .SetNamedParameter("DiameterOuter", CurrentProduct.Size.DiameterOuterMm, revitUnits);
            }
            else if (CurrentProduct.IsValidCircularRes)
            {
                FamilyInstances.First()
                    .SetNamedParameter("DiameterOuter", CurrentProduct.Size.DiameterOuterMm, revitUnits);
            }
            else if (CurrentProduct.IsValidRectangular)
            {
                FamilyInstances.First()
                    .SetNamedParameter("HeightInner", CurrentProduct.Size.HeightInnerMm, revitUnits);
                FamilyInstances.First()
                    .SetNamedParameter("WidthInner", CurrentProduct.Size.WidthInnerMm, revitUnits);
                FamilyInstances.First()
                    .SetNamedParameter("HeightOuter", CurrentProduct.Size.HeightOuterMm, revitUnits);
                FamilyInstances.First()
                    .SetNamedParameter("WidthOuter", CurrentProduct.Size.WidthOuterMm, revitUnits);
            }
            else if (CurrentProduct.IsValidRectangularRes)
            {
                FamilyInstances.First()
                    .SetNamedParameter("HeightOuter", CurrentProduct.Size.HeightOuterMm, revitUnits);
                FamilyInstances.First()
                    .SetNamedParameter("WidthOuter", CurrentProduct.Size.WidthOuterMm, revitUnits);
            }
            else if (CurrentProduct.IsValidRectangularCircular)
            {
                // Rectangular-circular products get outer width and height plus the inner
                // diameter.
                FamilyInstances.First()
                    .SetNamedParameter("HeightOuter", CurrentProduct.Size.HeightOuterMm, revitUnits);
                FamilyInstances.First()
                    .SetNamedParameter("WidthOuter", CurrentProduct.Size.WidthOuterMm, revitUnits);
                FamilyInstances.First()
                    .SetNamedParameter("DiameterInner", CurrentProduct.Size.DiameterInnerMm, revitUnits);
            }
            else
            {
                return;
            }

            // These names come from ProvisionProducts.ParameterNames, the same keys
            // CreateFamilyParameters adds to each family; quantities are passed in litres, metres
            // and square metres.
            FamilyInstances.First()
                .SetNamedParameter(ProvisionProducts.ParameterNames["ProductCode"], CurrentProduct.ProductCode);
            FamilyInstances.First()
                .SetNamedParameter(ProvisionProducts.ParameterNames["ProductDetail"], CurrentProduct.ProductDetail);
            FamilyInstances.First()
                .SetNamedParameter(ProvisionProducts.ParameterNames["VolumeL"], CurrentProduct.VolumeL,
                    UnitTypeId.Liters);
            FamilyInstances.First()
                .SetNamedParameter(ProvisionProducts.ParameterNames["LengthM"], CurrentProduct.LengthM,
                    UnitTypeId.Meters);
            FamilyInstances.First()
                .SetNamedParameter(ProvisionProducts.ParameterNames["AreaSqM"], CurrentProduct.AreaSqM,
                    UnitTypeId.SquareMeters);
            FamilyInstances.First()
                .SetNamedParameter(ProvisionProducts.ParameterNames["Amount"], CurrentProduct.Amount);
        }

        /// <summary>
        /// No family-level parameters or systems are set for these products.
        /// </summary>
        public override void SetFamilyParams()
        {
        }

        public override void SetFamilyInstanceSystems()
        {
        }
        
        /// <summary>
        /// Builds one parameter set per name in Families, looked up by name in the document, each
        /// holding the same six product parameters, and passes them all to AddFamilyParams.
        /// </summary>
        private void CreateFamilyParameters()
        {
            var sets = Families.Select(family => new RevitParameterSet { Family = RevitUtils.GetFamilyWithName(RevitDoc, family) }).ToList();

            foreach (var set in sets)
            {
                set.Parameters = new List<RevitParameter>();
                // Code and detail are text parameters under PG_TEXT; the quantities go under
                // PG_GENERAL with volume, length, area and integer types.
                var param = new RevitParameter
                {
                   Name = ProvisionProducts.ParameterNames["ProductCode"], 
                   Group = "PG_TEXT",
                   Type = RevitParameterType.Text.ToString()
                };
                set.Parameters.Add(param);

                param = new RevitParameter
                {
                   Name = ProvisionProducts.ParameterNames["ProductDetail"], 
                   Group = "PG_TEXT", 
                   Type = RevitParameterType.Text.ToString()
                };
                set.Parameters.Add(param);

                param = new RevitParameter
                {
                    Name = ProvisionProducts.ParameterNames["VolumeL"], 
                    Group = "PG_GENERAL", 
                    Type = RevitParameterType.Volume.ToString()
                };
                set.Parameters.Add(param);
                
                param = new RevitParameter
                {
                    Name = ProvisionProducts.ParameterNames["LengthM"],
                    Group = "PG_GENERAL", 
                    Type = RevitParameterType.Length.ToString()
                };
                set.Parameters.Add(param);

                param = new RevitParameter
                {
                    Name = ProvisionProducts.ParameterNames["AreaSqM"],
                    Group = "PG_GENERAL", 
                    Type = RevitParameterType.Area.ToString()
                };
                set.Parameters.Add(param);

                param = new RevitParameter
                {
                    Name = ProvisionProducts.ParameterNames["Amount"],
                    Group = "PG_GENERAL", 
                    Type = RevitParameterType.Integer.ToString()
                };
                set.Parameters.Add(param);
            }

            AddFamilyParams(sets);
        }

        /// <summary>
        /// Stores the provision as JSON under elementKey on the first entry of FamilyInstances, in
        /// its own transaction inside the group.
        /// </summary>
        private void SaveProvisionDataToProduct(ProvisionForVoid provision, string elementKey)
        {
            var transaction = default(Transaction);

            try
            {
                using (transaction = new Transaction(RevitDoc, "Set element data"))
                {
                    transaction.Start();

                    RevitUtils.SetElementMetaData(FamilyInstances.First(), elementKey, JsonConvert.SerializeObject(provision));

                    transaction.Commit();
                }
            }
            catch (Exception )
            {
                // Errors are rolled back and swallowed, so a failed save neither stops AddProducts
                // nor reports a message.
                if (transaction != null && transaction.IsValidObject && transaction.HasStarted())
                {
                    transaction.RollBack();
                }
            }
        }
        
        private void SetProvisionSize(FamilyInstance instance, ProvisionProduct product)
        {
            var transaction = default(Transaction);

            try
            {
                using (transaction = new Transaction(RevitDoc, "Set provision size"))
                {

                    transaction.Start();

                    // Circular shapes set the radius to half the outer diameter, e.g. 250 mm gives
                    // 125; RectangularCircular matches neither branch and commits without change.
                    if (product.IsValidCircular || product.IsValidCircularRes)
                    {
                        // Set radius from outer diameter
                        instance.SetMcInstanceRadius(product.Size.DiameterOuterMm / 2);
                    }
                    else if (product.IsValidRectangular || product.IsValidRectangularRes)
                    {
                        instance.SetMcInstanceWidth(product.Size.WidthOuterMm);
                        instance.SetMcInstanceHeight(product.Size.HeightOuterMm);
                    }
                    transaction.Commit();
                }
            }
            catch (Exception )
            {
                if (transaction != null && transaction.IsValidObject && transaction.HasStarted())
                {
                    transaction.RollBack();
                }
            }
        }
        
        private void SetProvisionProductRelation(FamilyInstance instance, ProvisionProduct product)
        {
            var transaction = default(Transaction);

            try
            {
                using (transaction = new Transaction(RevitDoc, "Set provision product relation"))
                {

                    transaction.Start();
                    
                    // Links the provision to its product by writing the product code into object
                    // variable 1; failures are rolled back and swallowed.
                    instance.SetMcInstanceObjectVariable1(product.ProductCode);

                    transaction.Commit();
                }
            }
            catch (Exception )
            {
                if (transaction != null && transaction.IsValidObject && transaction.HasStarted())
                {
                    transaction.RollBack();
                }
            }
        }
        
        private void DeleteProvisionForVoidInstance( string provisionUniqueId )
        {
            var transaction = default(Transaction);

            try
            {
                using (transaction = new Transaction(RevitDoc, "Set element data"))
                {
                    transaction.Start();

                    // Deletes the source provision instance by unique id; any failure is rolled
                    // back and swallowed.
                    RevitUtils.DeleteFamilyInstances(RevitUiDoc, new List<string>() { provisionUniqueId });

                    transaction.Commit();
                }
            }
            catch (Exception )
            {
                if (transaction != null && transaction.IsValidObject && transaction.HasStarted())
                    transaction.RollBack();
            }
        }
    }
}
