namespace BelviLix.Plugins.Revit.Ventilation
{
    /// <summary>Result of the room outline check: 0 is valid, negative values name the fault.</summary>
    public enum ErrorType
    {
        StateNormal = 0,
        WrongType = -1,
        AreaNotProperlyDefined = -2,
        ShapeNotRectangular = -3
    }
}
