/*
 * Lists the command groups as numbered enum values, each with the text it takes in XML through
 * XmlEnum. Values run in blocks by thousand: 1001 to 1016, 2001 to 2005, 3001 to 3007, 4001 to
 * 4012, then 5001 and 5002. Groups that exist only under a second name take 6001 to 6004. The
 * later members reuse earlier values, so two XML names read back to the same group.
 */
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Command
{
    /// <summary>
    /// XmlSerializer matches text against the XmlEnum names exactly. Renaming a Name changes what
    /// files are read and written, while renaming a member alone does not.
    /// </summary>
    public enum CommandGroupId
    {
        /// <summary>
        /// -1 is the only negative value and reads from the text UnknownGroup.
        /// </summary>
        [XmlEnum(Name = "UnknownGroup")]
        Unknown = -1,
        [XmlEnum(Name = "HelpCommands")]
        Help = 1001,
        [XmlEnum(Name = "ProvisionCommands")]
        Pov = 1002,
        [XmlEnum(Name = "IfcCommands")]
        Ifc = 1003,
        /// <summary>
        /// Its value 10 lies below every other group's value, outside the block of 1001 onward that
        /// surrounds it.
        /// </summary>
        [XmlEnum(Name = "ClearangeAnalysisCommands")]
        ClearanceAnalyzis = 10,
        [XmlEnum(Name = "SpreadSheetCommands")]
        SpreadSheet = 1004,
        [XmlEnum(Name = "SpaceInformationCommands")]
        SpaceInformation = 1005,
        [XmlEnum(Name = "RunningIndexCommands")]
        RunningIndex = 1006,
        [XmlEnum(Name = "MergeParameterCommands")]
        MergeParameter = 1007,
        [XmlEnum(Name = "NodeCommands")]
        NodeNumbering = 1008,
        [XmlEnum(Name = "OperationAreaCommands")]
        OperationArea = 1009,
        [XmlEnum(Name = "SymbolManagementCommands")]
        SymbolManagement = 1010,
        [XmlEnum(Name = "DescriptionToolCommands")]
        DescriptionTool = 1011,
        [XmlEnum(Name = "SOLAR-COMPUTERSCommands")]
        Solar = 1012,
        [XmlEnum(Name = "VerticalCrossingCommands")]
        VerticalCrossing = 1013,
        [XmlEnum(Name = "BranchCopyCommands")]
        BranchCopy = 1014,
        [XmlEnum(Name = "PropertiesCommands")]
        Properties = 1015,
        [XmlEnum(Name = "BillOfMaterialsCommands")]
        BillOfMaterials = 1016,
        [XmlEnum(Name = "DuctDrawCommands")]
        DuctDraw = 2001,

        [XmlEnum(Name = "DuctSeriesCommands")]
        DuctSeries = 2002,
        [XmlEnum(Name = "DuctCalculationControlCommands")]
        DuctCalculationControl = 2003,
        [XmlEnum(Name = "DuctCalculationCommands")]
        DuctCalculation = 2004,
        /// <summary>
        /// Unlike most members here, the XML name has no Commands suffix; MarkLink and DeviceGroup
        /// below are the same.
        /// </summary>
        [XmlEnum(Name = "DistributionBox")]
        DistributionBox = 2005,
        [XmlEnum(Name = "PipeDrawCommands")]
        PipeDraw = 3001,
        [XmlEnum(Name = "PipeSeriesCommands")]
        PipeSeries = 3002,
        [XmlEnum(Name = "PipeCalculationControlCommands")]
        PipeCalculationControl = 3003,

        [XmlEnum(Name = "PipeCalculationCommands")]
        PipeCalculation = 3004,
        [XmlEnum(Name = "ManholeCommands")]
        Manhole = 3005,
        [XmlEnum(Name = "SprinklerCommands")]
        Sprinkler = 3006,
        /// <summary>
        /// The member name carries the Commands suffix too, so it matches its XML text.
        /// </summary>
        [XmlEnum(Name = "DrainageCommands")]
        DrainageCommands = 3007,
        [XmlEnum(Name = "CableTrayDrawCommands")]
        CableTrayDraw = 4001,
        [XmlEnum(Name = "ConduitDrawCommands")]
        ConduitDraw = 4002,
        [XmlEnum(Name = "CableTraySeriesCommands")]
        CableTraySeries = 4003,
        [XmlEnum(Name = "WireCommands")]
        Wire = 4004,
        [XmlEnum(Name = "CablePacketCommands")]
        CablePacket = 4005,

        [XmlEnum(Name = "DIALuxCommands")]
        Dialux = 4006,
        [XmlEnum(Name = "LinkSpacesCommands")]
        LinkSpaces = 4007,
        [XmlEnum(Name = "ElectricalCalculationCommands")]
        ElectricalCalculation = 4008,
        [XmlEnum(Name = "CableLayoutCommands")]
        CableLayout = 4009,
        [XmlEnum(Name = "ManageCircuitsCommands")]
        ManageCircuits = 4010,
        [XmlEnum(Name = "MoveCircuitsCommands")]
        MoveCircuits = 4011,
        [XmlEnum(Name = "CreateSwbSchematicCommands")]
        CreateSwbSchematics = 4012,

        [XmlEnum(Name = "MarkLink")]
        MarkLink = 5001,
        [XmlEnum(Name = "DeviceGroup")]
        DeviceGroup = 5002,

        // The names the ribbon uses for the groups above; new numbers for groups that have none.
        [XmlEnum(Name = "CableLayoutSubMenu")]
        CableLayoutSubMenu = CableLayout,
        /// <summary>
        /// Reading CableTraySeriesSubMenu or CableTraySeriesCommands from XML yields the same value
        /// 4003. Because the values are equal, code comparing enum values cannot tell which name
        /// was used, and Enum.ToString may return either name.
        /// </summary>
        [XmlEnum(Name = "CableTraySeriesSubMenu")]
        CableTraySeriesSubMenu = CableTraySeries,
        [XmlEnum(Name = "CableTraySubMenu")]
        CableTraySubMenu = CableTrayDraw,
        [XmlEnum(Name = "CalculationSubMenu")]
        CalculationSubMenu = ElectricalCalculation,
        [XmlEnum(Name = "CmdGenericDuctDistributionBox")]
        CmdGenericDuctDistributionBox = DistributionBox,
        [XmlEnum(Name = "CmdgDuctSeries")]
        CmdgDuctSeries = DuctSeries,
        [XmlEnum(Name = "CmdgMoveCopyBranch")]
        CmdgMoveCopyBranch = BranchCopy,
        [XmlEnum(Name = "CmdgVerticalCrossing")]
        CmdgVerticalCrossing = VerticalCrossing,
        /// <summary>
        /// CmdvCalculation and CmdvCalculationCtrls point to the duct groups 2004 and 2003, not to
        /// the pipe calculation groups.
        /// </summary>
        [XmlEnum(Name = "CmdvCalculation")]
        CmdvCalculation = DuctCalculation,
        [XmlEnum(Name = "CmdvCalculationCtrls")]
        CmdvCalculationCtrls = DuctCalculationControl,
        [XmlEnum(Name = "CmdvDuct")]
        CmdvDuct = DuctDraw,
        [XmlEnum(Name = "ConduitSubMenu")]
        ConduitSubMenu = ConduitDraw,
        /// <summary>
        /// DistributionSubMenu, GroupManageForRvtRoute, PayloadButtonBranch_PipingExtensions and
        /// PayloadButtonBranch_SmartConnections have no earlier group and take 6001 to 6004. A new
        /// group of this kind needs a value no other member uses, or it becomes an alias.
        /// </summary>
        [XmlEnum(Name = "DistributionSubMenu")]
        DistributionSubMenu = 6001,
        [XmlEnum(Name = "GroupConvert")]
        GroupConvert = SymbolManagement,
        [XmlEnum(Name = "GroupDescSet")]
        GroupDescSet = DescriptionTool,
        [XmlEnum(Name = "GroupManageForRvtRoute")]
        GroupManageForRvtRoute = 6002,
        [XmlEnum(Name = "GroupMergeParam")]
        GroupMergeParam = MergeParameter,
        [XmlEnum(Name = "GroupNodes")]
        GroupNodes = NodeNumbering,
        [XmlEnum(Name = "GroupOperationArea")]
        GroupOperationArea = OperationArea,
        [XmlEnum(Name = "GroupProductProperties")]
        GroupProductProperties = Properties,
        [XmlEnum(Name = "ID004__ManageCircuits")]
        ID004__ManageCircuits = ManageCircuits,
        [XmlEnum(Name = "ID005__CreateOrRegenSchematic")]
        ID005__CreateOrRegenSchematic = CreateSwbSchematics,
        [XmlEnum(Name = "ID045__MoveSingle")]
        ID045__MoveSingle = MoveCircuits,
        [XmlEnum(Name = "PacketConnectionSubMenu")]
        PacketConnectionSubMenu = CablePacket,
        /// <summary>
        /// The PayloadButtonBranch_ names map into the pipe block: Calculation 3004,
        /// DrainageManhole 3005, DrawPipe 3001, PipeSeries 3002.
        /// </summary>
        [XmlEnum(Name = "PayloadButtonBranch_Calculation")]
        PayloadButtonBranch_Calculation = PipeCalculation,
        [XmlEnum(Name = "PayloadButtonBranch_DrainageManhole")]
        PayloadButtonBranch_DrainageManhole = Manhole,
        [XmlEnum(Name = "PayloadButtonBranch_DrawPipe")]
        PayloadButtonBranch_DrawPipe = PipeDraw,
        [XmlEnum(Name = "PayloadButtonBranch_PipeSeries")]
        PayloadButtonBranch_PipeSeries = PipeSeries,
        [XmlEnum(Name = "PayloadButtonBranch_PipingExtensions")]
        PayloadButtonBranch_PipingExtensions = 6003,
        [XmlEnum(Name = "PayloadButtonBranch_SmartConnections")]
        PayloadButtonBranch_SmartConnections = 6004,
        /// <summary>
        /// The XML names markGroupId and splitDeviceGroupsId start lowercase and matching is
        /// case-sensitive, so only that exact spelling reads back to 5001 and 5002.
        /// </summary>
        [XmlEnum(Name = "markGroupId")]
        markGroupId = MarkLink,
        [XmlEnum(Name = "splitDeviceGroupsId")]
        splitDeviceGroupsId = DeviceGroup
    }
}
