/*
 * Sorts the project's systems into four lists by system type, then picks a starting selection for
 * each of six roles from the given default ids. Heating and cooling share the supply and return
 * pipe lists, so both roles may start on the same system. The Selected properties are plain
 * settable properties that a view can bind and change.
 */
using System.Collections.Generic;
using System.Linq;
using MagiDefines;

namespace BelviLix.Plugins.ViewModels
{
    /// <summary>
    /// The systems offered for each role (ventilation supply and extract, heating and cooling
    /// supply and return) and the ones chosen, starting from the given default system ids.
    /// </summary>
    public class VentilationSystemsSelectionViewModel
    {
        public VentilationSystemsSelectionViewModel(Dictionary<PluginSystemTypes, string> defaultSystemIds, List<BelviLixProjectSystem> systems)
        {
            // FindAll keeps the input order and builds new lists, so later changes to systems do
            // not reach them; a null systems list throws here.
            VentilationSupplySystems = systems.FindAll(system => system.SystemTypeID == EWA_SystemType.ewa_systype_suppair);
            VentilationExtractSystems = systems.FindAll(system => system.SystemTypeID == EWA_SystemType.ewa_systype_exhair);
            SupplyPipeSystems = systems.FindAll(system => system.SystemTypeID == EWA_SystemType.SUPPLY_SYSTEM);
            ReturnPipeSystems = systems.FindAll(system => system.SystemTypeID == EWA_SystemType.RETURN_SYSTEM);
            SelectedVentilationSupplySystem = Default(VentilationSupplySystems, defaultSystemIds, PluginSystemTypes.VentilationSupply);
            SelectedVentilationExtractSystem = Default(VentilationExtractSystems, defaultSystemIds, PluginSystemTypes.VentilationExtract);
            SelectedHeatingSupplySystem = Default(SupplyPipeSystems, defaultSystemIds, PluginSystemTypes.HeatingSupply);
            SelectedHeatingReturnSystem = Default(ReturnPipeSystems, defaultSystemIds, PluginSystemTypes.HeatingReturn);
            SelectedCoolingSupplySystem = Default(SupplyPipeSystems, defaultSystemIds, PluginSystemTypes.CoolingSupply);
            SelectedCoolingReturnSystem = Default(ReturnPipeSystems, defaultSystemIds, PluginSystemTypes.CoolingReturn);
        }

        public List<BelviLixProjectSystem> VentilationSupplySystems { get; }

        public List<BelviLixProjectSystem> VentilationExtractSystems { get; }

        public List<BelviLixProjectSystem> SupplyPipeSystems { get; }

        public List<BelviLixProjectSystem> ReturnPipeSystems { get; }

        public BelviLixProjectSystem SelectedVentilationSupplySystem { get; set; }

        public BelviLixProjectSystem SelectedVentilationExtractSystem { get; set; }

        public BelviLixProjectSystem SelectedHeatingSupplySystem { get; set; }

        public BelviLixProjectSystem SelectedHeatingReturnSystem { get; set; }

        public BelviLixProjectSystem SelectedCoolingSupplySystem { get; set; }

        public BelviLixProjectSystem SelectedCoolingReturnSystem { get; set; }

        /// <summary>The system whose id is the default for the role, else the first one offered.</summary>
        private static BelviLixProjectSystem Default(List<BelviLixProjectSystem> systems, Dictionary<PluginSystemTypes, string> defaultSystemIds, PluginSystemTypes role)
        {
            string id = null;
            // A null dictionary, or a role without an entry, leaves id null.
            defaultSystemIds?.TryGetValue(role, out id);
            // Example: SupplyPipeSystems S1, S2 with HeatingSupply mapped to S2 gives S2; a
            // CoolingSupply entry naming an id absent from the list gives S1; an empty list gives
            // null.
            return systems.FirstOrDefault(system => system.ID == id) ?? systems.FirstOrDefault();
        }
    }
}
