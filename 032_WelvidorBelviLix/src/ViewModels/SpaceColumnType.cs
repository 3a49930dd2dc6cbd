/*
 * Space table column ids numbered 0 to 9 in declaration order. Each short name below aliases one
 * of them one for one, so each pair compares equal.
 */
namespace Welvidor.BelviLix.ViewModels
{
    public enum SpaceColumnType
    {
	    /// <summary>
	    /// eColNone, zero, is the default and has no short alias.
	    /// </summary>
	    eColNone,
	    eColSupply,
	    eColReturn,
	    eColHeat,
	    eColCool,
	    eColExhaust,
	    eColHeatDry,
	    eColCoolDry,
        eColTotSensible,
        eColSupplyAirDry,
        // The names the space update reads.
        Flow = eColSupply,
        Exh = eColReturn,
        Heat = eColHeat,
        Cool = eColCool,
        Exhaust = eColExhaust,
        HeatDry = eColHeatDry,
        CoolDry = eColCoolDry,
        TotSensible = eColTotSensible,
        SupplyAirDry = eColSupplyAirDry
    };
}
