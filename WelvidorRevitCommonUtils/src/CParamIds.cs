namespace Welvidor.RevitCommonUtils
{
    /// <summary>
    /// The connection node's device and system parameters; each is found on an element by its
    /// name, which is the member's name.
    /// </summary>
    public enum CParamIds
    {
        DEVICE_COUNTER,
        DEVICE_SPEC_DELTA_P,
        DEVICE_SPEC_FLOW,
        DEVICE_SPEC_HEAT_TOTAL_NEEDED_FLOW,
        DEVICE_SPEC_HEAT_TOTAL_NEEDED_POWER,
        DEVICE_SPEC_HYDRAULIC_TEMPERATURE_DIFFERENCE,
        DEVICE_SPEC_NUMBER_OF_DEVICES,
        DEVICE_SPEC_TOTAL_VOLUME,
        SYSTEM_CUST_DEVICE_REQUIRED_FLOW,
        SYSTEM_CUST_FLOW_JUNCTION_DP,
        SYSTEM_CUST_FLOW_USING_DEVICE,
        SYSTEM_CUST_SPRINKLER_COUNT,
        SYSTEM_CUST_SPRINKLER_FLOW,
        SYSTEM_CUST_SPR_FIRE_HYDRANT_25,
        SYSTEM_CUST_SPR_FIRE_HYDRANT_45,
        SYSTEM_CUST_SPR_FIRE_HYDRANT_70,
        SYSTEM_CUST_STORAGE_DP,
        SYSTEM_CUST_SUM_OF_FLOWS,
        SYSTEM_HEAT_UP_POWER_NEEDED,
        SYSTEM_USE_HIGHER_HEATING_VALUE
    }
}
