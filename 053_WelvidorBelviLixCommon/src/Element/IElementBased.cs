namespace Welvidor.BelviLix.Common.Element
{
    /// <summary>
    /// An object built on one Revit element.
    /// </summary>
    public interface IElementBased
    {
        Autodesk.Revit.DB.Element ApiElement { get; }
    }
}
