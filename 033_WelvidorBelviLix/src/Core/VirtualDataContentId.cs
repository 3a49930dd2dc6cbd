/*
 * Lists the kinds of dataset content that a command's virtual database can load.
 */
namespace Welvidor.BelviLix
{
    /// <summary>
    /// Dataset content that a command's virtual database loads.
    /// </summary>
    public enum VirtualDataContentId
    {
        /// <summary>
        /// No values are given, so members count from 0 in declaration order: VdcAny is 0, Common
        /// is 1 and cdc_Common is 2. Inserting a member shifts every later value, which matters
        /// wherever these are stored or compared as numbers.
        /// </summary>
        VdcAny,
        Common,
        cdc_Common,
        Core,
        Modification,
        Plumbing,
        VdcPlumbing,
        Hvac,
        cdc_Hvac,
        VdcMechanical,
        Ventilation,
        Duct,
        RectDuct,
        ConduitData,
        ElAllData,
        ECDefns,
        Instance,
        SystemArch,
        Source_Fittings,
        Destination_EHangers,
        DefaultOpeningData,
        CLEARANCE_ANALYSIS,
        COORDINATION_SERVER,
        BOM,
        AptpBase,
        AptpPiping,
        AptpWater,
        AptpGas,
        AptpPropertyCalculation,
    }
}
