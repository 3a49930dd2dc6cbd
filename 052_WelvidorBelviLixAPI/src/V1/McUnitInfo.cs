namespace Welvidor.BelviLix.API.V1
{
    /// <summary>
    /// BelviLix's Active units [Ductwork(DW), Piping(PW),Radiators]
    /// </summary>
    public struct McUnitInfo
    {
        /// <summary>
        /// This is a value type, so copies are independent. default(McUnitInfo) leaves every unit
        /// code at 0.
        /// </summary>
        public McUnitInfo(FlowUnits du, FlowUnits pu, RadiatorUnits ru)
        {
            DuctingUnits = du;
            PipingUnits = pu;
            RadiatorUnits = ru;
        }

        /// <summary>
        /// Active units for BelviLix ductwork
        /// </summary>
        public FlowUnits DuctingUnits { get; }

        /// <summary>
        /// Active units for BelviLix piping
        /// </summary>
        public FlowUnits PipingUnits { get; }

        /// <summary>
        /// Active units for BelviLix radiators
        /// </summary>
        public RadiatorUnits RadiatorUnits { get; }
    }
}
