/*
 * Delegate that receives the current mouse position as a Revit XYZ point.
 */
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Features.Common.RoutingTool
{
    public delegate void RubberUpdatePosition(XYZ mousePos);
}
