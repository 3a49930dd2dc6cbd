// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Actions): resizing duct components to other sizes of their product families.
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Interop.Actions
{
    public partial class CRevDuctWorkNew
    {
        /// <summary>Brings into the project the family types of the products the components' calculation chose.</summary>
        public static void loadComponentFamiliesToProject(List<CRevProductElement> components, Document document, CRevOperationResult results, CRevThreadedProgressBar progressBar)
            => CRevComponent.loadFamiliesToProject(components, results, progressBar);

        /// <summary>Gives the component the family type of the product its calculation chose.</summary>
        public static bool changeComponentType(CRevProductElement component, Document document) => CRevComponent.changeType(component);
    }
}
