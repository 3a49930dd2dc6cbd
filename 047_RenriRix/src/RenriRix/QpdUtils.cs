using RenriRix.Data;
using RenriRix.Enums;
using RenriRix.Utils.QPD;
using RenriRix.Utils.QPD.Data;
using RenriRix.Utils.QPD.Extensions;
using MagiQpdSrv;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using RenriRix.Utils;
using RenriRix.Extensions;
using RenriRix.Interfaces;
using RenriRix.Handlers;
using Qbase = RenriRix.Utils.QPD.QbaseController;
using Group = RenriRix.Utils.QPD.Data.Group;
using RenriRix.Exceptions;
using RenriRix.Factories;

namespace RenriRix
{
	//Is the public class used by other paths to access qpd files. Converts them from data to usable product data.
	//Use Qbase class from Utils/QPD/QbaseController.cs.
    public static class QpdUtils
    {
		//static Path to the qpd package.
        private static string DDQFile_m;
		//static Qbase controller instance.
        private static Qbase Qbase_m;

		//static Qbase controller instance or new controller with the DDQFile path.
        private static Qbase Qbase => Qbase_m ?? (Qbase_m = new Qbase(DDQFile));

		//static Paramater: InsertState. Initial insert state of the variants.
        private const InsertState VariantInitialState = InsertState.NotStarted;

		//static Class id of the qmodel entries.
		private const uint QModellClassId = 4476241;

		//static Paramater: Rest path. Set to MagiQpd.ddq. Conmbines the paths to find the qpd package.
		private const string DDQFilename = "MagiQpd.ddq";
        private static string DDQFile
        {
            get
            {
				// If DDQFile_m is empty, combines the assembly directory and the file name.
                if (string.IsNullOrEmpty(DDQFile_m))
                {
                    var path = AssemblyInfoHandler.AssemblyDirectory;
                    // This ensures a trailing separator before the file name is appended.
                    if (path[path.Length - 1] != '\\')
                        path += @"\";
                    DDQFile_m = path + DDQFilename;
                }
                return DDQFile_m;
            }
        }

		//private static -> Returns true or false if the product data is valid or null.
        private static bool ValidateData(ProductData data)
        {
            return data != null && !string.IsNullOrEmpty(data.ProductID);
        }

		//private static -> Returns true or false if the info is valid or null from the Info in objects in /Interfaces/IDalneNexSearchProductsArgs.cs.
        private static bool ValidateInfo(IDalneNexSearchProductsArgs info)
        {
            return info != null;
        }

		//private static -> Returns the inheritable attributes from the product to the variant including the descriptions, qpd weblinks and the market areas.
        private static IEnumerable<short> GetInheritableAttributesFromProductToVariant(string marketArea)
        {
            List<short> attributes = new List<short>();

            attributes.Add((short)eaid.IdToMarketArea); // short 1512
            attributes.Add((short)eaid.IdToManufacturer); // short 1503
            attributes.Add((short)eaid.IdToManufacturerPackage); // short 1553
            attributes.Add((short)eaid.IdToManufacturerArticleNumber); // short 1554
            attributes.Add((short)eaid.IdToApprovalDate); // short 1504
            attributes.Add((short)eaid.IdToQModellNr_2012); // short 1525

            attributes.Add((short)eaid.IdToQModellNr_2013); // short 1549
            attributes.Add((short)eaid.IdToManufacturerCompName); // short 1200
            attributes.Add((short)eaid.IdToBrand); // short 1513
            attributes.Add((short)eaid.IdToDataOwner); // short 1555

            if (!string.IsNullOrEmpty(marketArea))
            {
                // The comparison is case-insensitive. "USA" is mapped to "US" so that the keys are
                // named for example "DescriptionUS" and "qpdWeblinkUS".
                marketArea = marketArea.ToUpper();
                if (marketArea == "USA")
                    marketArea = "US";

                attributes.Add((short)eaid.IdToPackageDescription); // short 9552
                short t = eaid.GetMCKey("Description" + marketArea);
				// A market with no matching key gets a non-positive value, which is skipped.
				if (t > 0)
					attributes.Add(t);

				// GBR inherits descriptions but no CAD paper or weblink.
				if (marketArea != "GBR")
                {
                    attributes.Add((short)eaid.IdToCadPaper); // short 8529
					short a = eaid.GetMCKey("qpdWeblink" + marketArea);
					if (a > 0)
						attributes.Add(a);
				}
            }
            else
            {
                // With no market area, the description and weblink attributes of every market are
                // inherited.
                attributes.AddRange(eaid.GetMCNames("Description").ConvertAll(n => eaid.GetMCKey(n)));
				attributes.AddRange(eaid.GetMCNames("qpdWeblink").ConvertAll(n => eaid.GetMCKey(n)));
			}

            return attributes;
        }

		//private static -> Returns the inheritable attributes from the group to the variant including the qpd weblinks and the market areas.
		private static IEnumerable<short> GetInheritableAttributesFromGroupToVariant(string marketArea)
        {
            List<short> attributes = new List<short>();

            attributes.Add((short)eaid.IdToMarketArea); // short 1512
            attributes.Add((short)eaid.IdToManufacturer); // short 1503
            attributes.Add((short)eaid.IdToManufacturerPackage); // short 1553
            attributes.Add((short)eaid.IdToManufacturerArticleNumber); // short 1554

            // The group passes on no descriptions, only identity, CAD paper and weblink
            // attributes.
            if (!string.IsNullOrEmpty(marketArea))
            {
                marketArea = marketArea.ToUpper();
                if (marketArea == "USA")
                    marketArea = "US";

                attributes.Add((short)eaid.IdToCadPaper); // short 8529
				short t = eaid.GetMCKey("qpdWeblink" + marketArea);
				if (t > 0)
					attributes.Add(t);
			}
			else
			{
				attributes.AddRange(eaid.GetMCNames("qpdWeblink").ConvertAll(n => eaid.GetMCKey(n)));
			}

			return attributes;
        }

		//private static -> Checks if the data should be read from the MrvStream or the QpdStream and opens the named stream accordingly.
		private static void OpenStreamFromData(ProductData data, bool useMrvInsteadOfQpd = false)
        {
            // The MRV and QPD streams are separate. Opening and saving must use the same flag, or
            // the changes land in the other stream.
            if (useMrvInsteadOfQpd) Qbase.OpenQbaseFile(data.MrvStream);
            else Qbase.OpenQbaseFile(data.QpdStream);
        }

		//private static -> Checks if the data should be written as a MrvStream or a QpdStream and saves the current stream to it accordingly.
		private static void SaveStreamToData(ProductData data, bool useMrvInsteadOfQpd = false)
        {
            if (useMrvInsteadOfQpd) data.MrvStream = Qbase.GetStream();
            else data.QpdStream = Qbase.GetStream();
        }

		//public static -> Applies the product data modifications. Returning the modified product data.
		public static void ApplyModifications(ProductData data, bool useMrvInsteadOfQpd = false)
        {
            if (!ValidateData(data))
                throw new ArgumentException("Product data was invalid!");
            if (data.Modifications == null || data.Modifications.Count == 0)
                return;
            try
            {
                OpenStreamFromData(data, useMrvInsteadOfQpd);

                // Gets all the entries from the Data Model.
                var idClassDict = Qbase.ReadAllIDs();

                // Goes through all the modifications
                foreach (var mod in data.Modifications)
                {
                    // Goes through all the classes of the modified entry
                    foreach (var classId in new uint[] { mod.HasClassID ? mod.ClassID : idClassDict[mod.OriginalID] })
                    {
                        var entry = Qbase.GetEntry(classId, mod.OriginalID);

                        // Checks if the variantId modification Id different from the original.
                        if (!string.IsNullOrEmpty(mod.NewID) && mod.OriginalID != mod.NewID)
                        {
                            // Changes the variantId to the new Id
                            if (!Qbase.ChangeId(entry.ClassID, entry.ID, mod.NewID))
                                throw new ApplicationException($"Failed to change the entry id from '{entry.ID}' to '{mod.NewID}'!");

                            // The local entry takes the new ID so that SetEntry below writes under
                            // it.
                            entry.ID = mod.NewID;

                            // The product and variant IDs on data follow the rename so that later
                            // lookups find the entries.
                            if (data.ProductID == mod.OriginalID)
                                data.ProductID = mod.NewID;

                            if (data.VariantID == mod.OriginalID)
                                data.VariantID = mod.NewID;
                        }

                        // Updates the changed ids in the available size list.
                        if (entry.HasAttribute((short)eaid.IdToAvailableSizeList))
                        {
                            var sizeListAtt = entry.GetAttribute((short)eaid.IdToAvailableSizeList);
                            if (sizeListAtt.IsValueSet)
                            {
                                var sizeList = sizeListAtt.GetValue<string[]>();
                                for (int i = 0; i < sizeList.Length; i++)
                                {
                                    // Size lists are rewritten using any modification in the
                                    // batch, not only the current one. An ID renamed in an earlier
                                    // or later modification is still mapped.
                                    var sizeMod = data.Modifications.FirstOrDefault(m => m.OriginalID == sizeList[i]);
                                    if (sizeMod != null && !string.IsNullOrEmpty(sizeMod.NewID) && sizeMod.OriginalID != sizeMod.NewID)
                                        sizeList[i] = sizeMod.NewID;
                                }
                                sizeListAtt.SetValue(sizeList);
                            }
                        }

						// Set all the other attributes to the qpdStream
						var productAttributes = mod.ProductAttributes;
                        foreach (var modified in productAttributes)
                        {
							// An empty value means the attribute is removed, not set to empty.
							if (string.IsNullOrEmpty(modified.Value))
                            {
                                // Removes the modified attribute
                                entry.RemoveAttribute(eaid.GetMCKey(modified.Name));
                            }
                            else if (!eaid.IsComplexType(modified.Name))
                            {
                                entry.SetAttributeAccordingToType(eaid.GetMCKey(modified.Name), modified.Value);
							}
                            else
                            {
                                //In case we have complex data types, we need extra parsing to handle the values
                                Type type;
                                var value = modified.GetComplexValue(out type);
                                entry.SetAttribute(eaid.GetMCKey(modified.Name), value, type);
                            }
                        }

                        // Applies the modifications
                        if (!Qbase.SetEntry(entry))
                            throw new ApplicationException("Failed save the modified entry data!");
                    }
                }

                // The stream is written back only when every modification succeeded. On a throw,
                // data keeps its old stream and the file is still closed.
                SaveStreamToData(data, useMrvInsteadOfQpd);
            }
            finally
            {
				// After the modidications are applied, closes the file.
				Qbase.CloseQbaseFile();
            }
        }

		//public static -> Gets the size database from connection info and from the product data. Retruning the product data with the size database.
        public static void CreateSizeDatabase(IDalneNexSearchProductsArgs info, ProductData data)
        {
            if (!ValidateInfo(info))
                throw new ArgumentException("Connection info was invalid!");
            if (!ValidateData(data))
                throw new ArgumentException("Product data was invalid!");

			try
            {
                var idClassDict = StartSizeOrFamilyDatabaseOperation(data, out var product);

                // A missing sizing mode attribute reads as 0 and is cast to SizingMode. Any mode
                // other than the two below keeps the product itself as the target.
                SizingMode sizingMode = (SizingMode)(product.GetAttribute((short)eaid.IdToSizingMode)?.GetValue<short>() ?? 0);

				var inheritableAttributes = new List<ProductAttribute>();

                Entry target;
                uint classId;
                List<ProductAttribute> targetAttributes;

                // Checks if the sizing mode is Size Selection or Family Insert and needs to inherit from the variant.
                if (sizingMode == SizingMode.SizeSelection || sizingMode == SizingMode.FamilyInsert)
                {
                    if (String.IsNullOrEmpty(data.VariantID))
                        throw new NullReferenceException("Selected variant ID is missing.");

                    // The dictionary indexer throws KeyNotFoundException when the selected variant
                    // ID is not in the stream.
                    classId = idClassDict[data.VariantID];
					target = Qbase.GetEntry(classId, data.VariantID);
					targetAttributes = target.GetAttributes();
					var variantAttributes = product.GetAttributes();

					var inheritable = GetInheritableAttributesFromProductToVariant(info.MarketArea);
					//Data - Variant get inheritable attributes from product for the variant that is not set already on the variant and not on the inherited attributes
					inheritableAttributes.AddRange(variantAttributes.Where(a => inheritable.Contains(a.AttributeID) && !targetAttributes.Exists(ia => ia.AttributeID == a.AttributeID)));
				}
                else
                {
                    classId = product.ClassID;
                    target = product;
					targetAttributes = target.GetAttributes();
				}

                // Gets the Owner group of the entry.
                var group = GetOwnerGroup(product);

                if (group != null)
                {
                    var groupAttributes = group.GetAttributes();
                    var inheritable = GetInheritableAttributesFromGroupToVariant(info.MarketArea);
                    //Data - Group get inheritable attributes from group for the variant that is not set already on the variant and not on the inherited attributes
					inheritableAttributes.AddRange(groupAttributes.Where(a => inheritable.Contains(a.AttributeID) && !targetAttributes.Exists(ia => ia.AttributeID == a.AttributeID) && !inheritableAttributes.Exists(ia => ia.AttributeID == a.AttributeID)));
				}

                List<string> whitelist = new List<string>();
                List<uint> classWhitelist = new List<uint>();
                
                // Gets the variants to keep
                whitelist.Add(target.ID);
                // This must run before SetProperties below. It can drop the QModell attribute of
                // the losing year from inheritableAttributes, so only the chosen qmodel reference
                // gets copied onto the target.
                EnsureCorrectQmodel(idClassDict, target, inheritableAttributes, out List<string> qmodelIdWhiteList);
                whitelist.AddRange(qmodelIdWhiteList);
                
                // Remove all the entries except in the whitelist
                foreach (var kvp in idClassDict?.ToList().Where(kvp => !whitelist.Contains(kvp.Key) && !classWhitelist.Contains(kvp.Value)) ?? new List<KeyValuePair<string, uint>>())
                {
					var removed = Qbase.RemoveEntry(idClassDict[kvp.Key], kvp.Key);
					if (!removed)
						throw new ApplicationException($"Failed to remove entry (id={kvp.Key}) from the stream!");
				}

				// Migrates the attributes from the size database to the variant database.
				var result = Qbase.SetProperties(classId, target.ID, inheritableAttributes);
				if (!result)
                    throw new ApplicationException("Failed copy the values from the parent entry to the target!");

                // Sets the resulted data stream to the product data
                data.QpdStream = Qbase.GetStream();
            }
            finally
            {
				// Closes the open file if exists, 
				if (Qbase.HasOpenFile)
                    Qbase.CloseQbaseFile();
            }
        }

		//public static -> Gets the family database from connection info and from the product data. Returning the product data with the family database.
		public static void CreateFamilyDatabase(IDalneNexSearchProductsArgs info, ProductData data)
        {
            if (!ValidateInfo(info))
                throw new ArgumentException("Connection info was invalid!");
            if (!ValidateData(data))
                throw new ArgumentException("Product data was invalid!");

            try
            {
                var idClassDict = StartSizeOrFamilyDatabaseOperation(data, out var product);

                // Get the owner of the variant.
                Group group = GetOwnerGroup(product);
                if (group != null)
                {
                    var inheritableAttributes = new List<ProductAttribute>();
                    var groupAttributes = group.GetAttributes();
                    var productAttributes = product.GetAttributes();
                    var inheritable = GetInheritableAttributesFromGroupToVariant(info.MarketArea);
                    //Data - Variant get inheritable attributes from group for the variant that is not on the original product
                    inheritableAttributes.AddRange(groupAttributes.Where(a => inheritable.Contains(a.AttributeID)
							&& !productAttributes.Contains(a)));

					// Migrates the values from the database to the product
					var r = Qbase.SetProperties(product.ClassID, data.ProductID, inheritableAttributes);
                    if (!r)
                        throw new ApplicationException("Failed copy the values from the parent entry to the variant!");
                }

                List<string> whitelist = new List<string>();
                List<uint> classWhitelist = new List<uint>();

                // Gets the variants to keep
                whitelist.Add(data.ProductID);
                var attSize = product.GetAttribute((short)eaid.IdToSizingMode);
				SizingMode sizingMode = (SizingMode)(attSize?.GetValue<short>() ?? 0);
                var variantIds = new List<string>();

                switch (sizingMode)
                {
                    case SizingMode.SizeSelection:
						// The product ID is a wildcard template. Regex.Escape turns '*' into "\*",
						// which becomes ".*". For example "AB*" becomes "AB.*", and because
						// IsMatch is unanchored it matches "AB12" and also "XAB12".
						var pattern = Regex.Escape(data.ProductID).Replace(@"\*", ".*");
						variantIds.AddRange(idClassDict.Keys.Where(id => Regex.IsMatch(id, pattern) && !whitelist.Contains(id)));
						whitelist.AddRange(variantIds);
						// The selected variant is kept even when the pattern or size list did not
						// include it.
						if (!string.IsNullOrEmpty(data.VariantID) && !whitelist.Contains(data.VariantID))
							whitelist.Add(data.VariantID);
						break;

					case SizingMode.FamilyInsert:
                        var sizeList = product.GetAttribute((short)eaid.IdToAvailableSizeList);
                        // Family insert requires the available size list attribute on the product.
                        // Its IDs are kept and also get their qmodel corrected below.
                        variantIds.AddRange(sizeList.GetValue<IEnumerable<string>>());
                        whitelist.AddRange(variantIds);
						if (!string.IsNullOrEmpty(data.VariantID) && !whitelist.Contains(data.VariantID))
							whitelist.Add(data.VariantID);
						break;
                }
				
                EnsureCorrectQmodel(idClassDict, product, variantIds, out List<string> qmodelIdWhiteList);
                whitelist.AddRange(qmodelIdWhiteList);

				foreach (var kvp in idClassDict?.ToList().Where(kvp => !whitelist.Contains(kvp.Key) && !classWhitelist.Contains(kvp.Value)) ?? new List<KeyValuePair<string, uint>>())
				{
					var removed = Qbase.RemoveEntry(idClassDict[kvp.Key], kvp.Key);
					if (!removed)
						throw new ApplicationException($"Failed to remove entry (id={kvp.Key}) from the stream!");
				}

				// Assigns the resulted data stream to the product data
				data.QpdStream = Qbase.GetStream();
            }
            
            catch (Exception)
            {
                // The rethrow keeps the original stack. The finally block still closes the file.
                throw;
            }

			finally
            {
				// Closes the open file if exists
				if (Qbase.HasOpenFile)
                    Qbase.CloseQbaseFile();
            }
        }

		//private static -> Starts the size database operation by loading the product data, validates the stream and throws exceptions if invalid. Finally returning the product data with classNames, short QPDAttributes and others.
		private static Dictionary<string, uint> StartSizeOrFamilyDatabaseOperation(ProductData data, out Entry product)
        {
			Qbase.OpenQbaseFile(data.QpdStream);

			product = null;
			data.TrySyncClassIdAndPartClassId();
			var idClassDict = GetIdToClassDictionary(data);

			// This check gives a readable message instead of the KeyNotFoundException the indexer
			// would throw. Note that the file is already open at this point, and callers close it
			// in their finally block.
			if (!idClassDict.ContainsKey(data.ProductID))
				throw new NullReferenceException("Product family (" + data.ProductID + ") is missing from the data stream!");

			var classId = idClassDict[data.ProductID];
			product = Qbase.GetEntry(classId, data.ProductID);

			if (product == null)
				throw new NullReferenceException("Product family (" + data.ProductID + ") could not be loaded from data stream!");

			SetAdditionalProductData(product, data);

			return idClassDict;
		}

		//public static -> Sets addtional data like PartClassName, ClassID and more from data in the stream, Returning the Productdata with the additonal Data.
		public static void SetAdditionalProductData(ProductData data, bool useMrvInsteadOfQpd = false)
        {
            if (!ValidateData(data))
                throw new ArgumentException("Product data was invalid!");
            try
            {
                OpenStreamFromData(data, useMrvInsteadOfQpd);

                data.TrySyncClassIdAndPartClassId();
                var idClassDict = GetIdToClassDictionary(data);

                var id = data.ProductID;
                // Here a product ID missing from the stream surfaces as KeyNotFoundException from
                // the indexer, before the null check below.
                var classId = idClassDict[id];

                var product = Qbase.GetEntry(classId, id);

                if (product == null)
                    throw new NullReferenceException("Product family is missing from the data stream!");

                SetAdditionalProductData(product, data);
            }
            finally
            {
                Qbase.CloseQbaseFile();
            }
        }

		//private static -> Sets additonal data to the product data such as the discipline, the part class name and more, Returning the product data.
		private static void SetAdditionalProductData(Entry product, ProductData data)
        {
            // Converts some data the product
            data.ClassID = product.ClassID;
            data.ClassName = product.ClassName;
            data.PartClassID = (uint)QbaseController.GetPartClassID(product.ClassID);
            // This is the text name of the part class enum value, not a number.
            data.PartClassName = QbaseController.GetPartClassID(product.ClassID).ToString();

            var discipline = GetDisciplinePartClassId((partClassId)data.PartClassID);
            data.DisciplineID = (uint)discipline;
            data.DeviceType = product.GetAttribute((short)eaid.IdToDeviceType)?.GetValue<string>();
            data.SizingMode = product.GetAttribute((short)eaid.IdToSizingMode)?.GetValue<short>() ?? 0;
            // A file name already set by the caller is kept. The stream value only fills a null.
            data.QpdRfaFileName = data.QpdRfaFileName ?? product.GetAttribute((short)eaid.IdToRfaCadFile)?.GetValue<string>();
            data.QmodelId = product.GetAttribute((short)eaid.IdToQModellNr_2012)?.GetValue<string>();
            data.QmodelId_2013 = product.GetAttribute((short)eaid.IdToQModellNr_2013)?.GetValue<string>();
            data.VersionID = product.GetAttribute((short)eaid.IdToApprovalDate)?.GetValue<string>();
            data.ManufacturerName = product.GetAttribute((short)eaid.IdToManufacturer)?.GetValue<string>();
            data.ManufacturerAbbr = product.GetAttribute((short)eaid.IdToDataOwner)?.GetValue<string>();
            data.MarketAreas = product.GetAttribute((short)eaid.IdToMarketArea)?.GetValue<string>();

            // Gets all the Variant id
            if (data.IsFamilyInsert && !ConfigManager.Runtime.IsBelviLixUser)
                TryDefineVariantIds(product, data);
        }

		//private static -> Gets the IDs form the ddq product and retuns the dictionary of each entry by class ID.
		private static Dictionary<string, uint> GetIdToClassDictionary(ProductData data)
        {
            Dictionary<string, uint> list;
            // When the class is known, IDs that occur in several classes resolve preferably to the
            // product's class or the QModell class. Otherwise each ID maps to the first class
            // found.
            if (data.ClassID > 0)
                list = Qbase.ReadAllIDsWithPreferences(new uint[] { data.ClassID, QModellClassId });
            else
                list = Qbase.ReadAllIDsWithFirstClass();

            return list;
        }

		//private static -> Tries to define a variant and return the product data with the variant, else logs error and returns false.
		private static bool TryDefineVariantIds(Entry product, ProductData data)
        {
            try
            {
                DefineVariantIds(product, data);
                return true;
            }
            catch (Exception ex)
            {
                // Errors are swallowed so that loading product data never fails because variant
                // IDs could not be defined.
                ErrorHandler.LogError(ex);
                return false;
            }
        }

		//private static -> Defines the variant ids of the product data according to the sizing mode of the product.
		private static void DefineVariantIds(Entry product, ProductData data)
        {
            var sizingModeAtt = product.GetAttribute((short)eaid.IdToSizingMode);
            if (sizingModeAtt == null)
                throw new ArgumentNullException("product's SizingMode property is missing.");

            var sizingMode = sizingModeAtt.GetValue<short>();

            switch (sizingMode)
            {
                case (short)SizingMode.Standard:
                    data.VariantIDs = new Dictionary<string, InsertState>()
                    {
                        { data.ProductID, InsertState.NotStarted },
                    };
                    break;

				case (short)SizingMode.CommonStock:
                case (short)SizingMode.SizeSelection:
                case (short)SizingMode.NonStandardProduction:
					string pattern = Regex.Escape(data.ProductID).Replace(@"\*", ".*");
                    var idClassDict = Qbase.ReadAllIDsForClass(data.ClassID);
                    // Only IDs of the product's own class count, and the product's own template
                    // entry is excluded.
                    data.VariantIDs = idClassDict.Keys.Where(id => Regex.IsMatch(id, pattern) && id != product.ID).ToDictionary(id => id, id => InsertState.NotStarted);
                    break;

                case (short)SizingMode.FamilyInsert:
                    var SectionListAtt = product.GetAttribute((short)eaid.IdToAvailableSizeList);
                    data.VariantIDs = SectionListAtt?.GetValue<string[]>()?.ToDictionary(id => id, id => InsertState.NotStarted);
                    break;

                case (short)SizingMode.Rectangle:
                    var rectRange = product.GetAttribute((short)eaid.IdToRectangleRange)?.GetValue<MagiQpd.CRectangleRange>();

                    if (rectRange == null)
                        throw new ArgumentNullException($"Product of sizing mode {sizingMode} is missing RectangleRange property (or value).");

                    data.VariantIDs = new Dictionary<string, InsertState>();
                    // Both step values must be positive for the loops to end. For example, widths
                    // 100..300 with step 100 and heights 100..200 with step 100 give 3 × 2 = 6
                    // IDs.
                    for (int width = rectRange.MinWidth; width <= rectRange.MaxWidth; width += rectRange.WidthStep)
                    {
                        for (int height = rectRange.MinHeight; height <= rectRange.MaxHeight; height += rectRange.HeightStep)
                        {
                            // The ID format is "2;height;width", with height first. For example
                            // height 200 and width 300 give "2;200;300". Distinct range pairs keep
                            // Add from throwing on a duplicate key.
                            data.VariantIDs.Add($"2;{height};{width}", InsertState.NotStarted);
                        }
                    }
                    break;

                case (short)SizingMode.Circular:
                    var diameters = product.GetAttribute((short)eaid.IdToRectangles)?.GetValue<short[]>();

                    if (diameters == null || diameters.Length == 0)
                        throw new ArgumentNullException($"Product of sizing mode {sizingMode} is missing Rectangles property (or value).");

                    // Circular IDs have the form "1;diameter", so [100, 125] gives "1;100" and
                    // "1;125". A repeated diameter makes ToDictionary throw ArgumentException.
                    data.VariantIDs = diameters.ToList().ConvertAll(diam => $"1;{diam}").ToDictionary(id => id, id => InsertState.NotStarted);
                    break;

                case (short)SizingMode.FreeForm:
                    var rects = product.GetAttribute((short)eaid.IdToSizeList)?.GetValue<MagiQpd.CRectangles[]>();

                    if (rects == null || rects.Length == 0)
                        throw new ArgumentNullException($"Product of sizing mode {sizingMode} is missing Rectangles property (or value).");

                    // A repeated height/width pair makes ToDictionary throw ArgumentException.
                    data.VariantIDs = rects.ToList()
                        .ConvertAll(rect => $"2;{rect.Height};{rect.Width}")
                        .ToDictionary(id => id, id => InsertState.NotStarted);
                        break;
            }

            var sizingModeAttribute = product.GetAttribute((short)eaid.IdToSizingMode)?.GetValue<short>();
			// For family insert the available size list decides the final result. A missing list
			// leaves VariantIDs null.
			if (sizingModeAttribute == (short)SizingMode.FamilyInsert)
			{
                var SectionListAtt = product.GetAttribute((short)eaid.IdToAvailableSizeList);
				data.VariantIDs = SectionListAtt?.GetValue<string[]>()?.ToDictionary(id => id, id => InsertState.NotStarted);
			}

			// Any unhandled sizing mode, or an empty list, ends here. TryDefineVariantIds turns
			// this into a logged false.
			if (data.VariantIDs == null || data.VariantIDs.Count == 0)
                throw new ArgumentException($"Failed to define variant IDs for the product of sizing mode {sizingMode}.");
        }

		/// <summary>
		/// Check if the template should order by width component before height component, e.g. the structure {W1}\{H1} instead of {H1}\{W1}.
		/// We check if the first variable of the code is a width instead of a height to handle it as an exception.
		/// So this method return true if the codeStruct start with the width info and false if not.
		/// </summary>
		/// <param name="codeStruct">the code struct defined for the qpd attribute ID 1500</param>
		/// <returns>Returns true if the code struct order by width before height, false if not</returns>
		private static bool OrderByWidthBeforeHeight(string codeStruct)
        {
            // An empty code struct is rejected rather than treated as height-first.
            if (string.IsNullOrEmpty(codeStruct))
                throw new ArgumentNullException("codeStruct");

            var exHeightPattern = @".*\{H[0-9]?\}.*\{B[0-9]?\}.*"; // e.g. XXXX{H1}XXXX{B1}YYY
            var exWidthPattern = @".*\{H[0-9]?\}.*\{B[0-9]?\}.*";
            var matches = Regex.Matches(codeStruct, "(" + exWidthPattern + ")|(" + exHeightPattern + ")");
            codeStruct = matches.Count > 0 ? matches[0].Value : null;

            return string.IsNullOrEmpty(codeStruct) || !Regex.IsMatch(codeStruct, exWidthPattern);
        }

		//private static -> Gets the owner of the entry if the value is set. 4673584 is the classId not the ownerId.
		private static Group GetOwnerGroup(Entry product)
        {
            var ownerAtt = product.GetAttribute((short)eaid.IdToOwnerComp);
            Group group = null;
            if (ownerAtt != null)
            {
                if (ownerAtt.Type.IsPrimitive)
                    group = Qbase.GetGroup(ecid.Group, (uint)ownerAtt.GetValue<int>());
                else if (ownerAtt.Type.IsArray)
                {
                    var ownerIds = ownerAtt.GetValue<int[]>();
                    if (ownerIds != null && ownerIds.Length > 0)
                        for (int i = 0; group == null && i < ownerIds.Length; group = Qbase.GetGroup(ecid.Group, (uint)ownerIds[i]), i++) ;
                }
            }

           return group;
		}

		//private static -> Ensures the correct Qmodel and returns the qmodel IDs in a list outside, while also setting the product data with the correct qmodel.
		private static void EnsureCorrectQmodel(Dictionary<string, uint> idClassDict, Entry product, List<string> variantIds, out List<string> qmodelIdWhiteList)
        {
            // These are IDs, not class IDs: the keys of all entries stored in the QModell class.
            var qmodelClassIds = idClassDict?.Where(c => c.Value == QModellClassId).ToList().ConvertAll(c => c.Key);

            qmodelIdWhiteList = new List<string>();

			var att2012 = product.GetAttribute((short)eaid.IdToQModellNr_2012);
			var att2013 = product.GetAttribute((short)eaid.IdToQModellNr_2013);
			// A 2012 qmodel only counts if its referenced QModell entry is actually in the stream.
			bool has2012 = att2012 != null && att2012.IsValueSet && qmodelClassIds.Contains(att2012.GetValue<string>());
			// 2013 is preferred. When its qmodel entry exists, the 2012 attribute is removed from
			// the product and every variant, and the 2013 value is copied to them.
			if (att2013 != null && att2013.IsValueSet && qmodelClassIds.Contains(att2013.GetValue<string>()))
			{
				Qbase.RemoveProperty(product.ClassID, product.ID, (short)eaid.IdToQModellNr_2012);
				qmodelIdWhiteList.Add(att2013.GetValue<string>());

				// Correcting the variantId too.
				foreach (var variantId in variantIds)
                {
                    Qbase.SetProperty(product.ClassID, variantId, att2013);
                    Qbase.RemoveProperty(product.ClassID, variantId, (short)eaid.IdToQModellNr_2012);
                }
            }
			else if (has2012)
			{
				Qbase.RemoveProperty(product.ClassID, product.ID, (short)eaid.IdToQModellNr_2013);
				qmodelIdWhiteList.Add(att2012.GetValue<string>());

				// Correcting the variantId too.
				foreach (var variantId in variantIds)
				{
					Qbase.SetProperty(product.ClassID, variantId, att2012);
                    Qbase.RemoveProperty(product.ClassID, variantId, (short)eaid.IdToQModellNr_2013);
                }
			}
            
        }

		//private static -> Ensures the correct Qmodel for the data and returns the qmodel IDs in a list outside, while also setting the product data with the correct qmodel.
		private static void EnsureCorrectQmodel(Dictionary<string, uint> idClassDict, Entry target, List<ProductAttribute> inheritedAttributes, out List<string> qmodelIdWhiteList)
        {
            var qmodelClassIds = idClassDict?.Where(c => c.Value == QModellClassId).ToList().ConvertAll(c => c.Key);
            qmodelIdWhiteList = new List<string>();

			var att2012 = inheritedAttributes.FirstOrDefault(pa => pa.AttributeID == (short)eaid.IdToQModellNr_2012);
			var att2013 = inheritedAttributes.FirstOrDefault(pa => pa.AttributeID == (short)eaid.IdToQModellNr_2013);
            var has2012 = att2012 != null && att2012.IsValueSet && qmodelClassIds.Contains(att2012.GetValue<string>());
            var has2013 = att2013 != null && att2013.IsValueSet && qmodelClassIds.Contains(att2013.GetValue<string>());

			// When the inherited 2013 value is missing or points to an absent qmodel, it is
			// dropped from the copy list and the target's own stored value is tried instead.
			if (!has2013)
            {
				if (att2013 != null)
					inheritedAttributes.Remove(att2013);
				att2013 = Qbase.GetProperty(target.ClassID, target.ID, (short)eaid.IdToQModellNr_2013, typeof(string));
                has2013 = att2013 != null && att2013.IsValueSet && qmodelClassIds.Contains(att2013.GetValue<string>());
            }

            if (has2013)
            {
				qmodelIdWhiteList.Add(att2013.GetValue<string>());
				// List.Remove with null or a missing item just returns false. This keeps a 2012
				// value from being copied alongside the chosen 2013 one.
				inheritedAttributes.Remove(att2012);
				Qbase.RemoveProperty(target.ClassID, target.ID, (short)eaid.IdToQModellNr_2012);
            }
            else
            {
				if (!has2012)
				{
					if (att2012 != null)
						inheritedAttributes.Remove(att2012);
					// As for 2013, this falls back to the target's own stored 2012 value.
					att2012 = Qbase.GetProperty(target.ClassID, target.ID, (short)eaid.IdToQModellNr_2012, typeof(string));
					has2012 = att2012 != null && att2012.IsValueSet && qmodelClassIds.Contains(att2012.GetValue<string>());
				}

				if (has2012)
				{
					qmodelIdWhiteList.Add(att2012.GetValue<string>());
					// With neither year valid, nothing is whitelisted and both attributes are left
					// as they are.
					Qbase.RemoveProperty(target.ClassID, target.ID, (short)eaid.IdToQModellNr_2013);
				}
			}
        }

		//private static -> Calls ClearEntries(overload) to remove the entries that are not white listed, optionally keeping the qmodels, and returns the qpd stream.
		private static MemoryStream ClearEntries(MemoryStream inStream, List<string> whiteList, bool whiteListQmodels = true)
        {
            var classWhitelist = new List<uint>();
            // By default the whole QModell class survives, whatever the ID whitelist says.
            if (whiteListQmodels)
                classWhitelist.Add(QModellClassId);

            return ClearEntries(inStream, whiteList, classWhitelist);
        }

		//private static -> Removes the entries that are not in the id or class whitelist from the stream, Returning a qpd stream.
		private static MemoryStream ClearEntries(MemoryStream inStream, List<string> idWhiteList, List<uint> classWhiteList)
        {
            // Fetches the ddq 
            Qbase.OpenQbaseFile(inStream);
            ClearEntries(idWhiteList, classWhiteList);
            var result = Qbase.GetStream();
            // The stream is read before closing, since closing ends access to the open file.
            Qbase.CloseQbaseFile();

            return result;
        }

		//private static -> Calls RemoveEntries to remove the entries not within the whitelists from the open file.
		private static void ClearEntries(List<string> idWhiteList, List<uint> classWhiteList, List<KeyValuePair<string, uint>> ids = null)
        {
            if (ids == null)
                ids = Qbase.ReadAllIDsFlat();

            RemoveEntries(ids?.Where(kvp => !idWhiteList.Contains(kvp.Key) && !classWhiteList.Contains(kvp.Value)));
        }

		//private static -> Removes the given entries by their id and class ID by Qbase.RemoveEntry(uint, string).
		private static void RemoveEntries(IEnumerable<KeyValuePair<string, uint>> entries)
        {
            foreach (var kvp in entries)
                Qbase.RemoveEntry(kvp.Value, kvp.Key);
        }

		//public static -> Converts a uintId (e.g. 468657) to an intId (e.g. 2280).
		public static partClassId QpdClassIdToPartClassId(uint qcid) => QpdSrv.qpdClassIdToPcId(qcid);

		//public static -> Converts an intId (e.g. 2280) to a uintId (e.g. 468657) from the qpd format.
		public static uint PartClassIdToQpdClassId(int pcid) => QpdSrv.pcIdToQpdClassId((partClassId)pcid);

		//public static -> Converts an intId (e.g. 2280) to a uintId (e.g. 468657) from the qpd format.
		public static uint PartClassIdToQpdClassId(partClassId pcid) => QpdSrv.pcIdToQpdClassId(pcid);

		//public static -> Returns the disciplineId of a part class id (e.g 2280).
		public static disciplineId GetDisciplineForPartClassId(uint pcid) => GetDisciplinePartClassId((partClassId)pcid);

		//public static -> Gets a disciplineId (e.g. 0) from an intId (e.g. 2280).
		public static disciplineId GetDisciplinePartClassId(partClassId pcid) => CProductSearch.disciplineOfPartClass(pcid);

		//public static -> Gets all datasets from qpd products, if they are not failing the qpd products and is not a null value or ProductIndex as a string list.
		public static List<DatasetEntry> GetDatasetEntryList(MemoryStream stream)
        {
            try
            {
                if (stream == null)
                    throw MCCExceptionFactory.CreateMCCException(ResourceCode.WarningDatasetStreamIsMissing, "Argument stream in GetDatasetEntryList is null.");

                // Fetches the ddq 
                Qbase.OpenQbaseFile(stream);
                var entries = Qbase.ReadAllIDsFlat();
                var list = new List<DatasetEntry>();
                foreach (var kvp in entries)
                {
                    var id = kvp.Key.ToUpper();
                    // The check is case-insensitive. Product index and MRV entries are never
                    // listed as datasets.
                    if (id.Contains("PRODUCTINDEX") || id.Contains("MAGIMRV") || !TryGetDatasetEntry(kvp.Key, kvp.Value, out var entry) || entry == null)
                        continue;

                    list.Add(entry);
                }

                return list;
            }
            catch (MCCException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw MCCExceptionFactory.CreateMCCException(ResourceCode.WarningDatasetStreamHandlingFailed, ex);
            }
            finally
            {
                // Closes the open file if exists,
                if (Qbase.HasOpenFile)
                    Qbase.CloseQbaseFile();
            }
        }

		//private static -> Tries to get the dataset entry of the given id and class id, logs an error and returns false if it fails.
		private static bool TryGetDatasetEntry(string id, uint classId, out DatasetEntry entry)
        {
            try
            {
                entry = GetDatasetEntry(id, classId);
                return entry != null;
            }
            catch (Exception)
            {
                entry = null;
                // A failing entry is logged and skipped so that one bad entry does not fail the
                // whole list.
                ErrorHandler.LogError(MCCExceptionFactory.CreateMCCException(ResourceCode.ErrorApplyDataModifications, $"(classId = {classId}, id = {id}"));
                return false;
            }
        }

		//private static -> Returns a DatasetEntry if the entry has the sizing mode attribute or the attribute 1523, else null.
		private static DatasetEntry GetDatasetEntry(string id, uint classId)
        {
            Entry entry = Qbase.GetEntry(classId, id);
            
            // Only entries carrying the sizing mode or attribute 1523 count as datasets.
            if (!entry.HasAttribute((short)eaid.IdToSizingMode) && !entry.HasAttribute((short)1523))
                return null;
            
            return entry.ToDatasetEntry();
        }

		//public static -> Merges a qpd stream with a dataset stream and returns a qpd stream of the merged data streams.
		public static MemoryStream MergeStreams(MemoryStream stream1, MemoryStream stream2)
        {
            // The entries of stream2 are read and the file is closed first, since only one file
            // can be open. They are then written into stream1, so the result is stream1's data
            // plus stream2's entries.
            Qbase.OpenQbaseFile(stream2);
            var entries = Qbase.GetEntries();
            Qbase.CloseQbaseFile();

            Qbase.OpenQbaseFile(stream1);
            foreach (var entry in entries)
            {
                Qbase.SetEntry(entry);
            }
            var result = Qbase.GetStream();
            Qbase.CloseQbaseFile();

            return result;
        }
    }
}
