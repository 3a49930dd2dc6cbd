namespace Welvidor.BelviLix.API.V1
{
    /// <summary>
    /// BelviLix Flow Units
    /// </summary>
    /// <remarks>
    /// QvU = Flow(Qv) Units - See detailed description in BelviLix help resource 'Fluid Dynamics_Units'
    /// DpU = Pressure drop(Dp) Units - See detailed description in BelviLix help resource 'Fluid Dynamics_Units'
    /// VeU = Air Velocity(Ve) Units (ductwork only) - See detailed description in BelviLix help resource 'Fluid Dynamics_Units'
    /// </remarks>
    public struct FlowUnits
    {
        /// <summary>
        /// The ints are unit codes and are stored without any range check. VeUnit only has meaning
        /// for ductwork.
        /// </summary>
        public FlowUnits(int qvu, int dpu, int veu)
        {
            QvUnit = qvu;
            DpUnit = dpu;
            VeUnit = veu;
        }

        /// <summary>
        /// Flow (Qv) Units
        /// </summary>
        public int QvUnit { get; }

        /// <summary>
        /// Pressure Drop (Dp) - units
        /// </summary>
        public int DpUnit { get; }

        /// <summary>
        /// Air Velocity (Ve) - units (Ductwork only)
        /// </summary>
        public int VeUnit { get; }
    }
}
