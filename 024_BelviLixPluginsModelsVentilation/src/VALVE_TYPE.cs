namespace MagiDefines
{
    /// <summary>Valve configuration of a shunt unit, as written in its valve configuration parameter (0 is unset).</summary>
    public enum VALVE_TYPE
    {
        INDEPENDENT_CONTROL_AND_BALANCING_VALVE = 1,
        ADJUSTABLE_CONTROL_VALVE = 2,
        PRESSURE_INDEPENDENT_CONTROL_VALVE = 3
    }
}
