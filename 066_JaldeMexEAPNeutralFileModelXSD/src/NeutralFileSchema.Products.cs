/*
 * Defines the product classes and enums that XmlSerializer maps to and from the product section of
 * the exchange format. Enums give the fixed choices, and plain classes describe each kind of
 * product by range, designation, display text and ratings. Each ProductPackProduct class bundles
 * one main product with its optional add-ons, chiefly a residual current device. Constructors
 * create every required child so it is always written. Optional children stay null and are left
 * out of the XML. Value-typed members are always written, so an unset double is saved as 0 and an
 * unset enum as its first member.
 */
namespace JaldeMex.EAP.NeutralFileModel.XSD {
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    /// Residual current device add-ons and relays (the members the schema lists beyond these are not in the code base).
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public enum ResidualCurrentDeviceDesignation {
        /// <summary>
        /// XmlSerializer writes these members by name. A property of this type that was never set
        /// holds the first member and is written as that member, not omitted. Reading text that
        /// matches no member fails the whole deserialization.
        /// </summary>
        Vigi,
        VigiNSX,
        VigiNG125,
        VigiC60,
        RH,
    }

    /// <summary>
    /// Maker of a product.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public enum Manufacturer {
        /// <summary>
        /// An unset Manufacturer property serializes as the first member, since nothing marks it
        /// optional.
        /// </summary>
        JaldeMex,
        Other,
    }

    /// <summary>
    /// Surge arrester designations (the members the schema lists beyond these are not in the code base).
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public enum SurgeArresterDesignation {
        iPF,
        iPRD,
        PRD1,
        PRF1,
    }

    /// <summary>
    /// Fuse standard and utilization class.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public enum FuseTechnology {
        gG,
        aM,
        gF,
        BS88,
        NFC,
    }

    /// <summary>
    /// Fuse link sizes.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public enum FuseSize {
        /// <summary>
        /// XmlEnum gives the XML text for members whose text cannot be a C# identifier. The Item
        /// prefix exists only in code: Item10x38 is written as 10x38, and reading 000 yields
        /// Item000. Adding a size needs both a new member and its XmlEnum text.
        /// </summary>
        [System.Xml.Serialization.XmlEnumAttribute("000")]
        Item000,
        [System.Xml.Serialization.XmlEnumAttribute("00")]
        Item00,
        [System.Xml.Serialization.XmlEnumAttribute("0")]
        Item0,
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
        [System.Xml.Serialization.XmlEnumAttribute("2")]
        Item2,
        [System.Xml.Serialization.XmlEnumAttribute("3")]
        Item3,
        [System.Xml.Serialization.XmlEnumAttribute("4")]
        Item4,
        [System.Xml.Serialization.XmlEnumAttribute("8x32")]
        Item8x32,
        [System.Xml.Serialization.XmlEnumAttribute("10x38")]
        Item10x38,
        [System.Xml.Serialization.XmlEnumAttribute("14x51")]
        Item14x51,
        [System.Xml.Serialization.XmlEnumAttribute("22x58")]
        Item22x58,
    }

    /// <summary>
    /// Fuse link shapes.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public enum FuseType {
        Cartridge,
        Blade,
        Bolted,
    }

    /// <summary>
    /// Residual current threshold (A) and time delay (s).
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ResidualCurrentDeviceSettings {

        /// <summary>
        /// Both values are doubles and always written, so a device whose settings were never filled
        /// still emits Se and Tp as 0.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public double Se { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public double Tp { get; set; }
    }

    /// <summary>
    /// A residual current device and its settings.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ResidualCurrentDevice {

        /// <summary>
        /// Settings is created up front so every residual current device writes a Settings element,
        /// even before values are assigned.
        /// </summary>
        public ResidualCurrentDevice() {
            this.Settings = new ResidualCurrentDeviceSettings();
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ResidualCurrentDeviceDesignation Designation { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string DesignationDisplayName { get; set; }

        /// <summary>
        /// Class is only written when ClassSpecified is true. Setting Class alone leaves it out of
        /// the XML.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public EarthLeakageClass Class { get; set; }

        /// <summary>
        /// XmlSerializer uses this companion flag to decide whether Class is written, and sets it
        /// to true on reading when the element is present. Code that sets Class must also set this
        /// flag.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ClassSpecified { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public ResidualCurrentDeviceSettings Settings { get; set; }
    }

    /// <summary>
    /// Trip unit settings: long time (Ild, Tld), short time (Isd, Tsd), instantaneous (Iid), and Ti.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class CircuitBreakerSettings {

        /// <summary>
        /// Ti is kept as text, unlike the numeric thresholds that follow, so it round-trips exactly
        /// as given.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Ti { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public double Ild { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public double Tld { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public double Isd { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public double Tsd { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public double Iid { get; set; }
    }

    /// <summary>
    /// A circuit breaker.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class CircuitBreaker {

        /// <summary>
        /// The settings object is created here so a breaker always writes its Settings element.
        /// </summary>
        public CircuitBreaker() {
            this.Settings = new CircuitBreakerSettings();
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public CircuitBreakerRange Range { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string RangeDisplayName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public CircuitBreakerDesignation Designation { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string DesignationDisplayName { get; set; }

        /// <summary>
        /// Rating and BreakingCapacity are doubles written in invariant form. Unset values appear
        /// as 0.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public double Rating { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public double BreakingCapacity { get; set; }

        /// <summary>
        /// SwitchedPoleCount is an enum while ProtectedPoleCount is a plain int. Nothing here
        /// relates the two counts.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public SwitchedPoleCount SwitchedPoleCount { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public int ProtectedPoleCount { get; set; }

        /// <summary>
        /// Settings comes last in the element order, after all the catalog fields.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public CircuitBreakerSettings Settings { get; set; }
    }

    /// <summary>
    /// The trip unit of a circuit breaker.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class TripUnit {

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public TripUnitDesignation Designation { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string DesignationDisplayName { get; set; }
    }

    /// <summary>
    /// A capacitor bank (Qr in var).
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class Capacitor {

        /// <summary>
        /// Range is an enum with a free-text RangeDisplayName beside it. The two are stored
        /// independently, and nothing ties the display text to the enum value.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public CapacitorRange Range { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string RangeDisplayName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public double Qr { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public CapacitorNature CapacitorNature { get; set; }
    }

    /// <summary>
    /// A surge protection device.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class SurgeArrester {

        /// <summary>
        /// In this class Manufacturer is written first, before the range and designation fields the
        /// other products also carry.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public Manufacturer Manufacturer { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public SurgeArresterRange Range { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string RangeDisplayName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public SurgeArresterDesignation Designation { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string DesignationDisplayName { get; set; }

        /// <summary>
        /// Un, Imax and Isc are doubles and always written, so unknown ratings appear as 0.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public double Un { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public double Imax { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public double Isc { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public TypeOfSurgeArrester TypeOfSPD { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public DisconnectorImplementation DisconnectorImplementation { get; set; }

        /// <summary>
        /// Polarity here is free text, unlike the typed Polarity of a network terminal.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public string Polarity { get; set; }
    }

    /// <summary>
    /// Conductors of one kind in a cable: count, cross-section (mm2), core metal.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class CableConductors {

        /// <summary>
        /// ConductorCount is an int and ConductorCrossSection a double; both default to 0 when a
        /// group is unused.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int ConductorCount { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public double ConductorCrossSection { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public ConductorCore ConductorCore { get; set; }
    }

    /// <summary>
    /// A cable product.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class Cable {

        /// <summary>
        /// All four conductor groups are always created, so every cable writes Phase, Neutral, PE
        /// and PEN elements. A group with no conductors still appears, with ConductorCount 0.
        /// </summary>
        public Cable() {
            this.Phase = new CableConductors();
            this.Neutral = new CableConductors();
            this.PE = new CableConductors();
            this.PEN = new CableConductors();
        }

        /// <summary>
        /// Insulation is always written, with the first enum member when unset.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public CableInsulation Insulation { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public CableConductors Phase { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public CableConductors Neutral { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public CableConductors PE { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public CableConductors PEN { get; set; }
    }

    /// <summary>
    /// A busbar trunking system (busway).
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class BTS {

        /// <summary>
        /// Unlike most products, BTS carries no range display text, and BtsConstitution is a plain
        /// string.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public BtsRange Range { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public BtsDesignation Designation { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string DesignationDisplayName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string BtsConstitution { get; set; }
    }

    /// <summary>
    /// A fuse link.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class Fuse {

        /// <summary>
        /// All four fuse fields are value types, so every fuse writes technology, size, type and
        /// rating even when unset.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public FuseTechnology FuseTechnology { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public FuseSize FuseSize { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public FuseType FuseType { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public double Rating { get; set; }
    }

    /// <summary>
    /// A fuse carrier or fuse switch.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class FuseCarrier {

        /// <summary>
        /// FuseCarrier repeats the pole-count pair used by CircuitBreaker: a SwitchedPoleCount enum
        /// and an int ProtectedPoleCount.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public FuseDesignation Designation { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string DesignationDisplayName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public SwitchedPoleCount SwitchedPoleCount { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public int ProtectedPoleCount { get; set; }
    }

    /// <summary>
    /// A contactor.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class Contactor {

        /// <summary>
        /// Contactor writes its designation, display text and rating in that order.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ContactorDesignation Designation { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string DesignationDisplayName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public double Rating { get; set; }
    }

    /// <summary>
    /// A thermal overload relay.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ThermalRelay {

        /// <summary>
        /// ThermalRelay has no designation enum, only display text and a rating.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string DesignationDisplayName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public double Rating { get; set; }
    }

    /// <summary>
    /// A transformer (Sr in VA, voltages in V).
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class Transformer {

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public TransformerRange Range { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string RangeDisplayName { get; set; }

        /// <summary>
        /// Sr and both voltages are doubles and always written. A transformer created but not
        /// filled saves 0 for each.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public double Sr { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public double InputVoltage { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public double UsageOutputVoltage { get; set; }
    }

    /// <summary>
    /// A switch-disconnector.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class Switch {

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public SwitchRange Range { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string RangeDisplayName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public SwitchDesignation Designation { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string DesignationDisplayName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public double Rating { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public SwitchedPoleCount SwitchedPoleCount { get; set; }

        /// <summary>
        /// BreakVisible is written as true or false and defaults to false.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public bool BreakVisible { get; set; }

        /// <summary>
        /// Icm and Icw follow Rating and the pole count in the element order, and default to 0.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public double Icm { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public double Icw { get; set; }
    }

    /// <summary>
    /// A value with its unit.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class MeasureValue {

        /// <summary>
        /// Value is an XML attribute, so a measure is written as an empty element carrying it, for
        /// example a Minimum element with Value set to 15.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double Value { get; set; }
    }

    /// <summary>
    /// Battery backup time range (minutes).
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class UPSBatteryBackupTime {

        /// <summary>
        /// Both bounds are created here, so a UPS always writes Minimum and Maximum, each with
        /// Value 0 until set.
        /// </summary>
        public UPSBatteryBackupTime() {
            this.Minimum = new MeasureValue();
            this.Maximum = new MeasureValue();
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public MeasureValue Minimum { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public MeasureValue Maximum { get; set; }
    }

    /// <summary>
    /// An uninterruptible power supply.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class UPS {

        public UPS() {
            this.BatteryBackupTime = new UPSBatteryBackupTime();
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public UpsRange Range { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string RangeDisplayName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public UpsDesignation Designation { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public double Sr { get; set; }

        /// <summary>
        /// nbR1 is a string and is written exactly as given.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string nbR1 { get; set; }

        /// <summary>
        /// BatteryBackupTime is created by the UPS constructor, so it is always present in the XML.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public UPSBatteryBackupTime BatteryBackupTime { get; set; }
    }

    /// <summary>
    /// A variable speed drive.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class VariableSpeedDrive {

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public VariableSpeedDriveDesignation Designation { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string DesignationDisplayName { get; set; }
    }

    /// <summary>
    /// A CircuitBreaker product of a pack.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ProductPackProductCircuitBreaker {

        /// <summary>
        /// The breaker and its trip unit are created here and always written. The residual current
        /// device is left null and omitted until a caller assigns one. Elements come out in the
        /// order breaker, trip unit, residual current device.
        /// </summary>
        public ProductPackProductCircuitBreaker() {
            this.CircuitBreaker = new CircuitBreaker();
            this.TripUnit = new TripUnit();
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public CircuitBreaker CircuitBreaker { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public TripUnit TripUnit { get; set; }

        /// <summary>
        /// Optional add-on; while null, no ResidualCurrentDevice element is written for this pack.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public ResidualCurrentDevice ResidualCurrentDevice { get; set; }
    }

    /// <summary>
    /// A Capacitor product of a pack.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ProductPackProductCapacitor {

        /// <summary>
        /// Creating the capacitor here means the pack element is never empty.
        /// </summary>
        public ProductPackProductCapacitor() {
            this.Capacitor = new Capacitor();
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public Capacitor Capacitor { get; set; }
    }

    /// <summary>
    /// A SurgeArrester product of a pack.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ProductPackProductSurgeArrester {

        public ProductPackProductSurgeArrester() {
            this.SurgeArrester = new SurgeArrester();
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public SurgeArrester SurgeArrester { get; set; }

        /// <summary>
        /// Optional add-on left null by the constructor; only a surge arrester with an assigned
        /// device writes it.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ResidualCurrentDevice ResidualCurrentDevice { get; set; }
    }

    /// <summary>
    /// A Cable product of a pack.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ProductPackProductCable {

        /// <summary>
        /// Creating the cable here also creates its four conductor groups through the Cable
        /// constructor.
        /// </summary>
        public ProductPackProductCable() {
            this.Cable = new Cable();
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public Cable Cable { get; set; }
    }

    /// <summary>
    /// A BTS product of a pack.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ProductPackProductBTS {

        /// <summary>
        /// BTS is created so the pack always writes its product element.
        /// </summary>
        public ProductPackProductBTS() {
            this.BTS = new BTS();
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public BTS BTS { get; set; }
    }

    /// <summary>
    /// A FuseCombinationUnit product of a pack.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ProductPackProductFuseCombinationUnit {

        /// <summary>
        /// Fuse and carrier are always created and written together, fuse first. The residual
        /// current device stays optional.
        /// </summary>
        public ProductPackProductFuseCombinationUnit() {
            this.Fuse = new Fuse();
            this.FuseCarrier = new FuseCarrier();
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public Fuse Fuse { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public FuseCarrier FuseCarrier { get; set; }

        /// <summary>
        /// Null by default and then omitted from the XML, as in the other packs with this add-on.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public ResidualCurrentDevice ResidualCurrentDevice { get; set; }
    }

    /// <summary>
    /// A Contactor product of a pack.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ProductPackProductContactor {

        public ProductPackProductContactor() {
            // Contactor is created up front, so the pack always has a Contactor element.
            this.Contactor = new Contactor();
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public Contactor Contactor { get; set; }
    }

    /// <summary>
    /// A ThermalRelay product of a pack.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ProductPackProductThermalRelay {

        public ProductPackProductThermalRelay() {
            // ThermalRelay is created up front, so the pack always has a ThermalRelay element.
            this.ThermalRelay = new ThermalRelay();
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ThermalRelay ThermalRelay { get; set; }
    }

    /// <summary>
    /// A Transformer product of a pack.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ProductPackProductTransformer {

        public ProductPackProductTransformer() {
            // Transformer is created up front, so the pack always has a Transformer element.
            this.Transformer = new Transformer();
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public Transformer Transformer { get; set; }
    }

    /// <summary>
    /// A Switch product of a pack.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ProductPackProductSwitch {

        /// <summary>
        /// Only the switch is created here; its optional residual current device must be assigned
        /// separately.
        /// </summary>
        public ProductPackProductSwitch() {
            this.Switch = new Switch();
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public Switch Switch { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ResidualCurrentDevice ResidualCurrentDevice { get; set; }
    }

    /// <summary>
    /// A UPS product of a pack.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ProductPackProductUPS {

        public ProductPackProductUPS() {
            // Creating the UPS here also creates its battery backup range through the UPS
            // constructor.
            this.UPS = new UPS();
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public UPS UPS { get; set; }
    }

    /// <summary>
    /// A ResidualCurrentDevice product of a pack.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ProductPackProductResidualCurrentDevice {

        /// <summary>
        /// This pack has no constructor, so its only member starts null. Until one is assigned, the
        /// pack serializes as an empty element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ResidualCurrentDevice ResidualCurrentDevice { get; set; }
    }

    /// <summary>
    /// A VariableSpeedDrive product of a pack.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ProductPackProductVariableSpeedDrive {

        /// <summary>
        /// Creating the drive here means the pack always writes a VariableSpeedDrive element, with
        /// the first designation member until set.
        /// </summary>
        public ProductPackProductVariableSpeedDrive() {
            this.VariableSpeedDrive = new VariableSpeedDrive();
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public VariableSpeedDrive VariableSpeedDrive { get; set; }
    }

}
