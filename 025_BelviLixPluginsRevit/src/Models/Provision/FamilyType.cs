namespace BelviLix.Plugins.Revit.ProvisionForVoid
{
    /// <summary>
    /// The shape a provision product family serves. It stands beside the provision service so that it is found
    /// before Autodesk.Revit.DB.FamilyType where both namespaces are imported.
    /// </summary>
    public enum FamilyType
    {
        Circular,
        CircularRes,
        Rectangular,
        RectangularRes,
        RectangularCircular,
        CircularRevisable = CircularRes,
        RectangularRevisable = RectangularRes
    }
}
