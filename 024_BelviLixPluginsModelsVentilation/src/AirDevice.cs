using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media.Media3D;
using System.Xml.Serialization;
using System.Linq;
using BelviLix.Plugins.Statistics;


namespace BelviLix.Plugins.Models.Ventilation
{
    /// <summary>
	/// air device related parameters for dimensioning
	/// </summary>
    public class AirDeviceDimData
    {
        public AirDeviceDimData() { }

        /// <summary>
        /// Copy constructor; the argument must not be null.
        /// </summary>
        public AirDeviceDimData(AirDeviceDimData airDeviceDimData_)
        {
            Function = airDeviceDimData_.Function;
            D1 = airDeviceDimData_.D1;
            D2 = airDeviceDimData_.D2;
            FlowMin = airDeviceDimData_.FlowMin;
            FlowMax = airDeviceDimData_.FlowMax;
            DpMin = airDeviceDimData_.DpMin;
            DpMax = airDeviceDimData_.DpMax;
        }

        /// <summary>
        /// airflow minimun
        /// </summary>
        [XmlElement("flow_min_ls")]
        public float FlowMin { get; set; }

        /// <summary>
        /// airflow maximun
        /// </summary>
        [XmlElement("flow_max_ls")]
        public float FlowMax { get; set; }

        /// <summary>
        /// pressure drop minimum
        /// </summary>
        [XmlElement("dp_min_pa")]
        public float DpMin { get; set; }

        /// <summary>
        /// pressure drop maximum
        /// </summary>
        [XmlElement("dp_max_pa")]
        public float DpMax { get; set; }

        /// <summary>
        /// diameter
        /// </summary>
        [XmlElement("D1")]
        public short D1 { get; set; }

        /// <summary>
        /// diameter
        /// </summary>
        [XmlElement("D2")]
        public short D2 { get; set; }

        /// <summary>
        /// Function type
        /// </summary>
        [XmlElement("function")]
        public short Function { get; set; }
    }

	/// <summary>
	/// klass to store air device element. Defaults are set on constructor.
	/// klass defines air device related database variant element elements
	/// </summary>
	public class AirDeviceVariant : ProductVariant
    {

        /// <summary>
        /// airflow used also as external total airflow if product is climate beam
        /// </summary>
        [XmlElement("airflow_ls")]
        public float AirFlow { get; set; }

        /// <summary>
        /// pressure drop
        /// </summary>
        [XmlElement("dp_pa")]
        public float PressureDrop { get; set; }

        /// <summary>
        /// dimension data
        /// </summary>
        [XmlElement("air_device_dim_data")]
        public AirDeviceDimData AirDeviceDimData { get; set; }

        /// <summary>
        /// pressure drop curve exponent parameter
        /// </summary>
        [XmlElement("dp_curve")]
        public DpCurve DpCurve { get; set; }

        /// <summary>
        /// pressure curve multiplier
        /// </summary>
        [XmlElement("air_dp_exp")]
        public float AirDpExponent { get; set; }

        [XmlArray("adp_curves")]
        [XmlArrayItem(ElementName = "adp_curve")]
        public List<ADpCurve> ADpCurves { get; set; }

        [XmlArray("qv_dp_points")]
        [XmlArrayItem(ElementName = "point")]
        public List<QvDpPoint> QvDpPoints { get; set; }

        [XmlArray("sound_generation")]
        [XmlArrayItem(ElementName = "point")]
        public List<QvDpLwPoint> SoundGeneration { get; set; }

        [XmlElement("attenuation")]
        public QvDpLwPoint Dlw { get; set; }

        [XmlArray("a_attenuations")]
        [XmlArrayItem(ElementName = "a_attenuation")]
        public List<ADlw> Adlw { get; set; }

        [XmlElement("elect_conn_data")]
        public ElectConnDimData ElectConnData { get; set; }

        [XmlElement("elect_comm_data")]
        public string DataConnectorDescription { get; set; }

        [XmlArray("connection_port_sizes")]
        [XmlArrayItem(ElementName = "port")]
        public List<ConnectionPortSize> ConnectionPortSizes { get; set; }

        public string SystemId { get; set; }

        public string DrainageSystemId { get; set; }

        /// <summary>
        /// Written only when set, through ShouldSerializeAdditionalVentilationDevice; IsNullable
        /// has no effect while that returns false.
        /// </summary>
        [XmlElement(ElementName = "additional_device_data", IsNullable = true)]
        public AdditionalVentilationDevice AdditionalVentilationDevice { get; set; }

        [XmlIgnore]
        public bool ContainsElectricalConnection => ElectConnData != null;

        [XmlElement("lock_dp")]
        public bool LockDp { get; set; }

        /// <summary>Height of the device above its level, in millimetres.</summary>
        public float Offset { get; set; }

        /// <summary>Extra parameters written to the family type.</summary>
        public List<KeyValueItem> AdditionalProperties { get; set; } = new List<KeyValueItem>();

        /// <summary>Extra parameters written to each placed instance.</summary>
        public List<KeyValueItem> AdditionalInstanceProperties { get; set; } = new List<KeyValueItem>();

        /// <summary>
        /// Not serialized, so after loading from XML this is always true, set by its initializer.
        /// </summary>
        [XmlIgnore]
        public bool? Included { get; set; } = true;

        public bool ContainsAdditionalDevice() => AdditionalVentilationDevice != null;

        public bool ShouldSerializeAdditionalVentilationDevice() => AdditionalVentilationDevice != null;

        /// <summary>
        /// A zero exponent is left out of the XML.
        /// </summary>
        public bool ShouldSerializeAirDpExponent() => AirDpExponent != 0;
    }

    /// <summary>
    /// SuplyPressure data point (in qv dp table )
    /// </summary>
    public class SupplyPressureDataPoint
    {
        [XmlElement("flow_ls")]
        public float Flow { get; set; }

        [XmlElement("dp_pa")]
        public float PressureDrop { get; set; }

        [XmlElement("fan_speed")]
        public float FanSpeed { get; set; }

        [XmlElement("voltage_v")]
        public float Voltage { get; set; }
    }

    public class SupplySoundGenerationDataPoint
    {
        [XmlElement("flow_ls")]
        public float Flow { get; set; }

        [XmlElement("dp_pa")]
        public float PressureDrop { get; set; }

        [XmlElement("lw63")]
        public byte Lw63 { get; set; }

        [XmlElement("lw125")]
        public byte Lw125 { get; set; }

        [XmlElement("lw250")]
        public byte Lw250 { get; set; }

        [XmlElement("lw500")]
        public byte Lw500 { get; set; }

        [XmlElement("lw1000")]
        public byte Lw1000 { get; set; }

        [XmlElement("lw2000")]
        public byte Lw2000 { get; set; }

        [XmlElement("lw4000")]
        public byte Lw4000 { get; set; }

        [XmlElement("lw8000")]
        public byte Lw8000 { get; set; }

        [XmlElement("fan_speed")]
        public float FanSpeed { get; set; }
    }

    /// <summary>
    /// klass to store air device list element. 
    /// </summary>
    [XmlRoot("air_device")]
    [XmlInclude(typeof(AirDevice))]
    [XmlInclude(typeof(ClimateBeam))]
    [XmlInclude(typeof(FanCoil))]
    [XmlInclude(typeof(Fan))]
    public class AirDevice : VentilationProduct, IDatabaseSource, IStatistics
    {
        /// <summary>
        /// Variants starts as an empty list so the lookup helpers work before any XML is read. XML
        /// deserialization can replace the list.
        /// </summary>
        public AirDevice()
        {
            Variants = new List<AirDeviceVariant>();
            VariantSizeIndex = 0;
            GeometryModelBase64Encoded = string.Empty;
        }

        /// <summary>
        /// air devices variants (rectangular rectangular, rectangular round, etc)
        /// </summary>
        [XmlArray("variants")]
        [XmlArrayItem(typeof(AirDeviceVariant), ElementName = "variant")]
        [XmlArrayItem(typeof(ClimateBeamVariant), ElementName = "cbeam_variant")]
        [XmlArrayItem(typeof(FanVariant), ElementName = "fan_variant")]
        [XmlArrayItem(typeof(FanCoilVariant), ElementName = "fan_coil_variant")]
        public List<AirDeviceVariant> Variants { get; set; }

        /// <summary>How the product database sizes the device.</summary>
        public short SizingMode { get; set; }

        /// <summary>When set, the family is made with every variant as a type, not only the selected one.</summary>
        [XmlIgnore]
        public bool AddAllVariants { get; set; }

        /// <summary>Whether the user may pick the 2D symbol; offered only when the family is not yet in the model.</summary>
        [XmlIgnore]
        public bool AllowSymbolSelection { get; set; }

        /// <summary>The air flow arrow symbol drawn beside the device.</summary>
        public Symbol2D AdditionalSymbol2D { get; set; } = new Symbol2D();

        /// <summary>The geometry model of the product, decoded from its base64 text.</summary>
        public MemoryStream GetModelStream() => new MemoryStream(Convert.FromBase64String(GeometryModelBase64Encoded ?? string.Empty));

        [XmlIgnore]
        public uint VariantSizeIndex { get; set; }

        /// <summary>
        /// Method for getting selected variant
        /// </summary>
        /// <returns>index of selected variant</returns>
        public int GetSelectedVariantIndex() => Variants.FindIndex(variant => variant.Selected == "1");

        /// <summary>
        /// sets the given variant index as selected variant
        /// </summary>
        /// <param name="index"></param>
        public void SetSelectedVariantWithIndex(int index)
        {
            // All variants are cleared first, so at most one carries Selected "1" afterwards; an
            // out-of-range index throws after that reset.
            ClearSelectedVariantSelections();
            Variants[index].Selected = "1";
        }

        /// <summary>
        /// returns currently selected variant
        /// </summary>
        /// <returns>selected variant</returns>
        public AirDeviceVariant GetSelectedVariant() => Variants.Find(variant => variant.Selected == "1");

        /// <summary>
        /// Resets all variants
        /// </summary>
        public void ClearSelectedVariantSelections() =>
            Variants.ForEach(variant => variant.Selected = "0");

        /// <summary>
        /// get variant by id
        /// </summary>
        /// <param name="id">unique identifier for variant</param>
        /// <returns>matched variant</returns>
        public AirDeviceVariant GetVariantById(string id) => Variants.Find(variant => variant.ID == id);

        /// <summary>
        /// get user code of currently selected variant
        /// </summary>
        /// <returns>user code of selected variant</returns>
        public string GetSelectedVariantUserCode() => Variants[GetSelectedVariantIndex()].UserCode;

        /// <summary>
        /// get index of ALL type product code
        /// </summary>
        /// <returns>inde of product code</returns>
        public int GetSelectedVariantProductCodeAllIndex() => Variants[GetSelectedVariantIndex()].ProductCodes.FindIndex(prodCode => prodCode.Area == "ALL");

        /// <summary>
        /// get product code of the selected variant with area type ALL
        /// </summary>
        /// <returns>selected product code</returns>
        public string GetSelectedVariantProductCodeAll() => Variants[GetSelectedVariantIndex()]
                .ProductCodes[GetSelectedVariantProductCodeAllIndex()].Value;

        /// <summary>
        /// get the id of selected variant
        /// </summary>
        /// <returns>id</returns>
        public string GetSelectedVariantId() => Variants[GetSelectedVariantIndex()].ID;

        /// <summary>
        /// set the id of the selected variant
        /// </summary>
        /// <param name="id">id</param>
        public void SetSelectedVariantId(string id) => Variants[GetSelectedVariantIndex()].ID = id;

        /// <summary>
        /// Creates a random user code for use in further indentification. 
        /// Id is limited to 25 characters.
        /// </summary>
        /// <param name="baseValue">BaseValue for generation</param>
        /// <returns>user code</returns>
        public string CreateRandomUserCode(string baseValue = "AirD")
        {
            // Shorten the base value to max 5 chars
            if (baseValue.Length > 5)
            {
                // The result is at most 5 base characters plus 5 GUID characters, e.g. "Clima" +
                // "3f2a9" = 10 characters, well within the 25 limit.
                baseValue = baseValue.Substring(0, 5);
            }

            // Append additionalText to baseValue in order to make it unique.
            // Use Guid to create a new random Id. 
            // Substring() is used to guarantee max lenght of 25.
            return baseValue + Guid.NewGuid().ToString().Substring(0, 5);
        }

		/// <summary>
		/// A missing selected variant (null) or a failed parameter lookup returns 0 instead of
		/// throwing.
		/// </summary>
		public int GetCollarLengthFromQmodelParams()
		{
			try
			{
				var qparams = GetSelectedVariant();
                qparams.GetGeometryModelParameterValue("CL", out short result);
				return result;
			}
			catch (Exception)
			{
				return 0;
			}
		}

        /// <summary>
        /// Return all variant ids.
        /// </summary>
        /// <returns></returns>
        public List<string> GetDatabaseVariantIdList() => Variants.Select(variant => variant.ID).ToList();

        /// <summary>
        /// True when any variant has an additional device attached.
        /// </summary>
        public bool ContainsAdditionalDevices() => Variants.Any(variant => variant.AdditionalVentilationDevice != null);

        /// <summary>
        /// No source stream means the product came from plain XML.
        /// </summary>
        public DatabaseSource GetDatabaseSource() => SourceDatabaseStream == null ? DatabaseSource.Xml : DatabaseSource.Rxml;

        public string StatisticsProductClass() => Class;

        public string StatisticsCustomClass() => string.Empty;
    }
}
