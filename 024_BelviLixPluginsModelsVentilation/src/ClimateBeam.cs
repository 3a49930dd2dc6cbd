/*
 * Extends air devices and their variants with heating and cooling data. Each product gets a pair
 * of dimension blocks, and each variant gets that pair plus pressure-drop curves, exponents and
 * powers. Each variant also holds four system references that are never serialized, and the
 * temperature properties are derived from them. The Has*Feature methods decide from these values
 * whether a variant offers cooling, heating or fresh air.
 */
using System.Xml.Serialization;
using BelviLix.Plugins.Models.Piping;

namespace BelviLix.Plugins.Models.Ventilation
{
    /// <summary>
	/// klass to climate beam element. Inherits all AirDevice elements
	/// klass defines climate beam related database elements
	/// </summary>
    [XmlRoot("climate_beam")]
    [XmlInclude(typeof(AirDevice))]
    [XmlInclude(typeof(ClimateBeam))]
    public class ClimateBeam : AirDevice, IHeatingCoolingDevice
    {
        [XmlElement("cn_dim_data")]
        public HeatingCoolingDimData CoolingDeviceDimData { get; set; }

        [XmlElement("hn_dim_data")]
        public HeatingCoolingDimData HeatingDeviceDimData { get; set; }
    }

    /// <summary>
	/// klass to climate beam element. Inherits all AirDeviceVariant elements
	/// klass defines climate beam related database variant element elements
	/// </summary>
    public class ClimateBeamVariant : AirDeviceVariant, IHeatingCoolingDeviceVariant
    {
        [XmlElement("cn_dim_data")]
        public HeatingCoolingDimData CoolingDeviceDimData { get; set; }

        [XmlElement("hn_dim_data")]
        public HeatingCoolingDimData HeatingDeviceDimData { get; set; }

        /// <summary>
        /// Separate curves for the cooling and heating circuits, alongside the inherited air-side
        /// DpCurve.
        /// </summary>
        [XmlElement("cn_dp_curve")]
        public DpCurve CoolingCurve { get; set; }

        [XmlElement("hn_dp_curve")]
        public DpCurve HeatingCurve { get; set; }

        /// <summary>
        /// Written to XML only when non-zero (see the ShouldSerialize methods below); an absent
        /// element reads back as 0.
        /// </summary>
        [XmlElement("hn_dp_exp")]
        public double HeatingExponent { get; set; }

        [XmlElement("cn_dp_exp")]
        public double CoolingExponent { get; set; }

        [XmlElement("c_power_w")]
        public double CoolingPower { get; set; } // cooling power in network variant

        [XmlElement("h_power_w")]
        public double HeatingPower { get; set; } // heating power in network variant

        /// <summary>
        /// Set in code and excluded from XML; the temperature getters below read Temp1 and Temp2
        /// from these, so a null reference yields 0 rather than an error.
        /// </summary>
        [XmlIgnore]
        public BelviLixProjectSystem CoolingSupplySystem { get; set; }

        [XmlIgnore]
        public BelviLixProjectSystem HeatingSupplySystem { get; set; }

        [XmlIgnore]
        public BelviLixProjectSystem CoolingReturnSystem { get; set; }

        [XmlIgnore]
        public BelviLixProjectSystem HeatingReturnSystem { get; set; }


        /// <summary>
        /// Read-only property with no setter; XmlSerializer neither writes nor reads it, so the
        /// value always comes from CoolingSupplySystem and is 0 when no system is attached.
        /// </summary>
        [XmlElement("c_supply_temp")]
        public double CoolingSysTempSupply
        {
            get
            {
                if (CoolingSupplySystem != null)
                    return CoolingSupplySystem.Temp1;
                else
                    return 0;
            }
        }

        /// <summary>
        /// Falls back in order: the return system's Temp1, then the supply system's Temp2, then 0.
        /// For example, with no return system and a supply system of Temp1 15 and Temp2 18, supply
        /// reads 15 and return reads 18.
        /// </summary>
        [XmlElement("c_return_temp")]
        public double CoolingSysTempReturn
        {
            get
            {
                if (CoolingReturnSystem != null)
                    return CoolingReturnSystem.Temp1;
                else if (CoolingSupplySystem != null)
                    return CoolingSupplySystem.Temp2;
                else
                    return 0;
            }
        }

        [XmlElement("h_supply_temp")]
        public double HeatingSysTempSupply
        {
            get
            {
                if (HeatingSupplySystem != null)
                    return HeatingSupplySystem.Temp1;
                else
                    return 0;
            }
        }

        /// <summary>
        /// Same fallback as the cooling return: the return system's Temp1, else the supply system's
        /// Temp2, else 0.
        /// </summary>
        [XmlElement("h_return_temp")]
        public double HeatingSysTempReturn
        {
            get
            {
                if (HeatingReturnSystem != null)
                    return HeatingReturnSystem.Temp1;
                else if (HeatingSupplySystem != null)
                    return HeatingSupplySystem.Temp2;
                else
                    return 0;
            }
        }

        /// <summary>
        /// XmlSerializer calls ShouldSerialize&lt;Name&gt; before writing a property, so an
        /// exponent of exactly 0 leaves its element out.
        /// </summary>
        public bool ShouldSerializeCoolingExponent() => CoolingExponent != 0;

        public bool ShouldSerializeHeatingExponent() => HeatingExponent != 0;

        /// <summary>
        /// Both parts are needed: with dimension data present but a power of 0 or below, the result
        /// is still false.
        /// </summary>
        public bool HasCoolingFeature()
        {
            return CoolingDeviceDimData != null && CoolingPower > 0;
        }

        public bool HasHeatingFeature()
        {
            return HeatingDeviceDimData != null && HeatingPower > 0;
        }

        /// <summary>
        /// Depends only on the inherited AirFlow, so a variant with no cooling or heating data
        /// still counts as fresh air when its airflow is above 0.
        /// </summary>
        public bool HasFreshAirFeature()
        {
            return AirFlow > 0;
        }
    }
}
