namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// eColNone is zero, so a default value marks no column.
    /// </summary>
    public enum SpaceColumnType
    {
	    eColNone,
	    eColSupply,
	    eColReturn,
	    eColHeat,
	    eColCool,
	    eColExhaust,
	    eColHeatDry,
	    eColCoolDry,
        eColTotSensible,
        eColSupplyAirDry
    };
}
