// BelviLix element and calculation layer (Welvidor.BelviLix): the design data of a room as an imported model gives it: identity, areas, airflows and loads (from the design database, DB, or the energy simulation, ESBO).
namespace Welvidor.BelviLix
{
    public class CRevSpaceRoomInformation
    {
        public string guid { get; set; } = string.Empty;

        public string name { get; set; } = string.Empty;

        public string number { get; set; } = string.Empty;

        /// <summary>Whether the design database's values (DB) are used rather than the simulation's (ESBO).</summary>
        public bool useDB { get; set; }

        public double area { get; set; }

        public double spaceArea { get; set; }

        public double specifiedSupplyAirflowDB { get; set; }

        public double specifiedReturnAirflowDB { get; set; }

        public double specifiedExhaustAirflowDB { get; set; }

        public double specifiedSupplyAirflowESBO { get; set; }

        public double specifiedReturnAirflowESBO { get; set; }

        public double specifiedSupplyAirDryESBO { get; set; }

        public double specifiedTotSensibleESBO { get; set; }

        public double specifiedHeatDry { get; set; }

        public double specifiedCoolDry { get; set; }

        public double designHeatLoad { get; set; }

        public double designCoolingLoad { get; set; }
    }
}
