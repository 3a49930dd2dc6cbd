/*
 * Backs the product page's property panel. It holds the current product model, visibility flags
 * for the link, design software and property sections, and one ProductProcessVM per process, which
 * are shown as diagram tabs. init(model) swaps in a new model, can carry the previous process
 * state over, rebuilds the tabs and then restores or picks the selected one. init() hides
 * everything and empties the list. The chosen tab is tracked both as ActiveProcess (an id) and as
 * SelectedProcess (a view model), and applyActiveProcess brings the second in line with the first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrowserControlLib.WPF.ViewModels;
using MagiQpdSrv;
using QProductBrowse.Common;
using QProductBrowse.Interfaces;
using QProductBrowse.Properties;

namespace QProductBrowse.SrcProperties.ViewModels
{
    /// <summary>
    /// Product page property tree frame view model.
    /// </summary>
    class ProductPropertiesVM : CBaseViewModel
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public ProductPropertiesVM()
        {
            // This runs before the fields below are set, so it sees m_firstRun as false and
            // Processes as null. It therefore skips disposal and ends with an empty list and no
            // selection.
            init();
            m_activeProcess = 0;
            m_firstRun = true;
        }

        /// <summary>
        /// Becomes false only when init(model) runs with preserveOp while a model is already
        /// loaded. While it is true, every rebuild picks the product's default tab and does not
        /// dispose the old view models.
        /// </summary>
        bool m_firstRun;

        IProductPropertiesItem m_model;

        /// <summary>
        /// Active process id or 0 if no active process.
        /// </summary>
        public int ActiveProcess
        {
            get { return m_activeProcess; }
            // Raises no change notification; it only records the id that applyActiveProcess
            // selects.
            set { m_activeProcess = value; }
        } int m_activeProcess;

        /// <summary>
        /// Weblink visibility property.
        /// </summary>
        public Boolean WebLinkVisible
        {
            get { return m_webLink; }
            set { m_webLink = value; OnPropertyChanged("WebLinkVisible"); }
        } bool m_webLink;

        /// <summary>
        /// DesignSw visibility property.
        /// </summary>
        public Boolean DesignSoftwareVisible
        {
            get { return m_designSw; }
            set { m_designSw = value; OnPropertyChanged("DesignSoftwareVisible"); }
        } bool m_designSw;

        /// <summary>
        /// Properties visibility property.
        /// </summary>
        public Boolean PropertiesVisible
        {
            get { return m_properties; }
            set { m_properties = value; OnPropertyChanged("PropertiesVisible"); }
        } bool m_properties;

        /// <summary>
        /// Processes list.
        /// </summary>
        public List<ProductProcessVM> Processes
        {
            get { return m_processes; }
            private set { m_processes = value; OnPropertyChanged("Processes"); }
        } List<ProductProcessVM> m_processes;

        /// <summary>
        /// Gets the current item from the CBaseModel object.
        /// </summary>
        public Object PropertyObject { get { return m_model; } }

        /// <summary>
        /// Selected process property. This holds the currently selected
        /// diagram tab process.
        /// </summary>
        public object SelectedProcess
        {
            get { return m_selectedProcess; }
            set
            {
                m_selectedProcess = value;
                OnPropertyChanged("SelectedProcess");
                // A ProductProcessVM value also becomes the active process and has its diagrams
                // redrawn; any other value, null included, resets ActiveProcess to 0.
                ProductProcessVM proc = m_selectedProcess as ProductProcessVM;
                if (proc != null)
                {
                    ActiveProcess = (int)proc.ProcessId;
                    proc.refreshDiagrams(false);
                }
                else ActiveProcess = 0;
            }
        } object m_selectedProcess;


        /// <summary>
        /// Product properties initializer.
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public Boolean init(IProductPropertiesItem model, Boolean preserveOp = true)
        {
            if (model == null)
                throw new ArgumentNullException("model");

            // The old model's process state is copied into the new one before m_model is replaced,
            // so operation points survive a product change.
            if(preserveOp && m_model != null)
            {
                m_firstRun = false;
                model.processInfo.copyProcessFrom(m_model.processInfo);
            }

            m_model = model;
            OnPropertyChanged("PropertyObject");
            PropertiesVisible = m_model.hasProperties;
            initLinkVisibilities();
            initProcesses(m_model.processInfo.processIds);
            // Re-applies the adjusted operation point so the selected tab shows the possibly
            // copied process state.
            if (SelectedProcess != null)
                ((ProductProcessVM)SelectedProcess).refreshDiagramsAdjusted();

            return true;
        }

        /// <summary>
        /// Product properties initializer.
        /// Used for 'hide all visible' cases.
        /// </summary>
        /// <returns></returns>
        public Boolean init()
        {
            WebLinkVisible = false;
            DesignSoftwareVisible = false;
            PropertiesVisible = false;
            // An empty list means initProcesses never touches m_model, so this works before any
            // model exists.
            initProcesses(new List<processId>());
            return true;
        }

        #region Private Methods

        private void applyActiveProcess()
        {
            var prc = Processes.Where(pr =>
                (int)pr.ProcessId == m_activeProcess).FirstOrDefault();

            // A match goes through the setter, which also refreshes diagrams; with no match only
            // the field is cleared and ActiveProcess is left as it was.
            if (prc != null) SelectedProcess = prc;
            else
            {
                m_selectedProcess = null;
                OnPropertyChanged("SelectedProcess");
            }
        }

        private void initDefaultProcess()
        {
            if (m_model == null) return;
            if (m_model.productItem == null) return;

            var defPrId = CProductItemUtils.defaultProcessIdOf(m_model.productItem);
            var dProcess = (ProductProcessVM)null;

            var i = 0;
            // At most two passes. The second pass swaps heating and cooling when the default is
            // one of them, so a heating default on a product with only a cooling process selects
            // cooling. For any other default the second pass repeats the same search, and if no
            // tab is found ActiveProcess becomes 0.
            do
            {
                i++;
                if (i == 2 && (defPrId == processId.PROCID_HEATING || defPrId == processId.PROCID_COOLING))
                {
                    defPrId =
                        ((defPrId == processId.PROCID_HEATING) ?
                            processId.PROCID_COOLING : processId.PROCID_HEATING);
                }

                // Try to find a process with the desired id
                dProcess = Processes.Where(
                    pr => pr.ProcessId == defPrId).FirstOrDefault();

            } while (dProcess == null && i < 2);

            if (dProcess != null)
            {
                ActiveProcess = (int)dProcess.ProcessId;
                return;
            }
            ActiveProcess = 0;
        }

        /// <summary>
        /// Static, so this one value is shared by every instance; each rebuild overwrites it with
        /// the active id at that moment.
        /// </summary>
        private static processId m_previousProcess = 0;

        private void initProcesses(List<processId> processList)
        {
            List<ProductProcessVM> processes = new List<ProductProcessVM>();
            // Ends true only if the new list is not empty and lacks the current active id, so the
            // default tab has to be chosen. For example, active 11 with list {10, 11} turns it
            // false and tab 11 is kept.
            bool activeProc = processList.Count > 0;

            m_previousProcess = (processId)m_activeProcess;

            // Create process view models complete with adjustments
            foreach (processId prcId in processList)
            {
                if (m_activeProcess != 0 && (int)prcId == m_activeProcess)
                    activeProc = false;

                // Append process
                var proc = new ProductProcessVM(
                    m_model.productItem.pcId(),
                    prcId, 
                    (IProcessProduct)m_model);

                // The view model above gets the model cast to IProcessProduct, which throws for a
                // model that does not implement it.
                proc.SoundSpectrumVisible = m_model.hasSoundData(prcId);

                // Add adjustments for supported process
                if (CProductItemUtils.isFlowProductItem(m_model.productItem))
                {
                    proc.ProductData.hasAdjustments = m_model.processInfo.flowProduct.hasAdjustment(prcId);
                    proc.ProductData.hasSoundData = m_model.processInfo.flowProduct.hasSoundData(prcId);
                }
                else if (CProductItemUtils.isAHUProductItem(m_model.productItem))
                {
                    // Any process other than mechanical supply reads the extract-air sound flag.
                    proc.ProductData.hasSoundData = ((prcId == processId.PROCID_SYSMECH_SUP)
                        ? m_model.processInfo.ahuProduct.hasSupplyAirSoundData()
                        : m_model.processInfo.ahuProduct.hasExtractAirSoundData());
                }
                processes.Add(proc);
            }

            // Short-circuiting keeps m_model untouched for an empty list.
            if (processes.Count == 1 && CProductItemUtils.isPipeComponentProductItem(m_model.productItem))
            {
                processes[0].Title = Resources.Process_General;
            }

            // Old view models are disposed only after the first run.
            if (!m_firstRun)
            {
                // Delete existing processes
                if (Processes != null)
                {
                    foreach (var proc in Processes)
                        proc.Dispose();
                    Processes.Clear();
                }
            }
            Processes = new List<ProductProcessVM>(processes);

            // Set active process to tab strip
            if (activeProc || m_firstRun)
                initDefaultProcess();
            else
                m_activeProcess = (int)m_previousProcess;

            applyActiveProcess();
        }
        #endregion

        #region Private implementation section

        /// <summary>
        ///  Initialize link visibilities.
        /// </summary>
        private void initLinkVisibilities()
        {
            // These only switch flags on; a flag set by an earlier model stays on until init()
            // clears it.
            if (m_model.hasWebLink)
                WebLinkVisible = true;

            if (m_model.hasDesignSoftware)
                DesignSoftwareVisible = true;

        }

        #endregion
    }
}
