namespace RalreRen
{
    /// <summary>
    /// Disciplines of clash elements, as bit flags (RevitCategory.ConvertIntToDisciplines reads a sum of them).
    /// </summary>
    public enum ClashDiscipline
    {
        Unknown = 0,
        Ventilation = 1,
        Piping = 2,
        Electrical = 4,
        Architectural = 8,
        Structural = 16,
        GenericModel = 32,
        Other = 64,
    }

    /// <summary>
    /// The kind of system a fabrication part belongs to (RevitCommon.GetFabricationMEPSystemType).
    /// </summary>
    public enum MEPSystem
    {
        Unknown,
        Ventilation,
        Piping,
        Electrical,
    }

    /// <summary>
    /// The selection trees of the clash and clearance dialogs; the names are the settings files' format (DataConvert).
    /// </summary>
    public enum TreeIndex
    {
        Invalid = -1,
        SelectionAPiping,
        SelectionAVentilation,
        SelectionAElectrical,
        SelectionAGenericModel,
        SelectionBPiping,
        SelectionBVentilation,
        SelectionBElectrical,
        SelectionBArchitectural,
        SelectionBStructural,
        SelectionBGenericModel,
        SelectionBOther,
        SystemPiping,
        SystemVentilation,
        SelectionProject,
    }

    /// <summary>
    /// The levels of a selection tree; the names are the settings files' format (DataConvert.TreeOptionConvertToEnum).
    /// </summary>
    public enum TreeOption
    {
        Invalid = -1,
        Unknown,
        Project,
        Discipline,
        Category,
        Family,
        Type,
        System,
        Level,
        ProductClass,
    }

    /// <summary>
    /// Which selection groups a clash (AllToAll, Center, Around, SelectSet) or clearance (ecds_*) check covers.
    /// </summary>
    public enum EnClashDetectionScope
    {
        AllToAll,
        Center,
        Around,
        SelectSet,
        ecds_Full,
        ecds_only_b,
        ecds_None,
        ecds_selectionb,
    }

    /// <summary>
    /// Why a rubber-band pick was ended: by the user, or by the code to stop or undo.
    /// </summary>
    public enum ESCPurpose
    {
        Manual,
        Stop,
        Undo,
    }

    /// <summary>
    /// Where a grid of the clearance analysis lies against the regions.
    /// </summary>
    public enum GridPosition
    {
        UndefinedPosition,
        InnerPosition,
        OuterPosition,
    }

    /// <summary>
    /// Where the grid of a grid clearance analysis lies: the current view, a picked rectangle, the last range.
    /// </summary>
    public enum GridRangeOption
    {
        CurrentView,
        SelectByRectangle,
        LastRange,
    }

    /// <summary>Called with the picked point's projection while a rubber band follows the mouse.</summary>
    public delegate void RubberUpdatePosition(Autodesk.Revit.DB.XYZ position);

    /// <summary>Called when a rubber-band pick ends.</summary>
    public delegate void RubberStop();

    /// <summary>A Windows hook procedure (SetWindowsHookEx).</summary>
    public delegate int HookProc(int nCode, int wParam, System.IntPtr lParam);
}
