/*
 * Pipe variant of the resizer. It loads the queued components' families with the pipe helper and
 * changes all component types in one batch call that also receives the result collector. It then
 * sets pipe connection sizes, so the base class can run its shared reducer and connection checks.
 */
using Autodesk.Revit.Exceptions;
using Welvidor.BelviLix.Common.Product;
using Welvidor.BelviLix.Interop.Actions;
using Welvidor.BelviLix.Interop.Calculation;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;
using System.Collections.Generic;

namespace Welvidor.BelviLix.Features.Common
{
    public class PipeComponentResizer : ComponentResizer
    {
        public PipeComponentResizer(Autodesk.Revit.DB.Document doc, CRevOperationResult opeResult, 
            CRevThreadedProgressBar progbar) : base(doc, opeResult, progbar)
        { }
        protected override void LoadComponentFamiliesToProject()
        {
            // Receives Results and the progress bar; any message recorded here makes the base
            // class skip that component later.
            CRevPipeWorkNew.loadComponentFamiliesToProject(Components, Document, Results, ProgressBar);
        }
        protected override void ChangeComponentsType()
        {
            Dictionary<Autodesk.Revit.DB.ElementId, List<CRevChangeComponentTypeData>> changedPipeIdsAndData =
                new Dictionary<Autodesk.Revit.DB.ElementId, List<CRevChangeComponentTypeData>>();

            // Unlike the duct variant, the whole component list goes to a single call, together
            // with Results and a dictionary created just for this call.
            CRevPipeWorkNew.changeComponentsType(Components, Document, Results, changedPipeIdsAndData);
        }
        protected override void SetConnectionSize(CRevProductElement component)
        {
            // Called by the base class once per component that has no result message after the
            // type change.
            CRevProduct.setPipeConnectionSize(component);
        }
    }
}
