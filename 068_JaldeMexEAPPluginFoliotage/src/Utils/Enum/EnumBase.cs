/*
 * Declares four internal enumerations that give names to units, drawing files, property names and
 * component kinds. Three of them tag members with System.ComponentModel.Description text (a unit
 * symbol, a .dwg file name or a property key), which can be read back through reflection to turn a
 * member into that string. The fourth, ComponentTypeEnum, carries no text but fixes every numeric
 * value explicitly. In the other three enums only the first member has a written value and the
 * rest follow declaration order, so inserting or reordering members renumbers everything after
 * them.
 */
using System;

namespace JaldeMex.EAP.Plugin.Foliotage.Utils.Enum
{
    #region UnitEnum
    /// <summary>
    /// Values run from None = 0 to MVA = 13 in declaration order. The Description holds the unit
    /// symbol to display, which does not always match the casing of the member name.
    /// </summary>
    internal enum UnitEnum
    {
        /// <summary>
        /// None is the default value of the enum, so an uninitialized UnitEnum field reads as None,
        /// whose description is the word "None" rather than an empty symbol.
        /// </summary>
        [System.ComponentModel.Description("None")]
        None = 0,
        [System.ComponentModel.Description("Percent")]
        Percent,
        [System.ComponentModel.Description("A")]
        A,
        /// <summary>
        /// KA is described as "kA" and S as "s", while KVA, KV and KW keep upper-case text, so text
        /// taken from member names would differ from the Description for these symbols.
        /// </summary>
        [System.ComponentModel.Description("kA")]
        KA,
        [System.ComponentModel.Description("s")]
        S,
        [System.ComponentModel.Description("mm2")]
        mm2,
        [System.ComponentModel.Description("m")]
        m,
        [System.ComponentModel.Description("VA")]
        VA,
        [System.ComponentModel.Description("KVA")]
        KVA,
        [System.ComponentModel.Description("V")]
        V,
        [System.ComponentModel.Description("KV")]
        KV,
        [System.ComponentModel.Description("W")]
        W,
        [System.ComponentModel.Description("KW")]
        KW,
        /// <summary>
        /// MVA is last at 13; appending new units after it keeps every earlier value unchanged.
        /// </summary>
        [System.ComponentModel.Description("MVA")]
        MVA
    }
    #endregion
    
    #region DwgModelEnum
    /// <summary>
    /// Maps each drawing element to a .dwg file name. Values are implicit, from Templ_Homepage = 0
    /// to Variable_Speed_Drive = 53; Bts, for example, is 16 because sixteen members precede it.
    /// </summary>
    internal enum DwgModelEnum
    {
        /// <summary>
        /// Templ_Homepage is 0 and therefore the default value, so an unset DwgModelEnum names the
        /// homepage template file, not an unknown or empty drawing.
        /// </summary>
        [System.ComponentModel.Description("TEMPLATE_HOMEPAGE.dwg")]
        Templ_Homepage = 0,
        [System.ComponentModel.Description("TEMPLATE_GLOSSARY.dwg")]
        Templ_Glossary,
        [System.ComponentModel.Description("TEMPLATE_NETWORK.dwg")]
        Templ_Network,
        /// <summary>
        /// Member names and file names differ in places: InfoProj maps to "PROJECT_INFO.dwg" and
        /// the Templ_ members to "TEMPLATE_" files, so a file name cannot be rebuilt by appending
        /// ".dwg" to the member name.
        /// </summary>
        [System.ComponentModel.Description("PROJECT_INFO.dwg")]
        InfoProj,
        [System.ComponentModel.Description("CARTRIDGE.dwg")]
        Cartridge,
        [System.ComponentModel.Description("MVSource.dwg")]
        MVSource,
        [System.ComponentModel.Description("High_CircuitBreaker.dwg")]
        High_CircuitBreaker,
        [System.ComponentModel.Description("Low_CircuitBreaker.dwg")]
        Low_CircuitBreaker,
        [System.ComponentModel.Description("Low_Cable_3PN.dwg")]
        Low_Cable_3PN,
        [System.ComponentModel.Description("Low_Cable_3P.dwg")]
        Low_Cable_3P,
        [System.ComponentModel.Description("Low_Cable_2P.dwg")]
        Low_Cable_2P,
        [System.ComponentModel.Description("Low_Cable_1PN.dwg")]
        Low_Cable_1PN,
        [System.ComponentModel.Description("High_Cable_3PN.dwg")]
        High_Cable_3PN,
        [System.ComponentModel.Description("High_Cable_3P.dwg")]
        High_Cable_3P,
        [System.ComponentModel.Description("High_Cable_2P.dwg")]
        High_Cable_2P,
        [System.ComponentModel.Description("High_Cable_1PN.dwg")]
        High_Cable_1PN,
        /// <summary>
        /// Bts, Low_Bts and High_Bts are three separate members with three separate files; Bts (16)
        /// maps to "Bts.dwg", while Low_Bts is 39 and High_Bts is 40.
        /// </summary>
        [System.ComponentModel.Description("Bts.dwg")]
        Bts,
        [System.ComponentModel.Description("Transformer.dwg")]
        Transformer,
        [System.ComponentModel.Description("High_U.dwg")]
        High_U,
        [System.ComponentModel.Description("Low_U.dwg")]
        Low_U,
        [System.ComponentModel.Description("Low_Half_U.dwg")]
        Low_Half_U,
        [System.ComponentModel.Description("Switchboard_small_start.dwg")]
        Switchboard_small_start,
        [System.ComponentModel.Description("Switchboard_v_link_low.dwg")]
        Switchboard_v_link_low,
        [System.ComponentModel.Description("Switchboard_v_link_high.dwg")]
        Switchboard_v_link_high,
        [System.ComponentModel.Description("Vertical_line.dwg")]
        Vertical_line,
        [System.ComponentModel.Description("Horizontal_line.dwg")]
        Horizontal_line,
        [System.ComponentModel.Description("Load.dwg")]
        Load,
        [System.ComponentModel.Description("Socket.dwg")]
        Socket,
        [System.ComponentModel.Description("Lighting.dwg")]
        Lighting,
        [System.ComponentModel.Description("MVSwitch.dwg")]
        MVSwitch,
        [System.ComponentModel.Description("Reference_left.dwg")]
        Reference_left,
        [System.ComponentModel.Description("Reference_right.dwg")]
        Reference_right,
        [System.ComponentModel.Description("High_fuse.dwg")]
        High_fuse,
        [System.ComponentModel.Description("Low_fuse.dwg")]
        Low_fuse,
        [System.ComponentModel.Description("High_switch.dwg")]
        High_switch,
        [System.ComponentModel.Description("Low_switch.dwg")]
        Low_switch,
        [System.ComponentModel.Description("Half_Horizontal_line.dwg")]
        Half_Horizontal_line,
        [System.ComponentModel.Description("LVSource.dwg")]
        LVSource,
        [System.ComponentModel.Description("LVGenerator.dwg")]
        LVGenerator,
        [System.ComponentModel.Description("Low_Bts.dwg")]
        Low_Bts,
        [System.ComponentModel.Description("High_Bts.dwg")]
        High_Bts,
        [System.ComponentModel.Description("Capacitor.dwg")]
        Capacitor,
        [System.ComponentModel.Description("Vertical_reference_down.dwg")]
        Vertical_reference_down,
        [System.ComponentModel.Description("Vertical_reference_up.dwg")]
        Vertical_reference_up,
        /// <summary>
        /// LoadMotor maps to "Motor.dwg", not "LoadMotor.dwg". It shares its name with
        /// ComponentTypeEnum.LoadMotor, but the two enums are separate types with different numbers
        /// (44 here, 10 there).
        /// </summary>
        [System.ComponentModel.Description("Motor.dwg")]
        LoadMotor,
        [System.ComponentModel.Description("Contactor.dwg")]
        Contactor,
        [System.ComponentModel.Description("ThermalRelay.dwg")]
        ThermalRelay,
        [System.ComponentModel.Description("Ups.dwg")]
        Ups,
        [System.ComponentModel.Description("High_Half_U.dwg")]
        High_Half_U,
        [System.ComponentModel.Description("Coupling_fake_ending.dwg")]
        Coupling_fake_ending,
        [System.ComponentModel.Description("Surge_Protection_Device.dwg")]
        Surge_Protection_Device,
        /// <summary>
        /// Unknown_Device maps to "Unknown.dwg" and Residual_Current_Device to the shorter
        /// "RCD.dwg", two more cases where the file name is not derived from the member name.
        /// </summary>
        [System.ComponentModel.Description("Unknown.dwg")]
        Unknown_Device,
        [System.ComponentModel.Description("RCD.dwg")]
        Residual_Current_Device,
        /// <summary>
        /// Variable_Speed_Drive is last at 53, unrelated to ComponentTypeEnum.VariableSpeedDrive =
        /// 27; the enums share some names but not values, so casting between them by number lands
        /// on a different member.
        /// </summary>
        [System.ComponentModel.Description("Variable_Speed_Drive.dwg")]
        Variable_Speed_Drive
    }
    #endregion
    
    #region PropertyNameEnum
    /// <summary>
    /// Names the properties of components, with each Description giving the property name as text.
    /// Values are implicit from Name = 0 to GeneralDeltaUSinglePhase = 111; for instance
    /// BuswayDesignation is 75.
    /// </summary>
    internal enum PropertyNameEnum
    {
        /// <summary>
        /// Name = 0 is the default, so an uninitialized PropertyNameEnum refers to Name.
        /// </summary>
        [System.ComponentModel.Description("Name")]
        Name = 0,
        [System.ComponentModel.Description("CircuitBreakerIcu")]
        CircuitBreakerIcu,
        [System.ComponentModel.Description("CircuitBreakerIcn")]
        CircuitBreakerIcn,
        [System.ComponentModel.Description("CircuitBreakerNumberOfPole")]
        CircuitBreakerNumberOfPole,
        [System.ComponentModel.Description("CircuitBreakerNumberOfProtectedPole")]
        CircuitBreakerNumberOfProtectedPole,
        [System.ComponentModel.Description("CircuitBreakerIn")]
        CircuitBreakerIn,
        [System.ComponentModel.Description("CircuitBreakerCurve")]
        CircuitBreakerCurve,
        [System.ComponentModel.Description("CircuitBreakerIr")]
        CircuitBreakerIr,
        [System.ComponentModel.Description("CircuitBreakerTr")]
        CircuitBreakerTr,
        [System.ComponentModel.Description("CircuitBreakerTi")]
        CircuitBreakerTi,
        [System.ComponentModel.Description("CircuitBreakerIsd")]
        CircuitBreakerIsd,
        [System.ComponentModel.Description("CircuitBreakerTsd")]
        CircuitBreakerTsd,
        [System.ComponentModel.Description("CircuitBreakerLi")]
        CircuitBreakerLi,
        [System.ComponentModel.Description("CircuitBreakerLg")]
        CircuitBreakerLg,
        [System.ComponentModel.Description("CircuitBreakerTg")]
        CircuitBreakerTg,
        [System.ComponentModel.Description("CircuitBreakerDesignation")]
        CircuitBreakerDesignation,
        [System.ComponentModel.Description("CircuitBreakerRange")]
        CircuitBreakerRange,
        [System.ComponentModel.Description("SpdManufacturer")]
        SpdManufacturer,
        [System.ComponentModel.Description("SpdRange")]
        SpdRange,
        [System.ComponentModel.Description("SpdDesignation")]
        SpdDesignation,
        [System.ComponentModel.Description("SpdRangeDisplayName")]
        SpdRangeDisplayName,
        [System.ComponentModel.Description("SpdDesignationDisplayName")]
        SpdDesignationDisplayName,
        [System.ComponentModel.Description("SpdUn")]
        SpdUn,
        [System.ComponentModel.Description("SpdImax")]
        SpdImax,
        [System.ComponentModel.Description("SpdIsc")]
        SpdIsc,
        [System.ComponentModel.Description("TypeOfSPD")]
        TypeOfSPD,
        [System.ComponentModel.Description("SpdDisconnectorImplementation")]
        SpdDisconnectorImplementation,
        [System.ComponentModel.Description("SpdPolarity")]
        SpdPolarity,
        [System.ComponentModel.Description("RcdDesignation")]
        RcdDesignation,
        [System.ComponentModel.Description("RcdClass")]
        RcdClass,
        [System.ComponentModel.Description("RcdIDeltaN")]
        RcdIDeltaN,
        [System.ComponentModel.Description("RcdDeltaT")]
        RcdDeltaT,
        [System.ComponentModel.Description("RcdRating")]
        RcdRating,
        [System.ComponentModel.Description("RcdPolesCount")]
        RcdPolesCount,
        [System.ComponentModel.Description("RcdSensivities")]
        RcdSensivities,
        [System.ComponentModel.Description("SwitchNumberOfPole")]
        SwitchNumberOfPole,
        [System.ComponentModel.Description("SwitchIn")]
        SwitchIn,
        [System.ComponentModel.Description("SwitchDesignation")]
        SwitchDesignation,
        [System.ComponentModel.Description("SwitchRange")]
        SwitchRange,
        [System.ComponentModel.Description("SwitchRating")]
        SwitchRating,
        [System.ComponentModel.Description("SwitchPoles")]
        SwitchPoles,
        [System.ComponentModel.Description("SwitchBreakVisible")]
        SwitchBreakVisible,
        [System.ComponentModel.Description("SwitchIcm")]
        SwitchIcm,
        [System.ComponentModel.Description("SwitchIcw")]
        SwitchIcw,
        [System.ComponentModel.Description("FuseNumberOfPole")]
        FuseNumberOfPole,
        [System.ComponentModel.Description("FuseIn")]
        FuseIn,
        [System.ComponentModel.Description("FuseStandard")]
        FuseStandard,
        [System.ComponentModel.Description("FuseSize")]
        FuseSize,
        [System.ComponentModel.Description("FuseDesignation")]
        FuseDesignation,
        [System.ComponentModel.Description("FuseType")]
        FuseType,
        [System.ComponentModel.Description("FuseTechnology")]
        FuseTechnology,
        [System.ComponentModel.Description("FuseTypeOf")]
        FuseTypeOf,
        [System.ComponentModel.Description("FuseCombinationUnitSize")]
        FuseCombinationUnitSize,
        [System.ComponentModel.Description("FusePhaseRating")]
        FusePhaseRating,
        [System.ComponentModel.Description("FuseNeutralRating")]
        FuseNeutralRating,
        [System.ComponentModel.Description("FuseCarrierRange")]
        FuseCarrierRange,
        [System.ComponentModel.Description("FuseCarrierDesignation")]
        FuseCarrierDesignation,
        [System.ComponentModel.Description("FuseCarrierNumberOfPole")]
        FuseCarrierNumberOfPole,
        [System.ComponentModel.Description("FuseCarrierNumberOfProtectedPole")]
        FuseCarrierNumberOfProtectedPole,
        [System.ComponentModel.Description("ContactorDesignation")]
        ContactorDesignation,
        [System.ComponentModel.Description("ContactorCoordination")]
        ContactorCoordination,
        [System.ComponentModel.Description("CablePhase")]
        CablePhase,
        [System.ComponentModel.Description("CableNeutral")]
        CableNeutral,
        [System.ComponentModel.Description("CablePE")]
        CablePE,
        [System.ComponentModel.Description("CablePEN")]
        CablePEN,
        [System.ComponentModel.Description("CableInsulation")]
        CableInsulation,
        [System.ComponentModel.Description("CablePhaseCore")]
        CablePhaseCore,
        [System.ComponentModel.Description("CableNeutralCore")]
        CableNeutralCore,
        [System.ComponentModel.Description("CablePECore")]
        CablePECore,
        [System.ComponentModel.Description("CableIz")]
        CableIz,
        [System.ComponentModel.Description("CableUn")]
        CableUn,
        [System.ComponentModel.Description("CableIb")]
        CableIb,
        [System.ComponentModel.Description("CableLength")]
        CableLength,
        [System.ComponentModel.Description("CableInstalationMethodNumber")]
        CableInstalationMethodNumber,
        [System.ComponentModel.Description("CableReferenceMethod")]
        CableReferenceMethod,
        [System.ComponentModel.Description("BuswayDesignation")]
        BuswayDesignation,
        /// <summary>
        /// BuswayConstitution carries no Description attribute, so reading the attribute for it
        /// yields nothing, and any conversion to text must handle that case itself. It still takes
        /// the next implicit value, 76, which keeps LoadIr at 77.
        /// </summary>
        BuswayConstitution,
        [System.ComponentModel.Description("LoadIr")]
        LoadIr,
        [System.ComponentModel.Description("VariableSpeedDriveDesignation")]
        VariableSpeedDriveDesignation,
        [System.ComponentModel.Description("GeneralDeltaU")]
        GeneralDeltaU,
        [System.ComponentModel.Description("GeneralIkmin")]
        GeneralIkmin,
        [System.ComponentModel.Description("GeneralIkmax")]
        GeneralIkmax,
        [System.ComponentModel.Description("GeneralIef")]
        GeneralIef,
        [System.ComponentModel.Description("TransformerRange")]
        TransformerRange,
        [System.ComponentModel.Description("TransformerSrT")]
        TransformerSrT,
        [System.ComponentModel.Description("TransformerAssignedVoltage")]
        TransformerAssignedVoltage,
        [System.ComponentModel.Description("TransformerUrT2")]
        TransformerUrT2,
        [System.ComponentModel.Description("TransformerShortCircuitVoltage")]
        TransformerShortCircuitVoltage,
        [System.ComponentModel.Description("Polarity")]
        Polarity,
        [System.ComponentModel.Description("SEA")]
        SEA,
        [System.ComponentModel.Description("Voltage")]
        Voltage,
        [System.ComponentModel.Description("UN")]
        UN,
        [System.ComponentModel.Description("LVSourceUn")]
        LVSourceUn,
        [System.ComponentModel.Description("LVSourceRatedCurrent")]
        LVSourceRatedCurrent,
        [System.ComponentModel.Description("MVSourceUn")]
        MVSourceUn,
        [System.ComponentModel.Description("MVSourceSkqmin")]
        MVSourceSkqmin,
        [System.ComponentModel.Description("MVSourceSkqmax")]
        MVSourceSkqmax,
        [System.ComponentModel.Description("GeneratorUn")]
        GeneratorUn,
        [System.ComponentModel.Description("GeneratorSrg")]
        GeneratorSrg,
        [System.ComponentModel.Description("CapacitorRange")]
        CapacitorRange,
        [System.ComponentModel.Description("CapacitorQr")]
        CapacitorQr,
        [System.ComponentModel.Description("CapacitorRegulationType")]
        CapacitorRegulationType,
        [System.ComponentModel.Description("SourceMultiplier")]
        SourceMultiplier,
        [System.ComponentModel.Description("Reference")]
        Reference,
        [System.ComponentModel.Description("MotorPowerOut")]
        MotorPowerOut,
        [System.ComponentModel.Description("ThermalRelayDesignation")]
        ThermalRelayDesignation,
        [System.ComponentModel.Description("UpsRange")]
        UpsRange,
        [System.ComponentModel.Description("UpsNbr")]
        UpsNbr,
        [System.ComponentModel.Description("UpsBackupTime")]
        UpsBackupTime,
        [System.ComponentModel.Description("UpsSr")]
        UpsSr,
        /// <summary>
        /// LvswitchBoardRating is described as plain "Rating". It is the only member of this enum
        /// whose Description differs from its member name, so text built from names would give
        /// "LvswitchBoardRating" instead.
        /// </summary>
        [System.ComponentModel.Description("Rating")]
        LvswitchBoardRating,
        /// <summary>
        /// GeneralDeltaUSinglePhase is last at 111. Appending new members after it keeps every
        /// existing value, whereas inserting them earlier shifts the numbers of all later members.
        /// </summary>
        [System.ComponentModel.Description("GeneralDeltaUSinglePhase")]
        GeneralDeltaUSinglePhase
    }
    #endregion

    #region ComponentTypeEnum
    /// <summary>
    /// Every value is written out, 0 to 27 with no gaps or repeats, so reordering lines keeps the
    /// numbers. None of the members carries a Description.
    /// </summary>
    internal enum ComponentTypeEnum
    {
        /// <summary>
        /// Unknown = 0 is the default, so an unset ComponentTypeEnum reads as Unknown. C# still
        /// accepts an integer outside 0 to 27 cast to this type, but it matches no named member.
        /// </summary>
        Unknown = 0,
        CircuitBreaker = 1,
        Cable = 2,
        /// <summary>
        /// BTS, BTSDistribution (19) and BTSTransmission (20) are distinct values, as are
        /// MVTransformer (6) and LVTransformer (21), so a check for one does not match the others.
        /// </summary>
        BTS = 3,
        Fuse = 4,
        Contactor = 5,
        MVTransformer = 6,
        Switch = 7,
        ThermalRelay = 8,
        Busbar = 9,
        LoadMotor = 10,
        Load = 11,
        Lighting = 12,
        Socket = 13,
        Generator = 14,
        MVSource = 15,
        LVSource = 16,
        MVSwitch = 17,
        Capacitor = 18,
        BTSDistribution = 19,
        BTSTransmission = 20,
        LVTransformer = 21,
        Ups = 22,
        CouplingFakeEnding = 23,
        FakeCable = 24,
        SurgeProtection = 25,
        ResidualCurrentDevice = 26,
        /// <summary>
        /// VariableSpeedDrive = 27 is the highest value; a new kind given 28 keeps the range
        /// contiguous.
        /// </summary>
        VariableSpeedDrive = 27
    }
    #endregion

}
