/*
 * Opens the WPF install-and-modify dialog over a host window in one of three modes: new
 * installation, modifying one instance, or batch modification. Afterwards it exposes the results
 * held by the view model. Each show method first makes sure the Qpd server is initialized and in
 * step with m_settings, sets the control license, builds an InstallAndModifyVM for its mode and
 * binds it to the dialog. The view model stays in m_installVM, so SelectedSHInstance and the other
 * result members work only after a show method has created it.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using CQpdSrv = MagiQpdSrv;
using BelviLix.Plugins.SH.UI.Views;
using BelviLix.Plugins.SH.UI.ViewModels;
using BrabeRex;
using System.Windows.Forms;
using System.Data;
using System.Windows.Interop;

namespace BelviLix.Plugins.SH.UI
{
	public class InstallDirector
	{
        /// <summary>
        /// Takes the binary folder from the install path and the local content folder from the data
        /// product path; initSrv later reads and may change these settings.
        /// </summary>
        public InstallDirector ()
        {
            m_settings = new CBrowseSettings (false) ;
            string installPath = SHCommonSettings.SHInstallPath;
            m_settings.binFolder = installPath;
            string firstInstallDataPath = SHCommonSettings.SHDataProductPath;
            m_settings.localFolder = firstInstallDataPath;
        }

		/// <summary>
		/// Returns true only when the dialog closes with a result of true. A missing resource
		/// manager, a DataException, or a dialog closed without a result all return false.
		/// </summary>
		public bool showDialog(MEPDataList pipeList, Dictionary<string, ConditionMatch> familyConditions, Point3D outPipePt, List<string> avRootSHIds, Point3D outSHPt, System.IntPtr parentWnd)
		{

			//if running in VS designer, return early
			ResourceManager resourceManager = SHCommonSettings.SHResourceManager;
			if (resourceManager == null)
			{
				return false;
			}

			bool? resultFromTheDialog = false;

			try
			{
				initSrv();
				Views.XceedDeploymentLicense.SetLicense();

				m_installVM = new InstallAndModifyVM(pipeList, familyConditions, outPipePt, avRootSHIds, outSHPt);

				InstallAndModifySH v = new InstallAndModifySH
				{
					DataContext = m_installVM,
				};


				// The product list inside the dialog gets its own view model, separate from the
				// window's DataContext.
				v.productList.DataContext = m_installVM.ProductListVM;

				if (parentWnd != System.IntPtr.Zero)
				{
					// Set autoCAD main window as owner of install sh dialog
					WindowInteropHelper helper = new WindowInteropHelper(v);
					helper.Owner = parentWnd;
				}

				// ShowDialog returns a nullable bool; null and false are both reported as false
				// below.
				resultFromTheDialog = v.ShowDialog();
			}
				catch (DataException dataException)
				{
					// Data errors are shown to the user and end the call with false instead of
					// propagating.
					MessageBox.Show(dataException.Message, resourceManager.GetString("UI_WaringTitle"));
					return false;
				}
				catch (Exception ex)
				{
					// Any other exception goes to the caller, including the one initSrv throws
					// when server init fails.
					throw ex;
				}
				finally
				{
				}

			//if selection is done
			if (resultFromTheDialog == true)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Follows the same flow as showDialog, but the view model is built from an existing
		/// instance, its outgoing pipe data and its point.
		/// </summary>
		public bool showModifyDialog(SHInstance sh, MEPDataList outPipeDatas, Point3D pt, List<string> avRootSHIds, System.IntPtr parentWnd)
		{
			//if running in VS designer, return early
			ResourceManager resourceManager = SHCommonSettings.SHResourceManager;
			if (resourceManager == null)
			{
				return false;
			}

			bool? resultFromTheDialog = false;

			try
			{
				initSrv();
				Views.XceedDeploymentLicense.SetLicense();

				m_installVM = new InstallAndModifyVM(sh, outPipeDatas, pt, avRootSHIds);

				InstallAndModifySH v = new InstallAndModifySH
				{
					DataContext = m_installVM,
				};

				v.productList.DataContext = m_installVM.ProductListVM;

				if (parentWnd != System.IntPtr.Zero)
				{
					// Set autoCAD main window as owner of install sh dialog
					WindowInteropHelper helper = new WindowInteropHelper(v);
					helper.Owner = parentWnd;
				}

				resultFromTheDialog = v.ShowDialog();
			}
			catch (DataException dataException)
			{
				MessageBox.Show(dataException.Message, resourceManager.GetString("UI_WaringTitle"));
				return false;
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
			}

			//if selection is done
			if (resultFromTheDialog == true)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Follows the same flow for batch modification. The reference instance drives the dialog,
		/// and the other instances and their MEP data lists are passed to the view model along with
		/// it.
		/// </summary>
		public bool showModifyBatchDialog(SHInstance refsh, MEPDataList refoutPipeDatas, Point3D refpt, List<string> avRootSHIds, List<SHInstance> otherSHs, List<MEPDataList> otherMEPs, System.IntPtr parentWnd)
		{
			//if running in VS designer, return early
			ResourceManager resourceManager = SHCommonSettings.SHResourceManager;
			if (resourceManager == null)
			{
				return false;
			}

			bool? resultFromTheDialog = false;

			try
			{
				initSrv();
				Views.XceedDeploymentLicense.SetLicense();

				m_installVM = new InstallAndModifyVM(refsh, refoutPipeDatas, refpt, avRootSHIds, otherSHs, otherMEPs);

				InstallAndModifySH v = new InstallAndModifySH
				{
					DataContext = m_installVM,
				};

				v.productList.DataContext = m_installVM.ProductListVM;

				if (parentWnd != System.IntPtr.Zero)
				{
					// Set autoCAD main window as owner of install sh dialog
					WindowInteropHelper helper = new WindowInteropHelper(v);
					helper.Owner = parentWnd;
				}

				resultFromTheDialog = v.ShowDialog();
			}
			catch (DataException dataException)
			{
				MessageBox.Show(dataException.Message, resourceManager.GetString("UI_WaringTitle"));
				return false;
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
			}

			//if selection is done
			if (resultFromTheDialog == true)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

        /// <summary>
        /// On first use it initializes the server; if the settings have no local folder, it first
        /// switches them to cloud use with an empty folder. Later calls copy whichever side has a
        /// value: an empty setting is filled from the server, and a set one is pushed to it.
        /// </summary>
        private void initSrv()
        {
            // If there is no QPD initialized(This is a first satartup of SH plugin), initialize QPD.
            if (false == CQpdSrv.QpdSrv.isInitialized())
            {
                if (null == m_settings.localFolder || 0 == m_settings.localFolder.Length)
                {
                    m_settings.localFolder = "";
                    m_settings.useCloud = true;
                }

                // A failed init throws with a localized message, which the show methods pass on to
                // their caller.
                if (false == CQpdSrv.QpdSrv.init(m_settings.binFolder, m_settings.localFolder, m_settings.webFolder))
                {
                    throw new Exception(SHCommonSettings.SHResourceManager.GetString("UI_QPDInitFailed"));
                }
            }
            // If there already has a QPD (i.e This plugin has a UI opened), no need to create new QPD instance but it needs
            // to update the content folder and web address if it is changed.
            else
            {
                if (null == m_settings.localFolder || 0 == m_settings.localFolder.Length)
                {
                    string contentFolder = "";
                    CQpdSrv.QpdSrv.getContentFolder(ref contentFolder);
                    m_settings.localFolder = contentFolder;
                }
                else
                {
                    CQpdSrv.QpdSrv.setContentFolder(m_settings.localFolder);
                }

                if (null == m_settings.webFolder || 0 == m_settings.webFolder.Length)
                {
                    string webAddress = "";
                    CQpdSrv.QpdSrv.getWebAddress(ref webAddress);
                    m_settings.webFolder = webAddress;
                }
                else
                {
                    CQpdSrv.QpdSrv.setWebAddress(m_settings.webFolder);
                }
            }
        }

		/// <summary>
		/// Reads from the view model of the last dialog shown; m_installVM is null until a show
		/// method has run.
		/// </summary>
		public SHInstance SelectedSHInstance
		{
			get { return m_installVM.SelectedSHInstance; }
		}

		public bool hasChangedFamilyOrSymbol()
		{
			return m_installVM.hasChangedFamilyOrSymbol();
		}

		public bool hasChangedLocation()
		{
			return m_installVM.hasChangedLocation();
		}

		public InstallSHTelemetryInfo getUIInformation()
		{
			return m_installVM.getUIInformation();
		}

        private CBrowseSettings m_settings;
		private InstallAndModifyVM m_installVM;
	}
}
