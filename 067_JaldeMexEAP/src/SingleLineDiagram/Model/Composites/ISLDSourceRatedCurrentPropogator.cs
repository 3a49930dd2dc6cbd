using Autodesk.AutoCAD.DatabaseServices;

namespace JaldeMex.EAP.SingleLineDiagram.Model.Composites
{
    /// <summary>
    /// To be implemented by SLD block which can propagate the rated current in solution attribute of the block.
    /// </summary>
    internal interface ISLDSourceRatedCurrentPropogator
    {
        /// <summary>
        /// The rated current is passed as a string.
        /// </summary>
        void UpdateSourceRatedCurrent(Database db, string ratedCurrent);
    }
}
