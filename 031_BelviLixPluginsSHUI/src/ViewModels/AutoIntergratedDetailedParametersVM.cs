/*
 * Runs a WPF dialog that edits a group of numbered vertical and horizontal SHInstance objects
 * together, plus the links between them. The constructor takes the caller's dictionaries and keeps
 * them by reference, so every edit lands in the caller's objects. It then builds the combo lists,
 * three property grids, the link maps and the list of horizontal root candidates. TabIndex
 * switches between the geometry, root-plane and install-point grids. Each grid's
 * PropertyValueChanged callback writes the edited value into an instance, reruns root picking and
 * calculation through ReCalculateSHVertical or ReCalculateSHHorizon, clears the preview cache
 * m_dictGeometry and redraws. Most methods read m_dictVerticalIsInner, which only initRootPPInfo
 * fills, so InitialDialog runs that first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using BelviLix.Plugins.SH.UI.Views;
using System.ComponentModel;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    /// <summary>
    /// Holds one editing session. m_selectedSH is the instance the geometry grid and steel combos
    /// act on, chosen through BarOrRodTypeItem and RodOrBarNameItem. The root and install grids
    /// instead map a property's category back to a vertical key.
    /// </summary>
    class AutoIntergratedDetailedParametersVM : CBaseViewModel
    {
        #region private members

        #region Command
        /// <summary>
        /// Created in InitialCommand and exposed through OkCommand; running it only sets
        /// DialogResult once a window has been captured.
        /// </summary>
        private RelayCommand m_OKCommand;

        /// <summary>
        /// Stays null until Window_Loaded stores the sender. The grids built from the constructor
        /// therefore pass a null window to CInstallPropertys.ConvertToProperties, and OK or Cancel
        /// do nothing before load.
        /// </summary>
        private Window m_installWnd;

        #endregion

        #region Beam ComboBox
        /// <summary>
        /// Current entry of the name combo. Its IntValue is a key into m_dictVerticalSH when
        /// m_BarOrRodTypeItem.IntValue is 0, and into m_dictHorizonSH otherwise.
        /// </summary>
        private DropDownDataInt m_NameItem;
        #endregion

        /// <summary>
        /// Model bound through CalcuationModel. GetGeometry replaces it either with a cached entry
        /// from m_dictGeometry or with a newly built one.
        /// </summary>
        private CGeometryModel m_CalModelGeo = new CGeometryModel();

        /// <summary>
        /// Reference point passed to every root-picking call and to the numbering labels.
        /// </summary>
        private BrabeRex.Point3D m_ptRef;

        #region Lt,Rt,Ltd,Rtd
        //用于显示和修改LT,RT,ltd,rtd的点，并不影响模型
        private double m_dDisRT;
        /// <summary>
        /// Grid copies of the left and right Dis and LT/RT values, filled by GetLTRTValue. Edits
        /// keep the sums m_dLT + m_dDisLT and m_dRT + m_dDisRT unchanged and only move value
        /// between the two parts.
        /// </summary>
        private double m_dDisLT;
        private double m_dRT;
        private double m_dLT;

        #endregion


        /// <summary>
        /// Every vertical followed by every horizontal, in key order, used for drawing.
        /// DisplayGeometryModel and ChangeSteelShape remove an instance and add it back, so after
        /// an edit the order no longer follows the keys.
        /// </summary>
        private List<BrabeRex.SHInstance> m_SHList = new List<BrabeRex.SHInstance>();

        #region ComboBox .

        /// <summary>
        /// Two fixed entries from InitBarOrRodList: IntValue 0 is the vertical rod, IntValue 1 is
        /// the cross bar. The selected entry decides which dictionary the name combo indexes.
        /// </summary>
        private List<DropDownDataInt> m_lstRodOrBar;
        private DropDownDataInt m_BarOrRodTypeItem;
        /// <summary>
        /// Rebuilt as a new list by InitialVerticalItemList or InitialHorzizonItemList, so bindings
        /// only see it after a RodOrBarNameList notification.
        /// </summary>
        private List<DropDownDataInt> m_lstRodOrBarName = new List<DropDownDataInt>();

        /// <summary>
        /// m_shFirst is vertical key 0 and m_shLast is the vertical at m_iLatsVerticalIndex. Both
        /// are the end instances whose Dis values the LtdRtd grid edits; RefreshList swaps them
        /// when a steel change replaces them.
        /// </summary>
        private BrabeRex.SHInstance m_shFirst;
        private BrabeRex.SHInstance m_shLast;
        private BrabeRex.SHInstance m_selectedSH;

        /// <summary>
        /// Element 0's pipe normal is the reference direction every recalculation compares against,
        /// so this list must not be empty.
        /// </summary>
        private BrabeRex.MEPDataList m_pipeDatas = new BrabeRex.MEPDataList();
        #region horizon
        /// <summary>
        /// Shape codes offered for the current kind of instance. StrValue is the shape code and
        /// ShowName is the localised text.
        /// </summary>
        private List<DropDownDataStr> m_lstSteelShapeHor;
        private DropDownDataStr m_SteelShapeItemHor;
        private List<DropDownDataInt> m_lstSteelMaterialHor;
        private DropDownDataInt m_SteelMaterialItemHor = null;
        #endregion
        #endregion

        #region PropertyGrid
        //hsup
        private int m_iSupportHanger;

        /// <summary>
        /// Set by GetLTRTValue. It is true when the first vertical carries the left Dis and false
        /// when it carries the right Dis; the last vertical's values then go to the other side.
        /// </summary>
        private bool m_bLeftFirst = true;

        /// <summary>
        /// Prefixes for labels and grid categories: key 0 becomes "V1", "H1" or "P1". Both the root
        /// and install grids use "P" + (key + 1), which is what their callbacks parse back into a
        /// vertical key.
        /// </summary>
        private string m_strVertical = "V";
        private string m_strHorizon = "H";
        private string m_strBasePoint = "P";
        private string m_strInstallPoint = "P";

        /// <summary>
        /// Keys of m_allSideLocations for the first and last vertical, used when drawing the
        /// boundary models.
        /// </summary>
        private string m_strFirst = "FIRST";
        private string m_strLast = "LAST";
        /// <summary>
        /// Largest vertical key flagged inner, or -1 when none is. It identifies which vertical
        /// m_shLast is.
        /// </summary>
        private int m_iLatsVerticalIndex = -1;
        /// <summary>
        /// Side-location data per key, created on first use by calculateLTRTDis and then updated in
        /// place on each redraw.
        /// </summary>
        private Dictionary<string, ZalveZo.SHSideLocationData> m_allSideLocations = new Dictionary<string, ZalveZo.SHSideLocationData>();
        
        private PropertyManageCls m_geometryParameterProperties;
        private PropertyManageCls m_LtdRtdProperties;
        private PropertyManageCls m_rootProperties;
        private PropertyManageCls m_installProperties;
        #endregion

        #region tablecontrol paramter
        /// <summary>
        /// Both instance dictionaries are the caller's objects. RefreshList writes replaced
        /// instances back into them.
        /// </summary>
        private SortedDictionary<int, BrabeRex.SHInstance> m_dictVerticalSH = new SortedDictionary<int, BrabeRex.SHInstance>();
        private SortedDictionary<int, BrabeRex.SHInstance> m_dictHorizonSH = new SortedDictionary<int, BrabeRex.SHInstance>();
        /// <summary>
        /// Filled by initRootPPInfo with one entry per vertical key. The entry is true when
        /// FindRootForSelectedSH found a non-vertical-pipe root plane. GetHorizonSHInstanceRoot
        /// reads it with the indexer, so every vertical key must already be present.
        /// </summary>
        private SortedDictionary<int, bool> m_dictVerticalIsInner = new SortedDictionary<int, bool>();

        private List<BrabeRex.SHInstance> m_SHListVertical = new List<BrabeRex.SHInstance>();
        private List<BrabeRex.SHInstance> m_SHListHorizon = new List<BrabeRex.SHInstance>();
        /// <summary>
        /// Entry of the install-point combo. Its IntValue is a vertical key and its ShowName
        /// becomes the category in initInstallPPInfo.
        /// </summary>
        private DropDownDataInt m_installPointItem;
        /// <summary>
        /// Set only by TabIndex: m_bUseBolt adds install points on tab 2, m_bUseBoundary adds LT/RT
        /// boundary models on tab 0. Both are read only when a preview is rebuilt.
        /// </summary>
        private bool m_bUseBolt;



        private bool m_bUseBoundary;

        

        /// <summary>
        /// Scratch result of FindRootForSelectedSH, cleared on every call. initRootPPInfo reads it
        /// right after each call, before the next vertical overwrites it.
        /// </summary>
        private List<BrabeRex.SHRootInfo> m_selRootInfos = new List<BrabeRex.SHRootInfo>();


        /// <summary>
        /// Plane the picked root plane must not face against. When the picked plane's normal is
        /// opposite within 0.01, root picking reruns in the other direction.
        /// </summary>
        private BrabeRex.Plane m_selPlane;

        /// <summary>
        /// Turns on text visibility and the OTHER3D view in the preview; only tab 0 sets it true.
        /// </summary>
        private bool m_bDisplayLines = true;
        private bool m_bSide;

        /// <summary>
        /// Lower bound per vertical key for FH. GeometryGroup shows its absolute value as a "&gt;"
        /// condition when above 0.05.
        /// </summary>
        private Dictionary<int, Double> m_dictVertcialFH = new Dictionary<int, double>();



        /// <summary>
        /// Category text for the LtdRtd grid, read from the resource manager; it stays empty when
        /// no manager is set.
        /// </summary>
        private string m_strDis = "";

        /// <summary>
        /// m_dictAffectedHorizon maps a horizontal key to its vertical keys, and
        /// m_dictAffectedVertical maps a vertical key to its horizontal keys. Edits use them to
        /// decide which neighbours to recalculate.
        /// </summary>
        private Dictionary<int, List<int>> m_dictAffectedHorizon = new Dictionary<int, List<int>>();
        private Dictionary<int, List<int>> m_dictAffectedVertical = new Dictionary<int, List<int>>();

        /// <summary>
        /// Horizontals offered as roots when resetRootPlaneByFH re-picks a vertical's roots. Built
        /// at the end of GetHorizonSHInstanceRoot and kept in step when ChangeSteelShape swaps an
        /// instance.
        /// </summary>
        private List<BrabeRex.SHInstance> m_lstHorizonRoot;

        /// <summary>
        /// Horizontal view angle passed to setViewAngle and to the numbering labels.
        /// </summary>
        private float m_fAngel = 270;

        /// <summary>
        /// Extra distance added to the vertical bar width when ModifHorizonED sets LED or RED for
        /// shape "O".
        /// </summary>
        private double m_dEDForCircle = 30;
        /// <summary>
        /// Shape code to rod type to family. ChangeSteelShape looks up the replacement family here.
        /// </summary>
        private Dictionary<string, Dictionary<BrabeRex.SHRodAndBarType, BrabeRex.SHFamily>> m_allSteelRodAndBar = new Dictionary<string, Dictionary<BrabeRex.SHRodAndBarType, BrabeRex.SHFamily>>();

        /// <summary>
        /// Rod type per vertical key, used by ChangeSteelShape to pick the family; a horizontal
        /// always uses CROSSBAR.
        /// </summary>
        private Dictionary<int, BrabeRex.SHRodAndBarType> m_dictRodType = new Dictionary<int, BrabeRex.SHRodAndBarType>();

        private bool m_bDocking;

        /// <summary>
        /// Cache keys in m_dictGeometry for tab 1 and tab 2. Tab 0 uses the name combo's ShowName
        /// instead.
        /// </summary>
        private string m_strRoot = "RP";
        private string m_strinsertPt = "IP";

        #endregion

        #region 

        /// <summary>
        /// m_dictVerticalHorizon gives the horizontals that ReCalculateSHVertical offers a vertical
        /// as roots. m_dictHorizonVertical gives the verticals that ReCalculateSHHorizon offers a
        /// horizontal, and is the inverse of m_dictAffectedVertical.
        /// </summary>
        private Dictionary<int, List<int>> m_dictVerticalHorizon = new Dictionary<int, List<int>>();
        private Dictionary<int, List<int>> m_dictHorizonVertical = new Dictionary<int, List<int>>();

        private Qdraw.C3dGeometry m_mainGeometry;
        
        /// <summary>
        /// Preview per cache key from GetGeometry. Every edit clears the whole dictionary, because
        /// a change to one instance can move the others drawn in every view.
        /// </summary>
        private Dictionary<string, CGeometryModel> m_dictGeometry = new Dictionary<string, CGeometryModel>();

        /// <summary>
        /// Root candidates per vertical key, from the caller. FindRootForSelectedSH reads it.
        /// Recalculation replaces an entry only when the key already exists and never adds one.
        /// </summary>
        private Dictionary<int, List<BrabeRex.SHRootInfo>> m_dictRootInfos;

        private int m_tabIndex;

        /// <summary>
        /// Last known root-plane height per vertical key, used as the baseline in
        /// ResetFHWhileChangeUserDefind. It is indexed by key, so FindRootForSelectedSH pads it to
        /// reach the key.
        /// </summary>
        private List<Double> m_lstLevelOld = new List<double>();

        #endregion
        #endregion

        /// <summary>
        /// Stores the inputs, fills the instance lists, then calls InitialDialog, InitialCommand
        /// and GetHorizonSHInstanceRoot. The last call must stay after InitialDialog, because it
        /// reads m_dictVerticalIsInner with the indexer and only initRootPPInfo inside
        /// InitialDialog fills it.
        /// </summary>
        public AutoIntergratedDetailedParametersVM(bool bDocking,float fAngel,bool bSide,BrabeRex.Point3D ptRef,BrabeRex.MEPDataList pipeDatas,SortedDictionary<int, BrabeRex.SHInstance> dictVerticalSH,SortedDictionary<int, BrabeRex.SHInstance> dictHorizonSH,
            int iSupportHanger,BrabeRex.Plane selPlane,Dictionary<int, List<int>> dictAffectedHorizon,Dictionary<int, List<int>> dictAffecteVertical,Dictionary<string, Dictionary<BrabeRex.SHRodAndBarType, BrabeRex.SHFamily>> allSteelRodAndBar,
            Dictionary<int,Double> dictVertcialFH,Dictionary<int,BrabeRex.SHRodAndBarType> dictRodType,Dictionary<int,List<BrabeRex.SHRootInfo>> dictRootInfos)
        {
            m_bDocking = bDocking;
            m_dictRootInfos = dictRootInfos;
            m_dictRodType = dictRodType;
            m_dictVertcialFH = dictVertcialFH;

            // Without a resource manager the LtdRtd category stays empty instead of failing.
            if (BrabeRex.SHCommonSettings.SHResourceManager != null)
            {
                m_strDis = BrabeRex.SHCommonSettings.SHResourceManager.GetString("DetaPara_BuildingStructure");
            }

            m_fAngel = fAngel;

            m_bSide = bSide;

            m_allSteelRodAndBar = allSteelRodAndBar;

            m_dictAffectedHorizon = dictAffectedHorizon;
            m_dictAffectedVertical = dictAffecteVertical;



            m_selPlane = selPlane;

            m_bUseBoundary = true;

            //hsup
            m_iSupportHanger = iSupportHanger;

            m_ptRef = ptRef;

            m_pipeDatas = pipeDatas;


            m_dictVerticalSH = dictVerticalSH;
            m_dictHorizonSH = dictHorizonSH;
            


            // SortedDictionary enumerates in ascending key order. m_SHListVertical[i] therefore
            // matches key i only when the keys run 0..n-1 without gaps, which RefreshList relies
            // on when it indexes the list by key.
            foreach(BrabeRex.SHInstance shItem in m_dictVerticalSH.Values.ToList())
            {
                m_SHListVertical.Add(shItem);
                m_SHList.Add(shItem);
            }

            foreach (BrabeRex.SHInstance shItem in m_dictHorizonSH.Values.ToList())
            {
                m_SHListHorizon.Add(shItem);
                m_SHList.Add(shItem);
            }

            // m_shFirst is left null when there is no key 0. The LT/RT edit paths call methods on
            // it without a check.
            if (m_dictVerticalSH.ContainsKey(0))
            {
                m_shFirst = m_dictVerticalSH[0];
            }


            InitialDialog();
            InitialCommand();

            GetHorizonSHInstanceRoot();
        }

        /// <summary>
        /// Keeps the largest key whose inner flag is true. Example: flags {0:true, 1:true, 2:false}
        /// give 1; with no inner vertical the index stays -1 and m_shLast stays null.
        /// </summary>
        private void GetLastVerticalIndex()
        {
            foreach (int iIndex in m_dictVerticalIsInner.Keys)
            {
                if (!m_dictVerticalIsInner[iIndex])
                {
                    continue;
                }

                if (iIndex > m_iLatsVerticalIndex)
                {
                    m_iLatsVerticalIndex = iIndex;
                }
            }
        }

        /// <summary>
        /// Builds three structures from the affected maps: m_dictVerticalHorizon (which horizontals
        /// a vertical may root on), m_dictHorizonVertical (which verticals a horizontal may root
        /// on), and m_lstHorizonRoot. Both dictionaries are cleared first, so calling it again
        /// rebuilds rather than accumulates.
        /// </summary>
        private void GetHorizonSHInstanceRoot()
        {
            m_dictVerticalHorizon.Clear();
            foreach (KeyValuePair<int, List<int>> h2v in m_dictAffectedHorizon)
            {
                foreach (int iVertical in h2v.Value)
                {
                    // A pair is considered only when both the vertical and the horizontal exist,
                    // and not when the vertical is inner but lacks exactly two install points.
                    if (!m_dictVerticalSH.ContainsKey(iVertical))
                    {
                        continue;
                    }

                    if (m_dictVerticalIsInner[iVertical] && !JudgeVerticalIsMiddle(m_dictVerticalSH[iVertical]))
                    {
                        continue;
                    }

                    if (!m_dictHorizonSH.ContainsKey(h2v.Key))
                    {
                        continue;
                    }

                    BrabeRex.SHInstance shH = m_dictHorizonSH[h2v.Key];
                    BrabeRex.SHInstance shV = m_dictVerticalSH[iVertical];

                    List<BrabeRex.ShRootInstallInfo> lstRootH = shH.ShRootInstallInfoList;
                    List<BrabeRex.ShRootInstallInfo> lstRootV = shV.ShRootInstallInfoList;

                    // Needs at least one root install info on the horizontal. Its base Z is
                    // compared with the vertical's root base points to decide whether the
                    // horizontal is set aside for this vertical.
                    double dBaseZ = lstRootH[0].Basepoint.Z;

                    // bOk true means the horizontal is not recorded for this vertical. Example:
                    // mode 0, inner vertical with two install points, roots at Z 3000 and 0,
                    // horizontal at 4000. Neither 4000 < 3000 nor 4000 < 0 holds, so bOk stays
                    // false and the horizontal is recorded.
                    bool bOk = false;

                    if (m_dictVerticalIsInner[iVertical] && JudgeVerticalIsMiddle(m_dictVerticalSH[iVertical]) )
                    {
                        if (bOk)
                        {
                            break;
                        }

                        foreach (BrabeRex.ShRootInstallInfo rootV in lstRootV)
                        {
                            // For an inner vertical with two install points the test depends on
                            // the mode. In mode 1 the horizontal counts when it is above some
                            // root; in mode 0 when it is below some root.
                            if (dBaseZ > rootV.Basepoint.Z && m_iSupportHanger == 1)
                            {
                                bOk = true;
                                break;
                            }

                            if (dBaseZ < rootV.Basepoint.Z && m_iSupportHanger == 0)
                            {
                                bOk = true;
                                break;
                            }
                        }
                    }

                    if (!m_dictVerticalIsInner[iVertical] && !JudgeVerticalIsMiddle(m_dictVerticalSH[iVertical]))
                    {
                        if (bOk)
                        {
                            break;
                        }

                        // For a vertical that is neither inner nor has two install points, the
                        // horizontal counts as soon as it is below any of the vertical's roots,
                        // whatever the mode.
                        foreach (BrabeRex.ShRootInstallInfo rootV in lstRootV)
                        {
                            if (dBaseZ < rootV.Basepoint.Z)
                            {
                                bOk = true;
                                break;
                            }
                        }
                    }

                    if (!m_dictVerticalIsInner[iVertical] && JudgeVerticalIsMiddle(m_dictVerticalSH[iVertical]))
                    {
                        if (bOk)
                        {
                            break;
                        }

                        // A non-inner vertical with two install points needs exactly two root
                        // infos. Otherwise the loop over this horizontal's remaining verticals
                        // stops and none of them is recorded.
                        if (lstRootV.Count != 2)
                        {
                            break;
                        }

                        double dMin = System.Math.Min(lstRootV[0].Basepoint.Z, lstRootV[1].Basepoint.Z);
                        double dMax = System.Math.Max(lstRootV[0].Basepoint.Z, lstRootV[1].Basepoint.Z);

                        if (dBaseZ < dMin && dBaseZ < dMin)
                        {
                            bOk = true;
                        }
                    }

                    // Duplicates are skipped, so each horizontal appears at most once per
                    // vertical.
                    if (!bOk)
                    {
                        if (m_dictVerticalHorizon.ContainsKey(iVertical))
                        {
                            List<int> lst = m_dictVerticalHorizon[iVertical];
                            if (!lst.Contains(h2v.Key))
                            {
                                lst.Add(h2v.Key);
                            }
                        }
                        else
                        {
                            List<int> lst = new List<int>();
                            lst.Add(h2v.Key);
                            m_dictVerticalHorizon.Add(iVertical, lst);
                        }
                    }
                }
            }

            // Inverts m_dictAffectedVertical. Example: {0:[0,1], 1:[1]} becomes {0:[0], 1:[0,1]}.
            m_dictHorizonVertical.Clear();
            foreach (KeyValuePair<int, List<int>> v2h in m_dictAffectedVertical)
            {
                foreach (int iHori in v2h.Value)
                {
                    if (m_dictHorizonVertical.ContainsKey(iHori))
                    {
                        List<int> lst = m_dictHorizonVertical[iHori];
                        if (!lst.Contains(v2h.Key))
                        {
                            lst.Add(v2h.Key);
                        }
                    }
                    else
                    {
                        List<int> lst = new List<int>();
                        lst.Add(v2h.Key);
                        m_dictHorizonVertical.Add(iHori, lst);
                    }
                }
            }

            m_lstHorizonRoot = new List<BrabeRex.SHInstance>();
            // In mode 0 every affected horizontal becomes a root candidate. The indexer requires
            // each of those keys to exist in m_dictHorizonSH.
            if (m_iSupportHanger == 0)
            {
                foreach(int iH in m_dictAffectedHorizon.Keys)
                {
                    m_lstHorizonRoot.Add(m_dictHorizonSH[iH]);
                }

                return;
            }

            // In mode 1 a horizontal is added when any of its verticals has two install points or
            // is flagged non-inner. The break keeps it to one addition per horizontal.
            foreach(KeyValuePair<int,List<int>> h2v in m_dictAffectedHorizon)
            {
                foreach(int iV in h2v.Value)
                {
                    if (!m_dictVerticalSH.ContainsKey(iV))
                    {
                        continue;
                    }

                    BrabeRex.SHInstance shV = m_dictVerticalSH[iV];


                    if (JudgeVerticalIsMiddle(shV))
                    {
                        if (m_dictHorizonSH.ContainsKey(h2v.Key))
                        {
                            m_lstHorizonRoot.Add(m_dictHorizonSH[h2v.Key]);
                            break;
                        }
                    }
                    else
                    {
                        if (m_dictVerticalIsInner.ContainsKey(iV))
                        {
                            if (!m_dictVerticalIsInner[iV])
                            {
                                if (m_dictHorizonSH.ContainsKey(h2v.Key))
                                {
                                    m_lstHorizonRoot.Add(m_dictHorizonSH[h2v.Key]);
                                    break;
                                }
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Switching tabs sets the drawing flags, rebuilds that tab's grid and fetches the tab's
        /// preview. Previews are cached per key, so the flags set here only affect previews not
        /// already in m_dictGeometry. A value other than 0 to 2 sets no flags and still calls
        /// GetGeometry with an empty key.
        /// </summary>
        public int TabIndex
        {
            get { return m_tabIndex; }
            set
            {
                m_tabIndex = value;
                if (m_tabIndex == 0)
                {
                    m_bDisplayLines = true;
                    m_bUseBolt = false;
                    m_bUseBoundary = true;


                    // Tab 0 re-reads the selection from the name combo, because the install combo
                    // may have pointed m_selectedSH at another vertical. When the key is missing
                    // the previous selection stays.
                    if (m_NameItem != null)
                    {
                        if (m_BarOrRodTypeItem.IntValue == 0)
                        {
                            if (m_dictVerticalSH.ContainsKey(m_NameItem.IntValue))
                            {
                                m_selectedSH = m_dictVerticalSH[m_NameItem.IntValue];
                            }
                        }
                        else
                        {
                            if (m_dictHorizonSH.ContainsKey(m_NameItem.IntValue))
                            {
                                m_selectedSH = m_dictHorizonSH[m_NameItem.IntValue];
                            }
                        }
                    }
                    initGeometryParameterInfo();
                    OnPropertyChanged("GeometryParameters");
                    OnPropertyChanged("DataDistanceToStruct");
                }
                else if (m_tabIndex == 1)
                {
                    m_bDisplayLines = false;
                    m_bUseBolt = false;
                    m_bUseBoundary = false;
                    initRootPPInfo();
                }
                else if (m_tabIndex == 2)
                {
                    m_bDisplayLines = false;
                    m_bUseBolt = true;
                    m_bUseBoundary = false;
                    InitialInstallPointInfo();
                }
                OnPropertyChanged("TabIndex");
                GetGeometry();
            }

        }
        /// <summary>
        /// Resolves the name against the dictionary for the current kind. A missing key or a null
        /// value keeps the previous m_selectedSH, and InitialSelectedSH then rebuilds steel lists,
        /// grid and preview for whichever instance is selected. No change notification is raised
        /// for this property itself.
        /// </summary>
        public DropDownDataInt RodOrBarNameItem
        {
            get { return m_NameItem; }
            set
            {
                m_NameItem = value;

                if (m_BarOrRodTypeItem.IntValue == 0)
                {
                    if (m_NameItem!=null && m_dictVerticalSH.ContainsKey(m_NameItem.IntValue))
                    {
                        m_selectedSH = m_dictVerticalSH[m_NameItem.IntValue];
                    }
                }
                else
                {
                    if (m_NameItem!=null && m_dictHorizonSH.ContainsKey(m_NameItem.IntValue))
                    {
                        m_selectedSH = m_dictHorizonSH[m_NameItem.IntValue];
                    }
                }
                
                if (m_selectedSH != null)
                {
                    InitialSelectedSH();
                }
            }
        }

        public List<DropDownDataInt> RodOrBarNameList
        {
            get
            {
                return m_lstRodOrBarName;
            }
        }
        /// <summary>
        /// Labels each vertical by key + 1 with the vertical prefix; key 0 becomes "V1". A new list
        /// replaces the old one on every call.
        /// </summary>
        private void InitialVerticalItemList()
        {
            m_lstRodOrBarName = new List<DropDownDataInt>();

            foreach(var vertical in m_dictVerticalSH)
            {
                DropDownDataInt item = new DropDownDataInt();
                item.IntValue = vertical.Key;

                String strShowName = (item.IntValue+1).ToString();
                strShowName = m_strVertical + strShowName;
                item.ShowName = strShowName;
                m_lstRodOrBarName.Add(item);
            }
        }

        private void InitialHorzizonItemList()
        {
            m_lstRodOrBarName = new List<DropDownDataInt>();
            foreach (var Horizon in m_dictHorizonSH)
            {
                DropDownDataInt item = new DropDownDataInt();
                item.IntValue = Horizon.Key;
                String strShowName = (item.IntValue+1).ToString();

                strShowName = m_strHorizon + strShowName;
                item.ShowName = strShowName;
                m_lstRodOrBarName.Add(item);
            }
        }

        /// <summary>
        /// Reads the first vertical's parameters to find which side it carries: a positive LTDis
        /// marks it left-first, and a positive RTDis overrides that to right-first. The last
        /// vertical's positive Dis (RT wins if both are set) is then stored on the side the first
        /// does not use. Example: first LTDis 200, LT 800; last RTDis 150, RT 500 gives left
        /// 200/800 and right 150/500.
        /// </summary>
        private void GetLTRTValue()
        {
            if (m_shFirst != null)
            {
                Dictionary<string, double> dictFirst = m_shFirst.GetAllParameters();

                if ( dictFirst.ContainsKey(BrabeRex.SHPredefinedParam.pLTDis) && dictFirst[BrabeRex.SHPredefinedParam.pLTDis] > 0)
                {
                    m_dDisLT = dictFirst[BrabeRex.SHPredefinedParam.pLTDis];
                    m_bLeftFirst = true;
                    if (dictFirst.ContainsKey(BrabeRex.SHPredefinedParam.pLT))
                    {
                        m_dLT = dictFirst[BrabeRex.SHPredefinedParam.pLT];
                    }
                }

                if (dictFirst.ContainsKey(BrabeRex.SHPredefinedParam.pRTDis) && dictFirst[BrabeRex.SHPredefinedParam.pRTDis] > 0)
                {
                    m_dDisRT = dictFirst[BrabeRex.SHPredefinedParam.pRTDis];
                    m_bLeftFirst = false;
                    if (dictFirst.ContainsKey(BrabeRex.SHPredefinedParam.pRT))
                    {
                        m_dRT = dictFirst[BrabeRex.SHPredefinedParam.pRT];
                    }
                }
            }

            if (m_shLast != null)
            {
                Dictionary<string, double> dictLast = m_shLast.GetAllParameters();

                double dLTDIS = 0;
                double dLT = 0;
                

                if (dictLast.ContainsKey(BrabeRex.SHPredefinedParam.pLTDis) && dictLast[BrabeRex.SHPredefinedParam.pLTDis] > 0)
                {
                    dLTDIS = dictLast[BrabeRex.SHPredefinedParam.pLTDis];
                    if (dictLast.ContainsKey(BrabeRex.SHPredefinedParam.pLT))
                    {
                        dLT = dictLast[BrabeRex.SHPredefinedParam.pLT];
                    }
                }

                if (dictLast.ContainsKey(BrabeRex.SHPredefinedParam.pRTDis) && dictLast[BrabeRex.SHPredefinedParam.pRTDis] > 0)
                {
                    dLTDIS = dictLast[BrabeRex.SHPredefinedParam.pRTDis];
                    if (dictLast.ContainsKey(BrabeRex.SHPredefinedParam.pRT))
                    {
                        dLT = dictLast[BrabeRex.SHPredefinedParam.pRT];
                    }
                }
                
                // The last vertical's values go to the opposite side, so both end Dis values can
                // be shown together even though each end has only one.
                if (m_bLeftFirst)
                {
                    m_dDisRT = dLTDIS;
                    m_dRT = dLT;
                }
                else
                {
                    m_dDisLT = dLTDIS;
                    m_dLT = dLT;
                }
            }
        }

        public PropertyManageCls LtdRtdProperties
        {
            get 
            { 
                return m_LtdRtdProperties; 
            }
            private set
            {
                m_LtdRtdProperties = value;
                OnPropertyChanged("LtdRtdProperties");
            }
        }

        /// <summary>
        /// Callback of the LtdRtd grid. An LTDis edit changes the first vertical when it is
        /// left-first, or else the last one; any other property name is treated as RTDis with the
        /// roles swapped. The total is kept: LT 800 with Dis 200, and a new Dis of 300, gives LT
        /// 700. The changed vertical and its linked horizontals (with FH reset) are then
        /// recalculated.
        /// </summary>
        private void resetLtRtByPropertyChanged(Property property)
        {
            if (property == null)
            {
                return;
            }
            string strLTDisName = BrabeRex.SHPredefinedParam.pLTDis;
            string strRTDisName = BrabeRex.SHPredefinedParam.pRTDis;
            double dLTAll = m_dLT + m_dDisLT;
            double dRTAll = m_dRT + m_dDisRT;
            double dValue = Convert.ToDouble(property.Value);
            BrabeRex.SHInstance shModify = null;

            int iModify = -1;
            List<int> iHoriModify = new List<int>();
            if ( property.Name == strLTDisName)
            {
                if (m_bLeftFirst)
                {
                    Dictionary<string, double> dictLDis = m_shFirst.GetAllParameters();
                    if (dictLDis.ContainsKey(BrabeRex.SHPredefinedParam.pLT) && dictLDis.ContainsKey(BrabeRex.SHPredefinedParam.pLTDis))
                    {
                        m_dDisLT = dValue;
                        m_dLT = dLTAll - dValue;
                        dictLDis[BrabeRex.SHPredefinedParam.pLTDis] = dValue;
                        dictLDis[BrabeRex.SHPredefinedParam.pLT] = dLTAll - dValue;

                        shModify = m_shFirst;
                        iModify = 0;
                        if (m_dictAffectedVertical.ContainsKey(0))
                        {
                            iHoriModify = m_dictAffectedVertical[0];
                        }
                    }

                    // The dictionary is written back even when LT or LTDis is missing; it then
                    // holds the instance's own values unchanged.
                    m_shFirst.SetOutParams(dictLDis);
                }
                else
                {
                    Dictionary<string, double> dictLDis = m_shLast.GetAllParameters();
                    if (dictLDis.ContainsKey(BrabeRex.SHPredefinedParam.pLT) && dictLDis.ContainsKey(BrabeRex.SHPredefinedParam.pLTDis))
                    {
                        m_dDisLT = dValue;
                        m_dLT = dLTAll - dValue;
                        dictLDis[BrabeRex.SHPredefinedParam.pLTDis] = dValue;
                        dictLDis[BrabeRex.SHPredefinedParam.pLT] = dLTAll - dValue;

                        shModify = m_shLast;
                        // The last vertical is recalculated under m_iLatsVerticalIndex, the same
                        // key RefreshList uses for m_shLast.
                        iModify = m_iLatsVerticalIndex;
                        if (m_dictAffectedVertical.ContainsKey(m_iLatsVerticalIndex))
                        {
                            iHoriModify = m_dictAffectedVertical[m_iLatsVerticalIndex];
                        }
                    }
                    m_shLast.SetOutParams(dictLDis);
                }

            }
            else
            {
                if (!m_bLeftFirst)
                {
                    Dictionary<string, double> dictRDis = m_shFirst.GetAllParameters();
                    if (dictRDis.ContainsKey(BrabeRex.SHPredefinedParam.pRT) && dictRDis.ContainsKey(BrabeRex.SHPredefinedParam.pRTDis))
                    {
                        m_dDisRT = dValue;
                        m_dRT = dRTAll - dValue;
                        dictRDis[BrabeRex.SHPredefinedParam.pRTDis] = dValue;
                        dictRDis[BrabeRex.SHPredefinedParam.pRT] = dRTAll - dValue;

                        shModify = m_shFirst;
                        iModify = 0;
                        if (m_dictAffectedVertical.ContainsKey(0))
                        {
                            iHoriModify = m_dictAffectedVertical[0];
                        }
                    }

                    m_shFirst.SetOutParams(dictRDis);
                }
                else
                {
                    Dictionary<string, double> dictRDis = m_shLast.GetAllParameters();
                    if (dictRDis.ContainsKey(BrabeRex.SHPredefinedParam.pRT) && dictRDis.ContainsKey(BrabeRex.SHPredefinedParam.pRTDis))
                    {
                        m_dDisRT = dValue;
                        m_dRT = dRTAll - dValue;
                        dictRDis[BrabeRex.SHPredefinedParam.pRTDis] = dValue;
                        dictRDis[BrabeRex.SHPredefinedParam.pRT] = dRTAll - dValue;

                        shModify = m_shLast;
                        iModify = m_iLatsVerticalIndex;

                        if (m_dictAffectedVertical.ContainsKey(m_iLatsVerticalIndex))
                        {
                            iHoriModify = m_dictAffectedVertical[m_iLatsVerticalIndex];
                        }
                    }
                    m_shLast.SetOutParams(dictRDis);
                }
            }

            if (shModify != null)
            {
                // shModify is set only when both parameters existed, so nothing is recalculated
                // when the chosen end lacks them.
                ReCalculateSHVertical(iModify);
            }

            if (iHoriModify != null && iHoriModify.Count > 0)
            {
                foreach (int iH in iHoriModify)
                {
                    // true resets the horizontal's FH0/FH1 before re-picking roots.
                    ReCalculateSHHorizon(iH, true);
                }
            }

            
            // The geometry grid is rebuilt because LT and RT shown there changed with the Dis
            // edit. The cache is cleared before GetGeometry so the preview is redrawn instead of
            // read back.
            initGeometryParameterInfo();

            m_dictGeometry.Clear();
            GetGeometry();
        }

        /// <summary>
        /// Builds the LTDis and RTDis rows. A row below 0.0001 is read-only, which means that end
        /// carries no Dis on that side. An editable row gets a LESS condition at its total: LT 800
        /// plus Dis 200 shows the name followed by "(&lt;1000.0)" at precision 1.
        /// </summary>
        private void InitialLtdRtdImformation()
        {
            m_LtdRtdProperties = new PropertyManageCls();
            m_LtdRtdProperties.PropertyValueChanged = resetLtRtByPropertyChanged;
            List<Property> lstProperties = new List<Property>();


            string strLTDis = BrabeRex.SHPredefinedParam.pLTDis;
            string strRTDis = BrabeRex.SHPredefinedParam.pRTDis;


            // MMPrecInUI sets the decimal places of the fixed-point format, so "F2" shows 200 as
            // 200.00.
            string strFormat = string.Format("F{0}", BrabeRex.SHCommonSettings.MMPrecInUI); ;

            double dLTAll = m_dLT + m_dDisLT;
            string strValue = m_dDisLT.ToString(strFormat);
            Property propertyLTDis = new Property(strLTDis, strValue);
            propertyLTDis.ReadOnly = m_dDisLT < 0.0001 ? true : false;
            propertyLTDis.Category = m_strDis;

            if (m_dDisLT > 0.0001)
            {
                propertyLTDis.ValueType = Property.ValueTypeEnum.Double;
                propertyLTDis.DisplayName = strLTDis + "(<" + dLTAll.ToString(strFormat) +")";
                propertyLTDis.Condition = new BrabeRex.DoubleConditionMatch(BrabeRex.Operator.LESS, dLTAll);
                propertyLTDis.ConditionStr = "<" + dLTAll.ToString(strFormat);
            }
            
            lstProperties.Add(propertyLTDis);

            double dRTAll = m_dRT + m_dDisRT;

            strValue = m_dDisRT.ToString(strFormat);
            Property propertyRTDis = new Property(strRTDis, strValue);
            propertyRTDis.ReadOnly = m_dDisRT < 0.0001 ? true : false;
            propertyRTDis.Category = m_strDis;
            if (m_dDisRT > 0.0001)
            {
                propertyRTDis.ValueType = Property.ValueTypeEnum.Double;
                propertyRTDis.DisplayName = strRTDis + "(<" + dRTAll.ToString(strFormat) + ")";
                propertyRTDis.Condition = new BrabeRex.DoubleConditionMatch(BrabeRex.Operator.LESS, dRTAll);
                propertyRTDis.ConditionStr = "<" + dRTAll.ToString(strFormat);
            }
            
            lstProperties.Add(propertyRTDis);


            foreach (Property item in lstProperties)
            {
                m_LtdRtdProperties.Add(item);
            }

            // The field is assigned directly, bypassing the private setter, so the notification is
            // raised here.
            OnPropertyChanged("LtdRtdProperties");
        }

        public PropertyManageCls InstallInfo
        {
            get
            {
                return m_installProperties;
            }
            private set
            {
                m_installProperties = value;
                OnPropertyChanged("InstallInfo");
            }
        }

        /// <summary>
        /// Ignores null. It points m_selectedSH at the chosen vertical and rebuilds the install
        /// grid, which still lists every inner vertical, not only the chosen one.
        /// </summary>
        public DropDownDataInt InstallPointNameItem
        {
            get 
            { 
                return m_installPointItem; 
            }
            
            set
            {
                if (value == null)
                {
                    return;
                }

                m_installPointItem = value;

                if (m_dictVerticalSH.ContainsKey(m_installPointItem.IntValue))
                {
                    m_selectedSH = m_dictVerticalSH[m_installPointItem.IntValue];
                }
                InitialInstallPointInfo();
                OnPropertyChanged("InstallPointNameItem");
            }
        }

        


        /// <summary>
        /// Callback of the install grid. The category "P" + (key + 1) is parsed back to a vertical
        /// key, so "P3" selects key 2, and a category that matches no key stops here. Bolt and
        /// plate rows edited with UIInstallInfoEditor write plate size and bolt layout into the
        /// instance. UISelectSpecEditor rows only set the chosen specification. Install info is
        /// then recalculated.
        /// </summary>
        private void resetInstallInfoByPropertyGridChanged(Property property)
        {

            if (property == null)
            {
                return;
            }
            
            string strCategory = property.Category;

            int iSelectedIndex = -1;
            foreach (var item in m_dictVerticalSH)
            {
                string strTempCategory = (item.Key + 1).ToString();
                strTempCategory = m_strBasePoint + strTempCategory;
                if (strTempCategory == strCategory)
                {
                    iSelectedIndex = item.Key;
                    break;
                }
            }

            if (iSelectedIndex < 0)
            {
                return;
            }

            if (m_dictVerticalSH.ContainsKey(iSelectedIndex))
            {
                m_selectedSH = m_dictVerticalSH[iSelectedIndex];
            }


            // Only bolt and plate rows are processed. Other rows fall through to the cache clear
            // and redraw.
            if (property.Name.Contains(CInstallPropertys.BoltSpeName) || property.Name.Contains(CInstallPropertys.PlateSpeName))
            {
                if (property.Editor == null)
                {
                    return;
                }
                else if (property.Editor is UIInstallInfoEditor)
                {
                    // A value without "@" makes the grid rebuild and return before the cache
                    // clear, so the preview stays as it was.
                    if (!((string)property.Value).Contains("@"))
                    {
                        InitialInstallPointInfo();
                        return;
                    }

                    UIInstallInfoEditor editor = property.Editor as UIInstallInfoEditor;
                    int platePartNo = editor.BoltLayOut.SteelPlatePartId;
                    int boltPartNo = editor.BoltLayOut.BoltPartId;


                    double dLength = 0;
                    double dWidth = 0;
                    editor.BoltLayOut.GetPlateSize(ref dLength, ref dWidth);
                    double dT = editor.Thickness;

                    Dictionary<string, double> plateParams = new Dictionary<string, double>();

                    // Adds plate length, width and thickness for each index 1 to 9 whose parameter
                    // name occurs in the plate spec's UserDef2 text. This applies only when the
                    // plate part exists in both the family and the instance.
                    if (platePartNo > 0)
                    {
                        if (m_selectedSH.FamilyData.SubPartList.ContainsKey(platePartNo))
                        {
                            if (m_selectedSH.InstanceData.SubPartSpecList.ContainsKey(platePartNo))
                            {
                                string strPlateSpec = m_selectedSH.InstanceData.SubPartSpecList[platePartNo].UserDef2;
                                for (int iIndex = 1; iIndex < 10; iIndex++)
                                {
                                    if (strPlateSpec.Contains(BrabeRex.SHPredefinedParam.pSteelPlateLength(iIndex)))
                                    {
                                        plateParams.Add(BrabeRex.SHPredefinedParam.pSteelPlateLength(iIndex), dLength);
                                    }
                                    if (strPlateSpec.Contains(BrabeRex.SHPredefinedParam.pSteelPlateWidth(iIndex)))
                                    {
                                        plateParams.Add(BrabeRex.SHPredefinedParam.pSteelPlateWidth(iIndex), dWidth);
                                    }
                                    if (strPlateSpec.Contains(BrabeRex.SHPredefinedParam.pSteelPlateThickness(iIndex)))
                                    {
                                        plateParams.Add(BrabeRex.SHPredefinedParam.pSteelPlateThickness(iIndex), dT);

                                        double dTInstance = 0;
                                        if (m_selectedSH.GetParameter(BrabeRex.SHPredefinedParam.pSteelPlateThickness(iIndex), ref dTInstance))
                                        {
                                            Math.Abs(dTInstance - dT);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The editor's own point number is always covered. These checks avoid adding a
                    // key that the loop above already added, which Add would reject.
                    if (!plateParams.ContainsKey(BrabeRex.SHPredefinedParam.pSteelPlateLength(editor.PtNo)))
                    {
                        plateParams.Add(BrabeRex.SHPredefinedParam.pSteelPlateLength(editor.PtNo), dLength);
                    }
                    if (!plateParams.ContainsKey(BrabeRex.SHPredefinedParam.pSteelPlateWidth(editor.PtNo)))
                    {
                        plateParams.Add(BrabeRex.SHPredefinedParam.pSteelPlateWidth(editor.PtNo), dWidth);
                    }
                    if (!plateParams.ContainsKey(BrabeRex.SHPredefinedParam.pSteelPlateThickness(editor.PtNo)))
                    {
                        plateParams.Add(BrabeRex.SHPredefinedParam.pSteelPlateThickness(editor.PtNo), dT);
                    }

                    m_selectedSH.SetOutParams(plateParams);


                    // Recomputes the instance from the new parameters before the bolt layouts and
                    // spec text below are read back.
                    ZalveZo.SHInstallLogic.ModifySHParameters(m_selectedSH);
                    foreach (BrabeRex.ShRootInstallInfo shRoot in m_selectedSH.ShRootInstallInfoList)
                    {
                        // Only custom layouts on the same plate part receive the editor's counts,
                        // spacings and margins, and only when the editor's layout is custom too.
                        if (shRoot.m_RootInstallInfo.CurBoltLayout != null &&
                            shRoot.m_RootInstallInfo.CurBoltLayout.SteelPlatePartId == platePartNo &&
                            shRoot.m_RootInstallInfo.CurBoltLayout.LayoutMode == BrabeRex.BoltLayoutMode.Custom && editor.BoltLayOut.LayoutMode == BrabeRex.BoltLayoutMode.Custom)
                        {
                            BrabeRex.BoltRectangleLayout boltLayout = editor.BoltLayOut as BrabeRex.BoltRectangleLayout;
                            BrabeRex.BoltRectangleLayout temp = shRoot.m_RootInstallInfo.CurBoltLayout as BrabeRex.BoltRectangleLayout;
                            temp.HorNum = boltLayout.HorNum;
                            temp.VerNum = boltLayout.VerNum;
                            temp.HorSpace = boltLayout.HorSpace;
                            temp.VerSpace = boltLayout.VerSpace;
                            temp.HorMargin = boltLayout.HorMargin;
                            temp.VerMargin = boltLayout.VerMargin;
                        }
                    }

                    if (property.Name.Contains(CInstallPropertys.PlateSpeName))
                    {
                        string plateModelName = "";
                        if (platePartNo > 0 && m_selectedSH.FamilyData.SubPartList.ContainsKey(platePartNo))
                        {
                            if (m_selectedSH.InstanceData.SubPartSpecList.ContainsKey(platePartNo))
                            {
                                plateModelName = m_selectedSH.InstanceData.SubPartSpecList[platePartNo].Specification;
                            }
                            else if (m_selectedSH.SymbolData.SubPartSpecList.ContainsKey(platePartNo))
                            {
                                plateModelName = m_selectedSH.SymbolData.SubPartSpecList[platePartNo].Specification;
                            }
                        }
                        property.Value = plateModelName;
                    }

                    


                    string boltModelName = "";
                    if (boltPartNo > 0 && m_selectedSH.FamilyData.SubPartList.ContainsKey(boltPartNo))
                    {
                        if (m_selectedSH.InstanceData.SubPartSpecList.ContainsKey(boltPartNo))
                        {
                            BrabeRex.SubPartSpecProperty subSpec = m_selectedSH.InstanceData.SubPartSpecList[boltPartNo];


                            subSpec.Specification = editor.BoltSpec;

                            int iBoltNumber = 0;
                            // The bolt count is the sum over every root install layout using this
                            // bolt part. Example: two roots with four bolts each give Count 8.
                            foreach (BrabeRex.ShRootInstallInfo shRootTemp in m_selectedSH.ShRootInstallInfoList)
                            {
                                if (shRootTemp.m_RootInstallInfo.CurBoltLayout != null && shRootTemp.m_RootInstallInfo.CurBoltLayout.BoltPartId == boltPartNo)
                                {
                                    iBoltNumber += shRootTemp.m_RootInstallInfo.CurBoltLayout.GetBoltNumber();
                                }
                            }
                            subSpec.Count = iBoltNumber;
                            boltModelName = subSpec.Specification;
                        }
                        else if (m_selectedSH.SymbolData.SubPartSpecList.ContainsKey(boltPartNo))
                        {
                            boltModelName = m_selectedSH.SymbolData.SubPartSpecList[boltPartNo].Specification;
                        }
                    }

                    if (property.Name.Contains(CInstallPropertys.BoltSpeName))
                    {
                        // Shows "count*spec": four bolts give "4*" followed by the bolt
                        // specification name.
                        property.Value = editor.BoltLayOut.GetBoltNumber()+"*"+boltModelName;
                    }
                }
                else if (property.Editor is UISelectSpecEditor)
                {
                    UISelectSpecEditor uiEditor = property.Editor as UISelectSpecEditor;
                    int iPartNo = uiEditor.PartNo();
                    if (iPartNo > 0 && m_selectedSH.FamilyData.SubPartList.ContainsKey(iPartNo))
                    {
                        if (m_selectedSH.InstanceData.SubPartSpecList.ContainsKey(iPartNo))
                        {
                            BrabeRex.SubPartSpecProperty subSpec = m_selectedSH.InstanceData.SubPartSpecList[iPartNo];
                            if (uiEditor.SelectedSpecData != null)
                            {
                                subSpec.Specification = uiEditor.SelectedSpecData.Name;
                            }
                        }
                    }
                }


                // Rebuilds the grid only when recalculation succeeds, so a failed calculation
                // leaves the edited rows as they are.
                if (calculateInstallInfo_inner(m_selectedSH, true))
                {
                    InitialInstallPointInfo();
                }
            }
            

            m_dictGeometry.Clear();
            GetGeometry();
        }

        /// <summary>
        /// Builds the install grid from every vertical not flagged non-inner; a vertical with no
        /// flag counts as inner. Each vertical's rows get the category "P" + (key + 1), replacing
        /// the categories that ConvertToProperties set, so the callback can map rows back to keys.
        /// </summary>
        private void InitialInstallPointInfo()
        {
            m_installProperties = new PropertyManageCls();
            m_installProperties.PropertyValueChanged = resetInstallInfoByPropertyGridChanged;
            List<Property> lstProperties = new List<Property>();
            
            foreach (var item in m_dictVerticalSH)
            {

                if (m_dictVerticalIsInner.ContainsKey(item.Key) && !m_dictVerticalIsInner[item.Key])
                {
                    continue;
                }

                int i = item.Key + 1;
                string strCategory = i.ToString();
                strCategory = m_strBasePoint + strCategory;

                List<Property> lstTemp = null;

                BrabeRex.SHInstance shCur = item.Value;
                List<BrabeRex.ShRootInstallInfo> lstInstall = shCur.ShRootInstallInfoList;

                // With two root install infos, one is dropped from the list taken from
                // ShRootInstallInfoList before conversion. Mode 0 keeps the lower one and mode 1
                // the higher. Equal heights drop index 1 in mode 0 and index 0 in mode 1.
                if (lstInstall.Count == 2)
                {
                    if (lstInstall[0].Basepoint.Z > lstInstall[1].Basepoint.Z)
                    {
                        if (m_iSupportHanger == 0)
                        {
                            lstInstall.RemoveAt(0);
                        }
                        else
                        {
                            lstInstall.RemoveAt(1);
                        }
                    }
                    else
                    {
                        if (m_iSupportHanger == 1)
                        {
                            lstInstall.RemoveAt(0);
                        }
                        else
                        {
                            lstInstall.RemoveAt(1);
                        }
                    }
                }

                if (lstInstall != null && lstInstall.Count > 0)
                {
                    lstTemp = CInstallPropertys.ConvertToProperties(shCur, lstInstall, new List<BrabeRex.SHInstance>(),m_installWnd );


                }

                if (lstTemp != null)
                {
                    foreach (Property item1 in lstTemp)
                    {
                        item1.Category = strCategory;
                        lstProperties.Add(item1);
                    }
                }
            }

            foreach (Property item in lstProperties)
            {
                m_installProperties.Add(item);
            }

            OnPropertyChanged("InstallInfo");
        }

        /// <summary>
        /// Builds install rows for m_selectedSH only and keeps just the categories that contain a
        /// bolt spec row. With breset or an empty grid it makes a new grid under the install
        /// combo's name. Otherwise it copies values by row name into the existing grid. It returns
        /// early when there are no rows or no install combo item.
        /// </summary>
        private void initInstallPPInfo(bool breset)
        {
            BrabeRex.SHInstance shCur = m_selectedSH;
            List<BrabeRex.ShRootInstallInfo> lstInstall = shCur.ShRootInstallInfoList;

            List<Property> lstTemp = null;
            if (lstInstall != null && lstInstall.Count > 0)
            {
                lstTemp = CInstallPropertys.ConvertToProperties(shCur, lstInstall, new List<BrabeRex.SHInstance>() , m_installWnd );
            }


            if (lstTemp == null)
            {
                return;
            }

            // Marks a category true once any row in it is a bolt spec row. Rows of unmarked
            // categories are left out below.
            Dictionary<string, bool> dictBE = new Dictionary<string, bool>();
            foreach(Property item in lstTemp)
            {
                string strCategory = item.Category;
                if (!dictBE.ContainsKey(strCategory))
                {
                    dictBE.Add(strCategory, false);
                }
                if (item.Name.Contains(CInstallPropertys.BoltSpeName))
                {
                    dictBE[strCategory] = true;
                }
            }

            if (m_installPointItem == null)
            {
                return;
            }

            if (breset || m_installProperties == null || m_installProperties.Count == 0)
            {
                m_installProperties = new PropertyManageCls();
                m_installProperties.PropertyValueChanged = resetInstallInfoByPropertyGridChanged;

                

                foreach(Property item in lstTemp)
                {
                    if (dictBE.ContainsKey(item.Category) && dictBE[item.Category])
                    {
                        item.Category = m_installPointItem.ShowName;
                        m_installProperties.Add(item);
                    }
                }


                OnPropertyChanged("InstallInfo");
                return;
            }

            for (int i = 0; i < m_installProperties.Count; i++)
            {
                Property item = m_installProperties[i];
                foreach (Property item1 in lstTemp)
                {
                    if (dictBE.ContainsKey(item1.Category) && dictBE[item1.Category] )
                    {
                        if (item.Name == item1.Name)
                        {
                            item.Value = item1.Value;
                            item.Category = m_installPointItem.ShowName;
                            break;
                        }
                    }
                }
            }
            OnPropertyChanged("InstallInfo");
        }

        public PropertyManageCls GeometryParameters
        {
            get
            {
                return m_geometryParameterProperties;

            }
            private set
            {
                m_geometryParameterProperties = value;
                OnPropertyChanged("GeometryParameters");
            }
        }

        /// <summary>
        /// Decides the read-only parameters, then builds the geometry grid for m_selectedSH.
        /// Example: a mode-1 inner vertical with two install points gets VT, END, ED and FH0
        /// read-only and keeps FH1 editable. Repeated names do no harm because GeometryGroup only
        /// tests membership.
        /// </summary>
        private void initGeometryParameterInfo()
        {
            List<Property> lstProperties = new List<Property>();
            List<string> lstReadonlyNames = new List<string>();

            // A horizontal shows LED, RED, FH0 and FH1 as read-only.
            if (m_BarOrRodTypeItem.IntValue == 1)
            {
                lstReadonlyNames.Add(BrabeRex.SHPredefinedParam.pLED);
                lstReadonlyNames.Add(BrabeRex.SHPredefinedParam.pRED);
                lstReadonlyNames.Add(BrabeRex.SHPredefinedParam.pFH0);
                lstReadonlyNames.Add(BrabeRex.SHPredefinedParam.pFH1);
            }
            else
            {
                int iIndex = -1;
                if (m_NameItem != null)
                {
                    iIndex = m_NameItem.IntValue;
                }
                lstReadonlyNames.Add(BrabeRex.SHPredefinedParam.pVT);
                if (m_iSupportHanger == 0)
                {
                    lstReadonlyNames.Add(BrabeRex.SHPredefinedParam.pEND);
                    lstReadonlyNames.Add(BrabeRex.SHPredefinedParam.pED);
                }
                // m_selectedSH must be set here; the install point count is read without a check.
                if (m_selectedSH.InstanceData.InstallPointsList.Count == 2)
                {
                    if (m_iSupportHanger == 0)
                    {
                        lstReadonlyNames.Add(BrabeRex.SHPredefinedParam.pFH1);
                    }
                    else
                    {
                        lstReadonlyNames.Add(BrabeRex.SHPredefinedParam.pEND);
                        lstReadonlyNames.Add(BrabeRex.SHPredefinedParam.pED);
                        lstReadonlyNames.Add(BrabeRex.SHPredefinedParam.pFH0);
                    }
                }

                // A vertical flagged non-inner cannot edit FH0 or FH1 at all.
                if (iIndex != -1)
                {
                    if (m_dictVerticalIsInner.ContainsKey(iIndex))
                    {
                        if (!m_dictVerticalIsInner[iIndex])
                        {
                            lstReadonlyNames.Add(BrabeRex.SHPredefinedParam.pFH0);
                            lstReadonlyNames.Add(BrabeRex.SHPredefinedParam.pFH1);
                        }
                    }
                }

            }
            GeometryGroup(m_selectedSH, lstReadonlyNames, lstProperties);

            m_geometryParameterProperties = new PropertyManageCls();
            m_geometryParameterProperties.PropertyValueChanged = resetProductByPropertyGrid;

            foreach (Property item in lstProperties)
            {
                m_geometryParameterProperties.Add(item);
            }
            OnPropertyChanged("GeometryParameters");
        }

        /// <summary>
        /// Moves the vertical's root plane by the FH change and re-picks its roots. With two
        /// install infos FH0 is ignored in mode 1, since FH0 is then read-only in the grid.
        /// </summary>
        private void resetRootPlaneByFH(string strValue, double dOldFH, double dNewFH, BrabeRex.SHInstance shVertical)
        {
            string strPlaneName = "";
            BrabeRex.PlaneReference pfTemp = null;

            // The two-install case is tested on m_selectedSH, which the only caller shown here
            // passes as shVertical.
            if (m_selectedSH.ShRootInstallInfoList.Count == 2)
            {
                if (strValue == BrabeRex.SHPredefinedParam.pFH0 && m_iSupportHanger == 1)
                {
                    return;
                }
            }

            //根据证明和FH值修改RootPlane
            Dictionary<string, BrabeRex.PlaneReference> dictRootP = shVertical.InstanceData.RootPlanes;

            // Only one or two root planes are handled. With two, the loop keeps the higher plane
            // in mode 1 and the lower in mode 0; when the second plane fails that test the first
            // stays chosen.
            if (dictRootP.Count == 1)
            {
                foreach(var item in dictRootP)
                {
                    strPlaneName = item.Key;
                    break;
                }
            }
            else if (dictRootP.Count == 2)
            {
                foreach (var item in dictRootP)
                {
                    if (pfTemp == null)
                    {
                        pfTemp = item.Value;
                        strPlaneName = item.Key;
                    }
                    else
                    {

                        if (item.Value.GeometryPlane.OrginalPt.Z > pfTemp.GeometryPlane.OrginalPt.Z)
                        {
                            if (m_iSupportHanger == 1)
                            {
                                strPlaneName = item.Key;
                                break;
                            }
                        }
                        else
                        {
                            if (m_iSupportHanger == 0)
                            {
                                strPlaneName = item.Key;
                                break;
                            }
                        }

                    }
                    
                }
            }

            if (dictRootP.ContainsKey(strPlaneName))
            {
                BrabeRex.Vector3D ptNormal = dictRootP[strPlaneName].GeometryPlane.Normal;
                BrabeRex.Point3D ptPt = dictRootP[strPlaneName].GeometryPlane.OrginalPt;
                // Mode 0 lowers the plane by the FH increase and mode 1 raises it. Example: FH 500
                // to 700 in mode 0 moves Z down by 200.
                if (m_iSupportHanger == 0)
                {
                    ptPt.Z -= (dNewFH - dOldFH);
                }
                else
                {
                    ptPt.Z += (dNewFH - dOldFH);
                }


                // Clearing the IDs and setting the type to VERTICALPIPE detaches the moved plane
                // from the element it was taken from.
                dictRootP[strPlaneName].ID = null;
                dictRootP[strPlaneName].LinkInstanceID = null;
                dictRootP[strPlaneName].GeometryPlane.OrginalPt = ptPt;
                dictRootP[strPlaneName].RootType = BrabeRex.RootPartType.VERTICALPIPE;
                shVertical.InstanceData.RootPlanes[strPlaneName].GeometryPlane = dictRootP[strPlaneName].GeometryPlane;
            }
            

            // The result is stored under the name combo's key, which assumes shVertical is the
            // name-combo selection.
            int iIndex = m_NameItem.IntValue;
            BrabeRex.MEPDataList pipeDatasTemp = new BrabeRex.MEPDataList();
            foreach (var item in shVertical.MEPPipeNoList.Values.ToList())
            {
                pipeDatasTemp.Add(item);
            }

            m_selRootInfos.Clear();
            List<BrabeRex.SHRootInfo> shRoots = new List<BrabeRex.SHRootInfo>();
            Boolean bIsToRight = true;
            BrabeRex.Plane curRootPlane = new BrabeRex.Plane();
            // Unlike ReCalculateSHVertical, this re-pick offers m_lstHorizonRoot as roots, not the
            // horizontals listed in m_dictVerticalHorizon.
            ZalveZo.SHInstallLogic.AutoPickRootAndSecPlaneByDir(pipeDatasTemp, shVertical, bIsToRight, m_lstHorizonRoot, null,
                m_ptRef, ref shRoots, ref curRootPlane);

            double dDot = 0.01;

            // Tries the right-hand direction first. When the picked plane faces against m_selPlane
            // within 0.01, it retries to the left with empty results.
            if (RenroTix.SHGeometryUitl.IsOpposite(curRootPlane.Normal, m_selPlane.Normal,dDot))
            {
                curRootPlane = new BrabeRex.Plane();
                shRoots.Clear();
                ZalveZo.SHInstallLogic.AutoPickRootAndSecPlaneByDir(pipeDatasTemp, shVertical, !bIsToRight, m_lstHorizonRoot, null,
                m_ptRef, ref shRoots, ref curRootPlane);
            }

            if (iIndex > -1)
            {
                if (m_dictRootInfos.ContainsKey(iIndex))
                {
                    m_dictRootInfos[iIndex] = shRoots;
                }
            }


            calculateInstallInfo_inner(shVertical, true);
        }

        /// <summary>
        /// Called after LT or RT of an end vertical changes in the geometry grid. It moves the
        /// change into the matching Dis so the total stays fixed: LT 800 and Dis 200 with a new LT
        /// of 900 give Dis 100. A side whose Dis is below 0.05 is not touched, because that end
        /// carries no Dis.
        /// </summary>
        private void resetLtdRtd(string strName, Double dValue)
        {
            double dMinDis = 0.05;
            int iCurIndex = m_NameItem.IntValue;
            Dictionary<string, double> dictFirst = m_shFirst.GetAllParameters();
            Dictionary<string, double> dictLast = m_shLast != null ? m_shLast.GetAllParameters() : new Dictionary<string, double>();
            if (strName == BrabeRex.SHPredefinedParam.pLT)
            {
                if (m_dDisLT < dMinDis)
                {
                    return;
                }

                // Applies only to key 0 when that end carries the side, or to the key one below
                // the vertical count when the other end does.
                if ((iCurIndex == 0 && dictFirst.ContainsKey(BrabeRex.SHPredefinedParam.pLT) && dictFirst.ContainsKey(BrabeRex.SHPredefinedParam.pLTDis) && m_bLeftFirst) ||
                    (iCurIndex == m_dictVerticalSH.Count - 1 && dictLast.ContainsKey(BrabeRex.SHPredefinedParam.pLT) && dictLast.ContainsKey(BrabeRex.SHPredefinedParam.pLTDis) && !m_bLeftFirst) )
                {
                    m_dDisLT = m_dDisLT + m_dLT - dValue;
                    m_dLT = dValue;
                }
            }
            else if (strName == BrabeRex.SHPredefinedParam.pRT)
            {
                if (m_dDisRT < dMinDis)
                {
                    return;
                }

                if ((iCurIndex == 0 && dictFirst.ContainsKey(BrabeRex.SHPredefinedParam.pRT) && dictFirst.ContainsKey(BrabeRex.SHPredefinedParam.pRTDis) && !m_bLeftFirst) ||
                   (iCurIndex == m_dictVerticalSH.Count - 1 && dictLast.ContainsKey(BrabeRex.SHPredefinedParam.pRT) && dictLast.ContainsKey(BrabeRex.SHPredefinedParam.pRTDis) && m_bLeftFirst))
                {
                    m_dDisRT = m_dDisRT + m_dRT - dValue;
                    m_dRT = dValue;
                }
            }

            // Rebuilds the LtdRtd grid so its read-only state and "<total" bounds follow the new
            // values.
            InitialLtdRtdImformation();
        }

        /// <summary>
        /// 判断水平吊架是否受影响竖吊架修改
        /// </summary>
        /// <param name="iVertical">竖吊架</param>
        /// <param name="iHorizon">水平吊架</param>
        /// <returns></returns>
        private bool JudgeHorizonAffectedVertical(int iVertical, int iHorizon)
        {
            // True only when m_dictVerticalHorizon lists this horizontal under the vertical.
            if (m_dictVerticalHorizon.ContainsKey(iVertical))
            {
                if (m_dictVerticalHorizon[iVertical].Contains(iHorizon))
                {
                    return true;
                }

                return false;
            }
            return false;
        }

        /// <summary>
        /// True only when m_dictHorizonVertical lists the vertical under the horizontal, that is
        /// when m_dictAffectedVertical links the vertical to it.
        /// </summary>
        private bool JudgeVerticalAffectedHorizon(int iVertical, int iHorizon)
        {
            if (m_dictHorizonVertical.ContainsKey(iHorizon))
            {
                if (m_dictHorizonVertical[iHorizon].Contains(iVertical))
                {
                    return true;
                }

                return false;
            }
            return false;
        }

        /// <summary>
        /// Callback of the geometry grid. It writes the value into m_selectedSH, applies it through
        /// ModifySHParameters and updates neighbours according to the parameter name. LT/RT on a
        /// vertical recalculates it and its linked horizontals. FH0/FH1 moves its root plane, and
        /// VT on a horizontal spreads to verticals. Other names are only written and redrawn.
        /// </summary>
        private void resetProductByPropertyGrid(Property property)
        {
            //几何尺寸修改时
            string strName = property.Name;
            double dValue = Convert.ToDouble(property.Value);

            // The old value is needed for the FH delta in resetRootPlaneByFH; a parameter that
            // wasn't present counts as 0.
            double dOldValue = 0;
            if (m_BarOrRodTypeItem.IntValue == 0 )
            {
                Dictionary<string, double> parameters = m_selectedSH.GetAllParameters();
                if (parameters.ContainsKey(strName))
                {
                    dOldValue = parameters[strName];
                }
                parameters[strName] = dValue;

                

                m_selectedSH.SetOutParams(parameters);
                ZalveZo.SHInstallLogic.ModifySHParameters(m_selectedSH);
                int iNIndex = m_NameItem.IntValue;
                if ( strName == BrabeRex.SHPredefinedParam.pLT  ||
                    strName == BrabeRex.SHPredefinedParam.pRT )
                { 
                    ReCalculateSHVertical(iNIndex);

                    if (m_dictAffectedVertical.ContainsKey(iNIndex))
                    {
                        foreach(int iH in m_dictAffectedVertical[iNIndex])
                        {
                            ReCalculateSHHorizon( iH, true);
                        }
                    }

                    // Only the first and last key by count are end verticals whose LT/RT shares a
                    // total with a Dis value.
                    if (iNIndex == 0 || iNIndex == m_dictVerticalSH.Count - 1)
                    {
                        resetLtdRtd(strName, dValue);
                    }
                }
                else if ( strName == BrabeRex.SHPredefinedParam.pFH0 || strName == BrabeRex.SHPredefinedParam.pFH1)
                {
                    resetRootPlaneByFH(strName, dOldValue,dValue,m_selectedSH);
                }
            }
            else
            {
                Dictionary<string, double> parameters = m_selectedSH.GetAllParameters();
                parameters[strName] = dValue;

                m_selectedSH.SetOutParams(parameters);
                ZalveZo.SHInstallLogic.ModifySHParameters(m_selectedSH);
                int iNIndex = m_NameItem.IntValue;
                if (strName == BrabeRex.SHPredefinedParam.pVT)
                {
                    if (m_dictAffectedHorizon.ContainsKey(iNIndex))
                    {
                        List<int> iVertiList = m_dictAffectedHorizon[iNIndex];
                        List<int> iAffectedList = new List<int>();
                        List<int> iNotAffectedList = new List<int>();

                        // Splits the horizontal's verticals into those that m_dictHorizonVertical
                        // also links to it, and the rest.
                        foreach (int item in iVertiList)
                        {
                            if (JudgeVerticalAffectedHorizon(item, iNIndex))
                            {
                                iAffectedList.Add(item);
                            }
                            else
                            {
                                iNotAffectedList.Add(item);
                            }
                        }

                        // Linked verticals take the new VT and are recalculated before the
                        // horizontal. ReCalculateSHHorizon offers exactly these verticals as its
                        // roots, so they are already updated when it runs.
                        if (iAffectedList.Count > 0)
                        {
                            foreach (int item in iAffectedList)
                            {
                                if (m_dictVerticalSH.ContainsKey(item))
                                {
                                    BrabeRex.SHInstance shV = m_dictVerticalSH[item];
                                    Dictionary<string, double> dictV = shV.GetAllParameters();
                                    if (dictV.ContainsKey(BrabeRex.SHPredefinedParam.pVT))
                                    {
                                        dictV[BrabeRex.SHPredefinedParam.pVT] = dValue;
                                    }
                                    shV.SetOutParams(dictV);
                                    ZalveZo.SHInstallLogic.ModifySHParameters(shV);

                                    ReCalculateSHVertical(item);
                                }
                            }
                        }

                        // false keeps the horizontal's own FH values; only the LT/RT and steel
                        // paths reset them.
                        ReCalculateSHHorizon(iNIndex, false);

                        // The remaining verticals keep their own VT and are only recalculated,
                        // after the horizontal.
                        if (iNotAffectedList.Count > 0)
                        {
                            foreach (int item in iNotAffectedList)
                            {
                                if (m_dictVerticalSH.ContainsKey(item))
                                {
                                    BrabeRex.SHInstance shV = m_dictVerticalSH[item];

                                    List<BrabeRex.SHInstance> lstTemp = new List<BrabeRex.SHInstance>();
                                    if (m_dictVerticalHorizon.ContainsKey(item))
                                    {
                                        List<int> lstIntemp = m_dictVerticalHorizon[item];
                                        foreach (int horizonIndex in lstIntemp)
                                        {
                                            if (m_dictHorizonSH.ContainsKey(horizonIndex))
                                            {
                                                lstTemp.Add(m_dictHorizonSH[horizonIndex]);
                                            }
                                        }
                                    }

                                    ReCalculateSHVertical(item);
                                }
                            }
                        }
                    }
                    else
                    {
                        // A horizontal without affected verticals is recalculated alone.
                        if (m_dictHorizonSH.ContainsKey(iNIndex))
                        {
                            ReCalculateSHHorizon(iNIndex, false);
                        }
                    }
                }
            }

            m_dictGeometry.Clear();
            GetGeometry();
        }

        /// <summary>
        /// "Middle" here means exactly two install points, which several branches treat as a
        /// vertical with roots at both ends.
        /// </summary>
        private bool JudgeVerticalIsMiddle(BrabeRex.SHInstance shV)
        {
            if (shV.InstanceData.InstallPointsList.Count == 2)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Turns the instance's property parameters into grid rows; the first list is editable
        /// unless excluded, and the second list is always read-only. The absolute FH bound of the
        /// named vertical is attached as a "&gt;" condition when above 0.05. Example: a stored
        /// bound of -350 shows the FH name followed by "(&gt;350.0)". Parameters that GetParameter
        /// cannot read are skipped.
        /// </summary>
        private void GeometryGroup(BrabeRex.SHInstance shInstance, List<string> readOnlyParams, List<Property> retProperties)
        {


            int iIndex = 0;
            Double dFH = 0;
            if (m_NameItem != null)
            {
                iIndex = m_NameItem.IntValue;
            }

            if (m_BarOrRodTypeItem.IntValue == 0 && m_dictVertcialFH.ContainsKey(iIndex))
            {
                dFH = Math.Abs(m_dictVertcialFH[iIndex]);
            }
            
            System.Resources.ResourceManager resource = BrabeRex.SHCommonSettings.SHResourceManager;
            string strFormat = string.Format("F{0}", BrabeRex.SHCommonSettings.MMPrecInUI);

            List<string> lstParas = new List<string>();
            List<string> lstOthers = new List<string>();

            ZalveZo.SHInstallLogic.GetInstancePropertyParameters(shInstance, ref lstParas, ref lstOthers);

            // Families in HORIZON install mode never show the two angle parameters.
            if (shInstance.FamilyData.InstallMode == BrabeRex.SHInstallMode.HORIZON)
            {
                if (lstParas.Contains(BrabeRex.SHPredefinedParam.pHorAngle))
                {
                    lstParas.Remove(BrabeRex.SHPredefinedParam.pHorAngle);
                }
                if (lstParas.Contains(BrabeRex.SHPredefinedParam.pVerAngle))
                {
                    lstParas.Remove(BrabeRex.SHPredefinedParam.pVerAngle);
                }
            }

            List<string> lstFH = new List<string>();
            // FH for floors 2 to 10 is always read-only.
            for (int i = 2; i <= 10; i++)
            {
                lstFH.Add(BrabeRex.SHPredefinedParam.pFHFloor(i));
            }

            foreach (string item in lstParas)
            {
                bool bReadOnly = false;
                
                if (readOnlyParams != null && readOnlyParams.Contains(item))
                {
                    bReadOnly = true;
                }
                if (lstFH.Contains(item))
                {
                    bReadOnly = true;
                }

                Double dValue = 0;
                if (shInstance.GetParameter(item, ref dValue))
                {
                    string strValue = dValue.ToString(strFormat);

                    Property property = new Property(item, strValue, bReadOnly, true);
                    property.ValueType = Property.ValueTypeEnum.Double;

                    

                    // The tab prefixes change only DisplayName; Name keeps the plain parameter
                    // name that the callbacks compare against.
                    if (string.Compare(item, BrabeRex.SHPredefinedParam.pLT, true) == 0)
                    {
                        
                        property.DisplayName = "\t\t\t" + item;
                    }
                    else if (string.Compare(item, BrabeRex.SHPredefinedParam.pRT, true) == 0)
                    {
                        property.DisplayName = "\t\t" + item;
                    }
                    else if (string.Compare(item, BrabeRex.SHPredefinedParam.pVT, true) == 0)
                    {
                        property.DisplayName = "\t" + item;
                    }
                    else if (string.Compare(item, BrabeRex.SHPredefinedParam.pFH0, true) == 0)
                    {
                        property.DisplayName = BrabeRex.SHPredefinedParam.pFH0;
                        // FH0 gets the bound with one install point, or with two in mode 0; FH1
                        // gets it only with two install points in mode 1.
                        if (shInstance.InstanceData.InstallPointsList.Count == 1)
                        {
                            if (dFH > 0.05)
                            {
                                property.DisplayName += ("(>" + dFH.ToString(strFormat) + ")");

                                property.Condition = new BrabeRex.DoubleConditionMatch(BrabeRex.Operator.BIGGER, dFH);
                                property.ConditionStr = ">" + dFH.ToString(strFormat);
                            }
                        }
                        else if (shInstance.InstanceData.InstallPointsList.Count == 2)
                        {
                            if (dFH > 0.05 && m_iSupportHanger == 0)
                            {
                                property.DisplayName += ("(>" + dFH.ToString(strFormat) + ")");
                                property.Condition = new BrabeRex.DoubleConditionMatch(BrabeRex.Operator.BIGGER, dFH);
                                property.ConditionStr = ">" + dFH.ToString(strFormat);
                            }
                        }
                    }
                    else if (string.Compare(item, BrabeRex.SHPredefinedParam.pFH1, true) == 0)
                    {
                        property.DisplayName = BrabeRex.SHPredefinedParam.pFH1;
                        if (shInstance.InstanceData.InstallPointsList.Count == 2)
                        {
                            if (dFH > 0.05 && m_iSupportHanger == 1)
                            {
                                property.DisplayName += ("(>" + dFH.ToString(strFormat) + ")");
                                property.Condition = new BrabeRex.DoubleConditionMatch(BrabeRex.Operator.BIGGER, dFH);
                                property.ConditionStr = ">" + dFH.ToString(strFormat);
                            }
                        }
                    }
                    else
                    {
                        property.DisplayName =item;
                    }

                    property.Category =resource.GetString( "UI_GeometryParam");
                    retProperties.Add(property);
                }
            }

            foreach (string item in lstOthers)
            {
                Double dValue = 0;


                if (shInstance.GetParameter(item, ref dValue))
                {
                    string strValue = dValue.ToString(strFormat);

                    Property property = new Property(item, strValue, true, true);
                    property.ValueType = Property.ValueTypeEnum.Double;
                    property.Category = resource.GetString( "UI_GeometryParam");


                    if (string.Compare(item, BrabeRex.SHPredefinedParam.pLT, true) == 0)
                    {

                        property.DisplayName = "\t\t\t" + item;
                    }
                    else if (string.Compare(item, BrabeRex.SHPredefinedParam.pRT, true) == 0)
                    {
                        property.DisplayName = "\t\t" + item;
                    }
                    else if (string.Compare(item, BrabeRex.SHPredefinedParam.pVT, true) == 0)
                    {
                        property.DisplayName = "\t" + item;
                    }
                    else if (string.Compare(item, BrabeRex.SHPredefinedParam.pFH0, true) == 0)
                    {
                        property.DisplayName = BrabeRex.SHPredefinedParam.pFH0;
                        if (shInstance.InstanceData.InstallPointsList.Count == 1)
                        {
                            if (dFH > 0.05)
                            {
                                property.DisplayName += ("(>" + dFH.ToString(strFormat) + ")");

                                property.Condition = new BrabeRex.DoubleConditionMatch(BrabeRex.Operator.BIGGER, dFH);
                                property.ConditionStr = ">" + dFH.ToString(strFormat);
                            }
                        }
                    }
                    else if (string.Compare(item, BrabeRex.SHPredefinedParam.pFH1, true) == 0)
                    {
                        property.DisplayName = BrabeRex.SHPredefinedParam.pFH1;
                        if (shInstance.InstanceData.InstallPointsList.Count == 2)
                        {
                            // In the read-only list FH1 takes the bound with two install points in
                            // either mode.
                            if (dFH > 0.05 )
                            {
                                property.DisplayName += ("(>" + dFH.ToString(strFormat) + ")");
                                property.Condition = new BrabeRex.DoubleConditionMatch(BrabeRex.Operator.BIGGER, dFH);
                                property.ConditionStr = ">" + dFH.ToString(strFormat);
                            }
                        }
                    }
                    else
                    {
                        property.DisplayName = item;
                    }

                    retProperties.Add(property);
                }
            }
        }

        private void HorSteelTypeChanged()
        {
            initSteelMaterialList();
        }

        /// <summary>
        /// Carries placement, root id, pipes and root install infos over to a replacement instance
        /// by assignment; a null copy is ignored.
        /// </summary>
        private void CopySelectedSHInstanceCalculate(BrabeRex.SHInstance shCur, BrabeRex.SHInstance shCopy)
        {
            if (shCopy == null)
            {
                return;
            }

            shCopy.InstancePlacement = shCur.InstancePlacement;
            shCopy.RootSHID = shCur.RootSHID;
            shCopy.MEPPipeNoList = shCur.MEPPipeNoList;
            shCopy.ShRootInstallInfoList = shCur.ShRootInstallInfoList;
        }

        private void ModifedEDWhileChangeSteel()
        {
        }

        /// <summary>
        /// Copies the shared dimensions from the old instance where both define them. ED and END
        /// are mapped onto each other when the new instance uses the other name. Example: old ED
        /// 50, new has only END, so END becomes 50. If the old instance has both and the new has
        /// both, END is copied from END.
        /// </summary>
        private void CopyTwoParameterDict(BrabeRex.SHInstance shNew, BrabeRex.SHInstance shOld)
        {
            Dictionary<string, double> dictOld = shOld.GetAllParameters();
            Dictionary<string, double> dictNew = shNew.GetAllParameters();

            List<string> lstSameNames = new List<string>();
            lstSameNames.Add(BrabeRex.SHPredefinedParam.pVT);
            lstSameNames.Add(BrabeRex.SHPredefinedParam.pLT);
            lstSameNames.Add(BrabeRex.SHPredefinedParam.pRT);
            lstSameNames.Add(BrabeRex.SHPredefinedParam.pFH1);
            lstSameNames.Add(BrabeRex.SHPredefinedParam.pFH0);
            lstSameNames.Add(BrabeRex.SHPredefinedParam.pLED);
            lstSameNames.Add(BrabeRex.SHPredefinedParam.pRED);

            foreach (string strName in lstSameNames)
            {
                if (dictOld.ContainsKey(strName) && dictNew.ContainsKey(strName))
                {
                    dictNew[strName] = dictOld[strName];
                }
            }

            string strED = BrabeRex.SHPredefinedParam.pED;
            string strEND = BrabeRex.SHPredefinedParam.pEND;

            if (dictOld.ContainsKey(strED) && dictNew.ContainsKey(strED))
            {
                dictNew[strED] = dictOld[strED];
            }
            else if (dictOld.ContainsKey(strED) && !dictNew.ContainsKey(strED) && dictNew.ContainsKey(strEND))
            {
                dictNew[strEND] = dictOld[strED];
            }

            if (dictOld.ContainsKey(strEND) && dictNew.ContainsKey(strEND))
            {
                dictNew[strEND] = dictOld[strEND];
            }
            else if (dictOld.ContainsKey(strEND) && !dictNew.ContainsKey(strEND) && dictNew.ContainsKey(strED))
            {
                dictNew[strED] = dictOld[strEND];
            }

            shNew.SetOutParams(dictNew);
        }

        /// <summary>
        /// Replaces m_selectedSH with a new instance of the chosen shape's family, using its first
        /// symbol; a horizontal uses CROSSBAR and a vertical uses its m_dictRodType entry. It
        /// returns without change when the shape is already in use or no family or symbol exists.
        /// The old instance is taken out of m_lstHorizonRoot and m_SHList and the new one added
        /// back, so drawing and root picking see only the replacement.
        /// </summary>
        private void ChangeSteelShape()
        {
            string strOldShape = GetSteelShapeName(m_selectedSH);
            if (m_SteelShapeItemHor != null && strOldShape == m_SteelShapeItemHor.StrValue)
            {
                return;
            }

            BrabeRex.SHRodAndBarType rodType = BrabeRex.SHRodAndBarType.NONE;
            if (m_BarOrRodTypeItem.IntValue == 1)
            {
                rodType = BrabeRex.SHRodAndBarType.CROSSBAR;
            }
            else if (m_NameItem != null)
            {
                int iIndex = m_NameItem.IntValue;
                if (m_dictRodType.ContainsKey(iIndex))
                {
                    rodType = m_dictRodType[iIndex];
                }
            }

            if (!m_allSteelRodAndBar.ContainsKey(m_SteelShapeItemHor.StrValue))
            {
                return;
            }

            Dictionary<BrabeRex.SHRodAndBarType, BrabeRex.SHFamily> dictFamilies = m_allSteelRodAndBar[m_SteelShapeItemHor.StrValue];
            if (!dictFamilies.ContainsKey(rodType))
            {
                return;
            }

            BrabeRex.SHFamily shFamily = dictFamilies[rodType];
            if (shFamily == null)
            {
                return;
            }

            List<BrabeRex.SHSymbolProperty> lstSymbols = shFamily.SymbolDataList.Values.ToList();
            if (lstSymbols.Count < 1)
            {
                return;
            }

            BrabeRex.SHInstance shOld = m_selectedSH;
            BrabeRex.SHInstance shNew = ZalveZo.SHAutoIntergratedLogic.CreateSHInstance(shFamily, lstSymbols[0].ID);
            if (shNew == null)
            {
                return;
            }

            CopySelectedSHInstanceCalculate(m_selectedSH, shNew);

            bool bHorizonRoot = false;
            if (m_lstHorizonRoot != null && m_lstHorizonRoot.Contains(m_selectedSH))
            {
                bHorizonRoot = true;
                m_lstHorizonRoot.Remove(m_selectedSH);
            }

            m_SHList.Remove(m_selectedSH);
            m_selectedSH = shNew;
            SetSteelParameters(m_selectedSH);
            // Dimensions are copied before recalculation so root picking starts from the old
            // sizes. The second copy after recalculation sets them back on the result.
            CopyTwoParameterDict(m_selectedSH, shOld);
            RefreshList();

            if (m_BarOrRodTypeItem.IntValue == 0)
            {
                ReCalculateSHVertical(m_NameItem.IntValue);
            }
            else
            {
                ReCalculateSHHorizon(m_NameItem.IntValue, false);
            }

            CopyTwoParameterDict(m_selectedSH, shOld);
            new BeldeNia.SHCalculateRootInstallInfo(m_selectedSH).CalRootInstallInfo();
            // Root planes come from the old instance, so a shape change keeps the chosen roots.
            m_selectedSH.InstanceData.RootPlanes = shOld.InstanceData.RootPlanes;

            if (bHorizonRoot)
            {
                m_lstHorizonRoot.Add(m_selectedSH);
            }
            m_SHList.Add(m_selectedSH);

            // Passes the old shape name so ModifHorizonED can compare it with the new shape.
            ReFreshLinkedSHInstance(GetSteelShapeName(shOld));

            m_dictGeometry.Clear();
            GetGeometry();
        }

        /// <summary>
        /// Writes m_selectedSH back into the vertical or horizontal list and dictionary under the
        /// name combo's key. The list is indexed by key, so keys must run 0..n-1. The first and
        /// last references are also replaced.
        /// </summary>
        private void RefreshList()
        {
            int iIndex = -1;
            if (m_NameItem != null)
            {
                iIndex = m_NameItem.IntValue;
            }

            if (m_BarOrRodTypeItem.IntValue == 0 && iIndex > -1)
            {
                m_SHListVertical[iIndex] = m_selectedSH;
                m_dictVerticalSH[iIndex] = m_selectedSH;
                if (iIndex == 0)
                {
                    m_shFirst = m_selectedSH;
                }
                if (iIndex == m_iLatsVerticalIndex)
                {
                    m_shLast = m_selectedSH;
                }
                return;
            }

            if (m_BarOrRodTypeItem.IntValue == 1 && iIndex > -1)
            {
                m_SHListHorizon[iIndex] = m_selectedSH;
                m_dictHorizonSH[iIndex] = m_selectedSH;
            }
        }

        /// <summary>
        /// Finds the sub part whose family equals the selected shape and picks a steel standard for
        /// it. It loads that standard's sections, narrows them to the specs the symbol allows, and
        /// applies the one whose specification equals the selected material. It returns false when
        /// no such sub part exists or an initialised manufacturer code maps to no standard. It
        /// returns true even when no matching section was found; then only the spec text and code
        /// are set.
        /// </summary>
        public bool SetSteelParameters(BrabeRex.SHInstance newInstance)
        {
            string strShapeName = SteelShapeItemHor.StrValue;
            string strMaterialName = "";
            if (SteelMaterialItemHor != null)
            {
                strMaterialName = SteelMaterialItemHor.ShowName;
            }

            BrabeRex.SHSubPartProperty subPart = null;
            int iPartNo = 0;
            foreach (KeyValuePair<int, BrabeRex.SHSubPartProperty> item in newInstance.FamilyData.SubPartList)
            {
                if (item.Value.PartFamily == strShapeName)
                {
                    subPart = item.Value;
                    iPartNo = item.Key;
                    break;
                }
            }

            if (subPart == null)
            {
                return false;
            }

            Dictionary<string, string> dictManuCodes = BrabeRex.SHCommonSettings.SteelManuCodeToQSTLName;
            string strStandard = null;
            string strManuCode = subPart.PartManufacturerCode;
            // An initialised manufacturer code must be a standard key itself or a value of
            // SteelManuCodeToName, which is mapped back to its key. Otherwise the code, the
            // current standard or the first known standard is used, in that order.
            if (subPart.IsPartManuCodeInit)
            {
                if (dictManuCodes.ContainsKey(strManuCode))
                {
                    strStandard = strManuCode;
                }
                else if (BrabeRex.SHCommonSettings.SteelManuCodeToName.Values.Contains(strManuCode))
                {
                    foreach (KeyValuePair<string, string> item in BrabeRex.SHCommonSettings.SteelManuCodeToName)
                    {
                        if (item.Value == strManuCode)
                        {
                            strStandard = item.Key;
                            break;
                        }
                    }
                }

                if (strStandard == null)
                {
                    return false;
                }
            }
            else if (dictManuCodes.ContainsKey(strManuCode))
            {
                strStandard = strManuCode;
            }
            else if (dictManuCodes.ContainsKey(BrabeRex.SHCommonSettings.CurrentSteelStandard))
            {
                strStandard = BrabeRex.SHCommonSettings.CurrentSteelStandard;
            }
            else
            {
                strStandard = dictManuCodes.Keys.ToList()[0];
            }

            BrabeRex.SHSteelSymbolProperty steelSymbol = null;
            BrabeRex.SHSteelFamily steelFamily = null;
            string strCountry = strStandard;
            if (string.IsNullOrWhiteSpace(strCountry))
            {
                strCountry = BrabeRex.SHCommonSettings.CurrentSteelStandard;
            }

            if (ZalveZo.SHCommonLogic.getSteelSectionDatas(strCountry, subPart.PartFamily, ref steelFamily))
            {
                Dictionary<int, BrabeRex.SubPartSpecED> dictSpecED = newInstance.SymbolData.SubPartSpecEDList;
                if (dictSpecED != null && dictSpecED.ContainsKey(iPartNo))
                {
                    BrabeRex.SubPartSpecED specED = dictSpecED[iPartNo];
                    Dictionary<string, BrabeRex.SHSteelSymbolProperty> dictAvailable = new Dictionary<string, BrabeRex.SHSteelSymbolProperty>();
                    string strFamilyCode = steelFamily.FamilyData.Code;
                    foreach (KeyValuePair<string, BrabeRex.SHSteelSymbolProperty> item in steelFamily.SymbolDataList)
                    {
                        if (specED.IsAvailableSpec(strFamilyCode, item.Key))
                        {
                            dictAvailable.Add(item.Key, item.Value);
                        }
                    }
                    // The filtered set replaces SymbolDataList on the family object returned by
                    // getSteelSectionDatas.
                    steelFamily.SymbolDataList = dictAvailable;
                }

                foreach (KeyValuePair<string, BrabeRex.SHSteelSymbolProperty> item in steelFamily.SymbolDataList)
                {
                    if (strMaterialName == item.Value.Specification)
                    {
                        steelSymbol = item.Value;
                        break;
                    }
                }
            }

            // The indexers require the sub part number in both the instance spec list and the
            // family sub part list.
            newInstance.InstanceData.SubPartSpecList[iPartNo].Specification = strMaterialName;
            newInstance.FamilyData.SubPartList[iPartNo].PartManufacturerCode = strCountry;
            if (steelSymbol != null)
            {
                ZalveZo.SHInstallLogic.ModifySHFromSubPartParas(newInstance, iPartNo, steelSymbol.ParaValues);
            }
            return true;
        }

        /// <summary>
        /// After a steel change on the selected vertical, each linked horizontal gets its LED or
        /// RED from ModifHorizonED and is recalculated with FH reset. After a change on a
        /// horizontal, its linked verticals are recalculated.
        /// </summary>
        private void ReFreshLinkedSHInstance(string strOri = "")
        {
            if (m_NameItem == null)
            {
                return;
            }

            int iIndex = m_NameItem.IntValue;
            if (m_BarOrRodTypeItem.IntValue == 0)
            {
                if (!m_dictAffectedVertical.ContainsKey(iIndex))
                {
                    return;
                }

                foreach (int iH in m_dictAffectedVertical[iIndex])
                {
                    if (m_dictHorizonSH.ContainsKey(iH))
                    {
                        ModifHorizonED(iH, strOri);
                        ReCalculateSHHorizon(iH, true);
                    }
                }
            }
            else
            {
                if (!m_dictAffectedHorizon.ContainsKey(iIndex))
                {
                    return;
                }

                foreach (int iV in m_dictAffectedHorizon[iIndex])
                {
                    if (m_dictVerticalSH.ContainsKey(iV))
                    {
                        ReCalculateSHVertical(iV);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the chosen material, recalculates the selected instance and its linked
        /// instances, then clears the cache and redraws.
        /// </summary>
        private void HorSteelMaterialChanged()
        {
            SetSteelParameters(m_selectedSH);
            if (m_BarOrRodTypeItem.IntValue == 0)
            {
                ReCalculateSHVertical(m_NameItem.IntValue);
            }
            else
            {
                ReCalculateSHHorizon(m_NameItem.IntValue, false);
            }

            ReFreshLinkedSHInstance("");
            m_dictGeometry.Clear();
            GetGeometry();
        }


        public List<DropDownDataInt> BarOrRodItemList
        {
            get 
            { 
                return m_lstRodOrBar; 
            }
        }
        /// <summary>
        /// Builds the two-entry type list and selects the vertical rod by writing the field
        /// directly, so the setter's rebuild logic does not run during construction.
        /// </summary>
        private void InitBarOrRodList()
        {
            m_lstRodOrBar = new List<DropDownDataInt>();
            System.Resources.ResourceManager resource = BrabeRex.SHCommonSettings.SHResourceManager;
            List<string> lstShowName = new List<string>();
            lstShowName.Add(resource.GetString("UI_VerticalRod"));
            lstShowName.Add(resource.GetString("UI_CrossBar"));
            initAllCombox(lstShowName, m_lstRodOrBar);

            if (m_lstRodOrBar.Count > 1)
            {
                m_BarOrRodTypeItem = m_lstRodOrBar[0];
            }
            OnPropertyChanged("BarOrRodTypeItem");
        }

        /// <summary>
        /// Switching type rebuilds the name list, selects its first entry and selects key 0 of the
        /// new kind. InitialSelectedSH then refreshes steel lists, grid and preview.
        /// </summary>
        public DropDownDataInt BarOrRodTypeItem
        {
            get { return m_BarOrRodTypeItem; }
            set 
            {
                m_BarOrRodTypeItem = value;
                OnPropertyChanged("BarOrRodTypeItem");
                InitialNameItemList();
                OnPropertyChanged("RodOrBarNameList");

                if (m_lstRodOrBarName != null && m_lstRodOrBarName.Count > 0)
                {
                    m_NameItem = m_lstRodOrBarName[0];
                }
                OnPropertyChanged("RodOrBarNameItem");


                if (m_BarOrRodTypeItem.IntValue == 0)
                {
                    if (m_dictVerticalSH.ContainsKey(0))
                    {
                        m_selectedSH = m_dictVerticalSH[0];
                    }
                }
                else
                {
                    if (m_dictHorizonSH.ContainsKey(0))
                    {
                        m_selectedSH = m_dictHorizonSH[0];
                    }
                }
                InitialSelectedSH();
            }
        }

        /// <summary>
        /// Material comes from instance spec key 1 and shape from the first family sub part, so the
        /// instance must have a spec entry 1.
        /// </summary>
        public void GetSelectedShapeAndMetariel(ref string strShapeName, ref string strMeterialName)
        {
            strShapeName = "";
            strMeterialName = m_selectedSH.InstanceData.SubPartSpecList[1].Specification;


            foreach (var item in m_selectedSH.FamilyData.SubPartList)
            {
                strShapeName = item.Value.PartFamily;
                break;
            }
        }

        /// <summary>
        /// Goes through the SteelShapeItemHor setter. A new item rebuilds the material list and
        /// calls ChangeSteelShape, which returns at once when the instance already has that shape.
        /// </summary>
        public void InitialShape(string strShapeName)
        {
            foreach (DropDownDataStr item in m_lstSteelShapeHor)
            {
                if (item.StrValue == strShapeName)
                {
                    SteelShapeItemHor = item;
                    break;
                }
            }
        }

        /// <summary>
        /// Sets the field directly, so selecting the current material does not trigger a
        /// recalculation.
        /// </summary>
        public void InitialMaterial(string strMeterialName)
        {
            foreach (DropDownDataInt item in m_lstSteelMaterialHor)
            {
                if (item.ShowName == strMeterialName)
                {
                    m_SteelMaterialItemHor = item;
                    return;
                }
            }
        }

        /// <summary>
        /// Order matters: the shape list must exist before InitialShape, and the material list must
        /// be rebuilt for that shape before InitialMaterial looks up the instance's material by
        /// name.
        /// </summary>
        public void InitialSelectedSH()
        {
            if (m_selectedSH == null)
            {
                return;
            }

            initSteelShapeList(false);
            string strShapeName = "";
            string strMaterialName = "";
            GetSelectedShapeAndMetariel(ref strShapeName, ref strMaterialName);

            InitialShape(strShapeName);

            initSteelMaterialList();
            OnPropertyChanged("SteelMaterialHorList");
            InitialMaterial(strMaterialName);
            OnPropertyChanged("SteelMaterialItemHor");

            initGeometryParameterInfo();

            GetGeometry();
        }

        public List<DropDownDataStr> SteelShapeHorList
        {
            get 
            { 
                return m_lstSteelShapeHor; 
            }
        }

        /// <summary>
        /// A different non-null shape rebuilds the material list, selects its first material when
        /// there is more than one, then replaces the instance through ChangeSteelShape. Setting the
        /// same item only raises notifications.
        /// </summary>
        public DropDownDataStr SteelShapeItemHor
        {
            get 
            { 
                return m_SteelShapeItemHor; 
            }
            set
            {
                var steelTemp = m_SteelShapeItemHor;
                m_SteelShapeItemHor = value;
                OnPropertyChanged("SteelShapeItemHor");
                if ((steelTemp != m_SteelShapeItemHor) && m_SteelShapeItemHor != null)
                {
                    HorSteelTypeChanged();
                }

                OnPropertyChanged("SteelMaterialHorList");

                
                if (m_lstSteelMaterialHor.Count > 1)
	            {
		            m_SteelMaterialItemHor = m_lstSteelMaterialHor[0];
	            }


                OnPropertyChanged("SteelMaterialItemHor");

                if ((steelTemp != m_SteelShapeItemHor) && m_SteelShapeItemHor != null)
                {
                    ChangeSteelShape();
                }
            }
        }

        /// <summary>
        /// A different non-null material reapplies steel data and recalculates through
        /// HorSteelMaterialChanged.
        /// </summary>
        public DropDownDataInt SteelMaterialItemHor
        {
            get 
            {
                return m_SteelMaterialItemHor; 
            }
            set
            {
                DropDownDataInt temp = m_SteelMaterialItemHor;
                m_SteelMaterialItemHor = value;
                if ((temp != m_SteelMaterialItemHor) && m_SteelMaterialItemHor != null)
                {
                    HorSteelMaterialChanged();
                }
                OnPropertyChanged("SteelMaterialItemHor");
            }
        }

        public List<DropDownDataInt> SteelMaterialHorList
        {
            get 
            { 
                return m_lstSteelMaterialHor; 
            }
        }

        private void initSteelShapeList(bool bChange = false)
        {
            m_lstSteelShapeHor = new List<DropDownDataStr>();
            
            System.Resources.ResourceManager resource =     BrabeRex.SHCommonSettings.SHResourceManager;
            List<string> filterCode = new List<string>();
            filterCode.Add("C");
            filterCode.Add("EL");
            filterCode.Add("L");
            if (m_BarOrRodTypeItem.IntValue == 0)
            {
                //竖吊杆
                if (!m_bSide)
                {
                    filterCode.Add("C2");
                    filterCode.Add("H");
                    if (m_iSupportHanger == 1)
                    {
                        filterCode.Add("O");
                    }
                }
            }
            else
            {
                filterCode.Add("C2");
                filterCode.Add("H");
                if (m_iSupportHanger == 0)
                {
                    filterCode.Add("I");
                }
            }
            
            for (int i = 0; i < filterCode.Count; i++)
            {
                string strValue = filterCode[i];

                strValue = "Steel_" + strValue;
                strValue = resource.GetString( strValue);
                //eg:[槽钢(C)]
                strValue = strValue + "(" + filterCode[i] + ")";
                DropDownDataStr drop = new DropDownDataStr();
                drop.ShowName = strValue;
                drop.StrValue = filterCode[i];
                m_lstSteelShapeHor.Add(drop);
            }

            OnPropertyChanged("SteelShapeHorList");

        }
        /// <summary>
        /// Only the current steel standard is used; the dictionary indexer requires it to be a key
        /// of SteelManuCodeToQSTLName. Returns the specification names of the shape's sections, or
        /// an empty list when the lookup fails.
        /// </summary>
        private List<string> initSteelMaterialList(string strFamily)
        {

            Dictionary<string, string> dicS = BrabeRex.SHCommonSettings.SteelManuCodeToQSTLName;
            Dictionary<string, string> dicSTemp = new Dictionary<string, string>();
            string strContry1 = BrabeRex.SHCommonSettings.CurrentSteelStandard;
            dicSTemp.Add(strContry1, dicS[strContry1]);

            List<string> lstTemp = new List<string>();

            foreach (KeyValuePair<string, string> item in dicSTemp)
            {
                ObservableCollection<BrabeRex.SHSteelSymbolProperty> _SteelInstanceList = new ObservableCollection<BrabeRex.SHSteelSymbolProperty>();
                BrabeRex.SHSteelFamily shSteelFamily = null;
                string strCountry = item.Key;
                if (string.IsNullOrWhiteSpace(strCountry))
                {
                    strCountry = BrabeRex.SHCommonSettings.CurrentSteelStandard;
                }

                if (ZalveZo.SHCommonLogic.getSteelSectionDatas(strCountry, strFamily, ref shSteelFamily) == false)
                {
                    break;
                }

                foreach (KeyValuePair<string, BrabeRex.SHSteelSymbolProperty> shSpecificationProperty in shSteelFamily.SymbolDataList)
                {
                    _SteelInstanceList.Add(shSpecificationProperty.Value);
                    lstTemp.Add(shSpecificationProperty.Value.Specification);
                }

                break;
            }
            return lstTemp;

        }

        /// <summary>
        /// Appends one item per name, with IntValue equal to its position, so item 0 is the first
        /// name.
        /// </summary>
        private void initAllCombox(List<string> lstShowName, List<DropDownDataInt> lstDropIntUse)
        {
            if (lstDropIntUse == null)
			{
				lstDropIntUse = new List<DropDownDataInt>();
			}


            for (int i = 0; i < lstShowName.Count; i++)
            {
                DropDownDataInt data = new DropDownDataInt();
                data.IntValue = i;
                data.ShowName = lstShowName[i];
                lstDropIntUse.Add(data);
            }
        }

        /// <summary>
        /// Rebuilds the material list for the current shape and selects its first entry by writing
        /// the field, which skips the material-change recalculation.
        /// </summary>
        private void initSteelMaterialList()
        {
            List<string> lstShowName = initSteelMaterialList(m_SteelShapeItemHor.StrValue);

            if (m_lstSteelMaterialHor != null && m_lstSteelMaterialHor.Count > 0)
            {
                m_lstSteelMaterialHor.Clear();
            }

            m_lstSteelMaterialHor = new List<DropDownDataInt>();

            initAllCombox(lstShowName, m_lstSteelMaterialHor);

            if (m_lstSteelMaterialHor.Count > 0)
            {
                m_SteelMaterialItemHor = m_lstSteelMaterialHor[0];
            }
        }

        private void InitialNameItemList()
        {
            if (m_BarOrRodTypeItem.IntValue == 0)
            {
                InitialVerticalItemList();
            }
            else
            {
                InitialHorzizonItemList();
            }
        }

        /// <summary>
        /// Order matters. initRootPPInfo fills the inner flags that GetLastVerticalIndex and later
        /// steps read. m_shLast must be set before GetLTRTValue reads it, and the LtdRtd and
        /// install grids need the values and flags gathered before them.
        /// </summary>
        private void InitialDialog()
        {
            initRootPPInfo();
            GetLastVerticalIndex();

            if (m_dictVerticalSH.ContainsKey(m_iLatsVerticalIndex))
            {
                m_shLast = m_dictVerticalSH[m_iLatsVerticalIndex];
            }

            InitBarOrRodList();

            InitialNameItemList();
            OnPropertyChanged("RodOrBarNameList");

            if (m_lstRodOrBarName.Count > 0)
            {
                m_NameItem = m_lstRodOrBarName[0];
            }
            OnPropertyChanged("RodOrBarNameItem");


            if (m_dictVerticalSH.ContainsKey(0))
            {
                m_selectedSH = m_dictVerticalSH[0];
            }
            InitialSelectedSH();


            GetLTRTValue();
            InitialLtdRtdImformation();

            InitialInstallPointInfo();
        }


        public void OnCancelClicked(object sender, RoutedEventArgs e)
        {
            if (m_installWnd != null)
            {
                m_installWnd.DialogResult = false;
                m_installWnd.Close();
            }
        }
        

        private void InitialCommand()
        {
            m_OKCommand = new RelayCommand((param) =>
            {
                OnOkCommand();
            });
        }

        /// <summary>
        /// Centres the window in the work area using its Width and Height, so these must be set
        /// explicitly; WPF leaves them NaN otherwise.
        /// </summary>
        public void Window_Loaded(object sender, RoutedEventArgs e)
        {

            m_installWnd = sender as Window;

            Rect rcScreen = SystemParameters.WorkArea;
            if (m_installWnd != null)
            {
                m_installWnd.Left = (rcScreen.Width - m_installWnd.Width) / 2;
                m_installWnd.Top = (rcScreen.Height - m_installWnd.Height) / 2;
                m_installWnd.Activate();
            }

        }

        public ICommand OkCommand
        {
            get { return m_OKCommand; }
        }
        public void OnOkCommand()
        {
            if (m_installWnd != null)
            {
                m_installWnd.DialogResult = true;
                m_installWnd.Close();
            }
        }

        public CGeometryModel CalcuationModel
        {
            get
            {
                return m_CalModelGeo;
            }
            set
            {
                m_CalModelGeo = value;
                OnPropertyChanged("CalcuationModel");

            }
        }

        /// <summary>
        /// Draws m_selectedSH from its family model with its current parameters, then adds every
        /// other instance in m_SHList in top view, then its pipes at size 80 unless the family is
        /// WALLCOLUMN. The selected instance is removed from m_SHList first so it isn't drawn
        /// twice, and is appended again at the end. Returns false only when m_SHList is empty.
        /// </summary>
        private bool DisplayGeometryModel(ref Qdraw.C3dGeometry CalModelGeo)
        {
            if (m_SHList.Count < 1)
            {
                return false;
            }

            CalModelGeo.reset();
            BrabeRex.SHInstance shMain = m_selectedSH;
            m_SHList.Remove(shMain);

            if (m_bDisplayLines)
            {
                CalModelGeo.enableTextVisibilityInRenderedMode(true);
            }
            if (shMain != null)
            {
                System.IO.MemoryStream qModelMemStreamRod = new System.IO.MemoryStream(shMain.FamilyData.QmodelBufferfor3D.ToArray());
                CalModelGeo.setQModel(ref qModelMemStreamRod);

                foreach (KeyValuePair<string, double> param in shMain.GetAllParameters())
                {
                    CalModelGeo.setQmodelParameterValue(param.Key, param.Value);
                }

                CalModelGeo.useOriginalPictureOrigin();
                if (m_bDisplayLines)
                {
                    CalModelGeo.setViewMode(Qdraw.viewMode.OTHER3D);
                }
                CalModelGeo.updateQmodelCalculations();
                CalModelGeo.calculatePictureModel();
            }

            ZalveZo.SHDrawingLogic.addOtherIntegratedSHModels(shMain, m_SHList, Qdraw.viewMode.TOP, ref CalModelGeo);

            Qdraw.C3dGmodel pictureModel = new Qdraw.C3dGmodel();
            CalModelGeo.getPictureModel(ref pictureModel);

            if ( shMain.FamilyData.InstallMode != BrabeRex.SHInstallMode.WALLCOLUMN)
            {
                BrabeRex.MEPDataList pipeDataList = new BrabeRex.MEPDataList();
                foreach (var i in shMain.MEPPipeNoList)
                {
                    pipeDataList.Add(i.Value);
                }

                if (RenroTix.SHModelUitl.AddMep3DModel(ref pictureModel, shMain, pipeDataList, 80))
                {
                    CalModelGeo.setPictureModel(pictureModel);
                }
            }

            m_SHList.Add(shMain);
            return true;
        }

        private void InitialGeometryNew()
        {
            m_CalModelGeo = new CGeometryModel();
        }

        private void SetMainGeometry()
        {
            Qdraw.C3dGeometry CalModelGeo = new Qdraw.C3dGeometry();
            ZalveZo.SHDrawingLogic.addOtherIntegratedSHModels(m_SHList[0], m_SHList, Qdraw.viewMode.TOP, ref CalModelGeo);
            return;
        }

        /// <summary>
        /// Draws only m_selectedSH, with its pipes unless WALLCOLUMN, in the same steps
        /// DisplayGeometryModel uses for the main part.
        /// </summary>
        private void AddTextLine(ref Qdraw.C3dGeometry CalModelGeo)
        {
            CalModelGeo.enableTextVisibilityInRenderedMode(true);

            System.IO.MemoryStream qModelMemStreamRod = new System.IO.MemoryStream(m_selectedSH.FamilyData.QmodelBufferfor3D.ToArray());
            CalModelGeo.setQModel(ref qModelMemStreamRod);

            foreach (KeyValuePair<string, double> param in m_selectedSH.GetAllParameters())
            {
                CalModelGeo.setQmodelParameterValue(param.Key, param.Value);
            }

            CalModelGeo.useOriginalPictureOrigin();
            if (m_bDisplayLines)
            {
                CalModelGeo.setViewMode(Qdraw.viewMode.OTHER3D);
            }
            CalModelGeo.updateQmodelCalculations();
            CalModelGeo.calculatePictureModel();

            Qdraw.C3dGmodel pictureModel = new Qdraw.C3dGmodel();
            CalModelGeo.getPictureModel(ref pictureModel);

            if (m_selectedSH.FamilyData.InstallMode != BrabeRex.SHInstallMode.WALLCOLUMN)
            {
                BrabeRex.MEPDataList pipeDataList = new BrabeRex.MEPDataList();
                foreach (var i in m_selectedSH.MEPPipeNoList)
                {
                    pipeDataList.Add(i.Value);
                }

                if (RenroTix.SHModelUitl.AddMep3DModel(ref pictureModel, m_selectedSH, pipeDataList, 80))
                {
                    CalModelGeo.setPictureModel(pictureModel);
                }
            }
        }
        private void ResetGeometryModel()
        {

        }

        /// <summary>
        /// Builds a preview: main and other instances, number labels, LT/RT boundary models when
        /// m_bUseBoundary is set, and install points of every vertical at size 30 when m_bUseBolt
        /// is set. It then centres the model on its bounding box and applies m_fAngel.
        /// </summary>
        private void InitGeometryModel()
        {

            Qdraw.C3dGeometry CalModelGeo = new Qdraw.C3dGeometry();
            m_CalModelGeo = new CGeometryModel();
            DisplayGeometryModel(ref CalModelGeo);
            DisplayNumbers(ref CalModelGeo);

            if (m_bUseBoundary)
            {
                CalculateBoundaryLTDT(ref CalModelGeo);
            }

            Qdraw.C3dGmodel pictureModel1 = new Qdraw.C3dGmodel();
            CalModelGeo.getPictureModel(ref pictureModel1);

            if (m_bUseBolt)
            {
                BrabeRex.SHInstance shMain = m_selectedSH;
                foreach(BrabeRex.SHInstance sh1 in m_SHListVertical)
                {
                    if (RenroTix.SHModelUitl.AddInstallPoint3DModel(ref pictureModel1, sh1, 30, false, shMain))
                    {
                        CalModelGeo.setPictureModel(pictureModel1);
                    }
                }
            }

            m_CalModelGeo.RestZoom = true;
            m_CalModelGeo.Is3dGeo = true;
            m_CalModelGeo.Geometry = CalModelGeo;

            CalModelGeo.getPictureModel(ref pictureModel1);

            Qdraw.C3dPoint pt1 = new Qdraw.C3dPoint();
            Qdraw.C3dPoint pt2 = new Qdraw.C3dPoint();
            pictureModel1.getBoundingBox(ref pt1, ref pt2);

            Qdraw.C3dVector VecMove = new Qdraw.C3dVector();
            // Moves the box centre to the origin. Example: a box from (0,0,0) to (100,200,50) is
            // moved by (-50,-100,-25).
            VecMove.set(-(pt1.x + pt2.x) / 2, -(pt1.y + pt2.y) / 2, -(pt1.z + pt2.z) / 2);
            pictureModel1.move(VecMove);
            CalModelGeo.setPictureModel(pictureModel1);

            CalModelGeo.enableTextVisibilityInRenderedMode(true);

            CalModelGeo.setViewAngle(m_fAngel, 0);
            OnPropertyChanged("CalcuationModel");
        }

        private void SetGeometry()
        {
        }


        /// <summary>
        /// Cache key per tab: the name combo's label ("V1", "H1") on tab 0, "RP" on tab 1, "IP" on
        /// tab 2. On a miss it builds the preview and stores it under that key.
        /// </summary>
        private void GetGeometry()
        {
            string strName = "";

            if (m_tabIndex == 0)
            {
                if (m_NameItem != null)
                {
                    strName = m_NameItem.ShowName;
                }
            }
            else if (m_tabIndex == 1)
            {
                strName = m_strRoot;
            }
            else if (m_tabIndex == 2)
            {
                strName = m_strinsertPt;
            }

            if (m_dictGeometry.ContainsKey(strName))
            {
                m_CalModelGeo = m_dictGeometry[strName];
                OnPropertyChanged("CalcuationModel");
                return;
            }

            InitGeometryModel();
            m_dictGeometry.Add(strName, m_CalModelGeo);
        }

        /// <summary>
        /// Chooses the labels for the numbers drawn in the preview. Tab 0 labels every vertical or
        /// every horizontal by the current type. The other tabs label only verticals not flagged
        /// non-inner, with "P" + (key + 1).
        /// </summary>
        private void DisplayNumbers(ref Qdraw.C3dGeometry CalModelGeo)
        {
            int iTemp = 0;
            Dictionary<string, BrabeRex.SHInstance> dictSh = new Dictionary<string, BrabeRex.SHInstance>();
            
            if ( iTemp != 0)
            {
                foreach (var item in m_dictHorizonSH)
                {
                    string strIndex = (item.Key + 1).ToString();
                    strIndex = m_strHorizon + strIndex;

                    dictSh.Add(strIndex, item.Value);
                }

                foreach (var item in m_dictVerticalSH)
                {
                    string strIndex = (item.Key + 1).ToString();
                    strIndex = m_strVertical + strIndex;

                    dictSh.Add(strIndex, item.Value);
                }
            }
            else if (m_tabIndex == 0)
            {
                if (m_BarOrRodTypeItem.IntValue == 0)
                {
                    foreach (var item in m_dictVerticalSH)
                    {
                        string strIndex = (item.Key + 1).ToString();
                        strIndex = m_strVertical + strIndex;

                        dictSh.Add(strIndex, item.Value);
                    }
                }
                else
                {
                    foreach (var item in m_dictHorizonSH)
                    {
                        string strIndex = (item.Key + 1).ToString();
                        strIndex = m_strHorizon + strIndex;

                        dictSh.Add(strIndex, item.Value);
                    }
                }
            }
            else if(m_tabIndex == 1)
            {
                foreach (var item in m_dictVerticalSH)
                {
                    if ( m_dictVerticalIsInner != null && m_dictVerticalIsInner.ContainsKey(item.Key))
                    {
                        if (!m_dictVerticalIsInner[item.Key])
                        {
                            continue;
                        }
                    }

                    string strIndex = (item.Key + 1).ToString();
                    strIndex = m_strBasePoint + strIndex;

                    dictSh.Add(strIndex, item.Value);
                }
            }
            else
            {
                foreach (var item in m_dictVerticalSH)
                {
                    if (m_dictVerticalIsInner != null && m_dictVerticalIsInner.ContainsKey(item.Key))
                    {
                        if (!m_dictVerticalIsInner[item.Key])
                        {
                            continue;
                        }
                    }

                    string strIndex = (item.Key + 1).ToString();
                    strIndex = m_strInstallPoint + strIndex;

                    dictSh.Add(strIndex, item.Value);
                }
            }

            

            ZalveZo.SHAutoIntergratedLogic.AddSHInstanceNumber(m_fAngel, m_iSupportHanger, ref CalModelGeo, dictSh, m_pipeDatas, m_ptRef, m_selectedSH);
        }

        /// <summary>
        /// Updates side-location data for the first and last vertical, then draws the wall or
        /// column model for each key that has data. A null or assembly-part end adds no data of its
        /// own.
        /// </summary>
        private void CalculateBoundaryLTDT(ref Qdraw.C3dGeometry CalModelGeo)
        {
            //计算左右边界值，并转换为draw
            calculateLTRTDis(m_shFirst, m_strFirst);
            calculateLTRTDis(m_shLast, m_strLast);
            string strFirst = m_strFirst;

            //Draw LT RT
            if (m_allSideLocations.ContainsKey(m_strFirst))
            {
                Qdraw.C3dGmodel tempModel = new Qdraw.C3dGmodel();
                CalModelGeo.getPictureModel(ref tempModel);
                if (RenroTix.SHModelUitl.AddLTRTWallColumnModel(ref tempModel, m_shFirst, m_allSideLocations[m_strFirst],m_selectedSH))
                {
                    CalModelGeo.setPictureModel(tempModel);
                }
            }

            if (m_allSideLocations.ContainsKey(m_strLast))
            {
                Qdraw.C3dGmodel tempModel = new Qdraw.C3dGmodel();
                CalModelGeo.getPictureModel(ref tempModel);
                if (RenroTix.SHModelUitl.AddLTRTWallColumnModel(ref tempModel, m_shLast, m_allSideLocations[m_strLast],m_selectedSH))
                {
                    CalModelGeo.setPictureModel(tempModel);
                }
            }
        }

        private void DisplayLTRT(ref Qdraw.C3dGeometry CalModelGeo, BrabeRex.SHInstance shUse, string strName)
        {
            calculateLTRTDis(shUse, strName);

            string strKey = strName;

            if (m_allSideLocations.ContainsKey(strKey))
            {
                Qdraw.C3dGmodel tempModel = new Qdraw.C3dGmodel();
                CalModelGeo.getPictureModel(ref tempModel);

                Qdraw.C3dGmodel tempModel2 = new Qdraw.C3dGmodel();
                if (RenroTix.SHModelUitl.AddLTRTWallColumnModel(ref tempModel, m_selectedSH, m_allSideLocations[strKey], null))
                {
                    CalModelGeo.setPictureModel(tempModel);
                }
            }
        }

        /// <summary>
        /// Skips a null or assembly-part instance. Otherwise it reuses the data object stored under
        /// the key, so repeated calls update the same entry that the drawing reads.
        /// </summary>
        private void calculateLTRTDis(BrabeRex.SHInstance shCur,string strName)
        {
            if (shCur == null || shCur.IsAssemblyPart())
            {
                return ;
            }


            string strKey = strName;
            ZalveZo.SHSideLocationData shSideLocationData = null;
            if (m_allSideLocations.ContainsKey(strKey))
            {
                shSideLocationData = m_allSideLocations[strKey];
            }
            else
            {
                shSideLocationData = new ZalveZo.SHSideLocationData();
                m_allSideLocations.Add(strKey, shSideLocationData);
            }

            ZalveZo.SHSideLocationLogic.UpdateLTRTDistance(shCur, shSideLocationData, true, true);
        }
       
        private void ShowSelectedSHData()
        {

        }

        private void SortNumberedSHInstance()
        {
        }

        /// <summary>
        /// Recalculates one vertical. Roots come from its horizontals in m_dictVerticalHorizon,
        /// which must all exist in m_dictHorizonSH. The direction is right unless the vertical's
        /// first pipe normal is opposite to m_pipeDatas[0] within 0.05. It retries the other way
        /// when the picked plane faces against m_selPlane. Returns false only when the key is not a
        /// vertical. The vertical must carry at least one pipe.
        /// </summary>
        private bool ReCalculateSHVertical(int iVerticalIndex = -1)
        {
            if (! m_dictVerticalSH.ContainsKey(iVerticalIndex))
            {
                return false;
            }

            BrabeRex.SHInstance shTest = m_dictVerticalSH[iVerticalIndex];
            List<BrabeRex.SHInstance> lstRoot = new List<BrabeRex.SHInstance>();

            if (m_dictVerticalHorizon.ContainsKey(iVerticalIndex))
            {
                foreach (int iIndex in m_dictVerticalHorizon[iVerticalIndex])
                {
                    lstRoot.Add(m_dictHorizonSH[iIndex]);
                }
            }


            BrabeRex.MEPDataList lstPipes = new BrabeRex.MEPDataList();
            foreach (var item in shTest.MEPPipeNoList.Values.ToList())
            {
                lstPipes.Add(item);
            }

            BrabeRex.Plane curRootPlane = new BrabeRex.Plane();
            List<BrabeRex.SHRootInfo> shRoots = new List<BrabeRex.SHRootInfo>();

            Boolean bIsToRight = true;

            if (RenroTix.SHGeometryUitl.IsOpposite(lstPipes[0].GetMEPNormal(), m_pipeDatas[0].GetMEPNormal(),0.05) )
            {
                bIsToRight = false;
            }


            ZalveZo.SHInstallLogic.AutoPickRootAndSecPlaneByDir(lstPipes, shTest, bIsToRight, lstRoot, null,
                m_ptRef, ref shRoots, ref curRootPlane);

            double dDot = 0.01;
            if (RenroTix.SHGeometryUitl.IsOpposite(curRootPlane.Normal, m_selPlane.Normal,dDot))
            {
                curRootPlane = new BrabeRex.Plane();
                shRoots.Clear();
                ZalveZo.SHInstallLogic.AutoPickRootAndSecPlaneByDir(lstPipes, shTest, !bIsToRight, lstRoot, null,
                    m_ptRef, ref shRoots, ref curRootPlane);
            }

            if (iVerticalIndex > -1)
            {
                if (m_dictRootInfos.ContainsKey(iVerticalIndex))
                {
                    m_dictRootInfos[iVerticalIndex] = shRoots;
                }
            }


            // Each root info must have a distinct RootPt, since Add rejects duplicate keys.
            Dictionary<BrabeRex.RootPoint, BrabeRex.PlaneReference> dictRootPlanes = new Dictionary<BrabeRex.RootPoint, BrabeRex.PlaneReference>();
            foreach (BrabeRex.SHRootInfo shRootItem in shRoots)
            {
                dictRootPlanes.Add(shRootItem.RootPt, shRootItem.AvRootPlanes[shRootItem.CurRootType]);
            }

            ZalveZo.SHInstallLogic.CalculateSH(lstPipes, dictRootPlanes, curRootPlane, false, shTest);
            new BeldeNia.SHCalculateRootInstallInfo(shTest).CalRootInstallInfo();

            //新铡的平面OK，旧的也OK，需要更新到shinstance
            foreach (var item in dictRootPlanes)
			{
				// Merges the picked planes into RootPlanes by root point code, replacing existing
				// entries and adding new ones; planes not picked stay.
				if (shTest.InstanceData.RootPlanes.ContainsKey(item.Key.Code))
				{
					shTest.InstanceData.RootPlanes[item.Key.Code] = item.Value;
				}
				else
				{
					shTest.InstanceData.RootPlanes.Add(item.Key.Code, item.Value);
				}
			}
            return true;
        }


        /// <summary>
        /// Recalculates one horizontal against only CROSSPIPE roots. It offers the verticals from
        /// m_dictHorizonVertical, or every vertical when none are listed. With bModifyFH, FH0 and
        /// FH1 are set to 5 before picking. Returns true whenever the key exists, whatever the
        /// install-info result.
        /// </summary>
        private bool ReCalculateSHHorizon(int iHorizon, bool bModifyFH = false )
        {
            if ( ! m_dictHorizonSH.ContainsKey(iHorizon))
            {
                return false;
            }

            BrabeRex.SHInstance shTest = m_dictHorizonSH[iHorizon];

            if (bModifyFH)
            {
                Dictionary<string, double> dictTemp = shTest.GetAllParameters();
                double dFH = 5;
                if (dictTemp.ContainsKey(BrabeRex.SHPredefinedParam.pFH0))
                {
                    dictTemp[BrabeRex.SHPredefinedParam.pFH0] = dFH;
                }

                if (dictTemp.ContainsKey(BrabeRex.SHPredefinedParam.pFH1))
                {
                    dictTemp[BrabeRex.SHPredefinedParam.pFH1] = dFH;
                }

                shTest.SetOutParams(dictTemp);
            }

            List<BrabeRex.SHInstance> lstRoot = new List<BrabeRex.SHInstance>();

            if (m_dictHorizonVertical.ContainsKey(iHorizon))
            {
                foreach (int iIndex in m_dictHorizonVertical[iHorizon])
                {
                    if (m_dictVerticalSH.ContainsKey(iIndex))
                    {
                        lstRoot.Add(m_dictVerticalSH[iIndex]);
                    }
                }
            }


            BrabeRex.MEPDataList lstPipes = new BrabeRex.MEPDataList();
            foreach (var item in shTest.MEPPipeNoList.Values.ToList())
            {
                lstPipes.Add(item);
            }

            BrabeRex.Plane curRootPlane = new BrabeRex.Plane();
            List<BrabeRex.SHRootInfo> shRoots = new List<BrabeRex.SHRootInfo>();

            List<BrabeRex.RootPartType> lstTestType = new List<BrabeRex.RootPartType>();
            lstTestType.Add(BrabeRex.RootPartType.CROSSPIPE);



            Boolean bIsToRight = true;

            if (RenroTix.SHGeometryUitl.IsOpposite(lstPipes[0].GetMEPNormal(), m_pipeDatas[0].GetMEPNormal(),0.05 ))
            {
                bIsToRight = false;
            }


            if (lstRoot == null || lstRoot.Count < 1)
            {
                lstRoot = m_SHListVertical;
            }


            ZalveZo.SHInstallLogic.AutoPickRootAndSecPlaneByDir(lstPipes, shTest, bIsToRight, lstRoot,
                lstTestType, m_ptRef, ref shRoots, ref curRootPlane);

            double dDot = 0.01;
            if (RenroTix.SHGeometryUitl.IsOpposite(curRootPlane.Normal, m_selPlane.Normal, dDot))
            {
                curRootPlane = new BrabeRex.Plane();
                shRoots.Clear();
                ZalveZo.SHInstallLogic.AutoPickRootAndSecPlaneByDir(lstPipes, shTest, !bIsToRight, lstRoot,
                    lstTestType, m_ptRef, ref shRoots, ref curRootPlane);
            }

            Dictionary<BrabeRex.RootPoint, BrabeRex.PlaneReference> dictRootPlanes = new Dictionary<BrabeRex.RootPoint, BrabeRex.PlaneReference>();
            foreach (BrabeRex.SHRootInfo shRootItem in shRoots)
            {
                dictRootPlanes.Add(shRootItem.RootPt, shRootItem.AvRootPlanes[shRootItem.CurRootType]);
            }

            ZalveZo.SHInstallLogic.CalculateSH(lstPipes, dictRootPlanes, curRootPlane, false, shTest);
            new BeldeNia.SHCalculateRootInstallInfo(shTest).CalRootInstallInfo();

            //新铡的平面OK，旧的也OK，需要更新到shinstance
            foreach (var item in dictRootPlanes)
            {
                if (shTest.InstanceData.RootPlanes.ContainsKey(item.Key.Code))
                {
                    shTest.InstanceData.RootPlanes[item.Key.Code] = item.Value;
                }
                else
                {
                    shTest.InstanceData.RootPlanes.Add(item.Key.Code, item.Value);
                }
            }

            return true;
        }

        private void ModifyVerticalED(int iIndex)
        {
        }


        /// <summary>
        /// Sets one end distance of a horizontal from the selected vertical's bar width: LED when
        /// the vertical has LT, otherwise RED when it has RT. Shape "O" gives width plus
        /// m_dEDForCircle, so width 40 gives 70. With docking, the old shape equal to the current
        /// one, the horizontal listed as affected and the selected vertical inner, the value is the
        /// width alone. Any other case gives 0.
        /// </summary>
        private void ModifHorizonED(int iIndex, string strOri = "")
        {
            BrabeRex.SHInstance shH = m_dictHorizonSH[iIndex];
            double dval = 0;
            double tval = 0;
            string shapeName = GetSteelShapeName(m_selectedSH);
            ZalveZo.SHAutoIntergratedLogic.GetSingleVerticalBarWidth(m_selectedSH, ref dval);
            Dictionary<string, double> verticalParams = m_selectedSH.GetAllParameters();
            Dictionary<string, double> horizonParams = shH.GetAllParameters();
            if (verticalParams.ContainsKey(BrabeRex.SHPredefinedParam.pLT))
            {
                if (horizonParams.ContainsKey(BrabeRex.SHPredefinedParam.pLED))
                {
                    if (shapeName == "O")
                    {
                        tval = dval + m_dEDForCircle;
                    }
                    else if(m_bDocking && strOri == shapeName)
                    {
                        if (m_dictAffectedHorizon.ContainsKey(iIndex) && m_dictVerticalIsInner.ContainsKey(m_NameItem.IntValue) && m_dictVerticalIsInner[m_NameItem.IntValue])
                        {
                            tval = dval;
                        }
                    }
                    else
                    {
                        tval = 0;
                    }
                    horizonParams[BrabeRex.SHPredefinedParam.pLED] = tval;
                }
            }
            else if (verticalParams.ContainsKey(BrabeRex.SHPredefinedParam.pRT))
            {
                if (horizonParams.ContainsKey(BrabeRex.SHPredefinedParam.pRED))
                {
                    if (shapeName == "O")
                    {
                        tval = dval + m_dEDForCircle;
                    }
                    else if (m_bDocking && strOri == shapeName)
                    {
                        if (m_dictAffectedHorizon.ContainsKey(iIndex) && m_dictVerticalIsInner.ContainsKey(m_NameItem.IntValue) && m_dictVerticalIsInner[m_NameItem.IntValue])
                        {
                            tval = dval;
                        }
                    }
                    else
                    {
                        tval = 0;
                    }
                    horizonParams[BrabeRex.SHPredefinedParam.pRED] = tval;
                }
            }
            shH.SetOutParams(horizonParams);

        }


        /// <summary>
        /// Same steps as the keyed overload, without the FH reset. Root planes are merged before
        /// install info is calculated, and that result is returned.
        /// </summary>
        private bool ReCalculateSHHorizon(BrabeRex.SHInstance shHorizon, List<BrabeRex.SHInstance> lstRoot=null)
        {
            
            BrabeRex.MEPDataList lstPipes = new BrabeRex.MEPDataList();
            foreach (var item in shHorizon.MEPPipeNoList.Values.ToList())
            {
                lstPipes.Add(item);
            }

            BrabeRex.Plane curRootPlane = new BrabeRex.Plane();
            List<BrabeRex.SHRootInfo> shRoots = new List<BrabeRex.SHRootInfo>();

            List<BrabeRex.RootPartType> lstTestType = new List<BrabeRex.RootPartType>();
            lstTestType.Add(BrabeRex.RootPartType.CROSSPIPE);

            
            
            Boolean bIsToRight = true;

            if (RenroTix.SHGeometryUitl.IsOpposite(lstPipes[0].GetMEPNormal(), m_pipeDatas[0].GetMEPNormal(),0.05 ))
            {
                bIsToRight = false;
            }


            if (lstRoot == null || lstRoot.Count <1 )
            {
                lstRoot = m_SHListVertical;
            }

            
            ZalveZo.SHInstallLogic.AutoPickRootAndSecPlaneByDir(lstPipes, shHorizon, bIsToRight, lstRoot,
                lstTestType, m_ptRef, ref shRoots, ref curRootPlane);

            double dDot = 0.01;
            if (RenroTix.SHGeometryUitl.IsOpposite(curRootPlane.Normal, m_selPlane.Normal, dDot))
            {
                curRootPlane = new BrabeRex.Plane();
                shRoots.Clear();
                ZalveZo.SHInstallLogic.AutoPickRootAndSecPlaneByDir(lstPipes, shHorizon, !bIsToRight, lstRoot,
                    lstTestType, m_ptRef, ref shRoots, ref curRootPlane);
            }

            Dictionary<BrabeRex.RootPoint, BrabeRex.PlaneReference> dictRootPlanes = new Dictionary<BrabeRex.RootPoint, BrabeRex.PlaneReference>();
            foreach (BrabeRex.SHRootInfo shRootItem in shRoots)
            {
                dictRootPlanes.Add(shRootItem.RootPt, shRootItem.AvRootPlanes[shRootItem.CurRootType]);
            }

            ZalveZo.SHInstallLogic.CalculateSH(lstPipes, dictRootPlanes, curRootPlane, false, shHorizon);

            //新铡的平面OK，旧的也OK，需要更新到shinstance
            foreach (var item in dictRootPlanes)
            {
                if (shHorizon.InstanceData.RootPlanes.ContainsKey(item.Key.Code))
                {
                    shHorizon.InstanceData.RootPlanes[item.Key.Code] = item.Value;
                }
                else
                {
                    shHorizon.InstanceData.RootPlanes.Add(item.Key.Code, item.Value);
                }
            }

            if (!new BeldeNia.SHCalculateRootInstallInfo(shHorizon).CalRootInstallInfo())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the family of the first sub part in enumeration order, or "" when there is none.
        /// </summary>
        private string GetSteelShapeName(BrabeRex.SHInstance shSelected)
        {
            string strShape = "";
            foreach (KeyValuePair<int, BrabeRex.SHSubPartProperty> temp in shSelected.FamilyData.SubPartList)
            {
                strShape = temp.Value.PartFamily;
                break;
            }

            return strShape;
        }

        /// <summary>
        /// Selects the shape by writing the field first, then assigns the property with the same
        /// item. The setter therefore sees no change: it skips HorSteelTypeChanged and
        /// ChangeSteelShape, and still selects the first material when there is more than one.
        /// </summary>
        private void InitialSelectedSHSteel()
        {
            if (m_lstSteelShapeHor == null || m_lstSteelShapeHor.Count < 1)
            {
                return;
            }

            string strShapeName = "";
            string strMaterialName = m_selectedSH.InstanceData.SubPartSpecList[1].Specification;


            foreach (var item in m_selectedSH.FamilyData.SubPartList)
            {
                strShapeName = item.Value.PartFamily;
                break;
            }

            foreach (DropDownDataStr item in m_lstSteelShapeHor)
            {
                if (item.StrValue == strShapeName)
                {
                    m_SteelShapeItemHor = item;
                    break;
                }
            }
            SteelShapeItemHor = m_SteelShapeItemHor;
            OnPropertyChanged("SteelShapeItemHor");


            if (strMaterialName != "")
            {
                foreach (DropDownDataInt item in m_lstSteelMaterialHor)
                {
                    if (item.ShowName == strMaterialName)
                    {
                        m_SteelMaterialItemHor = item;
                        break;
                    }
                }
            }
            else
            {
                if (m_lstSteelMaterialHor.Count > 0)
                {
                    m_SteelMaterialItemHor = m_lstSteelMaterialHor[0];
                }
            }
            OnPropertyChanged("SteelMaterialItemHor");
        }

        /// <summary>
        /// Returns the FH0 and FH1 names whose related root points include a CROSSPIPE root plane
        /// of the instance. Returns null when the instance has no such plane.
        /// </summary>
        private List<string> FindParamsForSHRootPlane(BrabeRex.SHInstance shCur)
        {
            List<string> lstRet = new List<string>();
            

            List<string> lstPlane = new List<string>();
            if (shCur.InstanceData.RootPlanes != null)
            {
                foreach (var item in shCur.InstanceData.RootPlanes)
                {
                    if (item.Value.RootType == BrabeRex.RootPartType.CROSSPIPE)
                    {
                        lstPlane.Add(item.Key);
                    }
                }
            }

            if (lstPlane == null || lstPlane.Count == 0)
            {
                return null;
            }

            Dictionary<string, List<string>> dictPtRel = new Dictionary<string, List<string>>();
            dictPtRel.Add(BrabeRex.SHPredefinedParam.pFH0, new List<string>());
            dictPtRel.Add(BrabeRex.SHPredefinedParam.pFH1, new List<string>());

            ZalveZo.SHInstallLogic.FindRelationParasAndRootPt(ref dictPtRel, shCur, m_pipeDatas[0].bVertical);

            foreach(KeyValuePair<string,List<string>> item in dictPtRel)
            {
                List<string> lstItem = item.Value;
                foreach(string plane in lstPlane)
                {
                    if (lstItem.IndexOf(plane) != -1)
                    {
                        if (lstRet.IndexOf(item.Key) == -1)
                        {
                            lstRet.Add(item.Key);
                        }
                    }
                }
            }

            return lstRet;
        }

        /// <summary>
        /// Returns false for a parameter tied to a cross-pipe root plane.
        /// </summary>
        private bool JudgePropertyCanbeChanged(BrabeRex.SHInstance shCur, string strPro)
        {
            List<string> lstCanChanged = FindParamsForSHRootPlane(shCur);
            if (lstCanChanged.Contains(strPro))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false for null. Install info is recalculated when asked or when none exists yet,
        /// and the calculation's result is returned. Otherwise it returns true without work.
        /// </summary>
        private bool calculateInstallInfo_inner(BrabeRex.SHInstance calSHInstance, bool recalculate)
        {
            if (calSHInstance == null)
            {
                return false;
            }
            if (recalculate || calSHInstance.ShRootInstallInfoList == null)
            {
                if (!new BeldeNia.SHCalculateRootInstallInfo(calSHInstance).CalRootInstallInfo())
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Moves FH, and LEN when present, by the change of the root plane's height against the
        /// stored baseline for the vertical key. With both FH values, mode 0 uses FH0 and mode 1
        /// uses FH1; with only FH0 that one is used; otherwise nothing changes. Example: baseline
        /// 3000, new 3200, mode 0, FH0 500 gives 300. The new height becomes the baseline, so
        /// repeated edits apply only their own change.
        /// </summary>
        private void ResetFHWhileChangeUserDefind(BrabeRex.SHInstance shRootPlane, BrabeRex.Plane curGeoPlane,int iFind)
        {
            double dGZ = curGeoPlane.OrginalPt.Z;
            Dictionary<string, double> dictTemp = shRootPlane.GetAllParameters();
            string strFH = "";
            if (dictTemp.ContainsKey(BrabeRex.SHPredefinedParam.pFH0) && dictTemp.ContainsKey(BrabeRex.SHPredefinedParam.pFH1))
            {
                if (m_iSupportHanger == 0)
                {
                    strFH = BrabeRex.SHPredefinedParam.pFH0;
                }
                else
                {
                    strFH = BrabeRex.SHPredefinedParam.pFH1;
                }
            }
            else if (dictTemp.ContainsKey(BrabeRex.SHPredefinedParam.pFH0) && !dictTemp.ContainsKey(BrabeRex.SHPredefinedParam.pFH1))
            {
                strFH = BrabeRex.SHPredefinedParam.pFH0;
            }
            else
            {
                return;
            }

            if (dictTemp.ContainsKey(strFH))
            {
                string strLen = "LEN";
                if (m_iSupportHanger == 1)
                {
                    // m_lstLevelOld must already hold an entry for this key; FindRootForSelectedSH
                    // writes it for verticals with a root plane.
                    dictTemp[strFH] = dictTemp[strFH] + (dGZ - m_lstLevelOld[iFind]);

                    if (dictTemp.ContainsKey(strLen))
                    {
                        dictTemp[strLen] = dictTemp[strLen] + (dGZ - m_lstLevelOld[iFind]);
                    }
                }
                else
                {
                    dictTemp[strFH] = dictTemp[strFH] - (dGZ - m_lstLevelOld[iFind]);

                    if (dictTemp.ContainsKey(strLen))
                    {
                        dictTemp[strLen] = dictTemp[strLen] - (dGZ - m_lstLevelOld[iFind]);
                    }
                }
            }

            shRootPlane.SetOutParams(dictTemp);
            calculateInstallInfo_inner(shRootPlane, true);
            m_dictGeometry.Clear();
            GetGeometry();
            m_lstLevelOld[iFind] = dGZ;

        }

        /// <summary>
        /// 修改root plane中数据
        /// </summary>
        /// <param name="property"></param>
        public void resetSHImformationForRoot(Property property)
        {
            // The category "P" + (key + 1) is parsed back to a vertical key; rows whose category
            // matches none are ignored.
            string strCategory = property.Category;

            int iSelectedIndex = -1;
            foreach (var item in m_dictVerticalSH)
            {
                string strTempCategory = (item.Key + 1).ToString();
                strTempCategory = m_strBasePoint + strTempCategory;
                if (strTempCategory == strCategory)
                {
                    iSelectedIndex = item.Key;
                    break;
                }
            }

            if (iSelectedIndex < 0)
            {
                return;
            }

            if (!m_dictVerticalSH.ContainsKey(iSelectedIndex))
            {
                return;
            }

            BrabeRex.SHInstance shCur = m_dictVerticalSH[iSelectedIndex];

            
            

            // Only rows backed by an SHRootInfo are handled.
            if (property.SourceObject != null && property.SourceObject is BrabeRex.SHRootInfo)//Root Plane(N,N)
            {
                BrabeRex.SHRootInfo shRootInfo = property.SourceObject as BrabeRex.SHRootInfo;

                // Choosing another available root builds a new PlaneReference of the chosen type.
                // For an Assembly root point only CLAPBOARD takes the new plane and adjusts FH;
                // other types keep the current geometry and change only the type.
                if (property.Name.Contains(CRootPropertys.AvailableRootsName))
                {
                    BrabeRex.PlaneReference sefule = new BrabeRex.PlaneReference();
                    sefule.RootType = shRootInfo.CurRootType;

                    //1.a ss右侧;1.b 丁字接头，横挡板，plate参数已经改了
                    if (shRootInfo.RootPt.RootType == BrabeRex.ConnectTypeCode.Assembly)
                    {
                        if (shRootInfo.CurRootType == BrabeRex.RootPartType.CLAPBOARD)//挡板
                        {
                            sefule.GeometryPlane = shRootInfo.AvRootPlanes[shRootInfo.CurRootType].GeometryPlane;
                            shCur.InstanceData.RootPlanes[shRootInfo.RootPt.Code] = sefule;
                            ResetFHWhileChangeUserDefind(shCur, sefule.GeometryPlane, iSelectedIndex);
                        }
                        else
                        {
                            sefule.GeometryPlane = shCur.InstanceData.RootPlanes[shRootInfo.RootPt.Code].GeometryPlane;
                            shCur.InstanceData.RootPlanes[shRootInfo.RootPt.Code] = sefule;
                        }
                    }
                    else//2.
                    {
                        // For other root points the reference is replaced only when the code
                        // already exists. FH still follows the new plane's height, and the root
                        // grid is rebuilt to show the change.
                        sefule.GeometryPlane = shRootInfo.AvRootPlanes[shRootInfo.CurRootType].GeometryPlane;
                        if (shCur.InstanceData.RootPlanes.ContainsKey(shRootInfo.RootPt.Code))
                        {
                            shCur.InstanceData.RootPlanes[shRootInfo.RootPt.Code] = sefule;
                        }
                        ResetFHWhileChangeUserDefind(shCur, sefule.GeometryPlane, iSelectedIndex);
                        initRootPPInfo();
                    }


                }
                else
                {
                    // Any other edit changes the geometry plane of the existing reference in
                    // place, then adjusts FH from its height.
                    BrabeRex.Plane curGeoPlane = shRootInfo.AvRootPlanes[shRootInfo.CurRootType].GeometryPlane;
                    BrabeRex.PlaneReference curPlane = null;
                    if (shCur.InstanceData.RootPlanes.TryGetValue(shRootInfo.RootPt.Code, out curPlane))
                    {
                        curPlane.GeometryPlane = curGeoPlane;
                    }
                    ResetFHWhileChangeUserDefind(shCur, curGeoPlane, iSelectedIndex);
                }

            }
            

        }

        /// <summary>
        /// Rebuilds the root grid and, along the way, all inner flags: every vertical gets an
        /// entry, and only inner verticals contribute rows. m_selRootInfos is read right after
        /// FindRootForSelectedSH fills it for the same vertical, before the next call clears it.
        /// </summary>
        private void initRootPPInfo()
        {
            m_rootProperties = new PropertyManageCls();
            m_rootProperties.PropertyValueChanged = resetSHImformationForRoot;
            List<Property> lstProperties = new List<Property>();

            m_dictVerticalIsInner.Clear();
            foreach (KeyValuePair<int, BrabeRex.SHInstance> shItem in m_dictVerticalSH)
            {
                BrabeRex.SHInstance shCur = shItem.Value;
                string strCategory = (shItem.Key + 1).ToString();
                strCategory = m_strBasePoint + strCategory;

                bool bInner = FindRootForSelectedSH(shCur, shItem.Key);
                m_dictVerticalIsInner.Add(shItem.Key, bInner);
                if (bInner )
                {
                    if (m_selRootInfos != null && m_selRootInfos.Count > 0)
                    {
                        foreach (var item in CRootPropertys.ConvertToProperties(m_selRootInfos, shCur, new List<BrabeRex.SHInstance>()))
                        {
                            item.Category = strCategory;
                            lstProperties.Add(item);
                        }
                    }
                    
                }
            }

            foreach (Property item in lstProperties)
            {
                m_rootProperties.Add(item);
            }

            OnPropertyChanged("RootPlaneProperty");
        }

        public PropertyManageCls RootPlaneProperty
        {
            get { return m_rootProperties; }
            set
            {
                m_rootProperties = null; 
            }
        }

        /// <summary>
        /// Picks one root for the vertical from m_dictRootInfos: the only one, or of two the lower
        /// in mode 0 and the higher in mode 1 by plane origin Z. Any other count returns false. It
        /// then takes the first root plane not of type VERTICALPIPE, sets that type and geometry on
        /// the picked root, and records the plane's height for the key. Returns false when no such
        /// plane exists.
        /// </summary>
        private bool FindRootForSelectedSH(BrabeRex.SHInstance shCur,int iIndex)
        {
            m_selRootInfos.Clear();
            List<BrabeRex.SHRootInfo> shRoots = new List<BrabeRex.SHRootInfo>();
            if (m_dictRootInfos.ContainsKey(iIndex))
            {
                shRoots = m_dictRootInfos[iIndex];
            }
            

            if (shRoots.Count == 1)
            {
                m_selRootInfos.Add(shRoots[0]);
            }
            else if (shRoots.Count == 2)
            {
                if (shRoots[0].AvRootPlanes[shRoots[0].CurRootType].GetOrginalPt().Z > shRoots[1].AvRootPlanes[shRoots[1].CurRootType].GetOrginalPt().Z)
                {
                    if (m_iSupportHanger == 0)
                    {
                        m_selRootInfos.Add(shRoots[1]);
                    }
                    else
                    {
                        m_selRootInfos.Add(shRoots[0]);
                    }
                }
                else
                {
                    if (m_iSupportHanger == 0)
                    {
                        m_selRootInfos.Add(shRoots[0]);
                    }
                    else
                    {
                        m_selRootInfos.Add(shRoots[1]);
                    }

                }
            }
            else
            {
                return false;
            }
            
                

            if (m_selRootInfos.Count < 0)
            {
                return false;
            }

            Dictionary<BrabeRex.RootPoint, BrabeRex.PlaneReference> dictPlane = new Dictionary<BrabeRex.RootPoint, BrabeRex.PlaneReference>();
            BrabeRex.RootPartType curType = BrabeRex.RootPartType.VERTICALPIPE;
            BrabeRex.PlaneReference curPlaneRef = null;
            foreach (BrabeRex.SHRootInfo shRootInfo in m_selRootInfos)
            {
                foreach (KeyValuePair<string, BrabeRex.PlaneReference> curItem in shCur.InstanceData.RootPlanes)
                {
                    if (curItem.Value.RootType != BrabeRex.RootPartType.VERTICALPIPE)
                    {
                        curType = curItem.Value.RootType;
                        curPlaneRef = curItem.Value;
                        break;
                    }
                }

                if (curPlaneRef == null)
                {
                    break;
                }

                shRootInfo.CurRootType = curType;
                if (shRootInfo.AvRootPlanes.ContainsKey(curType) && curPlaneRef != null)
                {
                    shRootInfo.AvRootPlanes[curType].GeometryPlane = curPlaneRef.GeometryPlane;
                }
                dictPlane.Add(shRootInfo.RootPt, shRootInfo.AvRootPlanes[curType]);
                break;
            }

            if (curPlaneRef == null)
            {
                return false;
            }
            foreach (KeyValuePair<BrabeRex.RootPoint, BrabeRex.PlaneReference> item in dictPlane)
            {
                // The level list is indexed by vertical key and grows by appending. Gaps left by
                // verticals without a root plane are filled so the height lands at iIndex.
                while (m_lstLevelOld.Count < iIndex)
                {
                    m_lstLevelOld.Add(item.Value.GeometryPlane.OrginalPt.Z);
                }
                // Example: key 2 with an empty list; the loop adds two entries and this step a
                // third, so all three hold the same height.
                if (m_lstLevelOld.Count < (iIndex + 1))
                {
                    m_lstLevelOld.Add(item.Value.GeometryPlane.OrginalPt.Z);
                }
                else
                {
                    m_lstLevelOld[iIndex] = item.Value.GeometryPlane.OrginalPt.Z;
                }
                
            }
           
            

            return true;
        }


    }
}
