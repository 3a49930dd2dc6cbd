namespace BelviLix.Plugins.Models.Provision
{
    public enum FamilyType
    {
        Circular,
        CircularRes,
        Rectangular,
        RectangularRes,
        RectangularCircular
    }
}
