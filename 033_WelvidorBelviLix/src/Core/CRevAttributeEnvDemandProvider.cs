/*
 * Turns the ARev* attributes on a command class into the environment demands that are checked
 * before the command runs. Attributes are looked up with inheritance, so those declared on base
 * classes count too. One demand per kind is appended to environmentDemands in a fixed order:
 * dataset, view, property arrays, virtual data, save. Each demand is added only when its attribute
 * is present, except the view demand, which is added by default unless view checking is switched
 * off.
 */
using System;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Builds a command's demands from the ARev* attributes of its class.
    /// </summary>
    public class CRevAttributeEnvDemandProvider : CRevDefaultEnvDemandProvider
    {
        /// <summary>The views a command runs in when its class names none.</summary>
        private static readonly ViewType[] defaultViewTypes =
        {
            ViewType.FloorPlan, ViewType.CeilingPlan, ViewType.EngineeringPlan, ViewType.AreaPlan,
            ViewType.Elevation, ViewType.Section, ViewType.ThreeD,
        };

        public CRevAttributeEnvDemandProvider(Type commandType)
        {
            // GetCustomAttribute throws AmbiguousMatchException when more than one attribute of
            // that type is found on the class or its bases.
            var dataset = commandType.GetCustomAttribute<ARevDatasetDemandAttribute>(true);
            if (dataset != null)
            {
                environmentDemands.Add(CRevDatasetDemand.create(dataset.demanded, dataset.silent));
            }

            var ignoreView = commandType.GetCustomAttribute<ARevIgnoreViewCheckingAttribute>(true);
            // With no attributes at all a view demand is still added; only an ignore attribute
            // whose ignore flag is true suppresses it.
            if (ignoreView == null || !ignoreView.ignore)
            {
                var viewDemand = new CRevViewDemand();
                var valid = commandType.GetCustomAttribute<ARevValidViewTypeAttribute>(true);
                // Listed view types replace the defaults rather than extending them.
                viewDemand.validViewTypes.AddRange(valid != null ? valid.viewTypes : defaultViewTypes);
                // Comparing with true treats a missing attribute the same as needed being false.
                viewDemand.needs3D = commandType.GetCustomAttribute<ARevViewLocked3DAttribute>(true)?.needed == true;
                viewDemand.needsWorkPlane = commandType.GetCustomAttribute<ARevViewWorkPlaneAttribute>(true)?.needed == true;
                environmentDemands.Add(viewDemand);
            }

            var arrays = commandType.GetCustomAttribute<ARevPropertyArrayAttribute>(true);
            if (arrays != null)
            {
                var arrayDemand = new CRevPropertyArrayDemand();
                arrayDemand.requiredArrays.AddRange(arrays.arrays);
                environmentDemands.Add(arrayDemand);
            }

            // Several attributes of each kind are allowed and are merged into a single demand.
            var categories = commandType.GetCustomAttributes<ARevVirtualDbCategoriesAttribute>(true).ToList();
            var contents = commandType.GetCustomAttributes<ARevVirtualDbContentIdAttribute>(true).ToList();
            if (categories.Count != 0 || contents.Count != 0)
            {
                var virtualDemand = new CRevVirtualDataCateroryDemand();
                foreach (var category in categories)
                {
                    virtualDemand.categories.AddRange(category.categories);
                    // Data category flags from all attributes are OR-ed together; category and
                    // content id lists are concatenated, with duplicates kept.
                    virtualDemand.dataCategories |= category.dataCategories;
                }
                foreach (var content in contents)
                {
                    virtualDemand.contentIds.AddRange(content.contentIds);
                }
                environmentDemands.Add(virtualDemand);
            }

            var save = commandType.GetCustomAttribute<ARevDatasetSaveDemandAttribute>(true);
            // An attribute whose saveNeeded is false adds no demand.
            if (save != null && save.saveNeeded)
            {
                var saveDemand = new CRevDatasetSaveDemand();
                saveDemand.enableSaveNeeded(save.textId.ToString());
                environmentDemands.Add(saveDemand);
            }
        }
    }
}
