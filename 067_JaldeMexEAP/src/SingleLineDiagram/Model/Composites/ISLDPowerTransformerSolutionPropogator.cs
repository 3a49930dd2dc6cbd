using Autodesk.AutoCAD.DatabaseServices;

namespace JaldeMex.EAP.SingleLineDiagram.Model.Composites
{
    /// <summary>
    /// To be implemented by SLD block which can propagate the rated current in solution attribute of the block.
    /// </summary>
    internal interface ISLDPowerTransformerSolutionPropogator
    {
        /// <summary>
        /// Rated current and source current are passed together as strings in one update.
        /// </summary>
        void UpdatePowerTransformerSolutionValues(Database db, string ratedCurrent, string sourceCurrent);
    }
}
