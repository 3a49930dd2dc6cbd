/*
 * Collects warning and error data from elements in the active view and lists it in a modeless
 * window. The window reference is static, so Do does nothing while any instance's window is still
 * open. Otherwise it selects piping or HVAC elements, linked ones included, reads each element's
 * data and opens the window when some was found. While the window is open, zoom messages from its
 * rows bring the row's element into view. Closing the window runs the view model's post
 * operations, unregisters from the messenger and clears the static reference, so a window can be
 * opened again.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MagiQpdSrv;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.Interop.Calculation;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.Message;
using Welvidor.WPFAPI.Views.Utils;


namespace Welvidor.BelviLix.Features.Calculation
{
    public class ErrorsAndWarningsMngr : GuiFeatureImplementationBase
    {
        private static ManageErrorsAndWarningsWindow warningsWnd = null;
        /// <summary>
        /// Created once per process, so all instances report the same main view model identifier.
        /// </summary>
        private static string vmId = Guid.NewGuid().ToString();

        private bool isPiping;
        /// <summary>
        /// Created only in the constructor, so entries read by earlier Do calls on the same
        /// instance stay in it.
        /// </summary>
        private List<CRevWarningElementData> warnings;
        private ManageErrorAndWarningsVM warningsVm;
        public ErrorsAndWarningsMngr(UIApplication uiApp, bool isPipe) : base(uiApp)
        {
            this.isPiping = isPipe;
            this.warnings = new List<CRevWarningElementData>();
            this.warningsVm = null;
        }

        public override string MainVMIdentifier
        {
            get
            {
                return vmId;
            }
        }
        
        public override bool Do()
        {
            // Stays false when a window is already open, when selection fails or yields no
            // elements, or when nothing was read.
            bool showErrors = false;
            if (warningsWnd == null)
            {
                List<Element> elements = new List<Element>();
                disciplineId id = this.isPiping ? disciplineId.PPiping : disciplineId.HVAC;
                ElementSelector es = new ElementSelector(UiApplication, new List<BuiltInCategory>(), RangeType.AllElementsInView, id);
                // Elements from linked projects are selected too, not only those of this document.
                es.ThisDocumentOnly = false;
                es.ProjectLinksSupported = true;
                if(es.SelectElements()) 
                {
                    elements = es.Elements;
                    if(elements.Count > 0)
                    {
                        MTrace.WriteLine(MTrace.Note, string.Format("ErrorsAndWarningsMngr: {0} elems" , elements.Count));
                        // Only elements whose data reads successfully are added to the list.
                        elements.ForEach(item => { this.ReadErrorsAndWarnings(item); });
                        this.ShowWarnings();
                        showErrors = warnings.Count > 0;
                    }
                }
            }
            return showErrors;
        }
        
        private void OnClosed(object sender, EventArgs args)
        {
            this.warningsVm?.PostOperations();
            Messenger.Default.UnRegister(this);
            warningsWnd = null;
        }

        private bool ReadErrorsAndWarnings(Element elem)
        {
            bool readStatus = false;
            CRevWarningElementData warn = new CRevWarningElementData(elem, this.isPiping);
            if (warn.readWarningData())
            {
                warnings.Add(warn);
                readStatus = true;
            }
            return readStatus;
        }

        private void ShowWarnings()
        {
            if (warnings.Count > 0)
            {
                MTrace.WriteLine(MTrace.Note, string.Format("ErrorsAndWarningsMngr: {0} warnings/errors",warnings.Count));

                // Registered before the window is shown so that its zoom requests reach sm;
                // OnClosed undoes the registration.
                Messenger.Default.Register<GenericMessage<RevitViewRefreshType>>(this, sm);
                warningsWnd = new ManageErrorsAndWarningsWindow();
                warningsVm = new ManageErrorAndWarningsVM(warnings);
                warningsWnd.Closed += this.OnClosed;
                WindowConfiguration parms = WindowConfiguration.Create(warningsVm, this.MainVMIdentifier, WindowConfigurationFLags.Default);
                WindowManager.Instance.ShowModelessWindow(warningsWnd, parms);
                CRevUtil.waitForWindow(warningsWnd);
            }
            else
            {
                CRevUIUtils.errMsg(76003, "No warnings or errors were found from the network");
            }
        }

        private void ShowElement(Element elem)
        {
            CRevZoomManager.showElementsAndChangeDocumentOnDemand(elem, true);
        }

        private void sm(GenericMessage<RevitViewRefreshType> msg)
        {
            if (msg.Content == RevitViewRefreshType.Zoom)
            {
                // Messages from any other sender, and rows without a valid attached element, are
                // ignored.
                WarningElemVM objVm = msg.Sender as WarningElemVM;
                var apiElem = objVm?.Attachment?.apiElem;
                if (apiElem is { IsValidObject: true })
                {
                    ShowElement(apiElem);
                }
            } 
        }

    }
}
