/*
 * Runs the dialog for automatically installing an integrated SH and exposes its outcome to the
 * calling command. The constructor fills browse settings from the SH install and data paths.
 * showDialog first aligns the MagiQpdSrv service with those settings through initSrv, then shows
 * InstallAutomaticIntergratedSH over an InstallAutoIntergratedVM built from the pipe data, family
 * conditions and points. The properties, getUIInformation and CalculatedEverySH all forward to
 * that view model, so showDialog must run first. installSH later links the installed ids as one
 * root with its children.
 */
using BelviLix.Plugins.SH.UI.ViewModels;
using BelviLix.Plugins.SH.UI.Views;
using BrabeRex;
using System;
using System.Collections.Generic;
using System.Data;
using System.Resources;
using System.Windows;
using System.Windows.Interop;

namespace BelviLix.Plugins.SH.UI
{
    public class InstallAutomaticIntergratedDirector
    {
        /// <summary>
        /// Folders given to the service when it first starts, and filled in from the service when
        /// it is already running.
        /// </summary>
        private CBrowseSettings m_settings;
        private InstallAutoIntergratedVM m_autoIntegratedVM;

        /// <summary>
        /// Forwards to the view model, which exists only after showDialog has created it.
        /// </summary>
        public List<string> SHHasInstalled
        {
            get { return m_autoIntegratedVM.SHHasInstalled; }
            set { m_autoIntegratedVM.SHHasInstalled = value; }
        }

        public List<SHInstance> InstalledSHInstance
        {
            get { return m_autoIntegratedVM.AllInstallSHInstance; }
        }

        public List<MEPDataList> AllMEPDataList
        {
            get { return m_autoIntegratedVM.AllMEPDataList; }
        }

        public InstallAutomaticIntergratedDirector()
        {
            m_settings = new CBrowseSettings(false);
            var binFolder = SHCommonSettings.SHInstallPath;
            m_settings.binFolder = binFolder;
            var localFolder = SHCommonSettings.SHDataProductPath;
            m_settings.localFolder = localFolder;
        }
        public bool showDialog(MEPDataList pipeList, Dictionary<string, ConditionMatch> familyConditions, Point3D outPipePt, List<string> avRootSHIds, Point3D outSHPt, IntPtr parentWnd)
        {
            var resourceManager = SHCommonSettings.SHResourceManager;
            if (resourceManager == null)
            {
                return false;
            }

            bool? result = false;
            try
            {
                // Service setup runs before any window is built, so an init failure throws an
                // ordinary Exception that reaches the caller rather than the warning box.
                initSrv();

                Views.XceedDeploymentLicense.SetLicense();

                m_autoIntegratedVM = new InstallAutoIntergratedVM(pipeList, familyConditions, outPipePt, avRootSHIds, outSHPt);

                var instSHAutoIntergatedView = new InstallAutomaticIntergratedSH();
                instSHAutoIntergatedView.DataContext = m_autoIntegratedVM;
                if (parentWnd != System.IntPtr.Zero)
                {
                    WindowInteropHelper owner = new WindowInteropHelper(instSHAutoIntergatedView);
                    owner.Owner = parentWnd;
                }

                result = instSHAutoIntergatedView.ShowDialog();
            }
            catch (System.Data.DataException dataEx)
            {
                System.Windows.Forms.MessageBox.Show(dataEx.Message, resourceManager.GetString("UI_WaringTitle"));
                return false;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }

            // Only an explicit true from the dialog counts as success; false and null both return
            // false.
            if (result != true)
            {
                return false;
            }

            return true;
        }

        private void initSrv()
        {
            if (!MagiQpdSrv.QpdSrv.isInitialized())
            {
                // With no local content folder, the service starts with an empty folder and cloud
                // use switched on.
                if (string.IsNullOrEmpty(m_settings.localFolder))
                {
                    m_settings.localFolder = "";
                    m_settings.useCloud = true;
                }
                if (!MagiQpdSrv.QpdSrv.init(m_settings.binFolder, m_settings.localFolder, m_settings.webFolder))
                {
                    throw new Exception(SHCommonSettings.SHResourceManager.GetString("UI_QPDInitFailed"));
                }
            }
            else
            {
                // When the service is already running, settings stay in step both ways: empty
                // fields are read from the service and filled fields are pushed to it.
                if (string.IsNullOrEmpty(m_settings.localFolder))
                {
                    string contentFolder = "";
                    MagiQpdSrv.QpdSrv.getContentFolder(ref contentFolder);
                    m_settings.localFolder = contentFolder;
                }
                else
                {
                    MagiQpdSrv.QpdSrv.setContentFolder(m_settings.localFolder);
                }
                if (string.IsNullOrEmpty(m_settings.webFolder))
                {
                    string webAddress = "";
                    MagiQpdSrv.QpdSrv.getWebAddress(ref webAddress);
                    m_settings.webFolder = webAddress;
                }
                else
                {
                    MagiQpdSrv.QpdSrv.setWebAddress(m_settings.webFolder);
                }
            }
        }

        public InstallSHTelemetryInfo getUIInformation()
        {
            return m_autoIntegratedVM.getUIInformation();
        }

        /// <summary>How many of the supports the dialog made are to be installed: all of them.</summary>
        public int uiselectionCount() => InstalledSHInstance?.Count ?? 0;

        /// <summary>The index of the j-th support to install among those made.</summary>
        public int selectionIndex(int j) => j;

        /// <summary>
        /// After the command installed the supports: unless it stopped, the first one installed is
        /// the integrated support's root and the others become its children.
        /// </summary>
        public void installSH(bool isAbort)
        {
            // Linking needs a root and at least one child. For example, ids a, b and c make a the
            // root, with b and c as its children.
            if (isAbort || SHHasInstalled == null || SHHasInstalled.Count < 2)
                return;
            AlveVia.SHInteractionManager.GetInstance().SHInteraction.appendChildIdIntoIntegratedRootInTransaction(SHHasInstalled[0], SHHasInstalled.GetRange(1, SHHasInstalled.Count - 1));
        }

        public bool CalculatedEverySH(MEPDataList lstMEP, ref SHInstance newInstance)
        {
            return m_autoIntegratedVM.CalculatedEverySH(lstMEP, ref newInstance);
        }
    }
}
