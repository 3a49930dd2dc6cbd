/*
 * Declares an empty public Line class in the graphics namespace.
 */
namespace JaldeMex.EAP.Plugin.SingleLineDiagram.Graphics
{
    public class Line
    {
    }
}
