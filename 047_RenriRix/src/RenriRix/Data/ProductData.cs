using RenriRix.Attributes;
using RenriRix.Data.Additional;
using RenriRix.Data.Cloud;
using RenriRix.Enums;
using RenriRix.Events;
using RenriRix.Extensions;
using RenriRix.Interfaces;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace RenriRix.Data
{
	/// <summary>
	/// Product returned from the library for insertion, with the per-variant insert progress and
	/// the events raised when that progress changes.
	/// </summary>
	public class ProductData : ProductDataCloud, IProductData
	{
		#region Ctor
		public ProductData() 
		{
		}
		#endregion

		#region Properties (overridden interface properties)
		/// <summary>
		/// The discipline used in the application when entering DalneNex.
		/// </summary>
		[JsonProperty("DisciplineId", NullValueHandling = NullValueHandling.Ignore)]
		public uint DisciplineID { get; set; }

		[Obsolete("Use 'ProductCode' instead. Kept for legacy purposes for now since listed in IProductData and is returned from cloud.")]
		[JsonProperty("Code")]
		public override string Code { get => ProductCode; set => ProductCode = value; }
		#endregion //Properties (overridden interface properties)

		#region Properties
		/// <summary>
		/// When null, the product counts as a single item and the counters below use InsertState
		/// alone.
		/// </summary>
		[JsonIgnore]
		public Dictionary<string, InsertState> VariantIDs { get; set; }

		[JsonIgnore]
		public int VariantsInserted
		{
			get
			{
				var variants = VariantIDs;
				if (variants == null)
				{
					// Single-item case: 1 once InsertState is completed, else 0.
					return this.InsertState.IsCompleted() ? 1 : 0;
				}

				// Counts only entries whose state is completed; entries not yet completed are
				// counted by VariantsToBeInserted, so the two always sum to VariantIDs.Count.
				return variants.Values.Count(vis => vis.IsCompleted());
			}
		}

		public int VariantsToBeInserted
		{
			get
			{
				var variants = VariantIDs;
				if (variants == null)
				{
					return !this.InsertState.IsCompleted() ? 1 : 0;
				}

				return variants.Values.Count(vis => !vis.IsCompleted());
			}
		}

		/// <summary>
		/// Always true when there is no variant dictionary or at most one variant; otherwise true
		/// only before any variant has completed.
		/// </summary>
		[JsonIgnore]
		public bool IsTheFirstVariant => VariantIDs == null || VariantIDs.Count <= 1 || VariantsInserted == 0;

		/// <summary>
		/// Always true when there is no variant dictionary or at most one variant; otherwise true
		/// only once every variant has completed.
		/// </summary>
		[JsonIgnore]
		public bool IsTheLastVariant => VariantIDs == null || VariantIDs.Count <= 1 || VariantsToBeInserted == 0;

		/// <summary>
		/// Set and used by the user level code to determine the target used for the chosen product.
		/// When IProductData objects are used the target platform is a user level specific feature that is not needed for the RenriRix basic logics.
		/// These objects are only used as containers for the returned product data for user level code to handle.
		/// </summary>
		[JsonIgnore]
		public string TargetPlatform { get; set; }

		[CloudData(CloudDataType.Product, "DalneNexProductCode")]
		[JsonProperty("ProductCode")]
		public string ProductCode { get; set; }

		[CloudData(CloudDataType.Variant, "DalneNexProductCode")]
		[JsonProperty("VariantCode")]
		public string VariantCode { get; set; }

		[JsonProperty("PartClassName", NullValueHandling = NullValueHandling.Ignore)]
		public string PartClassName { get; set; }

		/// <summary>
		/// Defines the device component class of the product being inserted.
		/// </summary>
		[JsonProperty("ClassId", NullValueHandling = NullValueHandling.Ignore)]
		public uint ClassID { get; set; }

		/// <summary>
		/// Defines the device component class name of the product being inserted.
		/// </summary>
		[JsonProperty("ClassName", NullValueHandling = NullValueHandling.Ignore)]
		public string ClassName { get; set; }

		/// <summary>
		/// Defines the device type of the product being inserted.
		/// </summary>
		[JsonProperty("DeviceType", NullValueHandling = NullValueHandling.Ignore)]
		public string DeviceType { get; set; }

		/// <summary>
		/// The sizing mode used for this product. One of the constants defined for rectangular and circular sizing modes.
		/// </summary>
		[JsonProperty("SizingMode", NullValueHandling = NullValueHandling.Ignore)]
		public short SizingMode { get; set; }

		/// <summary>
		/// Returned from cloud and indicates if we can do a LOD conversion if the QpdStream is of relevance.
		/// </summary>
		[JsonProperty("HasLodSupport")]
		public bool HasLodSupport { get; set; }

		[JsonIgnore]
		public string VersionID { get; set; }

		[JsonIgnore]
		public string ManufacturerName { get; set; }

		[JsonIgnore]
		public string ManufacturerAbbr { get; set; }

		[JsonIgnore]
		public string MarketAreas { get; set; }

		[JsonIgnore]
		public MemoryStream QpdStream { get; set; }

		[JsonIgnore]
		public MemoryStream MrvStream { get; set; }

		[JsonIgnore]
		public MemoryStream RfaStream { get; set; }

		/// <summary>
		/// A stream that exists but has length 0 counts as no data.
		/// </summary>
		[JsonIgnore]
		public bool HasQpdStream => (QpdStream?.Length ?? 0) > 0;

		[JsonIgnore]
		public bool HasRfaStream => (RfaStream?.Length ?? 0) > 0;

		[JsonIgnore]
		public bool HasMrvStream => (MrvStream?.Length ?? 0) > 0;

		[JsonIgnore]
		public bool HasDataStream => HasQpdStream || HasRfaStream || HasMrvStream;

		[JsonProperty("QpdStreamBase64", NullValueHandling = NullValueHandling.Ignore)]
		public string QpdStreamBase64
		{
			// Serializes the whole buffer via ToArray, regardless of the stream position. Setting
			// null clears the stream; a string that is not valid Base64 makes FromBase64String
			// throw.
			get => QpdStream == null ? null : Convert.ToBase64String(QpdStream.ToArray());
			set => QpdStream = value == null ? null : new MemoryStream(Convert.FromBase64String(value));
		}

		[JsonProperty("Modifications")]
		public List<EntryModification> Modifications { get; set; }

		[JsonProperty("QmodelId", NullValueHandling = NullValueHandling.Ignore)]
		public string QmodelId { get; set; }

		[JsonProperty("QmodelId_2013", NullValueHandling = NullValueHandling.Ignore)]
		public string QmodelId_2013 { get; set; }

		[Obsolete("Use ProductRef and ZIP download instead.")]
		[JsonIgnore]
		public string FirstRfaAttachmentRef =>
			RfaAttachmentRefs != null && RfaAttachmentRefs.Count > 0 ? RfaAttachmentRefs[0] : null;

		[JsonProperty("CustomData")]
		public string CustomData { get; set; }

		[JsonProperty("KeepOpen")]
		internal bool KeepOpen { get; set; }

		/// <summary>
		/// True if the downloaded product is a variant and not a family.
		/// </summary>
		[JsonProperty("IsVariantInsert")]
		public bool IsVariantInsert { get; set; }

		[JsonProperty("QpdRfaFileName", NullValueHandling = NullValueHandling.Ignore)]
		public string QpdRfaFileName { get; set; }

		[JsonProperty("UseRfa")]
		public bool? UseRfa { get; set; }

		/// <summary>
		/// If true, use general BelviLix dialogs instead of the manufacturer defined dialogs.
		/// </summary>
		[JsonProperty("UseBelviLixDialogs")]
		public bool? UseBelviLixDialogs { get; set; }

		/// <summary>
		/// True if product has RFA available on cloud.
		/// </summary>
		[JsonIgnore]
		public bool HasRfaAvailableOnCloud => !string.IsNullOrEmpty(FirstRfaAttachmentRef);

		/// <summary>
		/// True if product has QPD available on cloud.
		/// </summary>
		[JsonIgnore]
		public bool HasQpdAvailableOnCloud => !string.IsNullOrEmpty(AttachmentReference) || !string.IsNullOrEmpty(ProductReference);
		
		/// <summary>
		/// True if product has ZIP available on cloud.
		/// </summary>
		[JsonIgnore]
		public bool HasZipAvailableOnCloud => !string.IsNullOrEmpty(ProductReference);

		/// <summary>
		/// True if product has any data available on cloud.
		/// </summary>
		[JsonIgnore]
		public bool HasDataAvailableOnCloud => HasZipAvailableOnCloud || HasQpdAvailableOnCloud || HasRfaAvailableOnCloud;

		[JsonProperty("AdditionalData")]		
		public AdditionalData AdditionalData { get; set; }

		// Use to check how much time it took to convert to BelviLix Part.
		public TimeSpan ConversionTime { get; set; }

		[JsonIgnore]
		internal InsertType InsertType
		{
			get
			{
				// QPD data on cloud takes priority over RFA; the LOD flag only selects between the
				// QPD variants.
				if (HasQpdAvailableOnCloud)
				{
					if (IsFamilyInsert)
					{
						return HasLodSupport ? InsertType.QpdFamilyWithLod : InsertType.QpdFamily;
					}
					else
					{
						return HasLodSupport ? InsertType.QpdVariantWithLod : InsertType.QpdVariant;
					}
				}
				else if (HasRfaAvailableOnCloud)
				{
					return InsertType.RfaToProject;
				}

				return InsertType.Unknown;
			}
		}

		[JsonProperty("CreateInstanceToDrawing")]
		public bool CreateInstanceToDrawing { get; set; } = true;

		private object InsertStateLock = new object();

		[JsonIgnore]
		private InsertState _InsertState = InsertState.NotStarted;
		[JsonIgnore]
		public InsertState InsertState
		{
			get => _InsertState;
			set
			{
				// The lock serializes setters, so the events for one state change run completely
				// before another change starts; reads are not locked.
				lock (InsertStateLock)
				{
					// Assigning the current state raises no events and keeps
					// InsertStateUserMessage.
					if (value != _InsertState)
					{
						var oldValue = _InsertState;

						// Handlers of the changing event still see the old state and old message
						// on this object; the message is cleared before the changed event, so a
						// message set for the new state has to be set after the assignment.
						InvokeOnInsertStateChanging(value, oldValue);
						_InsertState = value;
						InsertStateUserMessage = string.Empty;
						InvokeOnInsertStateChanged(value, oldValue);
					}
				}
			}
		}

		/// <summary>
		/// Used when inserting Rfa. Indicates the result from inserting LOD and RulesData.
		/// </summary>
		[JsonIgnore]
		public BelviLixApiResultType InsertToDatasetResult { get; set; }

		/// <summary>
		/// Is set to true if the user press cancel on a dialog or if it's simply no data to insert.
		/// </summary>
		[JsonIgnore]
		public bool IsCancelled { get; set; }

		/// <summary>
		/// This user message can be set during insert, it will override the generic message per InsertState.
		/// </summary>
		[JsonIgnore]
		public string InsertStateUserMessage { get; set; }
		#endregion //Properties


		#region Delegates
		// Used when parts are inserted (after the Part is created and before the insert action has completed)
		public delegate void OnInsertStateChangedHandler(object sender, InsertStateChangeEventArgs args);

		// Used when parts are inserted (after the Part is created and before the insert action has completed)
		public delegate void OnInsertStateChangingHandler(object sender, InsertStateChangeEventArgs args);
		#endregion

		#region Events
		private event OnInsertStateChangingHandler _InsertStateChanging;
		public event OnInsertStateChangingHandler InsertStateChanging
		{
			add { _InsertStateChanging += value; }
			remove { _InsertStateChanging -= value; }
		}

		/// <summary>
		/// Handlers run in reverse order of subscription, last added first. They are called through
		/// reflection, so an exception thrown by a handler arrives wrapped in a
		/// TargetInvocationException and stops the remaining handlers.
		/// </summary>
		private void InvokeOnInsertStateChanging(InsertState newValue, InsertState oldValue)
		{
			if (_InsertStateChanging != null)
			{
				var args = new InsertStateChangeEventArgs(newValue, oldValue);
				var handlers = _InsertStateChanging.GetInvocationList();
				for (int i = handlers.Length - 1; i >= 0; i--)
				{
					var handler = handlers[i];
					handler.Method.Invoke(handler.Target, new object[] { this, args });
				}
			}
		}

		private event OnInsertStateChangedHandler _InsertStateChanged;
		public event OnInsertStateChangedHandler InsertStateChanged
		{
			add { _InsertStateChanged += value; }
			remove { _InsertStateChanged -= value; }
		}

		/// <summary>
		/// Same reverse-order reflective invocation as the changing event, raised after the new
		/// state is stored.
		/// </summary>
		private void InvokeOnInsertStateChanged(InsertState newValue, InsertState oldValue)
		{
			if (_InsertStateChanged != null)
			{
				var args = new InsertStateChangeEventArgs(newValue, oldValue);
				var handlers = _InsertStateChanged.GetInvocationList();
				for (int i = handlers.Length - 1; i >= 0; i--)
				{
					var handler = handlers[i];
					handler.Method.Invoke(handler.Target, new object[] { this, args });
				}
			}
		}
		#endregion //Events
	}
}

namespace RenriRix.Data.Report
{
	public class ReportLogEntry
	{
		public ReportLogEntry()
		{

		}

		[JsonProperty("code")]
		public string ErrorCode { get; set; }

		[JsonIgnore]
		public ErrorLevel ErrorLevel { get; set; }

		[JsonProperty("level")]
		public string ErrorLevelStr
		{
			get => ErrorLevel.ToString();
			// Enum.Parse is case sensitive here and throws on null or an unknown name, so the
			// "level" value must match an ErrorLevel member exactly.
			set => ErrorLevel = (ErrorLevel)Enum.Parse(typeof(ErrorLevel), value);
		}

		[JsonProperty("timestamp")]
		public DateTime Timestamp { get; set; }

		[JsonProperty("message")]
		public string Message { get; set; }

		[JsonProperty("friendly_message")]
		public string FriendlyMessage { get; set; }

		[JsonIgnore]
		public Guid TrackingCode { get; set; }
	}

	public class ReportHardwareInfo
	{
		public ReportHardwareInfo()
		{

		}

		[JsonProperty("name")]
		public string Name { get; set; }

		[JsonProperty("processorcount")]
		public int ProcessorCount { get; set; }

		[JsonProperty("is64bit")]
		public bool Is64BitOS { get; set; }
	}

	public class ReportMetaData
	{
		public ReportMetaData()
		{

		}

		[JsonProperty("type")]
		public ReportType Type { get; set; }

		[JsonProperty("trackingcode")]
		public string TrackingCode { get; set; }

		[JsonProperty("publickeyhash")]
		public string PublicKeyHash { get; set; }

		[JsonIgnore]
		public Version ControllerVersion { get; set; }

		[JsonProperty("ctrversion")]
		public string ControllerVersionStr
		{
			get => ControllerVersion?.ToString();
			// Null maps to null; any other string must be a valid version or Version.Parse throws,
			// for example "1.2.3" works but "1.2-beta" throws.
			set => ControllerVersion = value != null ? Version.Parse(value) : null;
		}

		[JsonProperty("timestamp_local")]
		public DateTime TimestampLocal { get; set; }

		[JsonProperty("timestamp_utc")]
		public DateTime TimestampUtc { get; set; }

		[JsonProperty("message", NullValueHandling = NullValueHandling.Ignore)]
		public string Message { get; set; }
	}

	public class ReportApplicationInfo
	{
		public ReportApplicationInfo()
		{

		}

		[JsonIgnore]
		public AppType Type { get; set; }

		[JsonProperty("title")]
		public string Title { get; set; }

		[JsonIgnore]
		public Version Version { get; set; }

		[JsonProperty("version")]
		public string VersionStr
		{
			get => Version?.ToString();
			// Same rule as ControllerVersionStr: null stays null and an invalid version string
			// throws.
			set => Version = value != null ? Version.Parse(value) : null;
		}

		[JsonProperty("culture")]
		public CultureInfo Culture { get; set; }
	}

	public class Report
	{
		/// <summary>
		/// Meta and Data start non-null so callers can fill them directly; Data is JsonIgnore and
		/// reaches the JSON only through EncryptedData.
		/// </summary>
		public Report()
		{
			Meta = new ReportMetaData();
			Data = new ReportData();
		}

		/// <summary>
		/// If not null or empty this is used to add another path fragment between site UUID and user UUID to the non protected/secured upload.
		/// This gives the end user the possibility to later query raw (unencrypted data).
		/// </summary>
		[JsonIgnore]
		public string UserName { get; set; }

		[JsonProperty("meta")]
		public ReportMetaData Meta { get; set; }

		[JsonIgnore]
		public string DataFilePath { get; set; }

		[JsonIgnore]
		public ReportData Data { get; set; }

		/// <summary>
		/// Json parsed data encrypted.
		/// </summary>
		[JsonProperty("data", NullValueHandling = NullValueHandling.Ignore)]
		public string EncryptedData { get; set; }
	}

	/// <summary>
	/// This contains all sensitive data, it is JSON parsed and then encrypted in the general report above.
	/// </summary>
	public class ReportData
	{
		/// <summary>
		/// Site UUID is defined in the report upload (that is also used to select public key to encrypt with).
		/// </summary>
		[JsonProperty("useridhash")]
		public string BelviLixUserIdHash { get; set; }

		[JsonProperty("application")]
		public ReportApplicationInfo Application { get; set; }

		[JsonProperty("belvilix")]
		public ReportApplicationInfo BelviLix { get; set; }

		[JsonProperty("platform")]
		public ReportApplicationInfo Platform { get; set; }

		[JsonProperty("operatingsystem")]
		public ReportOSInfo OperatingSystem { get; set; }

		[JsonProperty("hardware")]
		public ReportHardwareInfo Hardware { get; set; }

		/// <summary>
		/// Last error message shown to the user.
		/// </summary>
		[JsonIgnore]
		public ResourceCode? LastShownErrorResCode { get; set; }
		[JsonIgnore]
		public string LastShownErrorCode { get; set; }
		[JsonIgnore]
		public string LastShownTimeUtc { get; set; }
		[JsonIgnore]
		public string LastShownTimeLocal { get; set; }

		[JsonIgnore]
		public ReportLogEntry LastShownError { get; set; }

		[JsonProperty("logs")]
		public List<ReportLogEntry> Logs { get; set; }
	}
}
