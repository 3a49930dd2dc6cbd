/*
 * Enumerations and two plain data classes shared by the support model. Every enum is int-based and
 * counts from 0 unless a member sets a value. A member without a value takes the previous line's
 * value plus one, even when that line is an alias, so a new name belongs before an enum's alias
 * block or needs an explicit value. Because aliases share one number, Enum.ToString may print any
 * of a value's names and Enum.Parse accepts all of them, so code should compare values, not names.
 */
namespace BrabeRex
{
    // The enums the model uses and no file declared. Where parts spell one value several ways,
    // the other spellings stand as aliases of the first, so a value set under one name reads the
    // same under the others. MEPSystem keeps the numbers its callers use: 0 general, 1 air,
    // 2 water, 3 electrical, 4 all.

    public enum Operator
    {
        /// <summary>
        /// Numbered from Less, 0, to NotEqual, 5; every later name aliases one of these six.
        /// </summary>
        Less,
        LessEqual,
        Greater,
        GreaterEqual,
        Equal,
        NotEqual,
        LESS = Less,
        eLessThan = Less,
        LessThanEquals = LessEqual,
        eLessThanOrEqual = LessEqual,
        GreaterThan = Greater,
        BIGGER = Greater,
        eGreaterThan = Greater,
        GreatequalOperator = GreaterEqual,
        GreaterOrEqual = GreaterEqual,
        EQUALS_OR_GREATER = GreaterEqual,
        eGreaterThanOrEqual = GreaterEqual,
        EqualOperator = Equal,
        EQUAL = Equal,
        EQUALS = Equal,
        IS = Equal,
        NotEqualOperator = NotEqual,
        EqualTo = Equal
    }

    public enum Language
    {
        /// <summary>
        /// None is -1, and the explicit 0 on LNGENGLISH numbers the languages 0 to 10, English
        /// through Swedish. A new, zeroed Language field therefore holds English, not None.
        /// </summary>
        None = -1,
        Language_UnknownLanguage = None,
        LNGENGLISH = 0,
        LNGCHINESE,
        LNGGERMANY,
        LNGFRENCH,
        LNGRUSSIAN,
        LNGSPANISH,
        LNGITALIAN,
        DANISH,
        FINNISH,
        NORWEGIAN,
        SWEDISH,
        ENGLISH = LNGENGLISH,
        English = LNGENGLISH,
        LanguageEnglish = LNGENGLISH,
        Language_English = LNGENGLISH,
        CHI = LNGCHINESE,
        CHN = LNGCHINESE,
        Chinese = LNGCHINESE,
        Chinese_SimpleChinese = LNGCHINESE,
        LanguageChinese = LNGCHINESE,
        Language_Chinese = LNGCHINESE,
        zhCN = LNGCHINESE,
        zh_CHS = LNGCHINESE,
        GERMAN = LNGGERMANY,
        German = LNGGERMANY,
        DEU = LNGGERMANY,
        LanguageGerman = LNGGERMANY,
        Language_German = LNGGERMANY,
        de_DE = LNGGERMANY,
        FRANCAIS = LNGFRENCH,
        French = LNGFRENCH,
        FRA = LNGFRENCH,
        LanguageFrench = LNGFRENCH,
        Language_French = LNGFRENCH,
        fr_FR = LNGFRENCH,
        Russian = LNGRUSSIAN,
        RUS = LNGRUSSIAN,
        LanguageRussian = LNGRUSSIAN,
        Language_Russian = LNGRUSSIAN,
        ru_RU = LNGRUSSIAN,
        Spanish = LNGSPANISH,
        ESP = LNGSPANISH,
        LanguageSpanish = LNGSPANISH,
        es_ES = LNGSPANISH,
        Italian = LNGITALIAN,
        ITA = LNGITALIAN,
        LanguageItalian = LNGITALIAN,
        it_IT = LNGITALIAN
    }

    public enum SHSingleLineSide
    {
        /// <summary>
        /// Undefined is 0, the value of an unset field.
        /// </summary>
        Undefined,
        Middle,
        Left,
        Right,
        Bottom,
        Top,
        SHLineLeftB,
        INNER
    }

    // numbered as the families and the install commands' conditions code it: 0 horizontal, 1 vertical, 2 both
    public enum MEPSystemDirection
    {
        /// <summary>
        /// After Horizontal, Vertical and BOTH come NOTDEFINED at 3, MEPRouting at 4 and Structure
        /// at 5.
        /// </summary>
        Horizontal,
        Vertical,
        BOTH,
        NOTDEFINED,
        MEPRouting,
        Structure,
        HORIZONTAL = Horizontal,
        VERTICAL = Vertical,
        MEPSYSTEM_VERTICAL = Vertical,
        V = Vertical
    }

    public enum MEPFittingRouteDirection
    {
        /// <summary>
        /// Unknown is 0, the default.
        /// </summary>
        Unknown,
        RoutingArc,
        RoutingInLine
    }

    public enum InstallConnectionMode
    {
        /// <summary>
        /// Unknown is 0, so InstallConnectionNone is 1 and InstallConnectionBolt is 4, the value
        /// BoltConnection repeats.
        /// </summary>
        Unknown,
        InstallConnectionNone,
        InstallConnectionWelding,
        InstallConnectionClamp,
        InstallConnectionBolt,
        BothCC,
        Drill,
        PowerClamp,
        NOTSUPPORT,
        Welding = InstallConnectionWelding,
        BoltConnection = InstallConnectionBolt,
        StandardFrameConnection
    }

    public enum RootPartType
    {
        /// <summary>
        /// Values run from 0 to 17, UnknownRootType to RPT_NestSH. Ceiling is 3 and eBeam is 4,
        /// which ROOTTYPE_CEILING and ROOTTYPE_BEAM share.
        /// </summary>
        UnknownRootType,
        UserDefined,
        SteelBeam,
        Ceiling,
        eBeam,
        ROOTTYPE_COLUMN,
        ROOTTYPE_FLOOR,
        ROOTTYPE_WALL,
        ROOTTYPE_ROOF,
        ROOTTYPE_SH,
        VERTICALPIPE,
        CROSSPIPE,
        CLAPBOARD,
        TOP,
        EJ_RootPointPlane,
        EJ_RootPt,
        ASSEMBLY_SH_PART,
        RPT_NestSH,
        ROOTTYPE_BEAM = eBeam,
        RPT_Beam = eBeam,
        ROOTTYPE_CEILING = Ceiling,
        ROOTTYPE_USER_DEFINE = UserDefined,
        Steel_Structure,
        Big_Steel_Beam
    }

    /// <summary>
    /// Has no members, so 0 is its only value reachable without a cast.
    /// </summary>
    public enum JointTypeCode
    {
    }

    public enum SHSourceType
    {
        /// <summary>
        /// NOTDEFINED is 0 and AssemblingRootComponent is 12; GENERIC reads as Generic, 1.
        /// </summary>
        NOTDEFINED,
        Generic,
        SHSourceType_OMEGeneric,
        eRule,
        eChoose,
        SH_GENERIC_FACTORY,
        SH_MAGIC_FACTORY,
        LIBRARY,
        LIBRARY_NEW,
        CommunityFactory,
        Personal,
        Presupplied,
        AssemblingRootComponent,
        GENERIC = Generic,
        User
    }

    public enum MEPSystem
    {
        General = 0,
        Ventilation = 1,
        Piping = 2,
        Electrical = 3,
        All = 4,
        /// <summary>
        /// Mixed through ME_POWER_SYSTEM count on from All and take 5 to 13. ME_AIR_SYSTEM (12) and
        /// ME_POWER_SYSTEM (13) are therefore values of their own, apart from Ventilation and
        /// Electrical.
        /// </summary>
        Mixed,
        MEPOTHER,
        MEP_ASSEMBLY,
        MEP_MULTI_ASSEMBLY,
        ME_NOPIPESYSTEM,
        ME_MIXED_SYSTEM,
        ME_HOTWATER_SYSTEM,
        ME_AIR_SYSTEM,
        ME_POWER_SYSTEM,
        /// <summary>
        /// Comprehensive and the unknown and undefined names all share General's 0, the default of
        /// a new field.
        /// </summary>
        Comprehensive = General,
        Unknow = General,
        UNKNOWN = General,
        Undefined = General,
        NOTDEFINED = General,
        MEP_UNDEF = General,
        Duct = Ventilation,
        DUCT = Ventilation,
        VENTILATION = Ventilation,
        eDuct = Ventilation,
        MEPAIR = Ventilation,
        HVAC = Ventilation,
        HVAC_DUCTING = Ventilation,
        DUCT_SYSTEM = Ventilation,
        Pipe = Piping,
        PIPE = Piping,
        PIPING = Piping,
        ePipe = Piping,
        MEPWATER = Piping,
        HVAC_PIPING = Piping,
        PIPE_SYSTEM = Piping,
        Cable = Electrical,
        CABLETRAY = Electrical,
        Tray = Electrical,
        eCable = Electrical,
        CableTrayConduit = Electrical,
        ELECTRICAL = Electrical,
        MEPELE = Electrical,
        HVAC_ELECTRICAL = Electrical,
        TRUSS_SYSTEM = Electrical,
        ALL = All,
        AllSystemType = All,
        GeneralRec = All,
        GENERAL_RECT_SYSTEM = All
    }

    public enum BoltLayoutMode
    {
        /// <summary>
        /// None is 0. CenterPoint 1, Circular 2 and Rectangle 3 are the modes the bolt layout
        /// constructors pass to their base.
        /// </summary>
        None,
        CenterPoint,
        Circular,
        Rectangle,
        OnCC,
        Custom,
        EJ_StructureRect,
        BoltLayoutCenter = CenterPoint,
        BoltLayoutCircular = Circular,
        BoltLayoutRectanlge = Rectangle,
        LAYOUT_MODE_RECTANGLE = Rectangle
    }

    public enum MEPSystemShape
    {
        /// <summary>
        /// Unknown is 0 and All is 3.
        /// </summary>
        Unknown,
        Round,
        Rectangle,
        All,
        NOTDEFINED = Unknown,
        None = Unknown,
        ROUND = Round,
        Circle = Round,
        Rectangular = Rectangle,
        RECTANGULAR = Rectangle,
        RECTANGLE = Rectangle,
        Rec = Rectangle,
        MSRect = Rectangle,
        ROUND_SHAPE = Round
    }

    public enum DirectionRelation
    {
        /// <summary>
        /// DIRECTION_SAME is 0, the default.
        /// </summary>
        DIRECTION_SAME,
        DIRECTION_SAMEANDOPPOSITE
    }

    public enum ConnectTypeCode
    {
        /// <summary>
        /// Assembly is 3, FH is 4 and FHNOT is 5.
        /// </summary>
        CONNECTTYPE_REFERENCECONNECT,
        CONNECTTYPE_HEIGHTCONNECT_MORETHAN,
        CONNECTTYPE_HEIGHTCONNECT_LESSTHAN,
        Assembly,
        FH,
        FHNOT
    }

    /// <summary>
    /// Has no members, like JointTypeCode.
    /// </summary>
    public enum ConnectOrientType
    {
    }

    public enum ColumnHeaderType
    {
        /// <summary>
        /// SingleText is 0, and TYPE_STRING and TEXT name it as well.
        /// </summary>
        SingleText,
        MultiText,
        Image,
        CB_Double,
        TYPE_STRING = SingleText,
        TEXT = SingleText
    }

    /// <summary>Internal forces at one section of an element: forces dFx..dFz (N) and moments dMx..dMz (N·mm).</summary>
    public class SectionForce
    {
        /// <summary>
        /// Public fields, all 0 on a new object.
        /// </summary>
        public double dFx, dFy, dFz, dMx, dMy, dMz;
    }

    // 0 not used for a purpose, 1 water pipes, as the install commands' conditions code them
    public enum SHUsageFlag
    {
        /// <summary>
        /// Beyond the two coded values, Common is 2 and AntiSeismic is 13.
        /// SHInstallMode.AntiSeismic is 4, so names shared across these enums do not share numbers,
        /// and casting between them goes by number.
        /// </summary>
        NoUsed,
        WaterPipe,
        Common,
        Others,
        InstallClamp,
        SUPPORTER,
        Unknown,
        Both,
        Body,
        SH_Usage_Universal,
        SH_CLAMP_ANCHOR,
        NONE,
        Structural,
        AntiSeismic
    }

    public enum SHSubpartType
    {
        /// <summary>
        /// Unknown is 0; RootPart is 4, shared by SHROOTPART and RootParting.
        /// </summary>
        Unknown,
        Accessory,
        PipeConnector,
        AxisPart,
        RootPart,
        SHCLAMPSYMBOL,
        SHCONNECTOR,
        SHROOTPART = RootPart,
        RootParting = RootPart
    }

    public enum SHSingleSHRodType
    {
        /// <summary>
        /// SHLeft is 0, the default.
        /// </summary>
        SHLeft,
        SHRight,
        SHMedium,
        HangerRodCrossArm,
        HangerVerticalRodAndBar,
        DoubleRodCrossArm,
        DoubleBeamAndCrossArm,
        SingleCrossArm
    }

    // 0 a support, 1 a hanger, as the install commands' conditions code them
    public enum SHInstallMode
    {
        /// <summary>
        /// The named modes run from 0 to 33, Support to Mechanical. The aliases after them all set
        /// values, so they add no numbers.
        /// </summary>
        Support,
        Hanger,
        AccessorySH,
        ClampPart,
        AntiSeismic,
        RootPart,
        ConnectPart,
        Accessory,
        GROUNDING,
        TotalNon_Pipe,
        VirtualNon_Pipe,
        HangNon_Pipe,
        PatternA,
        Assembling,
        Bottom,
        Nested,
        Opening,
        TopMultiDirection,
        TopOpening,
        eBalustradeMode,
        FixWall,
        Section,
        AirBoxDiffuser,
        AirSection,
        SupportWithHanger,
        HORIZON,
        WALLCOLUMN,
        Parallel,
        Intensive,
        NotUse,
        ISOLATED_BUILDING_WITHQCCODE,
        WALL_MOUNTED,
        CEILING_HANGING,
        Mechanical,
        HANGING = Hanger,
        SUPPORTING = Support,
        Anti_Seismic = AntiSeismic,
        ANTISEISMIC = AntiSeismic,
        SH_Install_AntiSeismic = AntiSeismic
    }

    /// <summary>
    /// With no member at 0, a new field of this type holds a value that has no name.
    /// </summary>
    public enum SHFunctionFlag
    {
        // a family's default; the install commands refuse 0 (not used) and 3
        IntegrateAndInstall = 1
    }

    public enum SHConnectType
    {
        /// <summary>
        /// eLimbType is 0 and RodPlateWidthRod is 13.
        /// </summary>
        eLimbType,
        eRodType,
        SpecialAndClampingBracket,
        StructureAndCuffClipClamp,
        WithRoot,
        WithoutRod,
        ST_BoardBetween,
        ST_AllAround,
        Suspended,
        Across,
        Diagonal,
        CommonBarAndRod,
        RodPlateAndBar,
        RodPlateWidthRod
    }

    public enum SHCommandName
    {
        /// <summary>
        /// None is 0, the default, and NoCommand and NULLCOMMAND alias it.
        /// </summary>
        None,
        CopySH,
        DeleteSH,
        ModifySH,
        ModifySHBatch,
        Numbering,
        ExchangeIFCCommand,
        InstallAnchor,
        AutoAntiVibra,
        InstallAutomatically,
        OnlyMep,
        SH_INSTALL_MULTICOLUMNHANGER,
        SH_INSTALLMULTICONNECTHANGER,
        SH_INSTALLMULTILAYERHANGER,
        SH_INSTALLMULTILAYERSUPPORTFLOOR,
        AutoInclusive,
        SH_INSTALL_SINGLE_LAYER_HANGER,
        InstallSingleRodHanger,
        SH_INSTALLSINGLELAYERSUPPORTFLOOR,
        SH_INSTALLSUPPORTONWALL,
        SH_INSTALLSUPPORTVERTICALMEP,
        InstallTransferSteel,
        GenBOMCommand,
        ExportDXFCommand,
        UpdateSHCommand,
        NoCommand = None,
        NULLCOMMAND = None
    }

    public enum MepLoadType
    {
        /// <summary>
        /// MepLoadType_SL is 0, the default.
        /// </summary>
        MepLoadType_SL,
        MepLoadType_CL,
        LongiSeismic,
        TransSeismic
    }

    /// <summary>Where a joint's bolts lie on its board: margins to the first bolt and the distances between rows and columns.</summary>
    public class JointLayout
    {
        public double dLeftMargin;
        public double dTopMargin;
        public double iRowDis;
        public double iColDis;
    }

    public enum InsulationType
    {
        /// <summary>
        /// NOTDEFINED is 0, the default.
        /// </summary>
        NOTDEFINED,
        All,
        eBothInsulation,
        NEED_INSULATION,
        Yes,
        DEFAULT
    }

    public enum FileType
    {
        /// <summary>
        /// eUnKnownFile is 0, so an unset field reads as an unknown file.
        /// </summary>
        eUnKnownFile,
        eModelFile,
        QSH,
        QSTL
    }
}
