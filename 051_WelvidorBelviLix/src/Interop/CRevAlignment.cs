// BelviLix element and calculation layer (Welvidor.BelviLix): managed code over the Revit API, written from its callers.
namespace Welvidor.BelviLix
{
    /// <summary>
    /// How an element is aligned: to a height reference (ceiling, top, center), or edge to edge
    /// with another element.
    /// </summary>
    public enum CRevAlignment
    {
        CENTER,
        TOP,
        CEILING,
        TX_TOP_TO_TOP,
        TX_MIDDLE_TO_MIDDLE,
        TX_BOTTOM_TO_BOTTOM
    }
}
