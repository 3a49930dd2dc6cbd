/*
 * Specializes the product attachment feature for back boxes by supplying the element filter used
 * for selection and the picker for the attachment. The filter is rebuilt from three rules on each
 * read. The picker stores the chosen back box as the single entry of LastSelectedAttachments and
 * reports OK, or NoChoice when nothing is picked.
 */
using System;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.Features.Common;

namespace Welvidor.BelviLix.Features.Electrical
{
    /// <summary>
    /// Attaches back boxes to electrical devices and switches 
    /// </summary>
    public class ManageBackBoxes : ManageProductAttachments
    {
        private static String vmIdentifier = Guid.NewGuid().ToString();
        public ManageBackBoxes(UIApplication uiApp) : base(uiApp) { }

        public override string MainVMIdentifier { get { return vmIdentifier; } }

        /// <summary>
        /// A new filter is built on every get. It holds an inversed part class rule for switches
        /// and sockets, an electrical device category rule and a product rule.
        /// </summary>
        protected override CRevElementFilter SelectionFilter
        {
            get
            {
                CRevElementFilter filter = new CRevElementFilter();
                // Exclude sockets and switches
                CRevPartClassFilterRule partClassRule = new CRevPartClassFilterRule();
                partClassRule.addCondition((int)MCProdClass.MPCL_ELECTRODEVICE_SW);
                partClassRule.addCondition((int)MCProdClass.MPCL_ELECTRODEVICE_SOCKET);
                partClassRule.inversed = true;
                filter.addRule(partClassRule);

                // Select electrical devices only
                CRevCategoryFilterRule electroCategories = new CRevCategoryFilterRule(CRevCategoryGroupUtils.allElectricalDevices);
                filter.addRule(electroCategories);

                // Include supported
                CRevMCProductFilterRule supportedFamily = new CRevMCProductFilterRule();
                filter.addRule(supportedFamily);

                return filter;
            }
        }

        protected override int ShowAttachmentSelection(IntPtr hwnd, object param)
        {
            CRevAttachedProduct backBoxDef = new CRevAttachedProduct();
            // backBoxDef is passed by ref and is used only when the selection returns true.
            if (CRevProductUtils.selectBackBox(hwnd, Document, ref backBoxDef, false))
            {
                // The list is cleared first, so after a successful pick it holds exactly this one
                // back box.
                LastSelectedAttachments.Clear();
                LastSelectedAttachments.Add(backBoxDef);
                return (int)AttachmentSelectionResult.OK;
            }
            return (int)AttachmentSelectionResult.NoChoice;
        }
    }
}
