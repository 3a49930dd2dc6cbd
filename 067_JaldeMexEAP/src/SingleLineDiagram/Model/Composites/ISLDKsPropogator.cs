using Autodesk.AutoCAD.DatabaseServices;

namespace JaldeMex.EAP.SingleLineDiagram.Model.Composites
{
    /// <summary>
    /// To be implemented by SLD block which can re-calculate and propagate the Ks.
    /// </summary>
    internal interface ISLDKsPropogator
    {
        /// <summary>
        /// Ks arrives as a string; the method name refers to the busbar.
        /// </summary>
        void UpdateBusbarKS(Database db, string ks);
    }
}
