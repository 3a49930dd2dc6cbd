/*
 * Declares an internal class with no members in the single-line diagram components namespace.
 */
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.SingleLineDiagram.Model.Property.ElectricalPropertyViewModel;

namespace JaldeMex.EAP.Plugin.SingleLineDiagram.Model.Components
{
    class SLDLightingLoad
    {
    }
}
