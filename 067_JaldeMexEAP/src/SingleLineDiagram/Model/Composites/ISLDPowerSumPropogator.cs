using Autodesk.AutoCAD.DatabaseServices;

namespace JaldeMex.EAP.SingleLineDiagram.Model.Composites
{
    /// <summary>
    /// To be implemented by SLD block which can calculate and propagate the kW and kVar for busbar.
    /// </summary>
    internal interface ISLDPowerSumPropogator
    {
        /// <summary>
        /// Both power totals are passed as strings in a single call, so they are always updated
        /// together.
        /// </summary>
        void UpdateBusbarPowerSum(Database db, string kva, string kvar);
    }
}
