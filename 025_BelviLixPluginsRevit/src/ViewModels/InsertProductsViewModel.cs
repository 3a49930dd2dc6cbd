using System.Collections.Generic;
using System.Linq;
using BelviLix.Plugins.Common;
using BelviLix.Plugins.Models;
using BelviLix.Plugins.Models.Spaces;

namespace BelviLix.Plugins.Application.ViewModels
{
    /// <summary>
    /// The products planned for a space (inserts, updates and deletes) with the systems they can
    /// join: the user ticks the operations to run; Confirm marks them executable.
    /// </summary>
    public class InsertProductsViewModel
    {
        public InsertProductsViewModel(SpaceProject spaceProject, List<BelviLixProjectSystem> ventilationSystems,
            List<BelviLixProjectSystem> heatingAndCoolingSystems, InsertProductsViewConfig config,
            List<BelviLixProjectSystem> selectedSystems, PlatformSettings settings)
        {
            SpaceProject = spaceProject;
            VentilationSystems = ventilationSystems ?? new List<BelviLixProjectSystem>();
            HeatingAndCoolingSystems = heatingAndCoolingSystems ?? new List<BelviLixProjectSystem>();
            SelectedSystems = selectedSystems ?? new List<BelviLixProjectSystem>();
            Settings = settings;
            var instances = spaceProject.SpaceList.FirstOrDefault()?.ProductInstances ?? new List<ProductInstance>();
            Rows = instances
                .Where(instance => config?.ShowProductsToDelete != false || instance.Operation != ProductInstance.OperationType.Delete)
                .Select(instance => new Row(instance))
                .ToList();
        }

        public SpaceProject SpaceProject { get; }
        public List<BelviLixProjectSystem> VentilationSystems { get; }
        public List<BelviLixProjectSystem> HeatingAndCoolingSystems { get; }
        public List<BelviLixProjectSystem> SelectedSystems { get; }
        public PlatformSettings Settings { get; }
        public List<Row> Rows { get; }

        /// <summary>Marks the ticked operations executable and the others not.</summary>
        public void Confirm()
        {
            foreach (var row in Rows)
                row.Instance.CanExecuteOperation = row.Execute;
        }

        /// <summary>One planned operation and whether to run it (ticked at first).</summary>
        public class Row
        {
            public Row(ProductInstance instance)
            {
                Instance = instance;
            }

            public ProductInstance Instance { get; }
            public string Operation => Instance.Operation.ToString();
            public string VariantId => Instance.VariantId;
            public bool Execute { get; set; } = true;
        }
    }
}
