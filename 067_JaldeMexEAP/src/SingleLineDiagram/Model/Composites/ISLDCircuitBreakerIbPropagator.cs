using Autodesk.AutoCAD.DatabaseServices;

namespace JaldeMex.EAP.SingleLineDiagram.Model.Composites
{
    /// <summary>
    /// To be implemented by SLD block which can re-calculate and propagate the  Ib.
    /// </summary>
    internal interface ISLDCircuitBreakerIbPropagator
    {
        /// <summary>
        /// The Ib value is passed as text, not as a number.
        /// </summary>
        void UpdateCircuitBreakerIb(Database db, string ib);
    }
}
