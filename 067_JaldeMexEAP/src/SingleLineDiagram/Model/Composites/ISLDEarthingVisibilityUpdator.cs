using JaldeMex.EAP.FunctionalBlockBuilder;
using Autodesk.AutoCAD.DatabaseServices;

namespace JaldeMex.EAP.SingleLineDiagram.Model.Composites
{
    /// <summary>
    /// To be implemented by SLD block which can update the visibility of solution attribute(MSNBV) based on the SystemEarthingArrangement of the upstream Source Block.
    /// </summary>
    internal interface ISLDEarthingVisibilityUpdator
    {
        /// <summary>
        /// Called when all downstream component are traced and an earthing system is found from the upstream source block.
        /// </summary>
        /// <param name="db">The modelspace of the document.</param>
        /// <param name="earthingSystem">The upstream Source Block's earthing system.</param>
        void UpdateVisibilityBasedOnEarthingSystem(Database db, SystemEarthingArrangementEnumeration earthingSystem);
    }
}
