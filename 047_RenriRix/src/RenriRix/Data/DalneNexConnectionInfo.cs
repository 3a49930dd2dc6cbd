using RenriRix.Communication;
using RenriRix.Data.Cloud;
using RenriRix.Interfaces;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RenriRix.Data
{
	/// <summary>
	/// Request sent when opening the library; only JsonProperty members go into the JSON,
	/// JsonIgnore members stay local to the controller.
	/// </summary>
	public class DalneNexConnectionInfo : IDalneNexSearchProductsArgs, IDalneNexCommonArgs
	{
		[JsonProperty("useridhash")]
		public string UserIdHash { get; set; }
		[JsonIgnore]
		public string LandingPageUrl { get; set; }
		[JsonIgnore]
		public string LandingPageKey { get; set; }

		[JsonProperty("featurekey")]
		public string FeatureKey { get; set; }

		[JsonIgnore]
		public string Application { get; set; }

		[JsonIgnore]
		public string SubPage { get; set; }

		[JsonProperty("app")]
		public ApplicationInfo ApplicationInfo { get; set; }

		[JsonProperty("appver", NullValueHandling = NullValueHandling.Ignore)]
		public string AppVersion { get; set; }

		/// <summary>
		/// Maps Discipline to JSON: zero or negative ids serialize as null and are then omitted, so
		/// DID_UNKNOWN is never sent if its value is not above zero. Reading null or a value of
		/// zero or less sets Discipline to 0.
		/// </summary>
		[JsonProperty("discipline", NullValueHandling = NullValueHandling.Ignore)]
		public int? DisciplineSerialization
		{
			get
			{
				var disciplineId = (int)Discipline;

				// Example: a discipline id of 3 is written as 3; an id of 0 gives null and the
				// "discipline" key is left out.
				return disciplineId > 0 ? disciplineId : default(int?);
			}
			set
			{
				Discipline = (MagiQpdSrv.disciplineId) (value > 0 ? value.Value : 0);
			}
		}

		[JsonIgnore]
		public MagiQpdSrv.disciplineId Discipline { get; set; }

		[JsonProperty("disciplines", NullValueHandling = NullValueHandling.Ignore)]
		public List<MagiQpdSrv.disciplineId> Disciplines { get; set; }

		/// <summary>
		/// Same mapping as DisciplineSerialization, for PartClass: only positive class ids reach
		/// the JSON, anything else reads back as 0.
		/// </summary>
		[JsonProperty("class", NullValueHandling = NullValueHandling.Ignore)]
		public int? PartClassSerialization 
		{
			get
			{
				var partClassId = (int)PartClass;

				return partClassId > 0 ? partClassId : default(int?);
			} 
			set 
			{
				PartClass = (MagiQpdSrv.partClassId)(value > 0 ? value.Value : 0);
			} 
		}

		[JsonIgnore]
		public MagiQpdSrv.partClassId PartClass { get; set; }

		[JsonProperty("classes", NullValueHandling = NullValueHandling.Ignore)]
		public List<MagiQpdSrv.partClassId> PartClasses { get; set; }

		[JsonProperty("area", NullValueHandling = NullValueHandling.Ignore)]
		public string MarketArea { get; set; }

		[JsonProperty("lang", NullValueHandling = NullValueHandling.Ignore)]
		public string Language { get; set; }

		[JsonProperty("pluginver", NullValueHandling = NullValueHandling.Ignore)]
		public string PluginVersion { get; set; }
		[JsonProperty("ctrlver")]
		public string ControllerVersion { get; set; }
		[JsonProperty("platform")]
		public string Platform { get; set; }

		[JsonIgnore]
		public bool CreateFamilyDatabase { get; set; } 

		[JsonIgnore]
		public bool CreateSizeDatabase { get; set; }

		[JsonProperty("ventilationunits", NullValueHandling = NullValueHandling.Ignore)]
		public PresentationUnits VentilationUnits { get; set; }

		/// <summary>
		/// Explicit interface members return the concrete unit objects typed as their interfaces,
		/// so callers using the search args interface see the same instances.
		/// </summary>
		IPresentationUnits IDalneNexSearchProductsArgs.VentilationUnits => VentilationUnits;

		[JsonProperty("pipingunits", NullValueHandling = NullValueHandling.Ignore)]
		public PresentationUnits PipingUnits { get; set; }

		IPresentationUnits IDalneNexSearchProductsArgs.PipingUnits => PipingUnits;

		[JsonProperty("radiatorunits", NullValueHandling = NullValueHandling.Ignore)]
		public RadiatorPresentationUnits RadiatorUnits { get; set; }

		IRadiatorPresentationUnits IDalneNexSearchProductsArgs.RadiatorUnits => RadiatorUnits;

		[JsonProperty("manufacturer", NullValueHandling = NullValueHandling.Ignore)]
		public string ManufacturerFilter { get; set; }

		[JsonProperty("token", NullValueHandling = NullValueHandling.Ignore)]
		public string Token { get; set; }

		/// <summary>
		/// If true, we have operation data attached.  Operation data is typically given in post data in a search call.
		/// </summary>
		[JsonProperty("hasopdata")]
		public bool HasOperationData => OperationData != null;

		/// <summary>
		/// Name of the operation that is used in this request.
		/// This may be used for example for the operation to launch before jumping to cloud, and the cloud can either interpret the indicated operation as the one that should be used as first operation when launching the product, or the same operation can be found and launched also in cloud.
		/// </summary>
		[JsonProperty("opname", NullValueHandling = NullValueHandling.Ignore)]
		public string OperationName { get; set; }

		/// <summary>
		/// This data is given back to the launched operation.
		/// </summary>
		[JsonIgnore]
		public object OperationData { get; set; }

		/// <summary>
		/// If true we have information about dataset and it's family if this product is launched from BelviLix dataset.
		/// </summary>
		[JsonProperty("hasdatasetinfo")]
		public bool HasDatasetInfoAvailable => DatasetInfo != null && DatasetInfo.HasDatasetInfoAvailable;

		/// <summary>
		/// If not null, contains information we got from a BelviLix dataset.
		/// </summary>
		[JsonIgnore]
		public BelviLixDatasetInfo DatasetInfo { get; set; }

		IDalneNexBelviLixDatasetInfo IDalneNexSearchProductsArgs.DatasetInfo => DatasetInfo;

		/// <summary>
		/// If not null, this delegates list of posts to be made to cloud instead of potential operation data.
		/// </summary>
		[JsonIgnore]
		public List<PostData> PostDatas { get; set; }

		[JsonIgnore]
		public bool IsCustom { get; set; }

		/// <summary>
		/// If true, we are launched with multi-insert instead of single insert mode
		/// </summary>
		[JsonIgnore]
		public bool AllowMultiInsert { get; set; }

		[JsonProperty("switchedfrom", NullValueHandling = NullValueHandling.Ignore)]
		public OperationSwitchInfo SwitchedFrom { get; set; } = null;

		/// <summary>
		/// Defaults: a family database is created and a size database is not, and discipline and
		/// part class start as unknown, so both serialized ids are null unless those values are
		/// above zero.
		/// </summary>
		public DalneNexConnectionInfo()
		{
			CreateFamilyDatabase = true;
			CreateSizeDatabase = false;
			Discipline = MagiQpdSrv.disciplineId.DID_UNKNOWN;
			PartClass = MagiQpdSrv.partClassId.PCID_UNKNOWN;
		}
	}

	public class PresentationUnits : IPresentationUnits
	{
		/// <summary>
		/// Public field behind QvUnit; JsonIgnore keeps it from being written a second time next to
		/// the "qv" property.
		/// </summary>
		[JsonIgnore]
		public MagiQpdSrv.unitId qvUnit;

		[JsonProperty("qv")]
		public MagiQpdSrv.unitId QvUnit 
		{
			get
			{
				return this.qvUnit;
			}
			set
			{
				qvUnit = value;
			}
		}

		[JsonProperty("dp")]
		public MagiQpdSrv.unitId DpUnit { get; set; }

		[JsonProperty("ve")]
		public MagiQpdSrv.unitId VeUnit { get; set; }
	}

	public class RadiatorPresentationUnits : IRadiatorPresentationUnits
	{
		[JsonProperty("mass")]
		public MagiQpdSrv.unitId MassUnit { get; set; }
		[JsonProperty("power")]
		public MagiQpdSrv.unitId PowerUnit { get; set; }
		[JsonProperty("temp")]
		public MagiQpdSrv.unitId TempUnit { get; set; }
		[JsonProperty("vol")]
		public MagiQpdSrv.unitId VolUnit { get; set; }
	}
}
