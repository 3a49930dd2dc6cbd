using System.Collections.Generic;
using System.Linq;
using BelviLix.Plugins.Common;
using BelviLix.Plugins.Models;
using BelviLix.Plugins.Models.Spaces;
using BelviLix.Plugins.Models.Ventilation;

namespace BelviLix.Plugins.Application.ViewModels
{
    /// <summary>
    /// The insert products view model of the newer view: as InsertProductsViewModel, and it names
    /// the devices of the operations that run, which then go to the project's product set.
    /// </summary>
    public class InsertProductsViewModelNew : InsertProductsViewModel
    {
        public InsertProductsViewModelNew(SpaceProject spaceProject, List<BelviLixProjectSystem> ventilationSystems,
            List<BelviLixProjectSystem> heatingAndCoolingSystems, InsertProductsViewConfig config,
            List<BelviLixProjectSystem> selectedSystems, PlatformSettings settings)
            : base(spaceProject, ventilationSystems, heatingAndCoolingSystems, config, selectedSystems, settings)
        {
        }

        /// <summary>The devices with a variant in an operation to run (insert or update).</summary>
        public List<AirDevice> ConfirmedDevices()
        {
            var variants = new HashSet<string>(Rows
                .Where(row => row.Execute && row.Instance.Operation != ProductInstance.OperationType.Delete)
                .Select(row => row.VariantId));
            return SpaceProject.AirDevices.Where(device => device.Variants?.Any(v => variants.Contains(v.ID)) == true).ToList();
        }
    }
}
