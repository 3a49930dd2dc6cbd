// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Actions): resizing pipe components to other sizes of their product families.
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Interop.Actions
{
    public partial class CRevPipeWorkNew
    {
        /// <summary>Brings into the project the family types of the products the components' calculation chose.</summary>
        public static void loadComponentFamiliesToProject(List<CRevProductElement> components, Document document, CRevOperationResult results, CRevThreadedProgressBar progressBar)
            => CRevComponent.loadFamiliesToProject(components, results, progressBar);

        /// <summary>
        /// Gives each component the family type of the product its calculation chose; the change made is kept by the
        /// component's id, and a component that can't change is reported failed.
        /// </summary>
        public static void changeComponentsType(List<CRevProductElement> components, Document document, CRevOperationResult results,
                                                Dictionary<ElementId, List<CRevChangeComponentTypeData>> changes)
        {
            foreach (var component in components)
            {
                var oldTypeId = component.element.GetTypeId();
                if (CRevComponent.changeType(component))
                    changes[component.ElemID] = new List<CRevChangeComponentTypeData> { new CRevChangeComponentTypeData(oldTypeId, component.element.GetTypeId()) };
                else
                    results.addResultMessage(CRevString.localStr(75620, "Sizing failed."), 75620, CRevResultMessage.ResultType.ERROR, component.element);
            }
        }
    }
}
