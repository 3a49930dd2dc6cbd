namespace BelviLix.Plugins
{
    /// <summary>
    /// The shape a provision product family serves. It stands in BelviLix.Plugins so that it is found
    /// before Autodesk.Revit.DB.FamilyType where both namespaces are imported.
    /// </summary>
    public enum FamilyType
    {
        Circular,
        CircularRes,
        Rectangular,
        RectangularRes,
        RectangularCircular
    }
}
