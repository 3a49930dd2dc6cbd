using JaldeMex.EAP.FunctionalBlockBuilder;
using Autodesk.AutoCAD.DatabaseServices;

namespace JaldeMex.EAP.SingleLineDiagram.Model.Composites
{
    /// <summary>
    /// To be implemented by SLD block which can propagate Capacitor upstream, downstream, Total Value and Cos Phi Before Compensation.
    /// </summary>
    internal interface ISLDCapacitorPropagator
    {
        /// <summary>
        /// All four values are passed as strings; the first overload finds the target block itself.
        /// </summary>
        void UpdateCapacitorSteam(Database db, string upSteam, string downSteam, string totalSteam, string CosPhiBeforeCompensation);
        /// <summary>
        /// Same as above, but the target block is given by objid.
        /// </summary>
        void UpdateCapacitorSteam(Database db, string upSteam, string downSteam, string totalSteam, string CosPhiBeforeCompensation, ObjectId objid);
    }
}
