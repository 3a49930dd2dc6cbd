/*
 * Shows the detailed-parameters dialog for a group of support or hanger instances.
 * showModifyDialog resolves the given instance ids and picks the root instance. A business model
 * of the group must build before anything is shown. It then sets the support or hanger flag from
 * the root and hands the director's collections and settings to the view model behind a modal
 * window. The helper methods find vertical business elements and track the lowest or highest
 * vertical z, which needs that flag set first. initSrv keeps the browse settings and the QpdSrv
 * service folders in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Interop;
using System.Windows.Forms;
using System.Resources;
using BelviLix.Plugins.SH.UI.Views;
using BelviLix.Plugins.SH.UI.ViewModels;
using ZalveZo;
using RenroTix;
using BrabeRex;
using QuanoZo;
using MagiQpdSrv;

namespace BelviLix.Plugins.SH.UI
{
    public class ModifyAutoIntergratedDirector
    {
        private SHInstance m_rootSH = null;
        private bool m_bDocking = false;
        private float m_fAngel = 270.0f;
        private bool m_bSide = false;
        private Point3D m_ptRef;
        private MEPDataList m_pipeDatas = new MEPDataList();
        private SortedDictionary<int, SHInstance> m_dictVerticalSH = new SortedDictionary<int, SHInstance>();
        private SortedDictionary<int, SHInstance> m_dictHorizonSH = new SortedDictionary<int, SHInstance>();
        /// <summary>
        /// Holds an EnumSupportHanger value as an int; it stays Hanger unless
        /// GetSupportOrHangerFlag finds a root instance.
        /// </summary>
        private int m_iSupportHanger = (int)EnumSupportHanger.Hanger;
        private Plane m_selPlane;
        private Dictionary<int, List<int>> m_dictAffectedHorizon = new Dictionary<int, List<int>>();
        private Dictionary<int, List<int>> m_dictAffectedVertical = new Dictionary<int, List<int>>();
        private Dictionary<string, Dictionary<SHRodAndBarType, SHFamily>> m_allSteelRodAndBar
            = new Dictionary<string, Dictionary<SHRodAndBarType, SHFamily>>();
        private Dictionary<int, double> m_dictVertcialFH = new Dictionary<int, double>();
        private Dictionary<int, SHRodAndBarType> m_dictRodType = new Dictionary<int, SHRodAndBarType>();
        
        private Dictionary<int, List<SHRootInfo>> m_dictRootInfos = new Dictionary<int, List<SHRootInfo>>();
        private CBrowseSettings m_settings = null;
        private Point3D m_ptRoot = new Point3D(0, 0, 0);
        /// <summary>
        /// These start at opposite extremes, so the first vertical element's z replaces them.
        /// m_dMinz is only lowered for supports and m_dMaxz only raised for hangers.
        /// </summary>
        private double m_dMinz = double.MaxValue;
        private double m_dMaxz = double.MinValue;
        public struct shLineData
        {
            private SHInstance shCur;
            private Point3D ptS;
            private Point3D ptE;
        }
        private List<shLineData> m_lstshLineData = new List<shLineData>();
        private AutoIntergratedDetailedParametersVM m_installVM;
        /// <summary>
        /// The binary folder comes from the install path and the local content folder from the data
        /// product path; the web folder is not set here.
        /// </summary>
        public ModifyAutoIntergratedDirector()
        {
            m_settings = new CBrowseSettings(false);
            string binPath = SHCommonSettings.SHInstallPath;
            m_settings.binFolder = binPath;
            string localPath = SHCommonSettings.SHDataProductPath;
            m_settings.localFolder = localPath;
        }
        public bool showModifyDialog(SHInstance sh, MEPDataList outPipeDatas, Point3D pt, List<string> avRootSHIds, IntPtr parentWnd)
        {
            List<SHInstance> shInstances = new List<SHInstance>();
            for (int i = 0; i < avRootSHIds.Count; i++)
            {
                string shId = avRootSHIds[i];
                SHInstance sh1 = null;
                // Duplicates are kept out of the list, but the root check below still runs for
                // every id, so when several ids resolve to root instances the last one becomes
                // m_rootSH.
                if (SHCommonLogic.getSHInstance(shId, ref sh1) && !shInstances.Contains(sh1))
                {
                    shInstances.Add(sh1);
                }
                if (sh1 != null && sh1.IsRootSH())
                {
                    m_rootSH = sh1;
                }
            }
            List<ElementData> shBusiEles = new List<ElementData>();

            // If the business model cannot be built, the call ends with false before any window is
            // created.
            CalBusinessModel calBusinessModel = new CalBusinessModel(shInstances);
            if (!calBusinessModel.GetBusinessModel(ref shBusiEles))
            {
                return false;
            }

            // This must run before the view model is built, because an int field like
            // m_iSupportHanger is passed to the constructor by value.
            GetSupportOrHangerFlag();
            bool? showResult = false;
            try
            {
                m_installVM = new AutoIntergratedDetailedParametersVM(m_bDocking, m_fAngel, m_bSide, m_ptRef,
                    m_pipeDatas, m_dictVerticalSH, m_dictHorizonSH, m_iSupportHanger, m_selPlane,
                    m_dictAffectedHorizon, m_dictAffectedVertical, m_allSteelRodAndBar, m_dictVertcialFH, m_dictRodType,
                    m_dictRootInfos);

                DetailedParameters window = new DetailedParameters();
                window.DataContext = m_installVM;
                // A nonzero native handle becomes the owner of the WPF dialog; a zero handle
                // leaves it unowned.
                if (parentWnd != IntPtr.Zero)
                {
                    WindowInteropHelper windowHelper = new WindowInteropHelper(window);
                    windowHelper.Owner = parentWnd;
                }
                showResult = window.ShowDialog();
            }
            catch (System.Data.DataException ex)
            {
                // Without a resource manager the error is not shown and the call just returns
                // false.
                ResourceManager ResManager = SHCommonSettings.SHResourceManager;
                if (ResManager == null)
                {
                    return false;
                }
                MessageBox.Show(ex.Message, ResManager.GetString("UI_WaringTitle"));
                return false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
            }
            if (showResult != true)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A segment counts as vertical when its start-to-end vector is parallel to +Z within the
        /// 0.005 tolerance given to SHGeometryUitl.IsParallel. For example, (1,1,0) to (1,1,4)
        /// gives (0,0,4).
        /// </summary>
        private bool JudgeIsVertical(Point3D ptS, Point3D ptE)
        {
            double precisionError = 0.005;
            Vector3D vec = new Vector3D(ptE.X - ptS.X, ptE.Y - ptS.Y, ptE.Z - ptS.Z);
            Vector3D vecUp = new Vector3D(0, 0, 1.0);
            if (SHGeometryUitl.IsParallel(vec, vecUp, precisionError))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Without a root instance the current flag is kept. Otherwise it is Support unless the
        /// root family's install mode is Hanger.
        /// </summary>
        private void GetSupportOrHangerFlag()
        {
            if (m_rootSH == null)
            {
                return;
            }
            m_iSupportHanger = (int)EnumSupportHanger.Support;
            if (m_rootSH.FamilyData.InstallMode == SHInstallMode.Hanger)
            {
                m_iSupportHanger = (int)EnumSupportHanger.Hanger;
            }
        }

        /// <summary>
        /// Needs one business element per instance, or it returns without changes, and iRoot must
        /// index shBusiEles. For vertical elements, supports record the lowest end z and hangers
        /// the highest. For example, a support whose vertical elements run from 2 to 5 and from 1.5
        /// to 4 ends with m_dMinz at 1.5.
        /// </summary>
        private void GetVerticalAndHorizonSHInstances(List<SHInstance> shList, List<ElementData> shBusiEles, int iRoot)
        {
            if (shList.Count != shBusiEles.Count)
            {
                return;
            }
            m_ptRoot = shBusiEles[iRoot].StartNode.NodePos;
            for (int i=0;i< shBusiEles.Count;i++)
            {
                ElementData busiEle = shBusiEles[i];
                Point3D ptS1 = busiEle.StartNode.NodePos;
                Point3D ptE1 = busiEle.EndNode.NodePos;
                if (JudgeIsVertical(ptS1,ptE1))
                {
                    double iMin = Math.Min(ptS1.Z, ptE1.Z);
                    double iMax = Math.Max(ptS1.Z, ptE1.Z);
                    if (m_iSupportHanger == (int)EnumSupportHanger.Support)
                    {
                        if(iMin<m_dMinz){
                            m_dMinz = iMin;
                        }
                    }
                    else
                    {
                        if (iMax > m_dMaxz)
                        {
                            m_dMaxz = iMax;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// If the service is not yet initialized, an empty local folder switches the settings to
        /// cloud use before init. A failed init throws with the localized message.
        /// </summary>
        private void initSrv()
        {
            ResourceManager ResManager = SHCommonSettings.SHResourceManager;
            if (!QpdSrv.isInitialized())
            {
                if (string.IsNullOrEmpty(m_settings.localFolder))
                {
                    m_settings.localFolder = "";
                    m_settings.useCloud = true;
                }

                if (!QpdSrv.init(m_settings.binFolder, m_settings.localFolder, m_settings.webFolder))
                {
                    throw new Exception(ResManager.GetString("UI_QPDInitFailed"));
                }
            }
            else
            {
                // Once the service is initialized, each folder setting is filled from the service
                // when empty, and otherwise pushed to the service.
                if (string.IsNullOrEmpty(m_settings.localFolder))
                {
                    string contentFolder = "";
                    QpdSrv.getContentFolder(ref contentFolder);
                    m_settings.localFolder = contentFolder;
                }
                else
                {
                    QpdSrv.setContentFolder(m_settings.localFolder);
                }
                if (string.IsNullOrEmpty(m_settings.webFolder))
                {
                    string webAddress = "";
                    QpdSrv.getWebAddress(ref webAddress);
                    m_settings.webFolder = webAddress;
                }
                else
                {
                    QpdSrv.setWebAddress(m_settings.webFolder);
                }
            }
        }
    }
}
