namespace Welvidor.BelviLix.API.V1
{
    /// <summary>
    /// Belvilix Radiator Units
    /// </summary>
    /// <remarks>
    ///MU = Mass-Flow(Qm) Units - See detailed description in BelviLix help resource 'Radiators_Fluid Dynamics_Units' 
    ///PU = Power(Qp) Units - See detailed description in BelviLix help resource 'Radiators_Fluid Dynamics_Units'
    ///TU = Temperature Units - See detailed description in BelviLix help resource 'Radiators_Fluid Dynamics_Units'
    ///VU = Flow(Qv) Units - See detailed description in BelviLix help resource 'Radiators_Fluid Dynamics_Units'
    /// </remarks>
    public struct RadiatorUnits
    {
        /// <summary>
        /// These are raw unit codes, not validated. The argument order is mass, power, temperature,
        /// volume; swapping two arguments still compiles silently, because all four are int.
        /// </summary>
        public RadiatorUnits(int mu, int pu, int tu, int vu)
        {
            MassUnit = mu;
            PowerUnit = pu;
            TempUnit = tu;
            VolUnit = vu;
        }

        /// <summary>
        /// Mass-Flow (Qm) Units
        /// </summary>
        public int MassUnit { get; }

        /// <summary>
        /// Power (Qp)  Units
        /// </summary>
        public int PowerUnit { get; }

        /// <summary>
        /// Temperature Units
        /// </summary>
        public int TempUnit { get; }

        /// <summary>
        /// Flow (Qv) Units
        /// </summary>
        public int VolUnit { get; }
    }
}
