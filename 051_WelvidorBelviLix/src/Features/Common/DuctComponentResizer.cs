/*
 * Duct variant of the resizer. It loads the queued components' families with the duct helper,
 * changes each component's type separately, and sets duct connection sizes.
 */
using Autodesk.Revit.Exceptions;
using Welvidor.BelviLix.Common.Product;
using Welvidor.BelviLix.Interop;
using Welvidor.BelviLix.Interop.Actions;
using Welvidor.BelviLix.Interop.Calculation;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix.Features.Common
{
    public class DuctComponentResizer :  ComponentResizer
    {
        public DuctComponentResizer(Autodesk.Revit.DB.Document doc, CRevOperationResult opeResult, 
            CRevThreadedProgressBar progbar) : base(doc, opeResult, progbar)
        { }
        protected override void LoadComponentFamiliesToProject()
        {
            // Receives Results and the progress bar, so loading problems can be recorded against
            // components before the base class checks them.
            CRevDuctWorkNew.loadComponentFamiliesToProject(Components, Document, Results, ProgressBar);
        }
        protected override void ChangeComponentsType()
        {
            // Types are changed one component at a time; the base class regenerates the document
            // before and after this loop.
            foreach (CRevProductElement component in Components)
            {
                CRevDuctWorkNew.changeComponentType(component, Document);
            }
        }
        protected override void SetConnectionSize(CRevProductElement component)
        {
            CRevProduct.setDuctConnectionSize(component);
        }
    }
}
