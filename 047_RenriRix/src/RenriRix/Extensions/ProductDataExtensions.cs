/*
 * Keeps a product record's class and part-class identifiers consistent, checks and fills its
 * cloud-sourced fields, moves its insert state to failed or cancelled, and turns it into a log
 * string, a content type and a dataset entry. The ID sync fills each ID from its name or each name
 * from its ID, derives a missing ID from the other through the QpdSrv conversions, and throws if
 * the two don't convert into each other. Cloud-data checks and fills work by reflection over
 * ProductData properties marked with CloudDataAttribute. The lists of those properties are built
 * once under a shared lock and reused by every later call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using RenriRix.Attributes;
using RenriRix.Data;
using RenriRix.Data.Report;
using RenriRix.Enums;
using RenriRix.Handlers;
using RenriRix.Utils.QPD;
using MagiQpdSrv;

namespace RenriRix.Extensions
{
	//Attention! This entire file uses strings typed in English only.
	public static class ProductDataExtensions
	{
		/// <summary>
		/// Guards the one-time build of the three cached property lists. The getters and the
		/// builder both take it, which works because a C# lock can be re-entered by the thread that
		/// already holds it.
		/// </summary>
		private static object InitCloudDataPropertiesListsLock = new object();
		/// <summary>
		/// Product list followed by variant list, so a property flagged for both appears twice;
		/// null until first requested.
		/// </summary>
		private static List<PropertyInfo> _CloudDataProperties;
		/// <summary>
		/// Properties whose CloudDataAttribute has IsForProduct set; built together with the
		/// variant list below.
		/// </summary>
		private static List<PropertyInfo> _ProductCloudDataProperties;
		private static List<PropertyInfo> _VariantCloudDataProperties;


		// == CLASS ID ==
		public static bool TrySyncClassIdAndPartClassId(this ProductData productData)
		{
			// Any exception from the sync, including the ID mismatch, is logged and turns into
			// false instead of propagating.
			try
			{
				productData.SyncClassIdAndPartClassIdNameAndValue();
			}
			catch (Exception ex)
			{
				ErrorHandler.LogError(ex);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Fills what it can of ClassID, ClassName, PartClassID and PartClassName, treating 0 as an
		/// absent ID. Each side is first synced from its own name. If just one ID is then known,
		/// the other is computed from it and synced again so that its name gets filled too.
		/// Example: ClassID set, PartClassID 0 and no part-class name: PartClassID becomes
		/// qpdClassIdToPcId(ClassID) and PartClassName becomes its enum name.
		/// </summary>
		[SuppressMessage("ReSharper", "RedundantIfElseBlock")]
		public static void SyncClassIdAndPartClassIdNameAndValue(this ProductData productData)
		{
			bool hasClassId;
			productData.SyncClassIdNameAndValue(out hasClassId);

			bool hasPartClassId;
			productData.SyncPartClassIdNameAndValue(out hasPartClassId);

			if (hasClassId && !hasPartClassId)
			{
				productData.PartClassID = (uint)QpdSrv.qpdClassIdToPcId(productData.ClassID);
				productData.SyncPartClassIdNameAndValue(out hasPartClassId);
			}
			else if (!hasClassId && hasPartClassId)
			{
				productData.ClassID = QpdSrv.pcIdToQpdClassId((partClassId)productData.PartClassID);
				productData.SyncClassIdNameAndValue(out hasClassId);
			}

			// When both IDs are known, whether given or derived, each must map to the other
			// through both conversions. Otherwise ArgumentException is thrown and the record keeps
			// whatever was filled so far.
			if (hasClassId && hasPartClassId)
			{
				uint partClassIdValue = (uint)QpdSrv.qpdClassIdToPcId(productData.ClassID);
				uint classId = QpdSrv.pcIdToQpdClassId((partClassId)productData.PartClassID);

				if (productData.PartClassID != partClassIdValue || productData.ClassID != classId)
				{
					throw new ArgumentException($"QPD cid to pcid and vice versa conversion mismatch: cid='{productData.ClassID}' doesn't correlate to pcid='{productData.PartClassID}'.");
				}
			}
		}

		/// <summary>
		/// A ClassID of 0 counts as missing. A missing ID is looked up from ClassName, and a lookup
		/// result of 0 still leaves it missing. A known ID with no name gets its name from
		/// ecid.GetClassName; an existing name is never overwritten.
		/// </summary>
		private static void SyncClassIdNameAndValue(this ProductData productData, out bool hasClassId)
		{
			hasClassId = productData.ClassID != 0;
			if (!hasClassId && !string.IsNullOrEmpty(productData.ClassName))
			{
				productData.ClassID = ecid.GetClassID(productData.ClassName);
				hasClassId = productData.ClassID != 0;
			}
			if (hasClassId && string.IsNullOrEmpty(productData.ClassName))
			{
				productData.ClassName = ecid.GetClassName(productData.ClassID);
			}
		}

		private static void SyncPartClassIdNameAndValue(this ProductData productData, out bool hasPartClassId)
		{
			hasPartClassId = productData.PartClassID != 0;
			// Enum.TryParse also accepts numeric text, so a PartClassName such as "12" gives ID 12
			// whether or not that value is a named member.
			if (!hasPartClassId && !string.IsNullOrEmpty(productData.PartClassName) && Enum.TryParse(productData.PartClassName, out partClassId pcId))
			{
				productData.PartClassID = (uint)pcId;
				hasPartClassId = productData.PartClassID != 0;
			}
			if (hasPartClassId && string.IsNullOrEmpty(productData.PartClassName))
			{
				// Casting a value that isn't a named member of partClassId gives its digits from
				// ToString, e.g. 9999 gives "9999"; the regex catches that case and leaves the
				// name null.
				productData.PartClassName = ((partClassId)productData.PartClassID).ToString();
				if (Regex.IsMatch(productData.PartClassName, @"^\d+$")) //Don't use numbers for the partclass, only names.
				{
					productData.PartClassName = null;
				}
			}
		}


		// == INSERT TYPE ==
		public static InsertType GetInsertType(this ProductData productData)
		{
			// Any non-empty VariantCode selects a variant insert; null or empty selects a family
			// insert.
			if (!string.IsNullOrEmpty(productData.VariantCode))
			{
				return InsertType.QpdVariant;
			}
			else
			{
				return InsertType.QpdFamily;
			}
		}


		// == CLOUD DATA ==
		/// <summary>
		/// The sync property functions are using reflection to get the partnerAPI data.
		/// </summary>
		public static bool IsMissingProductCloudData(this ProductData productData)
		{
			return productData.IsMissingCloudData(CloudDataType.Product);
		}

		public static bool IsMissingVariantCloudData(this ProductData productData)
		{
			return productData.IsMissingCloudData(CloudDataType.Variant);
		}

		/// <summary>
		/// Returns true as soon as one listed property reads null or an empty string. Values such
		/// as 0 or false count as present, and an empty list gives false.
		/// </summary>
		private static bool IsMissingCloudData(this ProductData productData, CloudDataType type)
		{
			if (productData == null)
			{
				throw new ArgumentNullException(nameof(productData));
			}

			List<PropertyInfo> properties;
			switch (type)
			{
				case CloudDataType.Variant:
					properties = VariantCloudDataProperties;
					break;
				case CloudDataType.Product:
					properties = ProductCloudDataProperties;
					break;
				case CloudDataType.Both:
					properties = CloudDataProperties;
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(type));
			}

			//Loop the PartnerApi properties and look for a invalid/null value => 'missing info'
			foreach (var property in properties)
			{
				object value = property.GetValue(productData);

				if (value == null)
				{
					return true;
				}

				string strValue = value as string;
				if (strValue != null && string.IsNullOrEmpty(strValue))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Each getter tests only its own field but calls the builder that sets all three, inside
		/// the lock, so the lists are complete before any getter returns them.
		/// </summary>
		private static List<PropertyInfo> CloudDataProperties
		{
			get
			{
				lock (InitCloudDataPropertiesListsLock)
				{
					if (_CloudDataProperties == null)
						InitCloudDataPropertiesLists();
				}
				return _CloudDataProperties;
			}
		}

		private static List<PropertyInfo> ProductCloudDataProperties
		{
			get
			{
				lock (InitCloudDataPropertiesListsLock)
				{
					if (_ProductCloudDataProperties == null)
						InitCloudDataPropertiesLists();
				}
				return _ProductCloudDataProperties;
			}
		}

		private static List<PropertyInfo> VariantCloudDataProperties
		{
			get
			{
				lock (InitCloudDataPropertiesListsLock)
				{
					if (_VariantCloudDataProperties == null)
						InitCloudDataPropertiesLists();
				}
				return _VariantCloudDataProperties;
			}
		}

		/// <summary>
		/// Scans the public properties of ProductData once. A property with IsForProduct goes into
		/// the product list, one with IsForVariant goes into the variant list, and one with both
		/// goes into each. The combined list is built last from those two.
		/// </summary>
		private static void InitCloudDataPropertiesLists()
		{
			lock (InitCloudDataPropertiesListsLock)
			{
				_ProductCloudDataProperties = new List<PropertyInfo>();
				_VariantCloudDataProperties = new List<PropertyInfo>();
				foreach (PropertyInfo property in typeof(ProductData).GetProperties())
				{
					if (property?.CustomAttributes != null && (property.CustomAttributes?.Any() ?? false))
					{
						CloudDataAttribute attribute = property.GetCustomAttribute<CloudDataAttribute>();
						if (attribute != null)
						{
							if (attribute.IsForProduct)
							{
								_ProductCloudDataProperties.Add(property);
							}
							if (attribute.IsForVariant)
							{
								_VariantCloudDataProperties.Add(property);
							}
						}
					}
				}
				_CloudDataProperties = new List<PropertyInfo>();
				_CloudDataProperties.AddRange(_ProductCloudDataProperties);
				_CloudDataProperties.AddRange(_VariantCloudDataProperties);
			}
		}

		/// <param name="productData"></param>
		/// <param name="cloudData"></param>
		/// <param name="onlyMissingValues">default: true</param>
		public static void FillCloudData(this ProductData productData, Data.PartnerApi.GetProductDataProduct cloudData, bool onlyMissingValues = true)
		{
			// Copies values from the cloud record onto productData by reflection. It first checks
			// that the cloud ReferenceGuid matches the product or variant reference, and a
			// mismatch throws before anything is written.
			if (productData == null)
			{
				throw new ArgumentNullException(nameof(productData));
			}
			if (cloudData == null)
			{
				throw new ArgumentNullException(nameof(cloudData));
			}

			// References are compared with dashes removed and upper-cased, e.g. "ab-12" and "AB12"
			// match. A product without a variant reference matches on its product reference alone.
			string productRef = productData.ProductReference.Replace("-", "").ToUpper();
			string variantRef = productData.VariantReference?.Replace("-", "").ToUpper();
			string covRef = cloudData.ReferenceGuid.Replace("-", "").ToUpper();

			if (productRef != covRef && variantRef != covRef)
			{
				throw new ArgumentException(
					"Reference GUIDs don't match (" + productRef + " / " + variantRef + " vs " + covRef + ")!");
			}

			// Which marked properties are copied depends on what matched: both references give the
			// combined list, only the product reference gives the product list, and only the
			// variant reference gives the variant list.
			List<PropertyInfo> properties = null;
			if (productRef == covRef && variantRef == covRef)
			{
				properties = CloudDataProperties;
			}
			else if (productRef == covRef)
			{
				properties = ProductCloudDataProperties;
			}
			else if (variantRef == covRef)
			{
				properties = VariantCloudDataProperties;
			}

			if (properties != null)
			{
				//Loop the productData properties
				foreach (PropertyInfo property in properties)
				{
					//Get the cloud partner property
					CloudDataAttribute attrProps = property.GetCustomAttribute<CloudDataAttribute>();
					// The attribute names the matching property of the cloud type, and the value
					// below is read from cloudData through it.
					PropertyInfo propertyP = attrProps.CloudProperty;


					// The cloud property's type must equal the local property's type or derive
					// from it. Otherwise the fill stops with ArgumentException, possibly after
					// earlier properties were already set.
					if (propertyP.PropertyType != property.PropertyType && !propertyP.PropertyType.IsSubclassOf(property.PropertyType))
					{
						throw new ArgumentException(
							"Invalid type! Property types don't match (" + property.PropertyType.Name + " vs " + propertyP.PropertyType.Name + ").");
					}

					object value = propertyP.GetValue(cloudData);
					// A null cloud value never overwrites anything, even when onlyMissingValues is
					// false.
					if (value != null)
					{
						Type type = property.PropertyType;
						object productDataValue = property.GetValue(productData);
						// Missing means null, or empty for string properties. A 0 or false on a
						// value-type property counts as present and is kept when only missing
						// values are filled.
						bool isProductDataValueMissingOrEmptyString = (productDataValue == null ||
							(type == typeof(string) && string.IsNullOrEmpty((string)productDataValue)));
						// When onlyMissingValues is false, every value is written; otherwise only
						// missing fields are filled.
						if (!onlyMissingValues ||
							isProductDataValueMissingOrEmptyString)
						{
							//Avoid QPD insert problems if the productRef is different of variantRef.
							if (productData.IsFamilyInsert && property.Name.ToLower().Contains("variant"))
							{
								// For a family insert, every property whose name contains
								// "variant" in any letter case is skipped, whatever value the
								// cloud holds.
								continue;
							}

							property.SetValue(productData, value);
						}
					}
				}
			}
		}


		// == OTHER HELPERS ==
		public static bool TryMarkAsFailed(this ProductData productData, string localizedErrorMsg = null)
		{
			// Any exception is logged and turned into false.
			try
			{
				productData.MarkAsFailed(localizedErrorMsg);
			}
			catch (Exception ex)
			{
				ErrorHandler.LogError(ex);
				return false;
			}

			return true;
		}

		public static void MarkAsFailed(this ProductData productData, string localizedErrorMsg = null)
		{
			// A state that IsCompleted reports as completed is left unchanged, together with its
			// message. Otherwise the state moves to its failed counterpart and the message is
			// replaced, with null when none is given.
			if (!productData.InsertState.IsCompleted())
			{
				productData.InsertState = productData.InsertState.ToFailedState();
				productData.InsertStateUserMessage = localizedErrorMsg;
			}
		}

		public static bool TryMarkAsCancelled(this ProductData productData)
		{
			try
			{
				productData.MarkAsCancelled();
			}
			catch (Exception ex)
			{
				ErrorHandler.LogError(ex);
				return false;
			}

			return true;
		}

		public static void MarkAsCancelled(this ProductData productData)
		{
			if (!productData.InsertState.IsCompleted())
			{
				// The state before cancelling is kept because the user message depends on where
				// the process was stopped.
				var previousState = productData.InsertState;
				productData.InsertState = productData.InsertState.ToCanceledState();
				productData.IsCancelled = true;
				productData.SetCancelMessageAfterCancelStateIsSet(previousState);
			}
		}

		/// <summary>
		/// Picks the user message from the new state and the one before it. A download failure
		/// after NotStarted gets "cancelled before", after Downloading or Downloaded "cancelled
		/// during", and otherwise the plain download message. An insert failure after Finalized
		/// gets "cancelled before", after Inserting "cancelled during", and otherwise the plain
		/// insert message. Any other new state leaves the message unchanged.
		/// </summary>
		private static void SetCancelMessageAfterCancelStateIsSet(this ProductData productData, InsertState previousState)
		{
			if (productData.InsertState == InsertState.DownloadFailed)
			{
				if (previousState == InsertState.NotStarted)
				{
					productData.InsertStateUserMessage = Resources.InfoDownloadCancelledBefore;
				}
				else if (previousState == InsertState.Downloading || previousState == InsertState.Downloaded)
				{
					productData.InsertStateUserMessage = Resources.InfoDownloadCancelledDuring;
				}
				else
				{
					productData.InsertStateUserMessage = Resources.InfoDownloadCancelled;
				}
			}
			else if (productData.InsertState == InsertState.InsertFailed)
			{
				if (previousState == InsertState.Finalized)
				{
					productData.InsertStateUserMessage = Resources.InfoInsertCancelledBefore;
				}
				else if (previousState == InsertState.Inserting)
				{
					productData.InsertStateUserMessage = Resources.InfoInsertCancelledDuring;
				}
				else
				{
					productData.InsertStateUserMessage = Resources.InfoInsertCancelled;
				}
			}
		}



		public static string ToShortProductInfoString(this ProductData productData)
		{
			// Meant for log lines; a null productData gives a fixed text instead of throwing.
			if (productData != null)
			{
				return
					$"The productData properties: " +
					$"{nameof(productData.ProductID)}=\"{productData.ProductID}\", " +
					$"{nameof(productData.ProductReference)}=\"{productData.ProductReference}\", " +
					$"{nameof(productData.IsFamilyInsert)}={productData.IsFamilyInsert}, " +
					$"{nameof(productData.VariantID)}=\"{productData.VariantID}\".";
			}
			else
			{
				return
					"Product 'productData' is null!";
			}
		}

		public static ContentType GetContentType(this ProductData productData)
		{
			if (productData == null)
			{
				return ContentType.Unknown;
			}

			// The order decides overlaps: UseRfa set to true wins over an MRV stream, and QPD is
			// the fallback when neither applies. Null input gives Unknown.
			if (productData.UseRfa.HasValue && productData.UseRfa.Value == true)
			{
				return ContentType.RFA;
			}

			if (productData.HasMrvStream)
			{
				return ContentType.MRV;
			}

			return ContentType.QPD;
		}

		public static DatasetEntry ToDatasetEntry(this ProductData productData)
		{
			if (productData == null)
			{
				return null;
			}

			// ProductCode and ProductCodeALL both receive ProductCode. VariantIds keeps only the
			// keys of VariantIDs whose value IsSuccessful accepts, and it stays null when
			// VariantIDs is null.
			var datasetEntry = new DatasetEntry()
			{
				PartClassId = productData.PartClassID,
				ClassId = productData.ClassID,
				DeviceType = productData.DeviceType,
				ProductReference = productData.ProductReference,
				ProductId = productData.ProductID,
				ProductCode = productData.ProductCode,
				ProductCodeALL = productData.ProductCode,
				SizingMode = productData.SizingMode,
				VariantId = productData.VariantID,
				VariantIds = productData.VariantIDs?.Where(kvp => kvp.Value.IsSuccessful()).ToList().ConvertAll(kvp => kvp.Key),
				VersionId = productData.VersionID,
				ManufacturerName = productData.ManufacturerName,
				ManufacturerAbbreviation = productData.ManufacturerAbbr,
				MarketAreas = productData.MarketAreas
			};

			return datasetEntry;
		}
	}
}
