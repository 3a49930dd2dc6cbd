/*
 * Gives every command an int identifier and, through XmlEnum, the text that XmlSerializer reads
 * and writes for it, so stored XML depends on those strings rather than on the C# member names.
 * Members are grouped into regions whose numbers start at 1001, 2001, 3001, 4001 and 10001, and
 * the basic region has gaps between its runs. The last region adds further names that, with one
 * exception, are set equal to an earlier member, so one number can carry several names and any
 * comparison or switch sees only the number. IRevitCommand exposes one of these values through its
 * Id property.
 */
using System;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Command
{
    /// <summary>
    /// The underlying type is int, so any int converts to CommandId by a cast even when no member
    /// holds it. For example, (CommandId)1271 is a valid value that matches no name here, and
    /// Enum.IsDefined returns false for it. Enum.Parse on a numeric string such as "1271" also
    /// succeeds and yields that unnamed value, so ids taken from outside can fall outside the
    /// declared set unless they are checked.
    /// </summary>
    [Serializable]
    public enum CommandId
    {
        /// <summary>
        /// UnknownCommand is -1, below every other member, which all lie between 1001 and 10009. A
        /// CommandId field that is never assigned holds 0, not -1, so it equals no named member at
        /// all, and a test against UnknownCommand does not catch an unset value.
        /// </summary>
        [XmlEnum(Name = "UnknownCommand")]
        UnknownCommand = -1,

        #region ---------------------------- BASIC COMMANDS ----------------------------

        /// <summary>
        /// The XML text here, "SelectDataset", differs from the member name SelDataset.
        /// XmlSerializer uses the text, while Enum.Parse and ToString use the member name, so
        /// Enum.Parse on "SelectDataset" throws ArgumentException. Renaming the member leaves the
        /// XML text unchanged. Changing the XmlEnum text means XML already written with the old
        /// text no longer matches this member.
        /// </summary>
        [XmlEnum(Name = "SelectDataset")]
        SelDataset = 1001,

        [XmlEnum(Name = "NewDataset")]
        NewDataset = 1002,

        [XmlEnum(Name = "ModifyDataset")]
        ModifyDataset = 1003,

        [XmlEnum(Name = "DisconnectDataset")]
        DisconnectDataset = 1004,

        [XmlEnum(Name = "DesignData")]
        DesignData = 1005,

        /// <summary>
        /// Numbers jump from 1005 to 1020 here, so 1006 to 1019 belong to no member. The basic
        /// block is built from runs (1001–1005, 1020–1033, 1050–1067, 1101–1106, 1130–1150,
        /// 1170–1180, 1201–1202, 1220–1270, then 1272) rather than one sequence.
        /// </summary>
        [XmlEnum(Name = "Options")]
        Options = 1020,

        [XmlEnum(Name = "About")]
        About = 1021,

        [XmlEnum(Name = "LocalHelp")]
        LocalHelp = 1022,

        [XmlEnum(Name = "OnlineHelp")]
        OnlineHelp = 1023,

        /// <summary>
        /// Cfu and CheckForUpdates, declared in the last region, both equal 1024, so once a value
        /// is held the two cannot be told apart. Enum.ToString on 1024 returns one of the names,
        /// and which one is not guaranteed when several names share a value.
        /// </summary>
        [XmlEnum(Name = "CheckForUpdate")]
        Cfu = 1024,

        [XmlEnum(Name = "LicenceManager")]
        Lmu = 1025,

        [XmlEnum(Name = "Properties")]
        ProductProperties = 1026,

        [XmlEnum(Name = "ChangeProperties")]
        ChangeProperties = 1027,

        [XmlEnum(Name = "Filter")]
        SelectionFilter = 1028,

        /// <summary>
        /// A C# identifier cannot begin with a digit, so the member is spelled ThreeDBox while its
        /// XML text "3DBox" starts with one. Only the text appears in serialized data.
        /// </summary>
        [XmlEnum(Name = "3DBox")]
        ThreeDBox = 1029,

        [XmlEnum(Name = "ModelCleanUp")]
        ModelCleanUp = 1030,

        [XmlEnum(Name = "DalneNexConnect")]
        DalneNexConnect = 1031,

        [XmlEnum(Name = "ProjectWizard")]
        ProjectWizard = 1032,

        [XmlEnum(Name = "WhatsNew")]
        WhatsNew = 1033,

        [XmlEnum(Name = "BatchExportBOM")]
        BatchExportBom = 1050,

        [XmlEnum(Name = "BOM")]
        Bom = 1051,

        /// <summary>
        /// Crossing (1052) carries four names: this one, plus CMD_CROSSING, CmdIdCrossingWrapper
        /// and VerticalCrossing further down. A switch over CommandId can hold only one case label
        /// for 1052, so a second label that uses any of those names is a compile error.
        /// MultiCrossing (1055) is a different number.
        /// </summary>
        [XmlEnum(Name = "Crossing")]
        Crossing = 1052,

        [XmlEnum(Name = "AngleToHorizontal")]
        AtoH = 1053,

        [XmlEnum(Name = "StandardConnection")]
        StdConnection = 1054,

        [XmlEnum(Name = "MultiCrossing")]
        MultiCrossing = 1055,

        [XmlEnum(Name = "SplitSegments")]
        SplitSegments = 1056,

        [XmlEnum(Name = "TagTool")]
        TagTool = 1057,

        [XmlEnum(Name = "VoidProvisionAutomatic")]
        PovAutomatic = 1058,

        [XmlEnum(Name = "POVManual")]
        PovManual = 1059,

        [XmlEnum(Name = "HorizontalCrossing")]
        HorizontalCrossing = 1060,

        [XmlEnum(Name = "MultiHorizontalCrossing")]
        MultiHorizontalCrossing = 1061,

        [XmlEnum(Name = "ChangeSegmentOffset")]
        ChangeSegmentOffset = 1062,

        [XmlEnum(Name = "ManageDataset")]
        ManageDataset = 1063,

        [XmlEnum(Name = "BatchManager")]
        BatchManager = 1064,

        [XmlEnum(Name = "LockProvision")]
        LockProvision = 1065,

        [XmlEnum(Name = "UnlockProvision")]
        UnlockProvision = 1066,

        [XmlEnum(Name = "EditProvision")]
        EditProvision = 1067,

        [XmlEnum(Name = "IFCExport")]
        IfcExport = 1101,

        [XmlEnum(Name = "PropertySetManager")]
        PropSetManager = 1102,

        [XmlEnum(Name = "InstallProduct")]
        InstallProduct = 1103,

        [XmlEnum(Name = "FindAndReplace")]
        FindAndReplace = 1104,

        [XmlEnum(Name = "CreateSimilar")]
        CreateSimilar = 1105,

        [XmlEnum(Name = "ChangeSystem")]
        ChangeSystem = 1106,

        [XmlEnum(Name = "BCFManager")]
        BcfManager = 1130,

        [XmlEnum(Name = "SpreadSheetExport")]
        SpreadSheetExport = 1131,

        [XmlEnum(Name = "SpreadSheetImport")]
        SpreadSheetImport = 1132,

        [XmlEnum(Name = "AddSchematicSymbol")]
        AddSchmcSymbol = 1133,

        [XmlEnum(Name = "DuctLine")]
        DuctLine = 1134,

        [XmlEnum(Name = "PipeLine")]
        PipeLine = 1135,

        [XmlEnum(Name = "WireLine")]
        WireLine = 1136,

        [XmlEnum(Name = "SymbolOrganizer")]
        SymbolOrganizer = 1137,

        [XmlEnum(Name = "UpdateParameters")]
        UpdateParameters = 1138,

        [XmlEnum(Name = "RunningIndexManage")]
        RunningIndexManage = 1139,

        [XmlEnum(Name = "ParameterMergeConfig")]
        ParamMergeConf = 1140,

        [XmlEnum(Name = "MergeParameters")]
        MergeParameters = 1141,

        [XmlEnum(Name = "CreateUserSymbol")]
        CreateUserSymbol = 1142,

        [XmlEnum(Name = "LegendTool")]
        LegendTool = 1143,

        [XmlEnum(Name = "RunningIndexInsert")]
        RunningIndexInsert = 1144,

        [XmlEnum(Name = "RunningIndexRemove")]
        RunningIndexRemove = 1145,

        [XmlEnum(Name = "RunningIndexShow")]
        RunningIndexShow = 1146,

        [XmlEnum(Name = "RunningIndexHide")]
        RunningIndexHide = 1147,

        [XmlEnum(Name = "ShowNodeNumbers")]
        ShowNodeNumbers = 1148,

        [XmlEnum(Name = "HideNodeNumbers")]
        HideNodeNumbers = 1149,

        [XmlEnum(Name = "ResetNodeNumbers")]
        ResetNodeNumbers = 1150,

        [XmlEnum(Name = "SheetManager")]
        SheetManager = 1170,

        [XmlEnum(Name = "SymbolConverter")]
        SymbolConv = 1171,

        [XmlEnum(Name = "ManageSymbols")]
        ManageSymbols = 1172,

        [XmlEnum(Name = "SetDescriptions")]
        SetDscs = 1173,

        [XmlEnum(Name = "ManageDescriptions")]
        ManageDscs = 1174,

        [XmlEnum(Name = "SOLARCodeManagement")]
        SolarCodeMana = 1175,

        [XmlEnum(Name = "SolarSizing")]
        SolarSizing = 1176,

        [XmlEnum(Name = "SOLARFileManagement")]
        SolarFileMana = 1177,

        [XmlEnum(Name = "SetIfcType")]
        SetIfcType = 1178,

        [XmlEnum(Name = "LODSelection")]
        LODSelection = 1179,

        [XmlEnum(Name = "ViewManager")]
        ViewManager = 1180,

        /// <summary>
        /// IfcBatchExport (1201) and IfcBatchExportAuto (1202) are a hundred above IfcExport (1101)
        /// and are separate commands. CmdIdIfcExport in the last region equals 1101 only.
        /// </summary>
        [XmlEnum(Name = "IFCBatchExport")]
        IfcBatchExport = 1201,

        [XmlEnum(Name = "IFCBatchExportAuto")]
        IfcBatchExportAuto = 1202,

        [XmlEnum(Name = "CreateSchematicLink")]
        CreateSchematicLink = 1220,

        [XmlEnum(Name = "MapParameters")]
        MapParameters = 1221,

        [XmlEnum(Name = "SynchParameters")]
        SynchParameters = 1222,

        [XmlEnum(Name = "SchematicUnlink")]
        SchematicUnlink = 1223,

        [XmlEnum(Name = "ZoomToLinkedObject")]
        ZoomToLinkedObject = 1224,

        [XmlEnum(Name = "SchematicSymbolInstallation")]
        SchematicSymbolInstallation = 1225,

        [XmlEnum(Name = "SchematicDuctDrawing")]
        SchematicDuctDrawing = 1226,

        [XmlEnum(Name = "SchematicPipeDrawing")]
        SchematicPipeDrawing = 1227,

        [XmlEnum(Name = "SchematicWireDrawing")]
        SchematicWireDrawing = 1228,

        [XmlEnum(Name = "ShowOperationAreas")]
        ShowOperationAreas = 1229,

        [XmlEnum(Name = "HideOperationAreas")]
        HideOperationAreas = 1230,

        [XmlEnum(Name = "Eklimax")]
        Eklimax = 1231,

        [XmlEnum(Name = "ClashTool")]
        ClashTool = 1232,

        [XmlEnum(Name = "ClashReport")]
        ClashReport = 1233,

        [XmlEnum(Name = "SchematicSettings")]
        SchematicSettings = 1234,

        [XmlEnum(Name = "DuctRoutingTool")]
        DuctRoutingTool = 1235,

        [XmlEnum(Name = "PipeRoutingTool")]
        PipeRoutingTool = 1236,

        [XmlEnum(Name = "CableTrayRoutingTool")]
        CableTrayRoutingTool = 1237,

        [XmlEnum(Name = "ConduitRoutingTool")]
        ConduitRoutingTool = 1238,

        [XmlEnum(Name = "SpaceExport")]
        SpaceExport = 1239,

        [XmlEnum(Name = "SpaceParameterUpdateIDAICE")]
        SpaceParameterUpdateIDAICE = 1240,

        [XmlEnum(Name = "SpaceIdaView")]
        SpaceIdaView = 1241,

        [XmlEnum(Name = "SpaceIdaViewSettings")]
        SpaceIdaViewSettings = 1242,

        [XmlEnum(Name = "CopyBranch")]
        CopyBranch = 1243,

        [XmlEnum(Name = "EraseBranch")]
        EraseBranch = 1244,

        [XmlEnum(Name = "SchematicDeleteObject")]
        SchematicDeleteObject = 1245,

        [XmlEnum(Name = "SchematicMoveObject")]
        SchematicMoveObject = 1246,

        [XmlEnum(Name = "SchematicSplitObject")]
        SchematicSplitObject = 1247,

        [XmlEnum(Name = "ClearanceAnalysisSettings")]
        ClearanceAnalysisSettings = 1248,

        [XmlEnum(Name = "ClearanceAnalysisForRegions")]
        ClearanceAnalysisForRegions = 1249,

        [XmlEnum(Name = "ClearanceAnalysisForGrids")]
        ClearanceAnalysisForGrids = 1250,

        [XmlEnum(Name = "RepairSchematicLinks")]
        RepairSchematicLinks = 1251,

        [XmlEnum(Name = "SchematicRiserDiagram")]
        SchematicRiserDiagram = 1252,

        [XmlEnum(Name = "SchematicCreateAssembly")]
        SchematicCreateAssembly = 1253,

        [XmlEnum(Name = "SchematicAssemblyInstallation")]
        SchematicAssemblyInstallation = 1254,

        [XmlEnum(Name = "SchematicMatchProperties")]
        SchematicMatchProperties = 1255,

        [XmlEnum(Name = "InstallRunningIndexGuide")]
        InstallRunningIndexGuide = 1256,

        [XmlEnum(Name = "SchematicELVSystemDiagram")]
        SchematicELVSystemDiagram = 1257,

        [XmlEnum(Name = "ManageDeviceGroup")]
        ManageDeviceGroup = 1258,

        [XmlEnum(Name = "ManageSymbolGroup")]
        ManageSymbolGroup = 1259,

        [XmlEnum(Name = "ShowSchematicLink")]
        ShowSchematicLink = 1260,
        
        [XmlEnum(Name = "HideSchematicLink")]
        HideSchematicLink = 1261,

        [XmlEnum(Name = "ShowSchematicUnlink")]
        ShowSchematicUnlink = 1262,

        [XmlEnum(Name = "SystemTypeManager")]
        SystemTypeManager = 1263,

        [XmlEnum(Name = "SchematicAlignObject")]
        SchematicAlignObject = 1264,

        [XmlEnum(Name = "CloudProperties")]
        CloudProperties = 1265,

        [XmlEnum(Name = "SelectionArea")]
        SelectionArea = 1266,

        [XmlEnum(Name = "SpaceParameterUpdateRiuska")]
        SpaceParameterUpdateRiuska = 1267,

        [XmlEnum(Name = "SpaceParameterUpdateIESVE")]
        SpaceParameterUpdateIESVE = 1268,

        [XmlEnum(Name = "SpaceParameterUpdateDB")]
        SpaceParameterUpdateDB = 1269,

        [XmlEnum(Name = "CreateAndUpdateDeviceGroup")]
        CreateAndUpdateDeviceGroup = 1270,
        
        /// <summary>
        /// UpdateSchematicDiagram closes the basic region at 1272, and no member holds 1271.
        /// ProductInfoRemoval in the last region takes 1273 directly, so 1274 is the next number
        /// after this run that no member uses. A member added here with 1272 or 1273 would become
        /// another name for an existing command rather than a new one.
        /// </summary>
        [XmlEnum(Name = "UpdateSchematicDiagram")]
        UpdateSchematicDiagram = 1272,
        #endregion

        #region ---------------------------- HVAC COMMANDS ----------------------------

        /// <summary>
        /// HVAC members start at 2001, a thousand above the basic ones, and plumbing, electrical
        /// and API members start at 3001, 4001 and 10001. The thousands are only a grouping in the
        /// numbers: nothing in the enum enforces them, and a member declared in one region with a
        /// number from another still compiles.
        /// </summary>
        [XmlEnum(Name = "DrawDuct")]
        DrawDuct = 2001,

        [XmlEnum(Name = "DuctSeries")]
        DuctSeries = 2002,

        [XmlEnum(Name = "DuctSeriesUpdater")]
        DuctSeriesUpdater = 2003,

        [XmlEnum(Name = "PressureSensor")]
        PressureSensor = 2004,

        [XmlEnum(Name = "SoundSource")]
        SoundSource = 2005,

        [XmlEnum(Name = "VentConnectionNode")]
        ConnectionNodeV = 2006,

        [XmlEnum(Name = "DuctSizing")]
        DuctSizing = 2007,

        [XmlEnum(Name = "DuctBalancing")]
        DuctBalancing = 2008,

        [XmlEnum(Name = "DuctSoundCalculation")]
        DuctSoundCalc = 2009,

        [XmlEnum(Name = "SpaceSoundCalculation")]
        SpaceSoundCalc = 2010,

        [XmlEnum(Name = "Productionmodelupdater")]
        Prodmodelupdater = 2011,

        /// <summary>
        /// ProdmodelupdaterOld sits at 2111, outside the 2001–2031 run it is declared in. C# uses
        /// the explicit value regardless of declaration order, so DuctImport after it is still
        /// 2012.
        /// </summary>
        [XmlEnum(Name = "ProductionmodelupdaterOld")]
        ProdmodelupdaterOld = 2111,

        [XmlEnum(Name = "DuctImport")]
        DuctImport = 2012,

        [XmlEnum(Name = "EccentricReducer")]
        EccentricReducer = 2013,

        [XmlEnum(Name = "AirDeviceConnection")]
        AirDeviceCon = 2014,

        [XmlEnum(Name = "DuctFlowAnalysis")]
        DuctFlowAnalysis = 2015,

        [XmlEnum(Name = "DuctSoundCalculationActualFlow")]
        DuctSoundCalcActualFlow = 2016,

        [XmlEnum(Name = "DiversityFactors")]
        DiversityFactors = 2017,

        [XmlEnum(Name = "DuctPressureDrop")]
        DuctPressureDrop = 2018,

        [XmlEnum(Name = "PartNumbering")]
        PartNumbering = 2019,

        [XmlEnum(Name = "DuctToUnion")]
        DuctToUnion = 2020,

        [XmlEnum(Name = "SwapConnectors")]
        SwapConnectors = 2021,

        [XmlEnum(Name = "SmartProductLock")]
        SmartProductLock = 2022,

        [XmlEnum(Name = "DistributionBox")]
        DistributionBox = 2023,

        [XmlEnum(Name = "DistributionBoxUpdate")]
        DistributionBoxUpdate = 2024,

        /// <summary>
        /// ConnectionNodeLink (2025) and ManageConnectionNodeLink (2026) are HVAC numbers, while
        /// ConnectionNodePipeLink and ManageConnectionNodePipeLink hold 3032 and 3033. In the last
        /// region, CONNECTNODE_LINK and MANAGECONNECTNODE_LINK map to the 2025 and 2026 numbers,
        /// and CONNECTNODEPIPE_LINK and MANAGECONNECTNODEPIPE_LINK map to the 3032 and 3033 ones.
        /// </summary>
        [XmlEnum(Name = "ConnectionNodeLink")]
        ConnectionNodeLink = 2025,
        [XmlEnum(Name = "ManageConnectionNodeLink")]
        ManageConnectionNodeLink = 2026,

        [XmlEnum(Name = "GenericAHU")]
        GenericAHU = 2027,

        [XmlEnum(Name = "DrawDuctOptions")]
        DrawDuctOptions = 2028,

        [XmlEnum(Name = "VAVZones")]
        VAVZones = 2029,

        [XmlEnum(Name = "ErrorsAndWarningsVent")]
        ErrorsAndWarningsVent = 2030,

        [XmlEnum(Name = "ComponentSizingVent")]
        ComponentSizingVent = 2031,

        #endregion

        #region -------------------------- PLUMBING COMMANDS --------------------------

        [XmlEnum(Name = "DrawPipe")]
        DrawPipe = 3001,

        [XmlEnum(Name = "PipeSeries")]
        PipeSeries = 3002,

        [XmlEnum(Name = "SewerSeries")]
        SewerSeries = 3003,

        [XmlEnum(Name = "CirculationPoint")]
        CirculationPoint = 3004,

        [XmlEnum(Name = "PipeSeriesUpdater")]
        PipeSeriesUpdater = 3005,

        [XmlEnum(Name = "Floorheat")]
        Floorheat = 3006,

        [XmlEnum(Name = "Plug")]
        Plug = 3007,

        /// <summary>
        /// PipeWorkSizingNew in the last region equals this 3008, not WaterSizing (3010) or
        /// SprSizing (3014). SprSizing has its own other name, SprinklerSizingNew.
        /// </summary>
        [XmlEnum(Name = "HeatingSizing")]
        HeatingSizing = 3008,

        [XmlEnum(Name = "HeatingBalancing")]
        HeatingBalancing = 3009,

        [XmlEnum(Name = "WaterSizing")]
        WaterSizing = 3010,

        [XmlEnum(Name = "WaterBalancing")]
        WaterBalancing = 3011,

        [XmlEnum(Name = "Simultaneity")]
        Simultaneity = 3012,

        [XmlEnum(Name = "SewerFlowCalculation")]
        SewerFlowCalc = 3013,

        [XmlEnum(Name = "SprinklerSizing")]
        SprSizing = 3014,

        [XmlEnum(Name = "SprinklerCalculation")]
        SprCalculation = 3015,

        [XmlEnum(Name = "SprinklerDesignArea")]
        SprDesignArea = 3016,

        [XmlEnum(Name = "SpecificHeatCapacity")]
        SpecificHeatCapa = 3017,

        [XmlEnum(Name = "ValveTool")]
        ValveTool = 3018,

        [XmlEnum(Name = "PipeConnection")]
        PipeCon = 3019,

        [XmlEnum(Name = "SewerConnection")]
        SewerDeviceCon = 3020,

        [XmlEnum(Name = "SprinklerConnection")]
        SprinklerCon = 3021,

        [XmlEnum(Name = "PipeConnectionNode")]
        ConnectionNodeP = 3022,

        [XmlEnum(Name = "FireHydrantDesignAreas")]
        FireHydrantDesignAreas = 3023,

        [XmlEnum(Name = "WaterDeviceGroups")]
        WaterDeviceGroups = 3024,

        [XmlEnum(Name = "PipePressureDrop")]
        PipePressureDrop = 3025,

        [XmlEnum(Name = "GasCalculation")]
        GasCalculation = 3026,

        [XmlEnum(Name = "GasDiversity")]
        GasDiversity = 3027,

        [XmlEnum(Name = "HeatingDiversity")]
        HeatingDiversity = 3028,

        [XmlEnum(Name = "DrawPipeOptions")]
        DrawPipeOptions = 3029,

        [XmlEnum(Name = "DrainageManholeCreator")]
        DrainageManholeCreator = 3030,

        [XmlEnum(Name = "DrainageManholeUpdater")]
        DrainageManholeUpdater = 3031,

        [XmlEnum(Name = "ConnectionNodePipeLink")]
        ConnectionNodePipeLink = 3032,
        [XmlEnum(Name = "ManageConnectionNodePipeLink")]
        ManageConnectionNodePipeLink = 3033,

        [XmlEnum(Name = "RigidToFlexPipe")]
        RigidToFlexPipe = 3034,

        [XmlEnum(Name = "AddBendSymbols")]
        AddBendSymbols = 3035,

        [XmlEnum(Name = "RemoveBendSymbols")]
        RemoveBendSymbols = 3036,

        [XmlEnum(Name = "BendChanger")]
        BendChanger = 3037,

        [XmlEnum(Name = "ErrorsAndWarningsPiping")]
        ErrorsAndWarningsPiping = 3038,

        /// <summary>
        /// ComponentSizingPiping takes 3040 after ErrorsAndWarningsPiping at 3038, so no member
        /// holds 3039. Otherwise plumbing numbers run without a break from 3001 to 3043.
        /// </summary>
        [XmlEnum(Name = "ComponentSizingPiping")]
        ComponentSizingPiping = 3040,

        [XmlEnum(Name = "PipePartNumbering")]
        PipePartNumbering = 3041,

        [XmlEnum(Name = "DrySprinklerCalculation")]
        DrySprCalculation = 3042,

        [XmlEnum(Name = "SegmentAdjustment")]
        SegmentAdjustment = 3043,
        #endregion

        #region ----------------------- ELECTRICAL COMMANDS ---------------------------

        /// <summary>
        /// Electrical members run from 4001 to 4046 without a gap. Several names in the last region
        /// point into this block, two per number in many cases. For example, DrawCableTray (4001)
        /// is also CABLE_TRAY_DRAWING and CableTrayDrawing.
        /// </summary>
        [XmlEnum(Name = "DrawCableTray")]
        DrawCableTray = 4001,

        [XmlEnum(Name = "DrawConduit")]
        DrawConduit = 4002,

        [XmlEnum(Name = "DrawWire")]
        DrawWire = 4003,

        [XmlEnum(Name = "DialuxExport")]
        DialuxExport = 4004,

        [XmlEnum(Name = "DialuxImport")]
        DialuxImport = 4005,

        [XmlEnum(Name = "CreateSchematic")]
        CreateSchmtc = 4006,

        [XmlEnum(Name = "AddDetailSymbol")]
        AddDetailSmb = 4007,

        [XmlEnum(Name = "UpdateCircuits")]
        UpdateCircuits = 4008,

        [XmlEnum(Name = "SetCircuitProperties")]
        SetCircuitProperties = 4009,

        [XmlEnum(Name = "UpdateCircuitNumber")]
        UpdateCircuitNumber = 4010,

        [XmlEnum(Name = "UpdateCablePacket")]
        UpdateCablePacket = 4011,

        [XmlEnum(Name = "UpdateWireData")]
        UpdateWireData = 4012,

        [XmlEnum(Name = "WireTypeManagement")]
        WireTypeMngt = 4013,

        [XmlEnum(Name = "ManageCircuits")]
        ManageCircuits = 4014,

        [XmlEnum(Name = "CableTraySeries")]
        CableTraySeries = 4015,

        [XmlEnum(Name = "ConduitSeries")]
        ConduitSeries = 4016,

        [XmlEnum(Name = "CreateCablePacketConnection")]
        CreateCablePacketConnection = 4017,

        [XmlEnum(Name = "ShowCablePacketConnection")]
        ShowCablePacketConnection = 4018,

        [XmlEnum(Name = "HideCablePacketConnection")]
        HideCablePacketConnection = 4019,

        [XmlEnum(Name = "LinkSpacesToSwitchboards")]
        LinkSpacesToSwitchboards = 4020,

        [XmlEnum(Name = "UpdatePowerDataFromSpaces")]
        UpdatePowerDataFromSpaces = 4021,

        [XmlEnum(Name = "UnlinkSpacesToSwitchboards")]
        UnlinkSpacesToSwitchboards = 4022,

        /// <summary>
        /// ElectricalCalculation (4023) and ElectricalCalculationWithCircuits (4028) are distinct
        /// numbers. Below, CmdElectricalDistributionCalculation and ELEC_DIST_CALCULATION equal
        /// 4023, while CmdLoadCalculation and ELEC_CALCULATION equal 4028. ELEC_CALCULATION is
        /// therefore not 4023, despite its closer spelling.
        /// </summary>
        [XmlEnum(Name = "ElectricalCalculation")]
        ElectricalCalculation = 4023,

        [XmlEnum(Name = "ShowRiseArrows")]
        ShowRiseArrows = 4024,

        [XmlEnum(Name = "HideRiseArrows")]
        HideRiseArrows = 4025,

        [XmlEnum(Name = "ManageElecConnNodes")]
        ManageElecConnNodes = 4026,

        [XmlEnum(Name = "UpdateElectricalData")]
        UpdateElectricalData = 4027,

        [XmlEnum(Name = "ElectricalCalculationWithCircuits")]
        ElectricalCalculationWithCircuits = 4028,

        [XmlEnum(Name = "ManageBackBoxes")]
        ManageBackBoxes = 4029,

        [XmlEnum(Name = "CablePacketRoute")]
        CablePacketRoute = 4030,

        [XmlEnum(Name = "ExportElectricalNetwork")]
        ExportElectricalNetwork = 4031,

        [XmlEnum(Name = "ImportElectricalNetwork")]
        ImportElectricalNetwork = 4032,

        [XmlEnum(Name = "DrawConduitOptions")]
        DrawConduitOptions = 4033,

        [XmlEnum(Name = "DrawCableTrayOptions")]
        DrawCableTrayOptions = 4034,

        [XmlEnum(Name = "CableTrayFilling")]
        CableTrayFilling = 4035,

        [XmlEnum(Name = "EditCableTrayFilling")]
        EditCableTrayFilling = 4036,

        [XmlEnum(Name = "UpdateCableTrayFilling")]
        UpdateCableTrayFilling = 4037,

        [XmlEnum(Name = "ShowCableLayoutConnections")]
        ShowCableLayoutConnections = 4038,

        [XmlEnum(Name = "HideCableLayoutConnections")]
        HideCableLayoutConnections = 4039,

        [XmlEnum(Name = "HideConduit")]
        HideConduit = 4040,

        [XmlEnum(Name = "UnhideConduit")]
        UnhideConduit = 4041,

        [XmlEnum(Name = "PanelBorderArrows")]
        PanelBorderArrows = 4042,

        [XmlEnum(Name = "ManageLinks")]
        ManageLinks = 4043,

        [XmlEnum(Name = "MoveSingleCircuit")]
        MoveSingleCircuit = 4044,

        [XmlEnum(Name = "MoveMultipleCircuits")]
        MoveMultipleCircuits = 4045,

        [XmlEnum(Name = "CreateSwbPrintout")]
        CreateSwbPrintout = 4046,

        #endregion

        #region --------------------------- API COMMANDS ---------------------------

        /// <summary>
        /// Dots are not allowed in C# identifiers, so these members write the "API." prefix of
        /// their XML text as "API_". They occupy 10001–10009, far above the other blocks.
        /// </summary>
        [XmlEnum(Name = "API.AddProductToDataset")]
        API_AddProductToDataset = 10001,

        [XmlEnum(Name = "API.StartProductInstallation")]
        API_StartProductInstallation = 10002,

        [XmlEnum(Name = "API.AddExistingProductToDatasetAndLoadToProject")]
        API_AddExistingProductToDatasetAndLoadToProject = 10003,

        [XmlEnum(Name = "API.AddExistingProductToDataset")]
        API_AddExistingProductToDataset = 10004,

        [XmlEnum(Name = "API.ProductExistsInDataset")]
        API_ProductExistsInDataset = 10005,

        [XmlEnum(Name = "API.GetDataset")]
        API_GetDataset = 10006,
        
        /// <summary>
        /// The V4 and V5 members have numbers of their own (10007, 10008, 10009) and are not other
        /// names for 10001 or 10002. Code that matches API_StartProductInstallation (10002)
        /// therefore does not match API_StartProductInstallationV4 (10008) or V5 (10009).
        /// </summary>
        [XmlEnum(Name = "API.AddProductToDatasetV4")]
        API_AddProductToDatasetV4 = 10007,


        [XmlEnum(Name = "API.StartProductInstallationV4")]
        API_StartProductInstallationV4 = 10008,


        [XmlEnum(Name = "API.StartProductInstallationV5")]
        API_StartProductInstallationV5 = 10009,
        #endregion

        #region ---------------------------- OTHER NAMES ----------------------------

        /// <summary>
        /// The names the command classes, the ribbon and the features use for the members above.
        /// Each stands for the same number, so a button and its command keep one id.
        /// </summary>
        [XmlEnum(Name = "AddCirculationPoint")]
        AddCirculationPoint = CirculationPoint,

        /// <summary>
        /// A name set equal to another member copies that member's value as a compile-time
        /// constant. AddPlug takes Plug's 3007, and if Plug were given another number, AddPlug
        /// would follow it without being edited. CommandId.AddPlug == CommandId.Plug is true, and a
        /// Dictionary keyed by CommandId treats them as one key.
        /// </summary>
        [XmlEnum(Name = "AddPlug")]
        AddPlug = Plug,

        [XmlEnum(Name = "AddPressureSensor")]
        AddPressureSensor = PressureSensor,

        [XmlEnum(Name = "AddSchematicSymbol")]
        AddSchematicSymbol = AddSchmcSymbol,

        [XmlEnum(Name = "AddSoundSource")]
        AddSoundSource = SoundSource,

        [XmlEnum(Name = "AlignSchematicObject")]
        AlignSchematicObject = SchematicAlignObject,

        [XmlEnum(Name = "AngleToHorizontal")]
        AngleToHorizontal = AtoH,

        /// <summary>
        /// C# names are case-sensitive, so BATCHMANAGER and BatchManager are two members, and both
        /// hold 1064. Enum.Parse with ignoreCase set to true may match either spelling for
        /// "batchmanager", and the result is 1064 whichever it picks.
        /// </summary>
        [XmlEnum(Name = "BATCHMANAGER")]
        BATCHMANAGER = BatchManager,

        [XmlEnum(Name = "BATCH_BILLOFMATERIAL_EXPORT")]
        BATCH_BILLOFMATERIAL_EXPORT = BatchExportBom,

        [XmlEnum(Name = "BCF_Manager")]
        BCF_Manager = BcfManager,

        [XmlEnum(Name = "BILLOFMATERIAL")]
        BILLOFMATERIAL = Bom,

        [XmlEnum(Name = "CABLE_LAYOUT")]
        CABLE_LAYOUT = CableTrayFilling,

        [XmlEnum(Name = "CABLE_TRAYS")]
        CABLE_TRAYS = CableTraySeries,

        [XmlEnum(Name = "CABLE_TRAY_3D_ROUTE")]
        CABLE_TRAY_3D_ROUTE = CableTrayRoutingTool,

        [XmlEnum(Name = "CABLE_TRAY_DRAWING")]
        CABLE_TRAY_DRAWING = DrawCableTray,

        [XmlEnum(Name = "CABLE_TRAY_OPTIONS")]
        CABLE_TRAY_OPTIONS = DrawCableTrayOptions,

        [XmlEnum(Name = "CLEARANCE_ANALYSIS_FOR_GRIDS")]
        CLEARANCE_ANALYSIS_FOR_GRIDS = ClearanceAnalysisForGrids,

        [XmlEnum(Name = "CLEARANCE_ANALYSIS_FOR_REGIONS")]
        CLEARANCE_ANALYSIS_FOR_REGIONS = ClearanceAnalysisForRegions,

        [XmlEnum(Name = "CLEARANCE_ANALYSIS_SETTINGS")]
        CLEARANCE_ANALYSIS_SETTINGS = ClearanceAnalysisSettings,

        [XmlEnum(Name = "CMD_CROSSING")]
        CMD_CROSSING = Crossing,

        [XmlEnum(Name = "CMD_START_VIEW_MANAGER")]
        CMD_START_VIEW_MANAGER = ViewManager,

        [XmlEnum(Name = "CMD_ZOOM_TO_LINK_OBJECT")]
        CMD_ZOOM_TO_LINK_OBJECT = ZoomToLinkedObject,

        [XmlEnum(Name = "COMPONENTSIZING_PIPING")]
        COMPONENTSIZING_PIPING = ComponentSizingPiping,

        [XmlEnum(Name = "COMPONENTSIZING_VEN")]
        COMPONENTSIZING_VEN = ComponentSizingVent,

        [XmlEnum(Name = "CONDUITS")]
        CONDUITS = ConduitSeries,

        [XmlEnum(Name = "CONDUIT_3D_ROUTE")]
        CONDUIT_3D_ROUTE = ConduitRoutingTool,

        [XmlEnum(Name = "CONDUIT_DRAWING")]
        CONDUIT_DRAWING = DrawConduit,

        [XmlEnum(Name = "CONDUIT_OPTIONS")]
        CONDUIT_OPTIONS = DrawConduitOptions,

        [XmlEnum(Name = "CONNECTNODEPIPE_LINK")]
        CONNECTNODEPIPE_LINK = ConnectionNodePipeLink,

        [XmlEnum(Name = "CONNECTNODE_LINK")]
        CONNECTNODE_LINK = ConnectionNodeLink,

        [XmlEnum(Name = "COPYBRANCH")]
        COPYBRANCH = CopyBranch,

        [XmlEnum(Name = "CSaCloudUpdateProperty")]
        CSaCloudUpdateProperty = CloudProperties,

        [XmlEnum(Name = "CableLayout")]
        CableLayout = CreateCablePacketConnection,

        [XmlEnum(Name = "CableLayoutHideConn")]
        CableLayoutHideConn = HideCablePacketConnection,

        [XmlEnum(Name = "CableLayoutPacketRoute")]
        CableLayoutPacketRoute = CablePacketRoute,

        /// <summary>
        /// CableLayoutRouteHide equals HideConduit (4040), and CableLayoutRouteShow equals
        /// UnhideConduit (4041). Neither equals HideCableLayoutConnections (4039) or
        /// ShowCableLayoutConnections (4038), despite the shared words; HIDE_CONDUIT and
        /// UNHIDE_CONDUIT are further names for 4040 and 4041.
        /// </summary>
        [XmlEnum(Name = "CableLayoutRouteHide")]
        CableLayoutRouteHide = HideConduit,

        [XmlEnum(Name = "CableLayoutRouteShow")]
        CableLayoutRouteShow = UnhideConduit,

        [XmlEnum(Name = "CableLayoutShowConn")]
        CableLayoutShowConn = ShowCablePacketConnection,

        [XmlEnum(Name = "CableTrayDrawing")]
        CableTrayDrawing = DrawCableTray,

        [XmlEnum(Name = "CableTrayDrawingOptions")]
        CableTrayDrawingOptions = DrawCableTrayOptions,

        [XmlEnum(Name = "CcHvacBalance")]
        CcHvacBalance = DuctBalancing,

        [XmlEnum(Name = "CcHvacCreateFlowMap")]
        CcHvacCreateFlowMap = DuctFlowAnalysis,

        [XmlEnum(Name = "CcHvacPressureDrop")]
        CcHvacPressureDrop = DuctPressureDrop,

        [XmlEnum(Name = "CeDistributionBoardCreate")]
        CeDistributionBoardCreate = DistributionBox,

        [XmlEnum(Name = "CeDistributionBoardEdit")]
        CeDistributionBoardEdit = DistributionBoxUpdate,

        [XmlEnum(Name = "CeProductInstall")]
        CeProductInstall = InstallProduct,

        [XmlEnum(Name = "CfCreateVAVZones")]
        CfCreateVAVZones = VAVZones,

        [XmlEnum(Name = "CfDuctingToUnion")]
        CfDuctingToUnion = DuctToUnion,

        [XmlEnum(Name = "CfgSynchParameters")]
        CfgSynchParameters = SynchParameters,

        [XmlEnum(Name = "CgGenericAHU")]
        CgGenericAHU = GenericAHU,

        [XmlEnum(Name = "CgProjectWizard")]
        CgProjectWizard = ProjectWizard,

        [XmlEnum(Name = "CheckForUpdates")]
        CheckForUpdates = Cfu,

        [XmlEnum(Name = "CircuitLinking")]
        CircuitLinking = ManageLinks,

        [XmlEnum(Name = "CmdElectricalDistributionCalculation")]
        CmdElectricalDistributionCalculation = ElectricalCalculation,

        [XmlEnum(Name = "CmdIDSearchProducts")]
        CmdIDSearchProducts = DalneNexConnect,

        [XmlEnum(Name = "CmdIdBelviLixOptions")]
        CmdIdBelviLixOptions = Options,

        [XmlEnum(Name = "CmdIdCableTray")]
        CmdIdCableTray = CableTraySeries,

        [XmlEnum(Name = "CmdIdCalculationNewSprinkler")]
        CmdIdCalculationNewSprinkler = SprCalculation,

        [XmlEnum(Name = "CmdIdCrossingWrapper")]
        CmdIdCrossingWrapper = Crossing,

        [XmlEnum(Name = "CmdIdDrawWire")]
        CmdIdDrawWire = DrawWire,

        [XmlEnum(Name = "CmdIdDuctSeriesUpdate")]
        CmdIdDuctSeriesUpdate = DuctSeriesUpdater,

        [XmlEnum(Name = "CmdIdIfcExport")]
        CmdIdIfcExport = IfcExport,

        [XmlEnum(Name = "CmdIdMCVentilationDevice")]
        CmdIdMCVentilationDevice = ConnectionNodeV,

        /// <summary>
        /// CmdIdPropertyManager equals PropSetManager (1102), while CmdIdPropertyManagerLayered
        /// just below equals ChangeProperties (1027), so the two similarly named members are
        /// different commands.
        /// </summary>
        [XmlEnum(Name = "CmdIdPropertyManager")]
        CmdIdPropertyManager = PropSetManager,

        [XmlEnum(Name = "CmdIdPropertyManagerLayered")]
        CmdIdPropertyManagerLayered = ChangeProperties,

        [XmlEnum(Name = "CmdIdSpaceSound")]
        CmdIdSpaceSound = SpaceSoundCalc,

        [XmlEnum(Name = "CmdIdSpecialReducer")]
        CmdIdSpecialReducer = EccentricReducer,

        [XmlEnum(Name = "CmdIdSprinklerDesignArea")]
        CmdIdSprinklerDesignArea = SprDesignArea,

        [XmlEnum(Name = "CmdIdValveInstallation")]
        CmdIdValveInstallation = ValveTool,

        [XmlEnum(Name = "CmdLoadCalculation")]
        CmdLoadCalculation = ElectricalCalculationWithCircuits,

        [XmlEnum(Name = "CmdSymbolOrganizer")]
        CmdSymbolOrganizer = SymbolOrganizer,

        [XmlEnum(Name = "CmdWireAndInstallations")]
        CmdWireAndInstallations = WireTypeMngt,

        /// <summary>
        /// CommandDrySprinklerCalculation equals DrySprCalculation (3042), while
        /// CmdIdCalculationNewSprinkler above equals SprCalculation (3015). The two sprinkler
        /// calculation names are 27 apart and never compare equal.
        /// </summary>
        [XmlEnum(Name = "CommandDrySprinklerCalculation")]
        CommandDrySprinklerCalculation = DrySprCalculation,

        [XmlEnum(Name = "ConduitDrawing")]
        ConduitDrawing = DrawConduit,

        [XmlEnum(Name = "ConduitDrawingOptions")]
        ConduitDrawingOptions = DrawConduitOptions,

        /// <summary>
        /// ConduitTags and CONDUITS both equal ConduitSeries (4016), so ConduitSeries has three
        /// names. Likewise, CABLE_TRAYS and CmdIdCableTray both equal CableTraySeries (4015).
        /// </summary>
        [XmlEnum(Name = "ConduitTags")]
        ConduitTags = ConduitSeries,

        [XmlEnum(Name = "ConnectionStandard")]
        ConnectionStandard = StdConnection,

        /// <summary>
        /// CreateAndUpdateDeviceGroups differs from CreateAndUpdateDeviceGroup only by its final s
        /// and holds the same 1270. ZoomToLinkedObjects and ZoomToLinkedObject share 1224 in the
        /// same way.
        /// </summary>
        [XmlEnum(Name = "CreateAndUpdateDeviceGroups")]
        CreateAndUpdateDeviceGroups = CreateAndUpdateDeviceGroup,

        [XmlEnum(Name = "CreateGenericDrainageManhole")]
        CreateGenericDrainageManhole = DrainageManholeCreator,

        [XmlEnum(Name = "CreateSchematicLinkObject")]
        CreateSchematicLinkObject = CreateSchematicLink,

        [XmlEnum(Name = "CreateSewerSeries")]
        CreateSewerSeries = SewerSeries,

        [XmlEnum(Name = "CreateSwbPrints")]
        CreateSwbPrints = CreateSwbPrintout,

        /// <summary>
        /// CreateSwbSchematic equals CreateSchmtc (4006) in the electrical block, while
        /// CreateSchematicLinkObject above equals CreateSchematicLink (1220) in the basic block.
        /// </summary>
        [XmlEnum(Name = "CreateSwbSchematic")]
        CreateSwbSchematic = CreateSchmtc,

        [XmlEnum(Name = "CvShowHvacProperties")]
        CvShowHvacProperties = ProductProperties,

        [XmlEnum(Name = "DIALUX_EXPORT")]
        DIALUX_EXPORT = DialuxExport,

        [XmlEnum(Name = "DIALUX_IMPORT")]
        DIALUX_IMPORT = DialuxImport,

        [XmlEnum(Name = "DRAW_CABLE_PACKET")]
        DRAW_CABLE_PACKET = CablePacketRoute,

        [XmlEnum(Name = "DeleteSchematicObject")]
        DeleteSchematicObject = SchematicDeleteObject,

        [XmlEnum(Name = "DescriptionManager")]
        DescriptionManager = ManageDscs,

        [XmlEnum(Name = "DescriptionTool")]
        DescriptionTool = SetDscs,

        [XmlEnum(Name = "DetailSymbol")]
        DetailSymbol = AddDetailSmb,

        [XmlEnum(Name = "DuctConnection")]
        DuctConnection = AirDeviceCon,

        [XmlEnum(Name = "DuctDrawing")]
        DuctDrawing = DrawDuct,

        [XmlEnum(Name = "DuctDrawingOptions")]
        DuctDrawingOptions = DrawDuctOptions,

        [XmlEnum(Name = "DuctLineDrawing")]
        DuctLineDrawing = DuctLine,

        /// <summary>
        /// DuctProductionModelUpdaterNew equals Prodmodelupdater (2011). ProdmodelupdaterOld at
        /// 2111 has no other name in this region.
        /// </summary>
        [XmlEnum(Name = "DuctProductionModelUpdaterNew")]
        DuctProductionModelUpdaterNew = Prodmodelupdater,

        [XmlEnum(Name = "DuctSeriesCreation")]
        DuctSeriesCreation = DuctSeries,

        [XmlEnum(Name = "DuctWorkSizingNew")]
        DuctWorkSizingNew = DuctSizing,

        [XmlEnum(Name = "DuctWorkSoundCalcNew")]
        DuctWorkSoundCalcNew = DuctSoundCalc,

        [XmlEnum(Name = "EDIT_CABLE_LAYOUT")]
        EDIT_CABLE_LAYOUT = EditCableTrayFilling,

        [XmlEnum(Name = "ELECTRICAL_CONNECTIONSNODES")]
        ELECTRICAL_CONNECTIONSNODES = ManageElecConnNodes,

        [XmlEnum(Name = "ELEC_CALCULATION")]
        ELEC_CALCULATION = ElectricalCalculationWithCircuits,

        [XmlEnum(Name = "ELEC_DIST_CALCULATION")]
        ELEC_DIST_CALCULATION = ElectricalCalculation,

        [XmlEnum(Name = "ERASEBRANCH")]
        ERASEBRANCH = EraseBranch,

        [XmlEnum(Name = "ERRORS_PIP")]
        ERRORS_PIP = ErrorsAndWarningsPiping,

        [XmlEnum(Name = "ERRORS_VEN")]
        ERRORS_VEN = ErrorsAndWarningsVent,

        [XmlEnum(Name = "FittingPipeSeries")]
        FittingPipeSeries = PipeSeries,

        [XmlEnum(Name = "FloorHeatInstall")]
        FloorHeatInstall = Floorheat,

        [XmlEnum(Name = "GENERICSELECTIONFILTER")]
        GENERICSELECTIONFILTER = SelectionFilter,

        [XmlEnum(Name = "HIDE_CABLE_LAYOUT_CONNECTIONS")]
        HIDE_CABLE_LAYOUT_CONNECTIONS = HideCableLayoutConnections,

        [XmlEnum(Name = "HIDE_CONDUIT")]
        HIDE_CONDUIT = HideConduit,

        [XmlEnum(Name = "HIDE_PACKET_CIRCUIT_CONNECTIONS")]
        HIDE_PACKET_CIRCUIT_CONNECTIONS = HideCablePacketConnection,

        [XmlEnum(Name = "HIDE_RISE_ARROWS")]
        HIDE_RISE_ARROWS = HideRiseArrows,

        [XmlEnum(Name = "HelpBelviLix")]
        HelpBelviLix = LocalHelp,

        [XmlEnum(Name = "INSTALL_PRODUCT")]
        INSTALL_PRODUCT = InstallProduct,

        [XmlEnum(Name = "LINK_SPACES")]
        LINK_SPACES = LinkSpacesToSwitchboards,

        [XmlEnum(Name = "LODSELECTION")]
        LODSELECTION = LODSelection,

        [XmlEnum(Name = "LicenseManagement")]
        LicenseManagement = Lmu,

        [XmlEnum(Name = "LinkSpacesToSwbs")]
        LinkSpacesToSwbs = LinkSpacesToSwitchboards,

        /// <summary>
        /// MAGIC_COORDINATION_TOOL equals ClashTool (1232), and MAGIC_COORDINATION_TOOL_HTML_EXPORT
        /// equals ClashReport (1233), one number apart.
        /// </summary>
        [XmlEnum(Name = "MAGIC_COORDINATION_TOOL")]
        MAGIC_COORDINATION_TOOL = ClashTool,

        [XmlEnum(Name = "MAGIC_COORDINATION_TOOL_HTML_EXPORT")]
        MAGIC_COORDINATION_TOOL_HTML_EXPORT = ClashReport,

        [XmlEnum(Name = "MANAGECONNECTNODEPIPE_LINK")]
        MANAGECONNECTNODEPIPE_LINK = ManageConnectionNodePipeLink,

        [XmlEnum(Name = "MANAGECONNECTNODE_LINK")]
        MANAGECONNECTNODE_LINK = ManageConnectionNodeLink,

        [XmlEnum(Name = "MANAGEDEVICEGROUPS")]
        MANAGEDEVICEGROUPS = ManageDeviceGroup,

        [XmlEnum(Name = "MANAGESYMBOLGROUPS")]
        MANAGESYMBOLGROUPS = ManageSymbolGroup,

        [XmlEnum(Name = "MANAGE_BACKBOXES")]
        MANAGE_BACKBOXES = ManageBackBoxes,

        [XmlEnum(Name = "MEPCCableTrayFillerEdit")]
        MEPCCableTrayFillerEdit = EditCableTrayFilling,

        [XmlEnum(Name = "MEPCCableTrayUpdateFiller")]
        MEPCCableTrayUpdateFiller = UpdateCableTrayFilling,

        [XmlEnum(Name = "MEPCDirectShapeFiller")]
        MEPCDirectShapeFiller = CableTrayFilling,

        [XmlEnum(Name = "MoveSchematicObject")]
        MoveSchematicObject = SchematicMoveObject,

        /// <summary>
        /// MultiVerticalCrossing equals MultiCrossing (1055), while VerticalCrossing equals
        /// Crossing (1052). The two vertical names therefore map to different commands, three
        /// numbers apart.
        /// </summary>
        [XmlEnum(Name = "MultiVerticalCrossing")]
        MultiVerticalCrossing = MultiCrossing,

        [XmlEnum(Name = "OnlineHelpBelviLix")]
        OnlineHelpBelviLix = OnlineHelp,

        [XmlEnum(Name = "PACKET_CIRCUIT_CONNECTIONS")]
        PACKET_CIRCUIT_CONNECTIONS = CreateCablePacketConnection,

        [XmlEnum(Name = "PANEL_BORDER_ARROWS")]
        PANEL_BORDER_ARROWS = PanelBorderArrows,

        [XmlEnum(Name = "PipeDrawing")]
        PipeDrawing = DrawPipe,

        [XmlEnum(Name = "PipeDrawingOptions")]
        PipeDrawingOptions = DrawPipeOptions,

        [XmlEnum(Name = "PipeLineDrawing")]
        PipeLineDrawing = PipeLine,

        /// <summary>
        /// PipeWorkSizingNew equals HeatingSizing (3008), while PipeWorkWaterBalancingNew equals
        /// WaterBalancing (3011). The names sharing the PipeWork prefix point at different plumbing
        /// numbers.
        /// </summary>
        [XmlEnum(Name = "PipeWorkSizingNew")]
        PipeWorkSizingNew = HeatingSizing,

        [XmlEnum(Name = "PipeWorkWaterBalancingNew")]
        PipeWorkWaterBalancingNew = WaterBalancing,

        /// <summary>
        /// ProductInfoRemoval is the only member in this region with a literal number, 1273, which
        /// no member above uses. Unlike the names around it, it is a command of its own rather than
        /// another name, and it is the highest value in the basic range.
        /// </summary>
        [XmlEnum(Name = "ProductInfoRemoval")]
        ProductInfoRemoval = 1273,

        [XmlEnum(Name = "RiserDiagram")]
        RiserDiagram = SchematicRiserDiagram,

        [XmlEnum(Name = "RiserDiagramSystem")]
        RiserDiagramSystem = SchematicELVSystemDiagram,

        [XmlEnum(Name = "SEGMENTOFFSET")]
        SEGMENTOFFSET = ChangeSegmentOffset,

        [XmlEnum(Name = "SHOW_CABLE_LAYOUT_CONNECTIONS")]
        SHOW_CABLE_LAYOUT_CONNECTIONS = ShowCableLayoutConnections,

        [XmlEnum(Name = "SHOW_RISE_ARROWS")]
        SHOW_RISE_ARROWS = ShowRiseArrows,

        [XmlEnum(Name = "SYMBOL_ORGANIZER")]
        SYMBOL_ORGANIZER = SymbolOrganizer,

        [XmlEnum(Name = "SchematicAlign")]
        SchematicAlign = SchematicAlignObject,

        [XmlEnum(Name = "SchematicHideLink")]
        SchematicHideLink = HideSchematicLink,

        [XmlEnum(Name = "SchematicInstallation")]
        SchematicInstallation = SchematicSymbolInstallation,

        [XmlEnum(Name = "SchematicShowLink")]
        SchematicShowLink = ShowSchematicLink,

        [XmlEnum(Name = "SchematicShowUnlink")]
        SchematicShowUnlink = ShowSchematicUnlink,

        [XmlEnum(Name = "SchematicSynchParameters")]
        SchematicSynchParameters = SynchParameters,

        [XmlEnum(Name = "SetSystemTypeToConnector")]
        SetSystemTypeToConnector = ChangeSystem,

        [XmlEnum(Name = "SprinklerSizingNew")]
        SprinklerSizingNew = SprSizing,

        [XmlEnum(Name = "UNHIDE_CONDUIT")]
        UNHIDE_CONDUIT = UnhideConduit,

        [XmlEnum(Name = "UNLINK_SPACES")]
        UNLINK_SPACES = UnlinkSpacesToSwitchboards,

        [XmlEnum(Name = "UPDATE_CABLE_LAYOUT")]
        UPDATE_CABLE_LAYOUT = UpdateCableTrayFilling,

        [XmlEnum(Name = "UPDATE_POWER")]
        UPDATE_POWER = UpdatePowerDataFromSpaces,

        [XmlEnum(Name = "UnlinkSpacesToSwbs")]
        UnlinkSpacesToSwbs = UnlinkSpacesToSwitchboards,

        [XmlEnum(Name = "UpdateGenericDrainageManhole")]
        UpdateGenericDrainageManhole = DrainageManholeUpdater,

        /// <summary>
        /// UpdateSchematic equals UpdateCircuits (4008) in the electrical block, not
        /// UpdateSchematicDiagram (1272). Code that matches UpdateSchematic also matches
        /// UpdateCircuits.
        /// </summary>
        [XmlEnum(Name = "UpdateSchematic")]
        UpdateSchematic = UpdateCircuits,

        [XmlEnum(Name = "UserSymbolTool")]
        UserSymbolTool = CreateUserSymbol,

        [XmlEnum(Name = "VerticalCrossing")]
        VerticalCrossing = Crossing,

        [XmlEnum(Name = "WIRE")]
        WIRE = DrawWire,

        [XmlEnum(Name = "WIRE_MANAGEMENT")]
        WIRE_MANAGEMENT = WireTypeMngt,

        [XmlEnum(Name = "WhatsNewBelviLix")]
        WhatsNewBelviLix = WhatsNew,

        [XmlEnum(Name = "WireLineDrawing")]
        WireLineDrawing = WireLine,

        [XmlEnum(Name = "ZoomToLinkedObjects")]
        ZoomToLinkedObjects = ZoomToLinkedObject,

        /// <summary>
        /// The leading underscore is needed because an identifier cannot start with a digit, and
        /// the digits carry no value. _213_ELEMENTPARAMS is 1138 (UpdateParameters),
        /// _214_MERGE_PARAM is 1141 and _215_MERGE_CONFIG is 1140, so they are neither 213 to 215
        /// nor in ascending order.
        /// </summary>
        [XmlEnum(Name = "_213_ELEMENTPARAMS")]
        _213_ELEMENTPARAMS = UpdateParameters,

        [XmlEnum(Name = "_214_MERGE_PARAM")]
        _214_MERGE_PARAM = MergeParameters,

        /// <summary>
        /// This is the last member and has no trailing comma, so a member added after it needs a
        /// comma here first; C# also accepts a trailing comma after the final enum member.
        /// </summary>
        [XmlEnum(Name = "_215_MERGE_CONFIG")]
        _215_MERGE_CONFIG = ParamMergeConf
        #endregion
    }
}
