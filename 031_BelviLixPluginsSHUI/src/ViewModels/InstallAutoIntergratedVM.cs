/*
 * View model behind a WPF dialog that lays out an integrated steel support or hanger frame around
 * the given MEP runs. It offers several candidate layouts as thumbnails and hands the chosen
 * instances back to its caller. The constructor reads saved settings, fills the combo boxes and
 * caches steel families per shape code. OnCreateSHInstance asks SHAutoIntergratedLogic for frame
 * line layouts, builds instances for every layout and stores each result in parallel per-layout
 * lists indexed like the thumbnails. Selecting a thumbnail swaps those lists into the
 * current-layout fields, which the detail dialog, the previews and the install command read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using ZalveZo;
using BrabeRex;
using RenroTix;
using BeldeNia;
using BelviLix.Plugins.SH.UI.Views;
using Qdraw;
using BelviLix.Plugins.SH.UI.XmlSerialization;
using System.Collections.ObjectModel;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
  /// <summary>
  /// Keeps two copies of layout state. The unsuffixed fields describe the layout being shown or
  /// computed, and the fields ending in All hold one entry per layout in m_allSHSingleLine.
  /// SetSelectedSolutionDatas and GetSelectedSolutionDatas copy references between the two, so a
  /// current field and its slot point to the same container until ClearAllData replaces the current
  /// one.
  /// </summary>
  class InstallAutoIntergratedVM : CBaseViewModel
  {
    /// <summary>
    /// Filled only by saveTelemetryInfo when the user installs, so getUIInformation returns null
    /// before that.
    /// </summary>
    private InstallSHTelemetryInfo m_telemetryInfo;
    private Point3D m_outPipePt;
    private Point3D m_outSHPt;
    private List<Manufacturer> m_lstManufacturer;
    private Manufacturer m_itemManufacturer;
    private bool m_hasGLicense;
    /// <summary>
    /// Grid step used by initPipePointByModule to snap the support position along the first MEP;
    /// see the worked example there.
    /// </summary>
    private const int DISTANCE_MODULE = 20;
    private Window m_installWnd;
    private List<String> m_avRootSHIds;
    private AutoIntergratedUIXml m_uiXml;
    private List<DropDownDataInt> m_lstSHType;
    private DropDownDataInt m_SHTypeItem;
    private List<DropDownDataInt> m_lstDirBeam;
    private DropDownDataInt m_DirBeamItem;
    private List<DropDownDataInt> m_lstDirColumn;
    private DropDownDataInt m_DirColumnItem;
    private List<DropDownDataInt> m_lstWeldType;
    private DropDownDataInt m_WeldTypeItem;
    private List<DropDownDataInt> m_lstSteelDirOpen;
    private DropDownDataInt m_SteelDirOpenItem;
    private List<DropDownDataStr> m_lstSteelShapeHor;
    private DropDownDataStr m_SteelShapeItemHor;
    private List<DropDownDataInt> m_lstSteelMaterialHor;
    private DropDownDataInt m_SteelMaterialItemHor;
    private List<DropDownDataStr> m_lstSteelShapeVer;
    private DropDownDataStr m_SteelShapeItemVer;
    private List<DropDownDataInt> m_lstSteelMaterialVer;
    private DropDownDataInt m_SteelMaterialItemVer;
    private CGeometryModel m_CalModelGeo;
    private CalculationModel m_CalModel;
    private RelayCommand m_SettingCommand;
    private RelayCommand m_DetaParaCommand;
    private RelayCommand m_CreateCommand;
    private RelayCommand m_OkCodeCommand;
    private RelayCommand m_PreView2D;
    private RelayCommand m_PreView3D;
    /// <summary>
    /// Vertical distance written to the VT parameter. It is read from and saved to the settings
    /// XML, and stays 0 when no XML is read.
    /// </summary>
    private double m_dVT;
    /// <summary>
    /// Arm and rod lengths are set to 0 whenever they are loaded from XML or returned from the
    /// settings dialog. SetHorizonInstanceED adds the arm length only when it exceeds 0.05.
    /// </summary>
    private double m_dLenArm;
    private double m_dLenRod;
    /// <summary>
    /// Index into m_lstWeldType; initWeldTypeList resets it to 0 when the saved value does not fit
    /// the list.
    /// </summary>
    public int m_iTypeWeld;
    /// <summary>
    /// Index into m_lstSteelDirOpen, restored from XML and clamped to 0 in initSteelDirOpenList
    /// when out of range.
    /// </summary>
    public int m_iDirectSteel;
    /// <summary>
    /// True when the vertical steel shape code is Y or O; set at the start of OnCreateSHInstance.
    /// It switches the end-distance rules to width plus m_dEDForCircle.
    /// </summary>
    private bool m_bYSteelVertical;
    /// <summary>
    /// Set by SetParameterForFirst from the first section plane. SetHorizonInstanceED uses it to
    /// decide whether a horizontal's left end maps to pLED or to pRED.
    /// </summary>
    private bool m_bSame;
    private ImageInfo m_selectedListItem;
    /// <summary>
    /// Section plane chosen for the first edge of the current layout; GetPreviewAngle and the
    /// detail dialog read it.
    /// </summary>
    private Plane m_selPlane;
    /// <summary>
    /// Edges of the layout being computed, converted from m_currentSHSingleLine. Every edge-index
    /// map below (sorted, left and right, affected) uses positions in this list.
    /// </summary>
    private List<SHSingleEdgeInstance> m_allSHSingleEdgeLine;
    private Dictionary<int, List<int>> m_dictAffectedHorizon;
    private Dictionary<int, List<int>> m_dictAffectedVertical;
    /// <summary>
    /// Per-layout stores, one entry per element of m_allSHSingleLine. AddNullDataForSolution keeps
    /// them all at the same length so SetSelectedSolutionDatas can assign by index.
    /// </summary>
    private List<List<SHInstance>> m_SHListVerticalAll;
    private List<List<SHInstance>> m_SHListHorizonAll;
    private List<List<SHInstance>> m_SHListAll;
    private List<Dictionary<int, int>> m_dictSortedVerticalAll;
    private List<Dictionary<int, int>> m_dictSortedHorizonAll;
    private List<SortedDictionary<int, SHInstance>> m_dictVerticalSHAll;
    private List<SortedDictionary<int, SHInstance>> m_dictHorizonSHAll;
    private List<Dictionary<int, List<int>>> m_dictAffectedHorizonAll;
    private List<Dictionary<int, List<int>>> m_dictAffectedVerticalAll;
    private List<Dictionary<int, double>> m_dictVertcialFHAll;
    private List<List<SHInstance>> m_lstHorizonRootAll;
    private List<Dictionary<int, SHRodAndBarType>> m_dictRodTypeAll;
    private List<CGeometryModel> m_lst3DGeometries;
    private List<CGeometryModel> m_lstGeometries;
    private List<Dictionary<int, List<SHRootInfo>>> m_dictRootInfosAll;
    /// <summary>
    /// Order of the selected thumbnail. It is also the index into m_allSHSingleLine and into every
    /// per-layout list.
    /// </summary>
    private int m_iSelectedNo;
    private bool m_bSide;
    private ProgressForm m_pf;
    private string m_aboutTooltip;
    private bool m_ShowBatchClamp;

    private MEPDataList m_pipeDatas;
    /// <summary>
    /// Filled by getSHCurLocalFactoryInfo in the constructor, which stops early when that call
    /// fails.
    /// </summary>
    private Dictionary<string, string> m_LocalFactoryToCodeList;
    private Dictionary<string, SHSourceType> m_LocalFactoryToTypeList;
    private List<SHRootInfo> m_selRootInfos;
    private Dictionary<SHSingleSHRodType, SHFamilyList> m_allUseFamily;
    private Dictionary<SHRodAndBarType, SHFamily> m_allRodBarFamily;
    /// <summary>
    /// Instances of the current layout keyed by sorted position from m_dictSortedVertical or
    /// m_dictSortedHorizon, not by edge index. The sorted dictionary hands them to the detail
    /// dialog in that order.
    /// </summary>
    private SortedDictionary<int, SHInstance> m_dictVerticalSH;
    private SortedDictionary<int, SHInstance> m_dictHorizonSH;
    /// <summary>
    /// All instances of the current layout in edge order, vertical and horizontal mixed. m_MEPList
    /// holds the MEP list used for each at the same position, and DisplayGeometryModel treats
    /// element 0 as the base model.
    /// </summary>
    private List<SHInstance> m_SHList;
    private List<SHInstance> m_SHListVertical;
    private List<SHInstance> m_SHListHorizon;
    /// <summary>
    /// Root ids passed to the root-picking calls. ClearAllData resets it to an empty list, and
    /// CalculatedEverySH uses its first entry as RootSHID.
    /// </summary>
    private List<String> m_SHHasInstalled;
    private List<MEPDataList> m_MEPList;
    private List<List<MEPDataList>> m_MEPListAll;
    /// <summary>
    /// Vertical rod spacing bounds; OnCreateSHInstance passes only the minimum to the layout
    /// generator.
    /// </summary>
    private double m_dVerticalRodDisMin;
    private double m_dVerticalRodDisMax;
    private double m_dLT;
    private double m_dRT;
    public string m_strSteelShapeHor;
    public string m_strSteelMaterialHor;
    public string m_strSteelShapeVer;
    public string m_strSteelMaterialVer;
    private double m_dCutWidth;
    private double m_dCutDepth;
    /// <summary>
    /// Width of a sample vertical bar and height of a sample cross arm, measured by
    /// GetVerticalRodAndHorizonBarWidth and 50 until then. They feed the layout generator and the
    /// end-distance parameters.
    /// </summary>
    private double m_dWidthHorizon;
    private double m_dWidthVertical;
    /// <summary>
    /// Extra end distance added to the neighbouring width when the vertical steel is Y or O; with a
    /// width of 50 the result is 80.
    /// </summary>
    private double m_dEDForCircle;
    private bool m_bDirBeamEnable;
    private bool m_bIsWeldTypeEnable;
    /// <summary>
    /// Mirrors SteelDirOpenItem and is true for index 0. It drives which side root picking starts
    /// on and the plan preview angle.
    /// </summary>
    private bool m_bPositiveUI;
    /// <summary>
    /// Fixed family IDs mapped to rod categories. SetValueFamilyIDRodType and
    /// SetValueFamilyIDRodAndBar rebuild them each time GetAllUseFamily runs.
    /// </summary>
    private Dictionary<string, SHSingleSHRodType> m_dictIDType;
    private Dictionary<string, SHRodAndBarType> m_dictIDRodAndBar;
    private List<List<SHSingleLine>> m_allSHSingleLine;
    private List<SHSingleLine> m_currentSHSingleLine;
    /// <summary>
    /// Cache keyed by steel shape code (C, EL, L, C2, H, I, O) of the family chosen for each
    /// rod-and-bar role. A shape is added only when at least one role was found, so FindUsedFamily
    /// checks both the shape key and the role key.
    /// </summary>
    private Dictionary<string, Dictionary<SHRodAndBarType, SHFamily>> m_allSteelRodAndBar;
    private List<ImageInfo> m_listImage;
    /// <summary>
    /// Vertical line lengths by sorted index, taken as end Z minus start Z of the edge.
    /// </summary>
    private Dictionary<int, double> m_dictVertcialFH;
    private Dictionary<int, SHRodAndBarType> m_dictRodType;
    /// <summary>
    /// Edge index to sorted position, filled by SortSigleLines; the numbering of the second, inner
    /// pass continues after the first pass.
    /// </summary>
    private Dictionary<int, int> m_dictSortedVertical;
    private Dictionary<int, int> m_dictSortedHorizon;
    private List<SHInstance> m_lstHorizonRoot;
    private Dictionary<int, List<SHRootInfo>> m_dictRootInfos;
    private double m_dMinz;
    private double m_dMaxz;
    /// <summary>
    /// View angles in degrees set by GetPreviewAngle. m_fAngel is used for 3D instance previews and
    /// m_plAngel for line-model drawings and thumbnails.
    /// </summary>
    private float m_fAngel;
    private float m_plAngel;
    /// <summary>
    /// 0 for support and 1 for hanger, copied from the type combo in OnCreateSHInstance.
    /// </summary>
    private int m_iSupportHanger;
    /// <summary>
    /// Angular tolerance of three degrees in radians, about 0.0524, passed to the IsParallel and
    /// IsOpposite checks.
    /// </summary>
    private double m_dtol;

    public InstallSHTelemetryInfo getUIInformation()
    {
      return m_telemetryInfo;
    }

    /// <summary>
    /// Describes only the first MEP in m_pipeDatas, because the loop breaks after one pass; with an
    /// empty list the MEP fields keep their defaults. Family, symbol and manufacturer stay empty. A
    /// pipe uses its nominal diameter twice, so Dn 100 gives "100 X 100"; ducts, trays or conduits
    /// and general rectangles use width by height, and any other kind gets an empty size.
    /// </summary>
    private void saveTelemetryInfo()
    {
      m_telemetryInfo = new InstallSHTelemetryInfo();
      m_telemetryInfo.FamilyName = "";
      m_telemetryInfo.SymbolName = "";
      m_telemetryInfo.ManufacturerCode = "";
      foreach (MEPModelData mep in m_pipeDatas)
      {
        m_telemetryInfo.MEPSystem = (int)mep.SystemType;
        m_telemetryInfo.MEPShape = (int)mep.Shape;
        StringBuilder sbSize = new StringBuilder();
        if (mep is PipeData)
        {
          PipeData pipe = mep as PipeData;
          sbSize.AppendFormat("{0} X {0}", pipe.Dn);
        }
        else if (mep is DuctData)
        {
          DuctData duct = mep as DuctData;
          sbSize.AppendFormat("{0} X {1}", duct.Width, duct.Height);
        }
        else if (mep is CableTrayConduitBaseData)
        {
          CableTrayConduitBaseData tray = mep as CableTrayConduitBaseData;
          sbSize.AppendFormat("{0} X {1}", tray.Width, tray.Height);
        }
        else if (mep is GeneralRectData)
        {
          GeneralRectData rect = mep as GeneralRectData;
          sbSize.AppendFormat("{0} X {1}", rect.Width, rect.Height);
        }
        else
        {
          sbSize.Append("");
        }
        m_telemetryInfo.MEPSize = sbSize.ToString();
        break;
      }
    }

    /// <summary>
    /// Order matters: initPipePointByModule moves m_outPipePt before InitialDialog draws the
    /// initial line model from it. GetAllUseFamily runs after InitialDialog because
    /// SetValueFamilyIDRodType reads the type combo that initSHTypeList fills. Without the shared
    /// resource manager, or when the local factory lookup fails, the constructor returns early and
    /// leaves the pipe data, combo lists and commands unset.
    /// </summary>
    public InstallAutoIntergratedVM(MEPDataList outPipeDatas, Dictionary<string, ConditionMatch> familyConditions,
      Point3D outPipePt, List<String> avRootSHIds, Point3D outSHPt)
    {
      m_pipeDatas = new MEPDataList();
      m_LocalFactoryToCodeList = new Dictionary<string, string>();
      m_LocalFactoryToTypeList = new Dictionary<string, SHSourceType>();
      m_selRootInfos = new List<SHRootInfo>();
      m_allUseFamily = new Dictionary<SHSingleSHRodType, SHFamilyList>();
      m_allRodBarFamily = new Dictionary<SHRodAndBarType, SHFamily>();
      m_dictVerticalSH = new SortedDictionary<int, SHInstance>();
      m_dictHorizonSH = new SortedDictionary<int, SHInstance>();
      m_SHList = new List<SHInstance>();
      m_SHListVertical = new List<SHInstance>();
      m_SHListHorizon = new List<SHInstance>();
      m_SHHasInstalled = new List<String>();
      m_MEPList = new List<MEPDataList>();
      m_MEPListAll = new List<List<MEPDataList>>();
      m_dVerticalRodDisMin = 1000;
      m_dVerticalRodDisMax = 1500;
      m_dLT = 100;
      m_dRT = 100;
      m_strSteelShapeHor = "";
      m_strSteelMaterialHor = "";
      m_strSteelShapeVer = "";
      m_strSteelMaterialVer = "";
      m_dCutWidth = 100;
      m_dCutDepth = 100;
      m_dWidthHorizon = 50;
      m_dWidthVertical = 50;
      m_dEDForCircle = 30;
      m_bDirBeamEnable = true;
      m_bIsWeldTypeEnable = true;
      m_bPositiveUI = true;
      m_dictIDType = new Dictionary<string, SHSingleSHRodType>();
      m_dictIDRodAndBar = new Dictionary<string, SHRodAndBarType>();
      m_allSHSingleLine = new List<List<SHSingleLine>>();
      m_currentSHSingleLine = new List<SHSingleLine>();
      m_allSteelRodAndBar = new Dictionary<string, Dictionary<SHRodAndBarType, SHFamily>>();
      m_listImage = new List<ImageInfo>();
      m_dictVertcialFH = new Dictionary<int, double>();
      m_dictRodType = new Dictionary<int, SHRodAndBarType>();
      m_dictSortedVertical = new Dictionary<int, int>();
      m_dictSortedHorizon = new Dictionary<int, int>();
      m_lstHorizonRoot = new List<SHInstance>();
      m_dictRootInfos = new Dictionary<int, List<SHRootInfo>>();
      // Seeded at the extremes so that the first vertical line sets both values. GetMaxMinZ
      // reseeds them for each layout.
      m_dMinz = double.MaxValue;
      m_dMaxz = double.MinValue;
      m_fAngel = 270f;
      m_plAngel = 270f;
      m_iSupportHanger = 1;
      m_dtol = (Math.PI / 180.0) * 3;
      if (SHCommonSettings.SHResourceManager == null)
      {
        return;
      } else {
        // The ShowBatchClamp getter still reports false while clamps are not installed
        // automatically.
        ShowBatchClamp = true;
      }
      m_pipeDatas = outPipeDatas;
      m_outPipePt = outPipePt;
      m_avRootSHIds = avRootSHIds;
      m_outSHPt = outSHPt;
      if (!SHCommonLogic.getSHCurLocalFactoryInfo(ref m_LocalFactoryToCodeList, ref m_LocalFactoryToTypeList, false, ref m_hasGLicense))
      {
        return;
      }
      m_lstManufacturer = new List<Manufacturer>();

      // Snapping must happen before any drawing or layout reads m_outPipePt.
      initPipePointByModule();

      InitialDialog();
      GetAllUseFamily();
      InitialFamilyForAllType();

      m_DetaParaCommand = new RelayCommand((param) =>
      {
        OpenDetaParaDlg();
      });

      m_SettingCommand = new RelayCommand((param) =>
      {
        OpenGlobalSettingDlg();
      });

      m_CreateCommand = new RelayCommand((param) =>
      {
        OnCreateSHInstance();
      });

      m_OkCodeCommand = new RelayCommand((param) =>
      {
        OnInstallSHInstance();
      });

      m_PreView2D = new RelayCommand((param) =>
      {
        ShowPreview2D();
      });

      m_PreView3D = new RelayCommand((param) =>
      {
        ShowPreview3D();
      });
    }

    /// <summary>
    /// Fills m_allSteelRodAndBar for all seven shape codes up front so FindUsedFamily can look any
    /// of them up. Shapes that are already cached are skipped.
    /// </summary>
    private void InitialFamilyForAllType()
    {
      List<string> lstSteelType = new List<string>();
      lstSteelType.Add("C");
      lstSteelType.Add("EL");
      lstSteelType.Add("L");
      lstSteelType.Add("C2");
      lstSteelType.Add("H");
      lstSteelType.Add("I");
      lstSteelType.Add("O");
      for (int iSteel = 0; iSteel < lstSteelType.Count; iSteel++)
      {
        if (!m_allSteelRodAndBar.ContainsKey(lstSteelType[iSteel]))
        {
          GetAllFamilyForSelectedSteel(lstSteelType[iSteel]);
        }
      }
    }

    #region 初始化参数及xml输入输出
    /// <summary>
    /// Loads saved dialog values; when nothing is read the fields keep their constructor defaults.
    /// The arm and rod lengths are reset to 0 even when the XML holds other values.
    /// </summary>
    void initDataFromXml()
    {
      m_uiXml = AutoIntergratedXmlUtility.ReadXml();
      if (m_uiXml != null)
      {
        m_iTypeWeld = m_uiXml.iTypeWeld;
        m_iDirectSteel = m_uiXml.iDirectSteel;
        m_strSteelShapeHor = m_uiXml.strSteelShapeHor;
        m_strSteelMaterialHor = m_uiXml.strSteelMaterialHor;
        m_strSteelShapeVer = m_uiXml.strSteelShapeVer;
        m_strSteelMaterialVer = m_uiXml.strSteelMaterialVer;
        m_dLT = m_uiXml.dLT;
        m_dRT = m_uiXml.dRT;
        m_dVT = m_uiXml.dVT;
        m_dLenArm = 0;
        m_dLenRod = 0;
      }
    }
    /// <summary>
    /// With bAll the weld, direction, shape and material selections are read from the combo items,
    /// which must all be non-null. Without it only the distance values are refreshed, as
    /// OpenGlobalSettingDlg does. Creates the XML object first if none was read.
    /// </summary>
    void saveUItoXml(bool bAll = true)
    {
      if (m_uiXml == null)
      {
        m_uiXml = new AutoIntergratedUIXml();
      }
      if (bAll)
      {
        m_iTypeWeld = m_WeldTypeItem.IntValue;
        m_iDirectSteel = m_SteelDirOpenItem.IntValue;
        m_uiXml.iTypeWeld = m_iTypeWeld;
        m_uiXml.iDirectSteel = m_iDirectSteel;
        m_strSteelShapeHor = m_SteelShapeItemHor.ShowName;
        m_strSteelMaterialHor = m_SteelMaterialItemHor.ShowName;
        m_strSteelShapeVer = m_SteelShapeItemVer.ShowName;
        m_strSteelMaterialVer = m_SteelMaterialItemVer.ShowName;
        m_uiXml.strSteelShapeHor = m_strSteelShapeHor;
        m_uiXml.strSteelMaterialHor = m_strSteelMaterialHor;
        m_uiXml.strSteelShapeVer = m_strSteelShapeVer;
        m_uiXml.strSteelMaterialVer = m_strSteelMaterialVer;

      }
      m_uiXml.dLT = m_dLT;
      m_uiXml.dRT = m_dRT;
      m_uiXml.dVT = m_dVT;
      m_uiXml.dLenArm = m_dLenArm;
      m_uiXml.dLenRod = m_dLenRod;
      AutoIntergratedXmlUtility.WriteXml(m_uiXml);
    }
    #endregion

    #region 查询及共通变量
    public List<ImageInfo> ListPictures
    {
      get
      {
        return m_listImage;
      }
      set
      {
        m_listImage = value;
        OnPropertyChanged("ListPictures");
      }
    }
    /// <summary>
    /// Setting a different non-null item deselects the old one, takes the new item's Order as the
    /// layout index, makes that layout current and loads or computes its instances through
    /// ChangeSolutionForListBox. Null, or the item already selected, returns before any
    /// notification.
    /// </summary>
    public ImageInfo SelectedListItem
    {
      get
      {
        return m_selectedListItem;
      }
      set
      {
        if (m_selectedListItem == null || m_selectedListItem != value)
        {
          if (value != null)
          {
            if (m_selectedListItem != null)
            {
              m_selectedListItem.Select = false;
            }
            m_selectedListItem = value;
            m_selectedListItem.Select = true;
            m_iSelectedNo = m_selectedListItem.Order;
            m_currentSHSingleLine = m_allSHSingleLine[m_iSelectedNo];
            ChangeSolutionForListBox();
          } else {
            return;
          }
        }
        else
        {
          return;
        }
        OnPropertyChanged("SelectedListItem");
        OnPropertyChanged("ListPictures");
      }
    }

    /// <summary>
    /// Built once from three resource strings joined by newlines and then cached.
    /// </summary>
    public string AboutTooltip
    {
      get
      {
        if (m_aboutTooltip == null)
        {
          ResourceManager resMan = SHCommonSettings.SHResourceManager;
          m_aboutTooltip = resMan.GetString("UI_AutoIntergratedMinDistance1") + "\n" + resMan.GetString("UI_AutoIntergratedMinDistance2") + "\n" + resMan.GetString("UI_AutoIntergratedMinDistance3");
        }
        return m_aboutTooltip;
      }
    }
    /// <summary>
    /// Assigning a list selects its first entry, or keeps the current selection when the list is
    /// empty.
    /// </summary>
    public List<Manufacturer> SolutionList
    {
      get
      {
        return m_lstManufacturer;
      }
      set
      {
        m_lstManufacturer = value;
        SelectedSolution = m_lstManufacturer.Count > 0 ? m_lstManufacturer[0] : m_itemManufacturer;
        OnPropertyChanged("SolutionList");
      }
    }
    /// <summary>
    /// Same rule as SolutionList: the first geometry becomes selected, or the current one stays
    /// when the list is empty.
    /// </summary>
    public List<CGeometryModel> LstGeometries
    {
      get
      {
        return m_lstGeometries;
      }
      set
      {
        m_lstGeometries = value;
        SelectedGeometry = m_lstGeometries.Count > 0 ? m_lstGeometries[0] : m_CalModelGeo;
        OnPropertyChanged("LstGeometries");
      }
    }
    /// <summary>
    /// SelectedGeometry, ShowPicture and CalcuationModel all read and write m_CalModelGeo; they
    /// differ only in the property name they announce.
    /// </summary>
    public CGeometryModel SelectedGeometry
    {
      get
      {
        return m_CalModelGeo;
      }
      set
      {
        m_CalModelGeo = value;
        OnPropertyChanged("SelectedGeometry");
      }
    }
    public CGeometryModel ShowPicture
    {
      get
      {
        return m_CalModelGeo;
      }
      set
      {
        m_CalModelGeo = value;
        OnPropertyChanged("ShowPicture");
      }
    }

    public Manufacturer SelectedSolution
    {
      get
      {
        return m_itemManufacturer;
      }
      set
      {
        m_itemManufacturer = value;
        OnPropertyChanged("SelectedSolution");
      }
    }

    /// <summary>
    /// Returns true as soon as any install point of any instance uses a standard frame connection
    /// whose bolt layout names both a steel plate part and a bolt part with ids above 0. A missing
    /// bolt layout, or either id 0 or less, does not count.
    /// </summary>
    private bool JudgeFamailyHasPlate(SHFamily familyCur)
    {
      foreach (KeyValuePair<string, SHInstanceProperty> pairI in familyCur.InstanceDataList)
      {
        foreach (KeyValuePair<string, RootInstallInfo> pairJ in pairI.Value.InstallPointsList)
        {
          RootInstallInfo rootInfo = pairJ.Value;
          if (rootInfo.CurConnectionMode == InstallConnectionMode.StandardFrameConnection)
          {
            if (rootInfo.CurBoltLayout != null)
            {
              int iPlateID = rootInfo.CurBoltLayout.SteelPlatePartId;
              int iBoltID = rootInfo.CurBoltLayout.BoltPartId;
              if (iPlateID > 0 && iBoltID > 0)
              {
                return true;
              }
            }
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Runs six queries against one family ID with conditions from the helpers below, then assigns
    /// each matching family to a rod-and-bar role; a role keeps the first family assigned to it.
    /// The queries are hanger mode with one root, support mode with one root, hanger mode with two
    /// roots, support mode with two roots, and two mode-3 queries with two roots.
    /// </summary>
    private void GetAllFamilyForSelectedSteel(string strSteel)
    {
      if (m_allSteelRodAndBar.ContainsKey(strSteel))
      {
        return;
      }
      string curFamilyID = @"B06BFA5253064C17A897201B4484ED";//吊架构件
      Dictionary<SHRodAndBarType, SHFamily> allRodBarFamily = new Dictionary<SHRodAndBarType, SHFamily>();
      // Hanger mode, one root: families with pLT fill the rod roles and the rest fill the arm
      // roles.
      Dictionary<string, ConditionMatch> curConditions = GetConditionHangerRod(strSteel);
      SHFamilyList lstFamilyCurusing = new SHFamilyList();
      SHInstallLogic.ChooseSHData(curFamilyID, m_pipeDatas, curConditions, ref lstFamilyCurusing);
      for (int iHange = 0; iHange < lstFamilyCurusing.Count; iHange++)
      {
        SHFamily familyCur = lstFamilyCurusing[iHange];
        foreach (KeyValuePair<string, SHInstanceProperty> pair in familyCur.InstanceDataList)
        {
          if (pair.Value.InstanceParameters.ContainsKey(SHPredefinedParam.pLT))
          {
            // For shape O the connection type is not checked; the first family simply takes the
            // cross-arm role.
            if (strSteel == "O")
            {
              if (!allRodBarFamily.ContainsKey(SHRodAndBarType.HangerRodCrossArm))
              {
                allRodBarFamily.Add(SHRodAndBarType.HangerRodCrossArm, familyCur);
              }
            } else
            {
              // A CommonBarAndRod family takes the vertical rod-and-bar role only while it is
              // still free. A RodPlateAndBar family is split by JudgeFamailyHasPlate into the
              // plated and plate-less cross-arm roles.
              if (familyCur.FamilyData.ConnectType == SHConnectType.CommonBarAndRod && (!allRodBarFamily.ContainsKey(SHRodAndBarType.HangerVerticalRodAndBar)))
              {
                allRodBarFamily.Add(SHRodAndBarType.HangerVerticalRodAndBar, familyCur);
              } else if (familyCur.FamilyData.ConnectType == SHConnectType.RodPlateAndBar)
              {
                if (JudgeFamailyHasPlate(familyCur))
                {
                  if (!allRodBarFamily.ContainsKey(SHRodAndBarType.HangerRodCrossArm))
                  {
                    allRodBarFamily.Add(SHRodAndBarType.HangerRodCrossArm, familyCur);
                  }
                }
                else
                {
                  if (!allRodBarFamily.ContainsKey(SHRodAndBarType.HangerRodCrossArmWithOutPlate))
                  {
                    allRodBarFamily.Add(SHRodAndBarType.HangerRodCrossArmWithOutPlate, familyCur);
                  }
                }
              }
            }
          } else
          {
            if (strSteel == "O")
            {
              if (!allRodBarFamily.ContainsKey(SHRodAndBarType.HangerArmCrossArm))
              {
                allRodBarFamily.Add(SHRodAndBarType.HangerArmCrossArm, familyCur);
              }
            } else
            {
              if (familyCur.FamilyData.ConnectType == SHConnectType.CommonBarAndRod && (!allRodBarFamily.ContainsKey(SHRodAndBarType.HangerRightRodCrossArm)))
              {
                allRodBarFamily.Add(SHRodAndBarType.HangerRightRodCrossArm, familyCur);
              } else if (familyCur.FamilyData.ConnectType == SHConnectType.RodPlateAndBar)
              {
                if (JudgeFamailyHasPlate(familyCur))
                {
                  if (!allRodBarFamily.ContainsKey(SHRodAndBarType.HangerArmCrossArm))
                  {
                    allRodBarFamily.Add(SHRodAndBarType.HangerArmCrossArm, familyCur);
                  }
                }
                else
                {
                  if (!allRodBarFamily.ContainsKey(SHRodAndBarType.HangerArmCrossArmWithOutPlate))
                  {
                    allRodBarFamily.Add(SHRodAndBarType.HangerArmCrossArmWithOutPlate, familyCur);
                  }
                }
              }
            }
          }
        }
      }
      //横撑支撑
      curConditions = GetConditionSupportRod(strSteel);
      lstFamilyCurusing = new SHFamilyList();
      SHInstallLogic.ChooseSHData(curFamilyID, m_pipeDatas, curConditions, ref lstFamilyCurusing);
      for (int iHange = 0; iHange < lstFamilyCurusing.Count; iHange++)
      {
        SHFamily familyCur = lstFamilyCurusing[iHange];
        foreach (KeyValuePair<string, SHInstanceProperty> pair in familyCur.InstanceDataList)
        {
          // A family with pLT becomes SupportRodCrossArm, otherwise one with pRT becomes
          // SupportBarVerticalRod; once a role is taken the check falls through to the next one.
          if (pair.Value.InstanceParameters.ContainsKey(SHPredefinedParam.pLT) && !allRodBarFamily.ContainsKey(SHRodAndBarType.SupportRodCrossArm))
          {
            allRodBarFamily.Add(SHRodAndBarType.SupportRodCrossArm, familyCur);
          }
          else if (pair.Value.InstanceParameters.ContainsKey(SHPredefinedParam.pRT) && !allRodBarFamily.ContainsKey(SHRodAndBarType.SupportBarVerticalRod))
          {
            allRodBarFamily.Add(SHRodAndBarType.SupportBarVerticalRod, familyCur);
          }
        }
      }
      //纵向支撑
      curConditions = GetConditionHangerRod(strSteel, 2);
      lstFamilyCurusing = new SHFamilyList();
      SHInstallLogic.ChooseSHData(curFamilyID, m_pipeDatas, curConditions, ref lstFamilyCurusing);
      for (int iHange = 0; iHange < lstFamilyCurusing.Count; iHange++)
      {
        SHFamily familyCur = lstFamilyCurusing[iHange];
        foreach (KeyValuePair<string, SHInstanceProperty> pair in familyCur.InstanceDataList)
        {
          // Only families with pRT are considered for the two-root hanger roles.
          if (pair.Value.InstanceParameters.ContainsKey(SHPredefinedParam.pRT))
          {
            if (strSteel == "O")
            {
              if (!allRodBarFamily.ContainsKey(SHRodAndBarType.HangerRodRow))
              {
                allRodBarFamily.Add(SHRodAndBarType.HangerRodRow, familyCur);
              }
            }
            else
            {
              if (familyCur.FamilyData.ConnectType == SHConnectType.RodPlateWidthRod && (!allRodBarFamily.ContainsKey(SHRodAndBarType.HangerRowRodAndCrossArmRod)))
              {
                allRodBarFamily.Add(SHRodAndBarType.HangerRowRodAndCrossArmRod, familyCur);
              }
              else if (familyCur.FamilyData.ConnectType == SHConnectType.RodPlateAndBar)
              {
                if (!allRodBarFamily.ContainsKey(SHRodAndBarType.HangerRodRow))
                {
                  allRodBarFamily.Add(SHRodAndBarType.HangerRodRow, familyCur);
                }
              }
            }
          }
        }
      }
      curConditions = GetConditionSupportRod(strSteel, 2);
      lstFamilyCurusing = new SHFamilyList();
      SHInstallLogic.ChooseSHData(curFamilyID, m_pipeDatas, curConditions, ref lstFamilyCurusing);
      for (int iHange = 0; iHange < lstFamilyCurusing.Count; iHange++)
      {
        SHFamily familyCur = lstFamilyCurusing[iHange];
        foreach (KeyValuePair<string, SHInstanceProperty> pair in familyCur.InstanceDataList)
        {
          if (pair.Value.InstanceParameters.ContainsKey(SHPredefinedParam.pLT) && !allRodBarFamily.ContainsKey(SHRodAndBarType.SupportRodRow))
          {
            allRodBarFamily.Add(SHRodAndBarType.SupportRodRow, familyCur);
          }
          else if (!allRodBarFamily.ContainsKey(SHRodAndBarType.SupportArmRow))
          {
            allRodBarFamily.Add(SHRodAndBarType.SupportArmRow, familyCur);
          }
        }
      }

      Dictionary<string, ConditionMatch> curConditions1 = GetConditionSupportHanger(strSteel, false,2);
      lstFamilyCurusing = new SHFamilyList();
      SHInstallLogic.ChooseSHData(curFamilyID, m_pipeDatas, curConditions1, ref lstFamilyCurusing);
      // The mode-3 queries take only the first family returned. The false call matches the shape
      // as cross-arm material and the true call as suspender material.
      if (lstFamilyCurusing.Count > 0)
      {
        if (!allRodBarFamily.ContainsKey(SHRodAndBarType.GirderRowFrist))
        {
          allRodBarFamily.Add(SHRodAndBarType.GirderRowFrist, lstFamilyCurusing[0]);
        }
      }

      Dictionary<string, ConditionMatch> curConditions2 = GetConditionSupportHanger(strSteel, true, 2);
      lstFamilyCurusing = new SHFamilyList();
      SHInstallLogic.ChooseSHData(curFamilyID, m_pipeDatas, curConditions2, ref lstFamilyCurusing);
      if (lstFamilyCurusing.Count > 0)
      {
        if (!allRodBarFamily.ContainsKey(SHRodAndBarType.GirderRowSecond))
        {
          allRodBarFamily.Add(SHRodAndBarType.GirderRowSecond, lstFamilyCurusing[0]);
        }
      }
      // Adding only non-empty maps means a shape with no matching family is queried again on the
      // next call.
      if (allRodBarFamily != null && allRodBarFamily.Count > 0)
      {
        m_allSteelRodAndBar.Add(strSteel, allRodBarFamily);
      }
    }

    /// <summary>
    /// Builds exact-match conditions: integrate mode 1, the given root count and the shape code as
    /// suspender material. GetConditionHangerRod is identical except that it uses mode 2.
    /// </summary>
    Dictionary<string, ConditionMatch> GetConditionSupportRod(string strSteel, int iRootNum = 1)
    {
      Dictionary<string, ConditionMatch> dictConditions = new Dictionary<string, ConditionMatch>();
      ConditionMatch cMatch1 = new IntConditionMatch(Operator.EqualTo, 1); //支吊架模式
      ConditionMatch cMatch2 = new IntConditionMatch(Operator.EqualTo, iRootNum); //根部数量
      ConditionMatch cMatch3 = new StringConditionMatch(Operator.EqualTo, strSteel, true);//材质
      dictConditions.Add(SHConditionKey.AUTOINTEGRATEMODEKEY, cMatch1);
      dictConditions.Add(SHConditionKey.RootCountKEY, cMatch2);
      dictConditions.Add(SHConditionKey.SUSPENDERMATID, cMatch3);
      return dictConditions;
    }
    Dictionary<string, ConditionMatch> GetConditionHangerRod(string strSteel, int iRootNum = 1)
    {
      Dictionary<string, ConditionMatch> dictConditions = new Dictionary<string, ConditionMatch>();
      ConditionMatch cMatch1 = new IntConditionMatch(Operator.EqualTo, 2); //支吊架模式
      ConditionMatch cMatch2 = new IntConditionMatch(Operator.EqualTo, iRootNum); //根部数量
      ConditionMatch cMatch3 = new StringConditionMatch(Operator.EqualTo, strSteel, true);//材质
      dictConditions.Add(SHConditionKey.AUTOINTEGRATEMODEKEY, cMatch1);
      dictConditions.Add(SHConditionKey.RootCountKEY, cMatch2);
      dictConditions.Add(SHConditionKey.SUSPENDERMATID, cMatch3);
      return dictConditions;
    }

    /// <summary>
    /// Mode-3 variant; bRod chooses whether the shape code is matched as suspender material or as
    /// cross-arm material.
    /// </summary>
    Dictionary<string, ConditionMatch> GetConditionSupportHanger(string strSteel, bool bRod = false, int iRootNum = 1)
    {
      Dictionary<string, ConditionMatch> dictConditions = new Dictionary<string, ConditionMatch>();
      ConditionMatch cMatch1 = new IntConditionMatch(Operator.EqualTo, 3); //支吊架模式
      ConditionMatch cMatch2 = new IntConditionMatch(Operator.EqualTo, iRootNum); //根部数量
      ConditionMatch cMatch3 = new StringConditionMatch(Operator.EqualTo, strSteel, true);//材质
      dictConditions.Add(SHConditionKey.AUTOINTEGRATEMODEKEY, cMatch1);
      dictConditions.Add(SHConditionKey.RootCountKEY, cMatch2);
      if (bRod)
      {
        dictConditions.Add(SHConditionKey.SUSPENDERMATID, cMatch3);
      }
      else
      {
        dictConditions.Add(SHConditionKey.CROSSARMMATID, cMatch3);
      }
      return dictConditions;
    }

    #endregion

    #region 计算主方法
    /// <summary>
    /// Snaps the distance that calulateDistanceMepAndSH reports for m_outPipePt to a multiple of 20
    /// after truncating it to an int. For 153 the remainder is 13 and iDiv 140; since 13 is at
    /// least 10 it becomes 160 when 160 is less than the MEP length, else it stays at 140. For 147
    /// the remainder is 7 and it stays at 140. Empty lists and fittings are left alone.
    /// </summary>
    private void initPipePointByModule()
    {
      if (m_pipeDatas.Count == 0 || m_pipeDatas[0].FittingData())
        return;

      int iDistanceMepAndSH = (int)SHInstallLogic.calulateDistanceMepAndSH(m_pipeDatas[0], m_outPipePt);

      int iRemainder = iDistanceMepAndSH % DISTANCE_MODULE;
      int iDiv = iDistanceMepAndSH - iRemainder;

      // Support or hanger move to next module when remainder is over 10mm
      double dMepLength = SHInstallLogic.calculateMEPLength(m_pipeDatas[0]);
      if (iRemainder >= 10 && iDiv + DISTANCE_MODULE < dMepLength)
      {
        iDiv += DISTANCE_MODULE;
      }

      SHInstallLogic.setNewSHLocation(m_pipeDatas[0], ref m_outPipePt, iDiv, true);
    }

    /// <summary>
    /// Rebuilt on each call so a change of type swaps which family ID maps to DoubleRodCrossArm:
    /// the first ID for type 0 and the second otherwise. A null type combo counts as 0.
    /// </summary>
    void SetValueFamilyIDRodType()
    {
      int iTypeSupport = 0;
      m_dictIDType.Clear();
      m_dictIDType.Add("bf85b7904b894823b84dee34d39e47", SHSingleSHRodType.HangerRodCrossArm);//吊杆横梁
      m_dictIDType.Add("53372e67a0c14df2a8768a641c85ac", SHSingleSHRodType.HangerVerticalRodAndBar);//吊杆纵梁竖杆
      if (m_SHTypeItem != null)
      {
        iTypeSupport = m_SHTypeItem.IntValue;
      }
      if (iTypeSupport == 0)
      {
        m_dictIDType.Add("bf990ea9126344dcb401c3d22a2e82", SHSingleSHRodType.DoubleRodCrossArm);//双吊杆横撑
      } else
      {
        m_dictIDType.Add("8e5fd92876bb4f4fb574880e13eae9", SHSingleSHRodType.DoubleRodCrossArm);//双支撑横撑
      }
      m_dictIDType.Add("3b5ebe9cf0b04f77976cd49bfb2a66", SHSingleSHRodType.DoubleBeamAndCrossArm);//双根梁上W型横梁
    }

    /// <summary>
    /// Fixed table used by GetAllUseFamily to fill m_allRodBarFamily. Several IDs also appear in
    /// m_dictIDType with a different category.
    /// </summary>
    void SetValueFamilyIDRodAndBar()
    {
      m_dictIDRodAndBar.Clear();
      // ! 与上面设置原型不同，支架划分为9小类
      m_dictIDRodAndBar.Add("bf85b7904b894823b84dee34d39e47", SHRodAndBarType.HangerArmCrossArm);//吊杆横梁
      m_dictIDRodAndBar.Add("8e5fd92876bb4f4fb574880e13eae9", SHRodAndBarType.HangerRodRow);//横向支撑支吊架方钢横杆
      m_dictIDRodAndBar.Add("3b467a5b36fd4efa9621bd9850dfbe", SHRodAndBarType.HangerVerticalRodAndBar);//右侧杆
      m_dictIDRodAndBar.Add("31c65df3dc5e44c5937c40dd79d628", SHRodAndBarType.HangerRightRodCrossArm);//右侧臂
      m_dictIDRodAndBar.Add("d27a4543d08445fd81ab3ab8b82bb9", SHRodAndBarType.SupportRodCrossArmWteForBar);//支撑竖梁
      m_dictIDRodAndBar.Add("0ec691036cd1449b958484d2dcbc9c", SHRodAndBarType.HangerRowRodAndCrossArmRod);//横向支撑支吊架方钢横杆钢梁板
      m_dictIDRodAndBar.Add("53372e67a0c14df2a8768a641c85ac", SHRodAndBarType.SupportRodCrossArm);//纵梁吊杆
      m_dictIDRodAndBar.Add("bf990ea9126344dcb401c3d22a2e82", SHRodAndBarType.SupportArmRow);//支撑纵梁角钢横梁
      m_dictIDRodAndBar.Add("3b5ebe9cf0b04f77976cd49bfb2a66", SHRodAndBarType.GirderRowFrist);//W梁上的吊架横梁
    }

    /// <summary>
    /// Queries every family under the fixed ID with no conditions. A family whose ID is in
    /// m_dictIDType is appended to that category's list. A family whose ID is in m_dictIDRodAndBar
    /// replaces any earlier one for its role, so the last one returned wins.
    /// </summary>
    void GetAllUseFamily()
    {
      SetValueFamilyIDRodAndBar();
      SetValueFamilyIDRodType();
      string strFamilyID = @"B06BFA5253064C17A897201B4484ED";//吊架构件
      SHFamilyList lstFamilyAll = new SHFamilyList();
      SHInstallLogic.ChooseSHData(strFamilyID, m_pipeDatas,
        new Dictionary<string, ConditionMatch>(), ref lstFamilyAll);
      foreach (SHFamily family in lstFamilyAll)
      {
        if (m_dictIDType.ContainsKey(family.FamilyData.ID))
        {
          if (m_allUseFamily.ContainsKey(m_dictIDType[family.FamilyData.ID]))
          {
            m_allUseFamily[m_dictIDType[family.FamilyData.ID]].Add(family);
          } else
          {
            SHFamilyList familyList = new SHFamilyList();
            familyList.Add(family);
            m_allUseFamily.Add(m_dictIDType[family.FamilyData.ID], familyList);
          }
        }
        if (m_dictIDRodAndBar.ContainsKey(family.FamilyData.ID))
        {
          if (m_allRodBarFamily.ContainsKey(m_dictIDRodAndBar[family.FamilyData.ID]))
          {
            m_allRodBarFamily[m_dictIDRodAndBar[family.FamilyData.ID]] = family;
          }
          else
          {
            m_allRodBarFamily.Add(m_dictIDRodAndBar[family.FamilyData.ID], family);
          }
        }
      }
    }

    public List<DropDownDataInt> TypeSHList
    {
      get
      {
        return m_lstSHType;
      }
    }

    /// <summary>
    /// Rebuilds the family maps for the new type. Index 0 forces the beam direction to its first
    /// entry and disables that combo. The resets run afterwards because the shape lists depend on
    /// both combos and the weld state compares the rebuilt shapes.
    /// </summary>
    public DropDownDataInt TypeSHItem
    {
      get
      {
        return m_SHTypeItem;
      }
      set
      {
        m_SHTypeItem = value;
        //重新设置一下参数
        GetAllUseFamily();
        OnPropertyChanged("TypeSHItem");
        if (m_SHTypeItem.IntValue == 0)
        {
          m_DirBeamItem = m_lstDirBeam[0];
          OnPropertyChanged("DirBeamItem");
          IsDirBeamEnable = false;
        }
        else
        {
          IsDirBeamEnable = true;
        }
        OnPropertyChanged("IsDirBeamEnable");

        ResetVerticalShapeAndMetial();
        ResetHorizonShapeAndMetial();
        SetEeldTypeEnable();
      }
    }

    /// <summary>
    /// The setter announces DirBeamList; TypeSHItem announces IsDirBeamEnable itself after setting
    /// it.
    /// </summary>
    public bool IsDirBeamEnable
    {
      get
      {
        return m_bDirBeamEnable;
      }
      set
      {
        m_bDirBeamEnable = value;
        OnPropertyChanged("DirBeamList");
      }
    }

    /// <summary>
    /// The weld type is editable only when the horizontal and vertical shape codes are equal, for
    /// example C with C; otherwise it is disabled and reset to the first weld type. A null shape
    /// counts as different.
    /// </summary>
    public void SetEeldTypeEnable()
    {
      if (m_SteelShapeItemHor != null && m_SteelShapeItemVer != null &&
        m_SteelShapeItemVer.StrValue == m_SteelShapeItemHor.StrValue)
      {
        m_bIsWeldTypeEnable = true;
      }
      else
      {
        m_bIsWeldTypeEnable = false;
      }
      OnPropertyChanged("IsWeldTypeEnable");
      if (!m_bIsWeldTypeEnable && m_lstWeldType.Count > 0)
      {
        m_WeldTypeItem = m_lstWeldType[0];
      }
      OnPropertyChanged("WeldTypeItem");
    }

    public bool IsWeldTypeEnable
    {
      get
      {
        return m_bIsWeldTypeEnable;
      }
      set
      {
        m_bIsWeldTypeEnable = value;
      }
    }

    /// <summary>
    /// Remembers the current material name before the lists are rebuilt. It then rebuilds the
    /// shapes, restoring the saved shape name if it is still offered, and the materials, and
    /// selects the remembered material or the first one.
    /// </summary>
    void ResetHorizonShapeAndMetial()
    {
      if (m_SteelMaterialItemHor != null)
      {
        m_strSteelMaterialHor = m_SteelMaterialItemHor.ShowName;
      }
      initSteelShapeHorizontal(); //横梁钢材形状   
      OnPropertyChanged("SteelShapeItemHor");
      initSteelMaterial(true, false); //横梁钢材材质     
      OnPropertyChanged("SteelMaterialHorList");
      if (m_lstSteelMaterialHor.Count > 0)
      {
        m_SteelMaterialItemHor = m_lstSteelMaterialHor[0];
        if (m_strSteelMaterialHor.Length != 0)
        {
          foreach (DropDownDataInt ddd in m_lstSteelMaterialHor)
          {
            if (ddd.ShowName == m_strSteelMaterialHor)
            {
              m_SteelMaterialItemHor = ddd;
              break;
            }
          }
        }
        OnPropertyChanged("SteelMaterialItemHor");
      }
    }

    /// <summary>
    /// Mirror of ResetHorizonShapeAndMetial for the vertical combos.
    /// </summary>
    void ResetVerticalShapeAndMetial()
    {
      if (m_SteelMaterialItemVer != null)
      {
        m_strSteelMaterialVer = m_SteelMaterialItemVer.ShowName;
      }
      initSteelShapeVertical(); //竖梁钢材形状   
      OnPropertyChanged("SteelShapeItemVer");
      initSteelMaterial(false, true); //竖梁钢材材质     
      OnPropertyChanged("SteelMaterialVerList");
      if (m_lstSteelMaterialVer.Count > 0)
      {
        m_SteelMaterialItemVer = m_lstSteelMaterialVer[0];
        if (m_strSteelMaterialVer.Length != 0)
        {
          foreach (DropDownDataInt ddd in m_lstSteelMaterialVer)
          {
            if (ddd.ShowName == m_strSteelMaterialVer)
            {
              m_SteelMaterialItemVer = ddd;
              break;
            }
          }
        }
        OnPropertyChanged("SteelMaterialItemVer");
      }
    }
    /// <summary>
    /// //纵梁平行方向
    /// </summary>
    public List<DropDownDataInt> DirBeamList
    {
      get
      {
        return m_lstDirBeam;
      }
    }
    /// <summary>
    /// Accepts the value only in type 1. In type 0 it keeps the old item but still announces the
    /// property so the bound combo shows it again, then rebuilds the shape and material lists
    /// because they depend on the direction.
    /// </summary>
    public DropDownDataInt DirBeamItem
    {
      get
      {
        return m_DirBeamItem;
      }
      set
      {
        if (m_SHTypeItem.IntValue == 1)
        {
          m_DirBeamItem = value;
        }
        OnPropertyChanged("DirBeamItem");
        //重新设置一下参数
        ResetVerticalShapeAndMetial();
        ResetHorizonShapeAndMetial();
        SetEeldTypeEnable();
      }
    }

    /// <summary>
    /// //竖梁方向
    /// </summary>
    public List<DropDownDataInt> DirColumnList
    {
      get
      {
        return m_lstDirColumn;
      }
    }

    public DropDownDataInt DirColumnItem
    {
      get
      {
        return m_DirColumnItem;
      }
      set
      {
        m_DirColumnItem = value;
        OnPropertyChanged("DirColumnItem");
      }
    }
    /// <summary>
    /// //焊接方式
    /// </summary>
    public List<DropDownDataInt> WeldTypeList
    {
      get
      {
        return m_lstWeldType;
      }
    }
    public DropDownDataInt WeldTypeItem
    {
      get
      {
        return m_WeldTypeItem;
      }
      set
      {
        m_WeldTypeItem = value;
        OnPropertyChanged("WeldTypeItem");
      }
    }
    /// <summary>
    /// //钢材放置方向
    /// </summary>
    public List<DropDownDataInt> SteelDirOpenList
    {
      get
      {
        return m_lstSteelDirOpen;
      }
    }
    public DropDownDataInt SteelDirOpenItem
    {
      get
      {
        return m_SteelDirOpenItem;
      }
      set
      {
        m_SteelDirOpenItem = value;
        OnPropertyChanged("SteelDirOpenItem");
      }
    }

    /// <summary>
    /// //横梁钢材形状
    /// </summary>
    public List<DropDownDataStr> SteelShapeHorList
    {
      get
      {
        return m_lstSteelShapeHor;
      }
    }

    public DropDownDataStr SteelShapeItemHor
    {
      get
      {
        return m_SteelShapeItemHor;
      }
      set
      {
        // Rebuilds the horizontal materials for the new shape. When the new list has more than one
        // entry the first one is selected, even if initSteelMaterial matched the saved name.
        m_SteelShapeItemHor = value;
        HorSteelType_Changed();
        OnPropertyChanged("SteelMaterialHorList");
        if (m_lstSteelMaterialHor.Count > 1)
        {
          m_SteelMaterialItemHor = m_lstSteelMaterialHor[0];
        }
        OnPropertyChanged("SteelMaterialItemHor");
        SetEeldTypeEnable();
      }
    }
    /// <summary>
    /// //横梁钢材材质
    /// </summary>
    public List<DropDownDataInt> SteelMaterialHorList
    {
      get
      {
        return m_lstSteelMaterialHor;
      }
    }

    public DropDownDataInt SteelMaterialItemHor
    {
      get
      {
        return m_SteelMaterialItemHor;
      }
      set
      {
        m_SteelMaterialItemHor = value;
        OnPropertyChanged("SteelMaterialItemHor");
      }
    }
    /// <summary>
    /// //竖梁钢材形状
    /// </summary>
    public List<DropDownDataStr> SteelShapeVerList
    {
      get
      {
        return m_lstSteelShapeVer;
      }
    }
    public DropDownDataStr SteelShapeItemVer
    {
      get
      {
        return m_SteelShapeItemVer;
      }
      set
      {
        // Same steps as SteelShapeItemHor, for the vertical shape and material lists.
        m_SteelShapeItemVer = value;
        VerSteelType_Changed();
        OnPropertyChanged("SteelMaterialVerList");
        if (m_lstSteelMaterialVer.Count > 1)
        {
          m_SteelMaterialItemVer = m_lstSteelMaterialVer[0]; 
        }
        OnPropertyChanged("SteelMaterialItemVer");
        SetEeldTypeEnable();
      }
    }

    /// <summary>
    /// //竖梁钢材材质
    /// </summary>
    public List<DropDownDataInt> SteelMaterialVerList
    {
      get
      {
        return m_lstSteelMaterialVer;
      }
    }

    public DropDownDataInt SteelMaterialItemVer
    {
      get
      {
        return m_SteelMaterialItemVer;
      }
      set
      {
        m_SteelMaterialItemVer = value;
        OnPropertyChanged("SteelMaterialItemVer");
      }
    }
    //初始化Combox
    void initAllCombox(List<string> lstShowName,
      List<DropDownDataInt> lstDropIntUse)
    {
      if (lstDropIntUse == null)
      {
        lstDropIntUse = new List<DropDownDataInt>();
      }
      // Each entry's IntValue is its position, which lets callers index a list with a stored value
      // such as m_lstWeldType[m_iTypeWeld]. Callers pass a list they have already created and the
      // entries are appended to it.
      for (int iIndex = 0; iIndex < lstShowName.Count; iIndex++)
      {
        DropDownDataInt curInt = new DropDownDataInt();
        curInt.IntValue = iIndex;
        curInt.ShowName = lstShowName[iIndex];
        lstDropIntUse.Add(curInt);
      }
    }
    /// <summary>
    /// Index 0 holds the UI_Type_Support text and index 1 the UI_Type_Hanger text. Index 1 is
    /// selected by default and is not read from the saved XML.
    /// </summary>
    void initSHTypeList()
    {
      m_lstSHType = new List<DropDownDataInt>();
      ResourceManager resMan = SHCommonSettings.SHResourceManager;
      List<string> lstUse = new List<string>();
      lstUse.Add(resMan.GetString("UI_Type_Support"));
      lstUse.Add(resMan.GetString("UI_Type_Hanger"));
      initAllCombox(lstUse, m_lstSHType);
      if (m_lstSHType.Count > 0)
      {
        m_SHTypeItem = m_lstSHType[1];
      }
    }

    /// <summary>
    /// Two beam directions; index 0 is selected, and the shape lists offer extra codes only for
    /// that index.
    /// </summary>
    void initBeamDirList()
    {
      m_lstDirBeam = new List<DropDownDataInt>();
      ResourceManager resMan = SHCommonSettings.SHResourceManager;
      List<string> lstUse = new List<string>();
      lstUse.Add(resMan.GetString("UI_Beam_Dir_Bottom"));
      lstUse.Add(resMan.GetString("UI_Beam_Dir_Side"));
      initAllCombox(lstUse, m_lstDirBeam);
      if (m_lstDirBeam.Count > 0)
      {
        m_DirBeamItem = m_lstDirBeam[0];
      }
    }
    void initColumnDirList()
    {
      m_lstDirColumn = new List<DropDownDataInt>();
      ResourceManager resMan = SHCommonSettings.SHResourceManager;
      List<string> lstUse = new List<string>();
      lstUse.Add(resMan.GetString("UI_Column_Dir_Side"));
      lstUse.Add(resMan.GetString("UI_Column_Dir_Positive"));
      initAllCombox(lstUse, m_lstDirColumn);
      if (m_lstDirColumn.Count > 0)
      {
        m_DirColumnItem = m_lstDirColumn[0];
      }
    }
    /// <summary>
    /// Restores the saved weld index, falling back to 0 when it does not fit the two entries.
    /// </summary>
    void initWeldTypeList()
    {
      m_lstWeldType = new List<DropDownDataInt>();
      ResourceManager resMan = SHCommonSettings.SHResourceManager;
      List<string> lstUse = new List<string>();
      lstUse.Add(resMan.GetString("UI_Weld_Line_Ang"));
      lstUse.Add(resMan.GetString("UI_Weld_Line_Docking"));
      initAllCombox(lstUse, m_lstWeldType);
      if (m_lstWeldType.Count > 0)
      {
        if (m_iTypeWeld >= m_lstWeldType.Count)
        {
          m_iTypeWeld = 0;
        }
        m_WeldTypeItem = m_lstWeldType[m_iTypeWeld];
      }
    }
    /// <summary>
    /// Restores the saved steel direction index the same way; OnCreateSHInstance turns index 0 into
    /// m_bPositiveUI true.
    /// </summary>
    void initSteelDirOpenList()
    {
      m_lstSteelDirOpen = new List<DropDownDataInt>();
      ResourceManager resMan = SHCommonSettings.SHResourceManager;
      List<string> lstUse = new List<string>();
      lstUse.Add(resMan.GetString("UI_Positive"));
      lstUse.Add(resMan.GetString("UI_Negative"));
      initAllCombox(lstUse, m_lstSteelDirOpen);
      if (m_lstSteelDirOpen.Count > 0)
      {
        if (m_iDirectSteel >= m_lstSteelDirOpen.Count)
        {
          m_iDirectSteel = 0;
        }
        m_SteelDirOpenItem = m_lstSteelDirOpen[m_iDirectSteel];
      }
    }

    /// <summary>
    /// Horizontal first, then vertical; each call also rebuilds its material list.
    /// </summary>
    void initSteelShape()
    {
      ResetHorizonShapeAndMetial();
      ResetVerticalShapeAndMetial();
    }

    void initSteelShapeHorizontal(bool bInitial = true)
    {
      if (m_SteelShapeItemHor != null)
      {
        m_strSteelShapeHor = m_SteelShapeItemHor.ShowName;
      }
      ResourceManager resMan = SHCommonSettings.SHResourceManager;
      m_lstSteelShapeHor = new List<DropDownDataStr>();
      List<string> lstUse = new List<string>();
      lstUse.Add("C");
      lstUse.Add("EL");
      lstUse.Add("L");
      if (m_DirBeamItem.IntValue == 0)
      {
        lstUse.Add("C2");
        lstUse.Add("H");
        if (m_SHTypeItem.IntValue == 0)
        {
          lstUse.Add("I");
        }
      }
      for (int iIndex = 0; iIndex < lstUse.Count; iIndex++)
      {
        string showLabel = lstUse[iIndex];
        showLabel = "Steel_" + showLabel;
        showLabel = resMan.GetString(showLabel) + "(" + lstUse[iIndex] + ")";
        DropDownDataStr str = new DropDownDataStr();
        str.ShowName = showLabel;
        str.StrValue = lstUse[iIndex];
        m_lstSteelShapeHor.Add(str);
      }
      OnPropertyChanged("SteelShapeHorList");
      if (m_lstSteelShapeHor.Count > 0)
      {
        m_SteelShapeItemHor = m_lstSteelShapeHor[0];
        if (m_strSteelShapeHor != "")
        {
          foreach (DropDownDataStr ddd in m_lstSteelShapeHor)
          {
            if (ddd.ShowName == m_strSteelShapeHor)
            {
              m_SteelShapeItemHor = ddd;
              return;
            }
          }
        }
      }
    }

    void initSteelShapeVertical()
    {
      if (m_SteelShapeItemVer != null)
      {
        m_strSteelShapeVer = m_SteelShapeItemVer.ShowName;
      }
      ResourceManager resMan = SHCommonSettings.SHResourceManager;
      m_lstSteelShapeVer = new List<DropDownDataStr>();
      List<string> lstUse = new List<string>();
      lstUse.Clear();
      lstUse.Add("C");
      lstUse.Add("EL");
      lstUse.Add("L");
      if (m_DirBeamItem.IntValue == 0)
      {
        lstUse.Add("C2");
        lstUse.Add("H");
        if (m_SHTypeItem.IntValue == 1)
        {
          lstUse.Add("O");
        }
      }
      for (int iIndex = 0; iIndex < lstUse.Count; iIndex++)
      {
        string showLabel = lstUse[iIndex];
        showLabel = "Steel_" + showLabel;
        showLabel = resMan.GetString(showLabel) + "(" + lstUse[iIndex] + ")";
        DropDownDataStr str = new DropDownDataStr();
        str.ShowName = showLabel;
        str.StrValue = lstUse[iIndex];
        m_lstSteelShapeVer.Add(str);
      }
      OnPropertyChanged("SteelShapeVerList");
      if (m_lstSteelShapeVer.Count > 0)
      {
        m_SteelShapeItemVer = m_lstSteelShapeVer[0];
        if (m_strSteelShapeVer != "")
        {
          foreach (DropDownDataStr ddd in m_lstSteelShapeVer)
          {
            if (ddd.ShowName == m_strSteelShapeVer)
            {
              m_SteelShapeItemVer = ddd;
              return;
            }
          }
        }
      }
    }


    /// <summary>
    /// Looks up only the current steel standard, which must be a key of SteelManuCodeToQSTLName.
    /// The loop runs once: it returns the Specification of every symbol in the section data for the
    /// shape, or an empty list when getSteelSectionDatas fails.
    /// </summary>
    List<String> initSteelMaterial(string strFamily)
    {
      Dictionary<string, string> qTSLNameTable = SHCommonSettings.SteelManuCodeToQSTLName;
      Dictionary<string, string> steelManuNameTable = new Dictionary<string, string>();
      string stdCode = SHCommonSettings.CurrentSteelStandard;
      steelManuNameTable.Add(stdCode, qTSLNameTable[stdCode]);
      List<string> materialStrList = new List<string>();
      foreach (var standardName in steelManuNameTable)
      {
        ObservableCollection<SHSteelSymbolProperty> symbolInfos = new ObservableCollection<SHSteelSymbolProperty>();
        SHSteelFamily steelFamily = null;
        string strSymbol = standardName.Key;
        if (string.IsNullOrWhiteSpace(strSymbol))
        {
          strSymbol = SHCommonSettings.CurrentSteelStandard;
        }
        if (!SHCommonLogic.getSteelSectionDatas(strSymbol, strFamily, ref steelFamily))
        {
          break;
        }
        foreach (KeyValuePair<string, SHSteelSymbolProperty> pair in steelFamily.SymbolDataList)
        {
          symbolInfos.Add(pair.Value);
          materialStrList.Add(pair.Value.Specification);
        }
        break;
      }
      return materialStrList;
    }

    /// <summary>
    /// Rebuilds the material list of each requested side from its selected shape and selects the
    /// saved material name or the first entry. A side whose shape is null keeps its old list.
    /// </summary>
    void initSteelMaterial(bool bUseHor = true, bool bUseVer = true)
    {
      if (bUseHor && m_SteelShapeItemHor != null)
      {
        List<String> steelUse = initSteelMaterial(m_SteelShapeItemHor.StrValue);
        if (m_lstSteelMaterialHor != null && m_lstSteelMaterialHor.Count > 0)
        {
          m_lstSteelMaterialHor.Clear();
        }
        m_lstSteelMaterialHor = new List<DropDownDataInt>();
        initAllCombox(steelUse, m_lstSteelMaterialHor);
        if (m_lstSteelMaterialHor.Count > 0)
        {
          m_SteelMaterialItemHor = m_lstSteelMaterialHor[0];
          if (m_strSteelMaterialHor != "")
          {
            foreach (DropDownDataInt ddd in m_lstSteelMaterialHor)
            {
              if (ddd.ShowName == m_strSteelMaterialHor)
              {
                m_SteelMaterialItemHor = ddd;
                break;
              }
            }
          }
        }
      }
      if (bUseVer && m_SteelShapeItemVer != null)
      {
        List<string> steelUse = initSteelMaterial(m_SteelShapeItemVer.StrValue);
        if (m_lstSteelMaterialVer != null && m_lstSteelMaterialVer.Count > 0)
        {
          m_lstSteelMaterialVer.Clear();
        }
        m_lstSteelMaterialVer = new List<DropDownDataInt>();
        initAllCombox(steelUse, m_lstSteelMaterialVer);
        if (m_lstSteelMaterialVer.Count > 0)
        {
          m_SteelMaterialItemVer = m_lstSteelMaterialVer[0];
          if (m_strSteelMaterialVer != "")
          {
            foreach (DropDownDataInt ddd in m_lstSteelMaterialVer)
            {
              if (ddd.ShowName == m_strSteelMaterialVer)
              {
                m_SteelMaterialItemVer = ddd;
                return;
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// With no lines it draws the calculation model from the empty line list at the plan angle, as
    /// on dialog start. With lines it draws the current instances at m_fAngel.
    /// </summary>
    private void InitGeometryModel(List<SHSingleLine> allSHSingleLine)
    {
      C3dGeometry geometry = new C3dGeometry();
      m_CalModelGeo = new CGeometryModel();
      m_CalModel = new CalculationModel();
      if (allSHSingleLine.Count == 0)
      {
        SHAutoIntergratedLogic.CreateGeometryOfCalModel(m_SHTypeItem.IntValue, allSHSingleLine, m_CalModel,
          m_pipeDatas, m_outPipePt, ref geometry);
        geometry.setViewAngle(m_plAngel, 0);
      } else
      {
        DisplayGeometryModel(ref geometry);
        geometry.setViewAngle(m_fAngel, 0);
      }

      m_CalModelGeo.RestZoom = true;
      m_CalModelGeo.Is3dGeo = true;
      m_CalModelGeo.Geometry = geometry;
      OnPropertyChanged("CalcuationModel");
    }

    /// <summary>
    /// XML values must be read first because the weld and direction lists use the saved indices and
    /// the shape lists the saved names.
    /// </summary>
    void InitialDialog()
    {
      initDataFromXml();
      initSHTypeList();
      initBeamDirList();
      initColumnDirList();
      initWeldTypeList();
      initSteelDirOpenList();
      initSteelShape();
      initSteelMaterial();
      InitGeometryModel(new List<SHSingleLine>());
    }

    void HorSteelType_Changed()
    {
      initSteelMaterial(true, false);
    }

    void VerSteelType_Changed()
    {
      initSteelMaterial(false, true);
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
    /// Reports false, and stores false, whenever InstallClampsAutomatically is off, regardless of
    /// the value set earlier.
    /// </summary>
    public bool ShowBatchClamp
    {
      get
      {
        if (!SHCommonSettings.InstallClampsAutomatically)
        {
          m_ShowBatchClamp = false;
        }
        return m_ShowBatchClamp;
      }
      set
      {
        m_ShowBatchClamp = value;
        OnPropertyChanged("ShowBatchClamp");
      }
    }

    /// <summary>
    /// This binding exposes the global settings command.
    /// </summary>
    public ICommand OnClampBatchClicked
    {
      get
      {
        return m_SettingCommand;
      }
    }

    public ICommand OnDetailedParametersClicked
    {
      get
      {
        return m_DetaParaCommand;
      }
    }

    public ICommand CommondCreate
    {
      get
      {
        return m_CreateCommand;
      }
    }

    public ICommand PreView2D
    {
      get
      {
        return m_PreView2D;
      }
    }

    public ICommand PreView3D
    {
      get
      {
        return m_PreView3D;
      }
    }

    public ICommand OkCommand
    {
      get
      {
        return m_OkCodeCommand;
      }
    }

    public double VerticalRodDisMin
    {
      get
      {
        return m_dVerticalRodDisMin;
      }
      set
      {
        m_dVerticalRodDisMin = value;
        OnPropertyChanged("VerticalRodDisMin");
      }
    }

    public double VerticalRodDisMax
    {
      get
      {
        return m_dVerticalRodDisMax;
      }
      set
      {
        m_dVerticalRodDisMax = value;
        OnPropertyChanged("VerticalRodDisMax");
      }
    }
    public List<SHInstance> AllInstallSHInstance
    {
      get
      {
        return m_SHList;
      }
      set
      {
        m_SHList = value;
      }
    }

    public List<String> SHHasInstalled
    {
      get
      {
        return m_SHHasInstalled;
      }
      set
      {
        m_SHHasInstalled = value;
      }
    }

    public List<MEPDataList> AllMEPDataList
    {
      get
      {
        return m_MEPList;
      }
      set
      {
        m_MEPList = value;
      }
    }
    /// <summary>
    /// Keeps the window for later Owner and DialogResult use and centres it in the work area. A
    /// 1920 by 1040 work area and an 800 by 600 window give Left 560 and Top 220.
    /// </summary>
    public void Window_Loaded(object sender, RoutedEventArgs e)
    {
      m_installWnd = sender as Window;
      Rect rect = SystemParameters.WorkArea;
      if (m_installWnd != null)
      {
        m_installWnd.Left = (rect.Width - m_installWnd.Width) / 2;
        m_installWnd.Top = (rect.Height - m_installWnd.Height) / 2;
        m_installWnd.Activate();
      }
    }
    /// <summary>
    /// Allocates shCopy only when it is null. InstanceData is rebuilt through the
    /// SHInstanceProperty constructor; the remaining members are assigned directly from shCur.
    /// </summary>
    private void CopySelectedSHInstance(SHInstance shCur, ref SHInstance shCopy)
    {
      if (shCopy == null)
      {
        shCopy = new SHInstance();
      }
      shCopy.FamilyData = shCur.FamilyData;
      shCopy.SymbolData = shCur.SymbolData;
      shCopy.InstanceData = new SHInstanceProperty(shCur.InstanceData);
      shCopy.InstanceID = shCur.InstanceID;
      shCopy.InstancePlacement = shCur.InstancePlacement;
      shCopy.RootSHID = shCur.RootSHID;
      shCopy.MEPPipeNoList = shCur.MEPPipeNoList;
      shCopy.AvHorAngleList = shCur.AvHorAngleList;
      shCopy.PartToSHInstanceList = shCur.PartToSHInstanceList;
      shCopy.ShRootInstallInfoList = shCur.ShRootInstallInfoList;
    }
    /// <summary>
    /// Snapshots the current layout before the modal dialog, which works on the live dictionaries.
    /// On OK, the dictionary instances are written back into m_SHList through inverted sort maps.
    /// On cancel, the snapshots get their root install info recomputed and replace the live state.
    /// Both paths store the layout into its slot and redraw the 3D preview.
    /// </summary>
    public void OpenDetaParaDlg()
    {
      if (m_SHList.Count < 1)
      {
        ResourceManager resMan = SHCommonSettings.SHResourceManager;
        MessageBox.Show(resMan.GetString("Warning_AutomaticIntegrateNoSolution"), resMan.GetString("UI_WaringTitle"));
        return;
      }
      XceedDeploymentLicense.SetLicense();
      //保存当前状态
      SortedDictionary<int, SHInstance> localVerticalSHDict = new SortedDictionary<int, SHInstance>();
      SortedDictionary<int, SHInstance> localHorizonSHDict = new SortedDictionary<int, SHInstance>();
      foreach (KeyValuePair<int, SHInstance> pair in m_dictVerticalSH)
      {
        SHInstance shCopy = null;
        CopySelectedSHInstance(pair.Value, ref shCopy);
        localVerticalSHDict.Add(pair.Key, shCopy);
      }
      foreach (KeyValuePair<int, SHInstance> pair in m_dictHorizonSH)
      {
        SHInstance shCopy = null;
        CopySelectedSHInstance(pair.Value, ref shCopy);
        localHorizonSHDict.Add(pair.Key, shCopy);
      }
      List<SHInstance> localListSH = new List<SHInstance>();
      foreach (SHInstance shCur in m_SHList)
      {
        SHInstance shCopy = null;
        CopySelectedSHInstance(shCur, ref shCopy);
        localListSH.Add(shCopy);
      }
      //打开detaPara模式窗口
      AutoIntergratedDetailedParametersVM iDVM = new AutoIntergratedDetailedParametersVM(m_WeldTypeItem.IntValue == 1, m_fAngel, m_bSide, m_outPipePt, m_pipeDatas,
        m_dictVerticalSH, m_dictHorizonSH, m_iSupportHanger, m_selPlane, m_dictAffectedHorizon, m_dictAffectedVertical, m_allSteelRodAndBar, m_dictVertcialFH, m_dictRodType, m_dictRootInfos);
      DetailedParameters detaWnd = new DetailedParameters();
      if (m_installWnd != null)
      {
        detaWnd.Owner = m_installWnd;
      }
      detaWnd.DataContext = iDVM;
      if (detaWnd.ShowDialog() == true)
      {
        // Inverts the edge-to-sorted maps; when two edges share a sorted position, the first edge
        // seen is kept. For {0→1, 4→0} the inverse is {1→0, 0→4}, so sorted instance 0 is written
        // to m_SHList[4] when that index exists.
        Dictionary<int, int> dictVerticalNewToOld = new Dictionary<int, int>();
        Dictionary<int, int> dictHorizontalNewToOld = new Dictionary<int, int>();
        foreach (KeyValuePair<int, int> pair in m_dictSortedVertical)
        {
          if (!dictVerticalNewToOld.ContainsKey(pair.Value))
          {
            dictVerticalNewToOld.Add(pair.Value, pair.Key);
          }
        }
        foreach (KeyValuePair<int, int> pair in m_dictSortedHorizon)
        {
          if (!dictHorizontalNewToOld.ContainsKey(pair.Value))
          {
            dictHorizontalNewToOld.Add(pair.Value, pair.Key);
          }
        }
        foreach (KeyValuePair<int, SHInstance> pair in m_dictVerticalSH)
        {
          if (dictVerticalNewToOld.ContainsKey(pair.Key))
          {
            int iFind = dictVerticalNewToOld[pair.Key];
            if (m_SHList.Count > iFind)
            {
              m_SHList[iFind] = pair.Value;
            }
          }
        }
        foreach (KeyValuePair<int, SHInstance> pair in m_dictHorizonSH)
        {
          if (dictHorizontalNewToOld.ContainsKey(pair.Key))
          {
            int iFind = dictHorizontalNewToOld[pair.Key];
            if (m_SHList.Count > iFind)
            {
              m_SHList[iFind] = pair.Value;
            }
          }
        }
        SetSelectedSolutionDatas(m_iSelectedNo);
      }
      else
      {//还原当前状态
        // Recomputing root install info brings the copies back in line with their own parameters
        // before they become the live instances again.
        foreach (KeyValuePair<int, SHInstance> pair in localVerticalSHDict)
        {
          new SHCalculateRootInstallInfo(pair.Value).CalRootInstallInfo();
        }
        foreach (KeyValuePair<int, SHInstance> pair in localHorizonSHDict)
        {
          new SHCalculateRootInstallInfo(pair.Value).CalRootInstallInfo();
        }
        m_dictVerticalSH = localVerticalSHDict;
        m_dictHorizonSH = localHorizonSHDict;
        m_SHList = localListSH;
        SetSelectedSolutionDatas(m_iSelectedNo);
      }
      ShowPreview3D();
    }

    /// <summary>
    /// Copies the current distances into the settings dialog and takes them back only on OK, then
    /// saves just the distance values.
    /// </summary>
    public void OpenGlobalSettingDlg()
    {
      XceedDeploymentLicense.SetLicense();
      AutoIntergratedSettingVM iGSVM = new AutoIntergratedSettingVM();
      AutoIngergratedSetting iGSDlg = new AutoIngergratedSetting();
      if (m_installWnd != null)
      {
        iGSDlg.Owner = m_installWnd;
      }
      iGSDlg.DataContext = iGSVM;
      iGSVM.DistanceLT = m_dLT;
      iGSVM.DistanceRT = m_dRT;
      iGSVM.DistanceVT = m_dVT;
      iGSVM.LengthCrossArm = m_dLenArm;
      iGSVM.LengthVerticalRod = m_dLenRod;
      iGSVM.CuttingWidth = m_dCutWidth;
      iGSVM.CuttingDepth = m_dCutDepth;
      if (iGSDlg.ShowDialog() == true)
      {
        m_dLT = iGSVM.DistanceLT;
        m_dRT = iGSVM.DistanceRT;
        m_dVT = iGSVM.DistanceVT;
        m_dLenArm = 0; //横撑设计变更，第二轮不设置钢件长度
        m_dLenRod = 0;
        m_dCutWidth = iGSVM.CuttingWidth;
        m_dCutDepth = iGSVM.CuttingDepth;
        saveUItoXml(false);
      }
    }

    /// <summary>
    /// Sets pFH1 when present, otherwise pFH0; an instance with neither gets its parameters written
    /// back unchanged.
    /// </summary>
    private void ChangeSHInstanceFH(SHInstance shCur, double dFH)
    {
      Dictionary<string, double> dictParaOLD = shCur.GetAllParameters();
      if (dictParaOLD.ContainsKey(SHPredefinedParam.pFH1))
      {
        dictParaOLD[SHPredefinedParam.pFH1] = dFH;
      } else if (dictParaOLD.ContainsKey(SHPredefinedParam.pFH0))
      {
        dictParaOLD[SHPredefinedParam.pFH0] = dFH;
      }
      shCur.SetOutParams(dictParaOLD);
    }

    /// <summary>
    /// Writes pED, or pEND when pED is absent. For type 1 the value depends on the horizontal
    /// height and dED is not used: Y or O vertical steel gets height plus 30 (80 with the default
    /// 50), otherwise the height or 0 by bAddEd. For other types the value is dED or 0.
    /// </summary>
    private void SetVertcialInstanceED(Dictionary<string, double> dictParaOld, bool bAddEd, double dED)
    {
      if (m_SHTypeItem.IntValue == 1)
      {
        if (dictParaOld.ContainsKey(SHPredefinedParam.pED))
        {
          if (m_bYSteelVertical)
          {
            dictParaOld[SHPredefinedParam.pED] = m_dWidthHorizon + m_dEDForCircle;
          }
          else
          {
            if (bAddEd)
            {
              dictParaOld[SHPredefinedParam.pED] = m_dWidthHorizon;
            }
            else
            {
              dictParaOld[SHPredefinedParam.pED] = 0;
            }
          }
        }
        else if (dictParaOld.ContainsKey(SHPredefinedParam.pEND))
        {
          if (m_bYSteelVertical)
          {
            dictParaOld[SHPredefinedParam.pEND] = m_dWidthHorizon + m_dEDForCircle;
          }
          else
          {
            if (bAddEd)
            {
              dictParaOld[SHPredefinedParam.pEND] = m_dWidthHorizon;
            }
            else
            {
              dictParaOld[SHPredefinedParam.pEND] = 0;
            }
          }
        }
      }
      else
      {
        if (dictParaOld.ContainsKey(SHPredefinedParam.pED))
        {
          if (bAddEd)
          {
            dictParaOld[SHPredefinedParam.pED] = dED;
          }
          else
          {
            dictParaOld[SHPredefinedParam.pED] = 0;
          }
        }
        else if (dictParaOld.ContainsKey(SHPredefinedParam.pEND))
        {
          if (bAddEd)
          {
            dictParaOld[SHPredefinedParam.pEND] = dED;
          }
          else
          {
            dictParaOld[SHPredefinedParam.pEND] = 0;
          }
        }
      }
    }

    /// <summary>
    /// Y or O vertical steel sets both ends to vertical width plus 30. Weld index 0 zeroes both
    /// ends and then writes width plus arm length on a requested end when the arm length exceeds
    /// 0.05. Any other weld writes the vertical width or 0 per end, with m_bSame choosing the
    /// parameter; for example, with m_bSame false and bLeftED true, pRED becomes the width.
    /// </summary>
    private void SetHorizonInstanceED(Dictionary<string, double> dictParaOld, bool bLeftED = false, bool bRightED = false)
    {
      if (m_bYSteelVertical)
      {
        if (dictParaOld.ContainsKey(SHPredefinedParam.pLED))
        {
          dictParaOld[SHPredefinedParam.pLED] = m_dWidthVertical + m_dEDForCircle;
        }
        if (dictParaOld.ContainsKey(SHPredefinedParam.pRED))
        {
          dictParaOld[SHPredefinedParam.pRED] = m_dWidthVertical + m_dEDForCircle;
        }
      }
      else
      {
        if (m_WeldTypeItem.IntValue == 0)
        {//直交焊接，端部板默认为0
          if (dictParaOld.ContainsKey(SHPredefinedParam.pLED))
          {
            dictParaOld[SHPredefinedParam.pLED] = 0;
          }
          if (dictParaOld.ContainsKey(SHPredefinedParam.pRED))
          {
            dictParaOld[SHPredefinedParam.pRED] = 0;
          }

          if (bLeftED && m_dLenArm > 0.05)
          {
            dictParaOld[SHPredefinedParam.pLED] = m_dWidthVertical + m_dLenArm;
          }
          if (bRightED && m_dLenArm > 0.05)
          {
            dictParaOld[SHPredefinedParam.pRED] = m_dWidthVertical + m_dLenArm;
          }
        }
        else
        {//为了角钢而调整
          if (!bLeftED)
          {
            if (m_bSame && dictParaOld.ContainsKey(SHPredefinedParam.pLED))
            {
              dictParaOld[SHPredefinedParam.pLED] = 0;
            }
            else if (!m_bSame && dictParaOld.ContainsKey(SHPredefinedParam.pRED))
            {
              dictParaOld[SHPredefinedParam.pRED] = 0;
            }
          }
          else
          {
            if (m_bSame && dictParaOld.ContainsKey(SHPredefinedParam.pLED))
            {
              dictParaOld[SHPredefinedParam.pLED] = m_dWidthVertical;
            }
            else if (!m_bSame && dictParaOld.ContainsKey(SHPredefinedParam.pRED))
            {
              dictParaOld[SHPredefinedParam.pRED] = m_dWidthVertical;
            }
          }

          if (!bRightED)
          {
            if (m_bSame && dictParaOld.ContainsKey(SHPredefinedParam.pRED))
            {
              dictParaOld[SHPredefinedParam.pRED] = 0;
            }
            else if (!m_bSame && dictParaOld.ContainsKey(SHPredefinedParam.pLED))
            {
              dictParaOld[SHPredefinedParam.pLED] = 0;
            }
          }
          else
          {
            if (m_bSame && dictParaOld.ContainsKey(SHPredefinedParam.pRED))
            {
              dictParaOld[SHPredefinedParam.pRED] = m_dWidthVertical;
            }
            else if (!m_bSame && dictParaOld.ContainsKey(SHPredefinedParam.pLED))
            {
              dictParaOld[SHPredefinedParam.pLED] = m_dWidthVertical;
            }
          }
        }
      }
    }
    /// <summary>
    /// Steel parameters are set first because they may change the instance's parameters, which
    /// GetAllParameters then reads. End distances, VT, RT, LT and optionally FH are then
    /// overwritten in the dictionary, written back with SetOutParams and applied by
    /// ModifySHParameters.
    /// </summary>
    public void MdifyParameterforSHInstance(SHInstance newInstance, bool bVertical = false, bool bBoudary = false,
      double dED = 0, bool bAddEd = false, double horiSteelThick = 0, double dLTRTValue = 5,
      bool bModifyFH = false, double dFH = 0, bool bLeftED = false, bool bRightED = false, bool bModiftyVT = false)
    {
      double dMinValueLTRT = 5;
      SetSteelParameters(newInstance, bVertical);
      Dictionary<string, double> dictParaOld = newInstance.GetAllParameters();
      if (bVertical)
      {
        SetVertcialInstanceED(dictParaOld, bAddEd, dED);
      }
      else
      {
        SetHorizonInstanceED(dictParaOld, bLeftED, bRightED);
      }
      // With VT 100 and height 50 a raised instance gets 160, and a support part with two install
      // points gets 310; otherwise VT is used unchanged.
      if (dictParaOld.ContainsKey(SHPredefinedParam.pVT))
      {
        if (bModiftyVT)
        {
          dictParaOld[SHPredefinedParam.pVT] = m_dVT + m_dWidthHorizon + 10;
          if (m_iSupportHanger == 0 && newInstance.InstanceData.InstallPointsList.Count == 2)
          {//支架下部分支吊架要加这一段
            dictParaOld[SHPredefinedParam.pVT] += 150;
          }
        }
        else {
          dictParaOld[SHPredefinedParam.pVT] = m_dVT;
        }
      }
      // Non-boundary verticals use the edge's own value instead of the global one, and any value
      // below 5 is replaced by 30; a value of 3 becomes 30.
      if (dictParaOld.ContainsKey(SHPredefinedParam.pRT))
      {
        dictParaOld[SHPredefinedParam.pRT] = m_dRT;
        if (bVertical && (!bBoudary))
        {
          if (dLTRTValue < dMinValueLTRT)
          {
            dLTRTValue = 30;
          }
          dictParaOld[SHPredefinedParam.pRT] = dLTRTValue;
        }
      }
      if (dictParaOld.ContainsKey(SHPredefinedParam.pLT))
      {
        dictParaOld[SHPredefinedParam.pLT] = m_dLT;
        if (bVertical && (!bBoudary))
        {
          if (dLTRTValue < dMinValueLTRT)
          {
            dLTRTValue = 30;
          }
          dictParaOld[SHPredefinedParam.pLT] = dLTRTValue;
        }
      }
      // Only verticals with bModifyFH take dFH, which the caller passes as the edge's vertical
      // length.
      if (bVertical && bModifyFH)
      {
        if (dictParaOld.ContainsKey(SHPredefinedParam.pFH1))
        {
          dictParaOld[SHPredefinedParam.pFH1] = dFH;
        }
        else if (dictParaOld.ContainsKey(SHPredefinedParam.pFH0))
        {
          dictParaOld[SHPredefinedParam.pFH0] = dFH;
        }
      }
      newInstance.SetOutParams(dictParaOld);
      SHInstallLogic.ModifySHParameters(newInstance);
    }

    /// <summary>
    /// Pairs each chosen root point with the plane of its current root type, computes the instance,
    /// and fails when root install info cannot be derived. It then records each root plane under
    /// its root code, replacing any existing entry. Add throws if two root infos share a RootPt.
    /// </summary>
    private bool CaculateFirstEndVerticalSHInstance(ref SHInstance shFirst, MEPDataList lstMEP,
      List<SHRootInfo> selRootInfos, Plane selSecPlaneNor)
    {
      Dictionary<RootPoint, PlaneReference> selRootPlanes = new Dictionary<RootPoint, PlaneReference>();
      foreach (SHRootInfo shRoot in selRootInfos)
      {
        selRootPlanes.Add(shRoot.RootPt, shRoot.AvRootPlanes[shRoot.CurRootType]);
      }
      SHInstallLogic.CalculateSH(lstMEP, selRootPlanes, selSecPlaneNor, false, shFirst);
      if (!new SHCalculateRootInstallInfo(shFirst).CalRootInstallInfo())
      {
        return false;
      }
      foreach (KeyValuePair<RootPoint, PlaneReference> pair in selRootPlanes)
      {
        if (shFirst.InstanceData.RootPlanes.ContainsKey(pair.Key.Code))
        {
          shFirst.InstanceData.RootPlanes[pair.Key.Code] = pair.Value;
        }
        else
        {
          shFirst.InstanceData.RootPlanes.Add(pair.Key.Code, pair.Value);
        }
      }
      return true;
    }
    /// <summary>
    /// 新布置一根竖梁（包括计算和添加）
    /// </summary>
    /// <param name="shVertical"></param>
    /// <returns></returns>
    private bool CalculateVerticalSHInstance(SHInstance shVertical, MEPDataList lstMEP,
      List<SHRootInfo> selRootInfos, Plane selSecPlaneNor, bool bIsLeftSide = true, bool bBoudary = false, double horiSteelThick = 0, bool bUseRL = false)
    {
      // Same three steps as CaculateFirstEndVerticalSHInstance: compute the instance from the
      // chosen roots and section plane, derive root install info, then record each root plane by
      // root code.
      Dictionary<RootPoint, PlaneReference> selRootPlanes = new Dictionary<RootPoint, PlaneReference>();
      foreach (SHRootInfo shRoot in selRootInfos)
      {
        selRootPlanes.Add(shRoot.RootPt, shRoot.AvRootPlanes[shRoot.CurRootType]);
      }
      SHInstallLogic.CalculateSH(lstMEP, selRootPlanes, selSecPlaneNor, false, shVertical);
      if (!new SHCalculateRootInstallInfo(shVertical).CalRootInstallInfo())
      {
        return false;
      }
      foreach (KeyValuePair<RootPoint, PlaneReference> pair in selRootPlanes)
      {
        if (shVertical.InstanceData.RootPlanes.ContainsKey(pair.Key.Code))
        {
          shVertical.InstanceData.RootPlanes[pair.Key.Code] = pair.Value;
        }
        else
        {
          shVertical.InstanceData.RootPlanes.Add(pair.Key.Code, pair.Value);
        }
      }
      return true;
    }

    private bool CalculateHorizonSHInstance(SHInstance shHor, MEPDataList lstMEP, Plane selSecPlaneNor)
    {
      // Works on a copy so the caller's plane is not changed by the picking calls.
      Plane selSecPlaneNorR = new Plane(ref selSecPlaneNor.OrginalPt, ref selSecPlaneNor.Normal);
      List<SHRootInfo> selRootInfos = new List<SHRootInfo>();
      List<RootPartType> lstFirstRoot = new List<RootPartType>();
      lstFirstRoot.Add(RootPartType.Steel_Structure);
      //确定受力构件方向与每截MEP主管一致
      bool bSame = true;
      // bSame is false when this segment's first MEP runs opposite to the main pipe. Roots are
      // picked among the vertical instances already built, with steel structure as the first root
      // type.
      if (SHGeometryUitl.IsOpposite(lstMEP[0].GetMEPNormal(),
        m_pipeDatas[0].GetMEPNormal(), m_dtol))
      {
        bSame = false;
      }
      SHInstallLogic.AutoPickRootAndSecPlaneByDir(lstMEP, shHor, bSame,
        m_SHListVertical, lstFirstRoot, m_outPipePt, ref selRootInfos, ref selSecPlaneNorR);
      //确定受力构件方向与当前受力构件方向一致
      if (SHGeometryUitl.IsOpposite(selSecPlaneNor.Normal, selSecPlaneNorR.Normal, m_dtol))
      {
        selSecPlaneNorR = new Plane(ref selSecPlaneNor.OrginalPt, ref selSecPlaneNor.Normal);
        selRootInfos.Clear();
        SHInstallLogic.AutoPickRootAndSecPlaneByDir(lstMEP, shHor, !bSame,
        m_SHListVertical, lstFirstRoot, m_outPipePt, ref selRootInfos, ref selSecPlaneNorR);
      }
      Dictionary<RootPoint, PlaneReference> selRootPlanes = new Dictionary<RootPoint, PlaneReference>();
      foreach (SHRootInfo shRoot in selRootInfos)
      {
        selRootPlanes.Add(shRoot.RootPt, shRoot.AvRootPlanes[shRoot.CurRootType]);
      }
      SHInstallLogic.CalculateSH(lstMEP, selRootPlanes, selSecPlaneNorR, false, shHor);
      if (!new SHCalculateRootInstallInfo(shHor).CalRootInstallInfo())
      {
        return false;
      }
      foreach (KeyValuePair<RootPoint, PlaneReference> pair in selRootPlanes)
      {
        if (shHor.InstanceData.RootPlanes.ContainsKey(pair.Key.Code))
        {
          shHor.InstanceData.RootPlanes[pair.Key.Code] = pair.Value;
        }
        else
        {
          shHor.InstanceData.RootPlanes.Add(pair.Key.Code, pair.Value);
        }
      }
      return true;
    }

    /// <summary>
    /// When the view direction is parallel to the section normal and opposite to it, both angles
    /// are 270. When it is parallel and in the same direction, both are 90. In every other case,
    /// including no active view, both are 270. A negative steel direction then flips only the plan
    /// angle between 90 and 270.
    /// </summary>
    private void GetPreviewAngle()
    {
      Vector3D normalPL = m_selPlane.Normal;
      Vector3D normalView = new Vector3D(0, 0, 0);
      if (SHCommonLogic.GetActiveViewDirection(ref normalView))
      {
        if (SHGeometryUitl.IsParallel(normalPL, normalView, m_dtol))
        {
          if (SHGeometryUitl.IsOpposite(normalPL, normalView, m_dtol))
          {
            m_fAngel = 270f;
            m_plAngel = 270f;
            if (!m_bPositiveUI)
            {
              m_plAngel = 90f;
            }
          }
          else
          {
            m_fAngel = 90f;
            m_plAngel = 90f;
            if (!m_bPositiveUI)
            {
              m_plAngel = 270f;
            }
          }
        }
        else
        {
          m_fAngel = 270;
          m_plAngel = 270;
          if (!m_bPositiveUI)
          {
            m_plAngel = 90;
          }
        }
      }
      else
      {
        m_fAngel = 270;
        m_plAngel = 270f;
        if (!m_bPositiveUI)
        {
          m_plAngel = 90;
        }
      }
    }

    /// <summary>
    /// Draws the current layout's line model rather than its instances, at the plan angle.
    /// </summary>
    private bool ShowPreview2D()
    {
      C3dGeometry geomerty = new C3dGeometry();
      m_CalModelGeo = new CGeometryModel();
      m_CalModel = new CalculationModel();

      geomerty.reset();
      SHAutoIntergratedLogic.CreateGeometryOfCalModel(m_SHTypeItem.IntValue,
        m_currentSHSingleLine, m_CalModel, m_pipeDatas, m_outPipePt, ref geomerty);
      geomerty.setViewAngle(m_plAngel, 0);
      m_CalModelGeo.RestZoom = true;
      m_CalModelGeo.Is3dGeo = true;
      m_CalModelGeo.Geometry = geomerty;
      OnPropertyChanged("CalcuationModel");
      return true;
    }
    /// <summary>
    /// Writes into m_lst3DGeometries at the selected index when a layout has been created.
    /// </summary>
    private bool ShowPreview3D()
    {
      C3dGeometry geomerty = new C3dGeometry();
      m_CalModelGeo = new CGeometryModel();
      m_CalModel = new CalculationModel();

      DisplayGeometryModel(ref geomerty);
      geomerty.setViewAngle(m_fAngel, 0);
      m_CalModelGeo.RestZoom = true;
      m_CalModelGeo.Is3dGeo = true;
      m_CalModelGeo.Geometry = geomerty;
      // Storing into the slot means a later GetSelectedSolutionDatas for this layout returns the
      // redrawn model.
      if (m_lst3DGeometries != null && m_iSelectedNo < m_lst3DGeometries.Count)
      {
        m_lst3DGeometries[m_iSelectedNo] = m_CalModelGeo;
      }
      OnPropertyChanged("CalcuationModel");
      return true;
    }

    /// <summary>
    /// Returns false without drawing when the layout has no instances. Otherwise it loads the first
    /// instance's 3D buffer with its parameters, adds the other integrated instances, adds the MEP
    /// model unless the install mode is Mechanical, and then centres the model.
    /// </summary>
    private bool DisplayGeometryModel(ref C3dGeometry CalModelGeo)
    {
      if (m_SHList.Count < 1)
      {
        return false;
      }
      CalModelGeo.reset();
      SHInstance shRoot = m_SHList[0];
      if (shRoot != null)
      {
        MemoryStream ms = new MemoryStream(shRoot.FamilyData.QmodelBufferfor3D.ToArray());
        CalModelGeo.setQModel(ref ms);
        foreach (KeyValuePair<string, double> pair in shRoot.GetAllParameters())
        {
          CalModelGeo.setQmodelParameterValue(pair.Key, pair.Value);
        }
      }
      List<SHInstance> lstSHCur = new List<SHInstance>();
      for (int iSH = 1; iSH < m_SHList.Count; iSH++)
      {
        lstSHCur.Add(m_SHList[iSH]);
      }
      SHDrawingLogic.addOtherIntegratedSHModels(m_SHList[0],
        m_SHList,
        viewMode.Perspective, ref CalModelGeo);

      C3dGmodel qmodel = new C3dGmodel();
      CalModelGeo.getPictureModel(ref qmodel);
      if (m_SHList[0].FamilyData.InstallMode != SHInstallMode.Mechanical &&
        SHModelUitl.AddMep3DModel(ref qmodel, m_SHList[0], m_pipeDatas, 1000))
      {
        CalModelGeo.setPictureModel(qmodel);
      }

      CalModelGeo.getPictureModel(ref qmodel);
      C3dPoint minPt = new C3dPoint();
      C3dPoint maxPt = new C3dPoint();
      qmodel.getBoundingBox(ref minPt, ref maxPt);
      C3dVector v1 = new C3dVector();
      // Moves the model so its bounding box centre sits at the origin; a box from (0,0,0) to
      // (200,100,50) is moved by (-100,-50,-25).
      v1.set(-1 * (minPt.x + maxPt.x) / 2, -1 * (minPt.y + maxPt.y) / 2, -1 * (minPt.z + maxPt.z) / 2);
      qmodel.move(v1);

      CalModelGeo.setPictureModel(qmodel);
      CalModelGeo.enableTextVisibilityInRenderedMode(true);

      CalModelGeo.setViewAngle(m_fAngel, 0);
      return true;
    }

    /// <summary>
    /// Maps a line category to a rod-and-bar role by type and beam direction. Type 0 uses support
    /// roles. Type 1 with beam direction 0 uses HangerRodCrossArm on the left and HangerArmCrossArm
    /// on the right; beam direction 1 uses the vertical rod-and-bar and right rod roles. A null
    /// type combo counts as 0.
    /// </summary>
    private SHRodAndBarType ModifySHSupportAndHanger(SHSingleSHRodType iOriType, bool bLeftSide)
    {
      int iTypeSupport = 0;
      if (m_SHTypeItem != null)
      {
        iTypeSupport = m_SHTypeItem.IntValue;
      }
      if (iOriType == SHSingleSHRodType.DoubleRodCrossArm)
      {//双吊杆横撑
        if (iTypeSupport == 0)
        {
          return SHRodAndBarType.SupportArmRow;
        } else
        {
          if (m_DirBeamItem.IntValue == 0)
          {
            return SHRodAndBarType.HangerRodRow;
          } else
          {
            return SHRodAndBarType.HangerRowRodAndCrossArmRod;
          }
        }
      }
      else if (iOriType == SHSingleSHRodType.HangerRodCrossArm)
      {//吊杆横梁
        if (iTypeSupport == 0)
        {
          if (bLeftSide)
          {
            return SHRodAndBarType.SupportBarVerticalRod;
          }else
          {
            return SHRodAndBarType.SupportRodCrossArm;
          }
        } else
        {
          if (m_DirBeamItem.IntValue == 0)
          {
            if (bLeftSide)
            {
              return SHRodAndBarType.HangerRodCrossArm;
            } else
            {
              return SHRodAndBarType.HangerArmCrossArm;
            }
          } else
          {
            if (bLeftSide)
            {
              return SHRodAndBarType.HangerVerticalRodAndBar;
            } else
            {
              return SHRodAndBarType.HangerRightRodCrossArm;
            }
          }
        }
      } else if (iOriType == SHSingleSHRodType.HangerVerticalRodAndBar)
      {//吊杆纵梁竖杆
        if (iTypeSupport == 0)
        {
          if (bLeftSide)
          {
            return SHRodAndBarType.SupportBarVerticalRod;
          } else
          {
            return SHRodAndBarType.SupportRodCrossArm;
          }
        }
        else
        {
          if (m_DirBeamItem.IntValue == 0)
          {
            if (bLeftSide)
            {
              return SHRodAndBarType.HangerRodCrossArm;
            }
            else
            {
              return SHRodAndBarType.HangerArmCrossArm;
            }
          }
          else
          {
            if (bLeftSide)
            {
              return SHRodAndBarType.HangerVerticalRodAndBar;
            }
            else
            {
              return SHRodAndBarType.HangerRightRodCrossArm;
            }
          }
        }
      }
      // Categories other than the three handled above, SingleCrossArm for example, map to
      // GirderRowFrist.
      return SHRodAndBarType.GirderRowFrist;
    }
   
    /// <summary>
    /// Only for supports: every vertical line, meaning X and Y both within 0.05, has its lower end
    /// dropped to 10 below the lowest Z in the layout. If the lowest Z is 0, those ends move to
    /// -10. The line objects are changed in place.
    /// </summary>
    private void ChangeLinesForSupport()
    {
      int iTypeSupport = 0;
      if (m_SHTypeItem != null)
      {
        iTypeSupport = m_SHTypeItem.IntValue;
      }
      if (iTypeSupport == 1)
      {
        return;
      }
      double dMinZ = double.MaxValue;
      foreach (SHSingleLine cLine in m_currentSHSingleLine)
      {
        dMinZ = Math.Min(dMinZ, Math.Min(cLine.m_startPt.Z, cLine.m_endPt.Z));
      }
      dMinZ = dMinZ - 10;
      foreach (SHSingleLine cLine in m_currentSHSingleLine)
      {
        if (Math.Abs(cLine.m_startPt.X - cLine.m_endPt.X) < 0.05 &&
          Math.Abs(cLine.m_startPt.Y - cLine.m_endPt.Y) < 0.05)
        {
          if (cLine.m_startPt.Z > cLine.m_endPt.Z)
          {
            cLine.m_endPt.Z = dMinZ;
          }
          else
          {
            cLine.m_startPt.Z = dMinZ;
          }
        }
      }
    }

    /// <summary>
    /// Points with the same X within 0.05 are ordered by rising Z. Otherwise X rises when bMin is
    /// set and falls when it is not; with bMin, (100,0,0) goes in front of (200,0,0).
    /// </summary>
    private bool JudgeIsInsertFront(Point3D pt1,
      Point3D pt2, bool bMin)
    {
      if (Math.Abs(pt1.X - pt2.X) < 0.05)
      {
        if (pt1.Z < pt2.Z)
        {
          return true;
        }
      }
      else
      {
        if (bMin)
        {
          if (pt1.X < pt2.X)
          {
            return true;
          }
        }
        else
        {
          if (pt1.X > pt2.X)
          {
            return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// 找自定义图中横档和竖档的依赖关系
    /// </summary>
    private void FindInstanceRelations(Dictionary<int, int> m_dictSortedHorizon,
      Dictionary<int, int> m_dictSortedVertical,
      ref Dictionary<int, List<int>> dictAffectedHorizon, ref Dictionary<int, List<int>> dictAffectedVertical)
    {
      // Translates the edge-index relations into sorted positions. Edges without a sorted
      // position, and relations that end up empty, are dropped.
      dictAffectedHorizon = new Dictionary<int, List<int>>();
      dictAffectedVertical = new Dictionary<int, List<int>>();
      //横撑对应竖撑列表
      Dictionary<int, List<int>> horiDictionary = FindInstanceRelationHorizon();
      foreach (KeyValuePair<int, List<int>> pairK in horiDictionary)
      {
        if (m_dictSortedHorizon.ContainsKey(pairK.Key))
        {
          int iIndex = m_dictSortedHorizon[pairK.Key];
          List<int> lstVertical = new List<int>();
          foreach (int iV in pairK.Value)
          {
            if (m_dictSortedVertical.ContainsKey(iV))
            {
              lstVertical.Add(m_dictSortedVertical[iV]);
            }
          }
          if (lstVertical != null && lstVertical.Count > 0)
          {
            dictAffectedHorizon.Add(iIndex, lstVertical);
          }
        }
      }
      //竖撑对应横撑列表
      Dictionary<int, List<int>> verticalDictionary = FindInstanceRelationVertical();
      foreach (KeyValuePair<int, List<int>> pairK in verticalDictionary)
      {
        if (m_dictSortedVertical.ContainsKey(pairK.Key))
        {
          int iIndex = m_dictSortedVertical[pairK.Key];
          List<int> lstVertical = new List<int>();
          foreach (int iV in pairK.Value)
          {
            if (m_dictSortedHorizon.ContainsKey(iV))
            {
              lstVertical.Add(m_dictSortedHorizon[iV]);
            }
          }
          if (lstVertical != null && lstVertical.Count > 0)
          {
            dictAffectedVertical.Add(iIndex, lstVertical);
          }
        }
      }
    }

    /// <summary>
    /// For each horizontal edge, it lists the vertical edges that have an end at the horizontal's
    /// start height within 0.05 and a start X equal to either end of the horizontal or lying
    /// between them. The between test only matches when the start X is the smaller one.
    /// </summary>
    private Dictionary<int, List<int>> FindInstanceRelationHorizon()
    {
      double dtol = 0.05;
      Dictionary<int, List<int>> dictRelation = new Dictionary<int, List<int>>();
      for (int i = 0; i < m_allSHSingleEdgeLine.Count; i++)
      {
        if (m_allSHSingleEdgeLine[i].IsVertical)
        {
          continue;
        }
        Point3D pt1 = m_allSHSingleEdgeLine[i].m_oriStartPt;
        Point3D pt2 = m_allSHSingleEdgeLine[i].m_oriEndPt;
        List<int> lstV = new List<int>();
        for (int j = 0; j < m_allSHSingleEdgeLine.Count; j++)
        {
          if (!m_allSHSingleEdgeLine[j].IsVertical)
          {
            continue;
          }
          Point3D pt3 = m_allSHSingleEdgeLine[j].m_oriStartPt;
          Point3D pt4 = m_allSHSingleEdgeLine[j].m_oriEndPt;
          if ((Math.Abs(pt3.Z - pt1.Z) < dtol || Math.Abs(pt4.Z - pt1.Z) < dtol))
          {
            if ((Math.Abs(pt3.X - pt1.X) < dtol || Math.Abs(pt3.X - pt2.X) < dtol ||
              (pt3.X > pt1.X && pt3.X < pt2.X)))
            {
              lstV.Add(j);
            }
          }
        }
        dictRelation.Add(i, lstV);
      }
      return dictRelation;
    }

    /// <summary>
    /// For each vertical edge, it lists the horizontal edges that have either end at the vertical's
    /// start X within 0.05; height is not compared.
    /// </summary>
    private Dictionary<int, List<int>> FindInstanceRelationVertical()
    {
      double dtol = 0.05;
      Dictionary<int, List<int>> dictRelation = new Dictionary<int, List<int>>();
      for (int i = 0; i < m_allSHSingleEdgeLine.Count; i++)
      {
        if (!m_allSHSingleEdgeLine[i].IsVertical)
        {
          continue;
        }
        Point3D pt1 = m_allSHSingleEdgeLine[i].m_oriStartPt;
        List<int> lstV = new List<int>();
        for (int j = 0; j < m_allSHSingleEdgeLine.Count; j++)
        {
          if (m_allSHSingleEdgeLine[j].IsVertical)
          {
            continue;
          }
          Point3D pt3 = m_allSHSingleEdgeLine[j].m_oriStartPt;
          Point3D pt4 = m_allSHSingleEdgeLine[j].m_oriEndPt;
          if ((Math.Abs(pt1.X - pt3.X) < dtol || Math.Abs(pt1.X - pt4.X) < dtol))
          {
            lstV.Add(j);
          }
        }
        dictRelation.Add(i, lstV);
      }
      return dictRelation;
    }

    //将线排序
    private void SortSigleLines(Dictionary<int, int> m_dictSortedVertical,
      Dictionary<int, int> m_dictSortedHorizon, bool bSortInner = false)
    {
      // Counts before this pass become the offset, so the second, inner pass numbers its edges
      // after those of the first pass.
      int iBeforeVertical = m_dictSortedVertical.Count;
      int iBeforeHorizon = m_dictSortedHorizon.Count;
      // Order runs toward smaller X unless the active view looks against the main pipe direction.
      bool bMin = true;
      Vector3D pMepNormalDir = m_pipeDatas[0].GetMEPNormal();
      Vector3D pViewNormalDir = new Vector3D(0, 0, 0);
      if (SHCommonLogic.GetActiveViewDirection(ref pViewNormalDir))
      {
        if (SHGeometryUitl.IsParallel(pMepNormalDir, pViewNormalDir, m_dtol)
            && SHGeometryUitl.IsOpposite(pMepNormalDir, pViewNormalDir, m_dtol))
        {
          bMin = false;
        }
      }
      List<Point3D> lstPtVertical = new List<Point3D>();
      List<Point3D> lstPtHorizon = new List<Point3D>();
      List<Point3D> usedPtVertical = new List<Point3D>();
      List<Point3D> usedPtHorizon = new List<Point3D>();
      List<int> usedIndexVertical = new List<int>();
      List<int> usedIndexHorizon = new List<int>();
      double dtol = 0.05;
      //先取出竖梁位置，再找与竖梁位置自由端对应的横梁自由端
      for (int i = 0; i < m_allSHSingleEdgeLine.Count; i++)
      {
        SHSingleEdgeInstance cLine = m_allSHSingleEdgeLine[i];
        // The first pass keeps every horizontal but, among inner verticals, only the bottom one
        // for supports or the top one for hangers. The second pass keeps only the other inner
        // verticals.
        if (!bSortInner)
        {
          if (cLine.IsVertical && cLine.m_lineSide == SHSingleLineSide.INNER)
          {
            if (m_SHTypeItem.IntValue == 0)
            {//支撑
              if (Math.Abs(cLine.m_oriStartPt.Z - m_dMinz) > dtol)
              {
                continue;
              }
            } else
            {
              if (Math.Abs(cLine.m_oriEndPt.Z - m_dMaxz) > dtol)
              {
                continue;
              }
            }
          }
        }
        else
        {
          if (cLine.IsVertical && cLine.m_lineSide == SHSingleLineSide.INNER)
          {//支撑不能算上底部竖梁
            if (m_SHTypeItem.IntValue == 0)
            {//支撑
              if (Math.Abs(cLine.m_oriStartPt.Z - m_dMinz) < dtol)
              {
                continue;
              }
            }
            else
            {
              if (Math.Abs(cLine.m_oriEndPt.Z - m_dMaxz) < dtol)
              {
                continue;
              }
            }
          }
          else
          {
            continue;
          }
        }
        // Verticals are keyed by their start point. Horizontals are keyed by the end that goes in
        // front, or by the other end when that point is already used, and duplicates are skipped.
        if (cLine.IsVertical && !usedPtVertical.Contains(cLine.m_oriStartPt))
        {
          usedPtVertical.Add(cLine.m_oriStartPt);
          lstPtVertical.Add(cLine.m_oriStartPt);
          usedIndexVertical.Add(i);
        }
        else if (!cLine.IsVertical)
        {
          if (JudgeIsInsertFront(cLine.m_oriStartPt,cLine.m_oriEndPt,bMin) &&
            (!usedPtHorizon.Contains(cLine.m_oriStartPt)))
          {
            usedIndexHorizon.Add(i);
            usedPtHorizon.Add(cLine.m_oriStartPt);
            lstPtHorizon.Add(cLine.m_oriStartPt);
          }
          else if (!usedPtHorizon.Contains(cLine.m_oriEndPt))
          {
            usedIndexHorizon.Add(i);
            usedPtHorizon.Add(cLine.m_oriEndPt);
            lstPtHorizon.Add(cLine.m_oriEndPt);
          }
        }
      }
      List<int> iSortVertical = new List<int>();
      List<int> iSortHorizon = new List<int>();
      for (int i = 0; i < usedPtVertical.Count; i++)
      {
        iSortVertical.Add(i + iBeforeVertical);
      }
      for (int i = 0; i < usedPtHorizon.Count; i++)
      {
        iSortHorizon.Add(i + iBeforeHorizon);
      }
      //排序内部的排序
      for (int i = 0; i < usedPtHorizon.Count - 1; i++)
      {
        // Exchange sort using JudgeIsInsertFront, which leaves the point lists in display order.
        for (int j = i + 1; j < usedPtHorizon.Count; j++)
        {
          if (JudgeIsInsertFront(usedPtHorizon[j], usedPtHorizon[i], bMin))
          {//如果需要插到前面就交换
            Point3D curPt = usedPtHorizon[i];
            usedPtHorizon[i] = usedPtHorizon[j];
            usedPtHorizon[j] = curPt;
          }
        }
      }

      for (int i = 0; i < usedPtVertical.Count - 1; i++)
      {
        for (int j = i + 1; j < usedPtVertical.Count; j++)
        {
          if (JudgeIsInsertFront(usedPtVertical[j], usedPtVertical[i], bMin))
          {//如果需要插到前面就交换
            Point3D curPt = usedPtVertical[i];
            usedPtVertical[i] = usedPtVertical[j];
            usedPtVertical[j] = curPt;
          }
        }
      }

      //按照x向（竖梁）和z向（横梁先进行排序）
      //先将横梁和其自由端与竖梁对应起来
      for (int i = 0; i < lstPtHorizon.Count; i++)
      {
        // Each collected point's rank is its position in the sorted list. Starts at X 300, 100 and
        // 200 with bMin give ranks 2, 0 and 1, and the offset is added when saving.
        for (int j = 0; j < usedPtHorizon.Count; j++)
        {
          if (SHGeometryUitl.Distance(lstPtHorizon[i], usedPtHorizon[j]) < dtol)
          {
            iSortHorizon[i] = j;
            break;
          }
        }
      }
      for (int i = 0; i < lstPtVertical.Count; i++)
      {
        for (int j = 0; j < usedPtVertical.Count; j++)
        {
          if (SHGeometryUitl.Distance(lstPtVertical[i], usedPtVertical[j]) < dtol)
          {
            iSortVertical[i] = j;
            break;
          }
        }
      }
      // 保存排序结果
      if (usedIndexVertical.Count == iSortVertical.Count)
      {
        // An edge that already has a sorted position keeps it.
        for (int i = 0; i < usedIndexVertical.Count; i++)
        {
          if (!m_dictSortedVertical.ContainsKey(usedIndexVertical[i]))
          {
            m_dictSortedVertical.Add(usedIndexVertical[i], iSortVertical[i] + iBeforeVertical);
          }
          
        }
      }
      if (usedIndexHorizon.Count == iSortHorizon.Count)
      {
        for (int i = 0; i < usedIndexHorizon.Count; i++)
        {
          if (!m_dictSortedHorizon.ContainsKey(usedIndexHorizon[i]))
          {
            m_dictSortedHorizon.Add(usedIndexHorizon[i], iSortHorizon[i] + iBeforeHorizon);
          }
        }
      }
    }

    /// <summary>
    /// Lists with fewer than two MEPs are left alone. The reference direction is the active view
    /// for the first call and the main pipe otherwise. If the first MEP runs opposite to it, the
    /// first MEP that does not is swapped to the front; for normals [-x, +x, +x] against +x, items
    /// 0 and 1 swap.
    /// </summary>
    private void ModifyFirstPipeData(MEPDataList lstMEP, bool bFirst = true)
    {
      if (lstMEP == null || lstMEP.Count < 2)
      {
        return;
      }
      Vector3D dir1 = lstMEP[0].GetMEPNormal();
      Vector3D dir2 = new Vector3D(0, 0, 0);
      if (bFirst)
      {
        if (!SHCommonLogic.GetActiveViewDirection(ref dir2))
        {
          return;
        }
      } else
      {
        dir2 = m_pipeDatas[0].GetMEPNormal();
      }
      if (SHGeometryUitl.IsOpposite(dir1, dir2, m_dtol))
      {//相反方向
        int iFind = 0;
        for (int i = 1; i < lstMEP.Count; i++)
        {
          if (!SHGeometryUitl.IsOpposite(lstMEP[i].GetMEPNormal(), dir2, m_dtol))
          {
            iFind = i;
            break;
          }
        }
        if (iFind > 0)
        {
          MEPModelData mD = lstMEP[0];
          lstMEP[0] = lstMEP[iFind];
          lstMEP[iFind] = mD;
        }
      } else
      {
        return;
      }
    }

    /// <summary>
    /// 统一确定构件，根据第一个线获取参数
    /// </summary>
    private SHFamily FindUsedFamily(SHSingleSHRodType iOriType, ref SHRodAndBarType iRodType, bool bLeftSide, bool bVertical,bool bInner = false)
    {
      // Inner edges switch to the plate-less or second-girder variants of their role. Verticals
      // look the role up under the vertical shape and horizontals under the horizontal shape.
      iRodType = ModifySHSupportAndHanger(iOriType, bLeftSide);
      if (bInner)
      {
        if (iRodType == SHRodAndBarType.HangerVerticalRodAndBar || iRodType == SHRodAndBarType.HangerRodCrossArm)
        {
          iRodType = SHRodAndBarType.HangerRodCrossArmWithOutPlate;
        }else if (iRodType == SHRodAndBarType.SupportRodCrossArmWteForBar)
        {
          iRodType = SHRodAndBarType.SupportBarVerticalArm;
        }else if (iRodType == SHRodAndBarType.HangerRightRodCrossArm 
          || iRodType == SHRodAndBarType.HangerArmCrossArm)
        {
          iRodType = SHRodAndBarType.HangerArmCrossArmWithOutPlate;
        }else if (iRodType == SHRodAndBarType.HangerRowRodAndCrossArmRod)
        {
          iRodType = SHRodAndBarType.HangerRodRow;
        }
        // This check runs after the replacements above, so HangerRowRodAndCrossArmRod also ends as
        // GirderRowSecond.
        if (iRodType == SHRodAndBarType.HangerRodRow)
        {
          iRodType = SHRodAndBarType.GirderRowSecond;
        }
      } 
      SHFamily familyUse = null;
      if (bVertical)
      {
        if (m_allSteelRodAndBar.ContainsKey(m_SteelShapeItemVer.StrValue) &&
          m_allSteelRodAndBar[m_SteelShapeItemVer.StrValue].ContainsKey(iRodType))
        {//竖梁计算
          familyUse = m_allSteelRodAndBar[m_SteelShapeItemVer.StrValue][iRodType];
        }
      }
      else
      {
        if (m_allSteelRodAndBar.ContainsKey(m_SteelShapeItemHor.StrValue) &&
          m_allSteelRodAndBar[m_SteelShapeItemHor.StrValue].ContainsKey(iRodType))
        {//横梁计算
          familyUse = m_allSteelRodAndBar[m_SteelShapeItemHor.StrValue][iRodType];
        }
      }
      // When nothing is found, the plate-less roles fall back to their plated roles and are looked
      // up under the vertical shape, even for horizontal edges. iRodType returns the role actually
      // used.
      if (familyUse == null)
      {
        if (iRodType == SHRodAndBarType.HangerRodCrossArmWithOutPlate)
        {
          iRodType = SHRodAndBarType.HangerRodCrossArm;
        }
        else if (iRodType == SHRodAndBarType.HangerArmCrossArmWithOutPlate)
        {
          iRodType = SHRodAndBarType.HangerArmCrossArm;
        }
        if (m_allSteelRodAndBar.ContainsKey(m_SteelShapeItemVer.StrValue) &&
          m_allSteelRodAndBar[m_SteelShapeItemVer.StrValue].ContainsKey(iRodType))
        {//竖梁计算
          familyUse = m_allSteelRodAndBar[m_SteelShapeItemVer.StrValue][iRodType];
        }
      }
      return familyUse;
    }

    /// <summary>
    /// Creates an instance from the first symbol the family lists; it returns null when the family
    /// is null, has no symbols, or creation fails.
    /// </summary>
    private SHInstance ConvertFamilyToSHInstance(SHFamily findFamily)
    {
      if (findFamily == null)
      {
        return null;
      }
      List<SHSymbolProperty> symbolInfos = new List<SHSymbolProperty>();
      symbolInfos = findFamily.SymbolDataList.Values.ToList();
      if (symbolInfos.Count < 1)
      {
        return null;
      }
      SHInstance newInstance = null;
      newInstance = SHAutoIntergratedLogic.CreateSHInstance(findFamily, symbolInfos[0].ID);
      if (newInstance == null)
      {
        return null;
      }
      return newInstance;
    }

    /// <summary>
    /// Builds a sample vertical and a sample horizontal instance with the selected steel only to
    /// measure them. If either cannot be created, both widths keep their previous values.
    /// </summary>
    private void GetVerticalRodAndHorizonBarWidth()
    {
      SHRodAndBarType iRodType = (SHRodAndBarType)(-1);
      SHFamily findFamilyVer = FindUsedFamily(SHSingleSHRodType.HangerRodCrossArm,ref iRodType, false, true);
      SHInstance newInstanceVer = ConvertFamilyToSHInstance(findFamilyVer);
      if (newInstanceVer == null)
      {
        return;
      }
      SetSteelParameters(newInstanceVer, true);
      SHFamily findFamilyHor = FindUsedFamily(SHSingleSHRodType.SingleCrossArm, ref iRodType, false, false);
      SHInstance newInstanceHor = ConvertFamilyToSHInstance(findFamilyHor);
      if (newInstanceHor == null)
      {
        return;
      }
      SetSteelParameters(newInstanceHor);
      SHAutoIntergratedLogic.GetSingleVerticalBarWidth(newInstanceVer, ref m_dWidthVertical);
      SHAutoIntergratedLogic.GetSingleCrossArmHeight(newInstanceHor, ref m_dWidthHorizon);
    }

    
    /// <summary>
    /// Picks roots and a section plane for the first edge using m_bPositiveUI. If the plane is
    /// parallel to the view and this choice disagrees with the steel direction, picking is redone
    /// with the other flag. When no instance can be created, the outputs and m_bSame stay
    /// untouched.
    /// </summary>
    private void SetParameterForFirst(SHSingleEdgeInstance lineFirst,
      ref List<SHRootInfo> rootPlanes, ref Plane secPlane, bool bModify = true)
    {
      SHRodAndBarType iRodType = (SHRodAndBarType)(-1);
      SHFamily findFamily = FindUsedFamily(lineFirst.m_shRodType, ref iRodType, false, true);
      SHInstance newInstance = ConvertFamilyToSHInstance(findFamily);
      if (newInstance == null)
      {
        return;
      }
      rootPlanes = new List<SHRootInfo>();
      secPlane = new Plane();
      SHInstallLogic.AutoPickRootAndSecPlaneByDir(m_pipeDatas, newInstance, m_bPositiveUI,
        m_SHHasInstalled, null, m_outPipePt, ref rootPlanes, ref secPlane);
      //与主管方向不同，则设置为与主管一致
      Vector3D pViewNormalDir = new Vector3D();
      if (SHCommonLogic.GetActiveViewDirection(ref pViewNormalDir))
      {
        if (SHGeometryUitl.IsParallel(secPlane.Normal, pViewNormalDir, m_dtol))
        {//平行
          if (!SHGeometryUitl.IsOpposite(secPlane.Normal, pViewNormalDir, m_dtol))
          {
            if (m_bPositiveUI)
            {
              rootPlanes = new List<SHRootInfo>();
              secPlane = new Plane();
              SHInstallLogic.AutoPickRootAndSecPlaneByDir(m_pipeDatas, newInstance, false,
                m_SHHasInstalled, null, m_outPipePt, ref rootPlanes, ref secPlane);
            }
          } else
          {
            if (!m_bPositiveUI)
            {
              rootPlanes = new List<SHRootInfo>();
              secPlane = new Plane();
              SHInstallLogic.AutoPickRootAndSecPlaneByDir(m_pipeDatas, newInstance, true,
                m_SHHasInstalled, null, m_outPipePt, ref rootPlanes, ref secPlane);
            } 
          }
        }
      }
      // m_bSame is true when the final plane faces against the view, and follows m_bPositiveUI
      // when there is no active view.
      if (SHCommonLogic.GetActiveViewDirection(ref pViewNormalDir))
      {
        if (SHGeometryUitl.IsParallel(secPlane.Normal, pViewNormalDir, m_dtol) && SHGeometryUitl.IsOpposite(secPlane.Normal, pViewNormalDir, m_dtol))
        {
          m_bSame = true;
        }
        else
        {
          m_bSame = false;
        }
      }
      else
      {
        m_bSame = m_bPositiveUI;
      }
    }

    /// <summary>
    /// Sets plFind to the geometry plane of the first big steel beam root and leaves it untouched
    /// when there is none; the result is always true.
    /// </summary>
    private Boolean JudgeFindBeamRoot(List<SHRootInfo> selRootInfos, ref Plane plFind)
    {
      bool bRet = true;
      SHRootInfo rootInfoFind = null;
      foreach (SHRootInfo shRoot in selRootInfos)
      {
        if (shRoot.CurRootType == RootPartType.Big_Steel_Beam)
        {
          rootInfoFind = shRoot;
          break;
        }
      }
      if (rootInfoFind != null)
      {
        plFind = rootInfoFind.AvRootPlanes[RootPartType.Big_Steel_Beam].GeometryPlane;
      }
      return bRet;
    }

    /// <summary>
    /// 判断左右竖梁是否存在依赖
    /// </summary>
    /// <param name="dictLeft"></param>
    /// <param name="dictRight"></param>
    private void JudgeIsUnderlying(ref Dictionary<int, int> dictLeft,
      ref Dictionary<int, int> dictRight)
    {
      // Horizontal edges whose start or end meets a vertical's reference point within 0.05 are
      // recorded in dictLeft or dictRight with that vertical's index. The reference point is the
      // start for hangers and the end for supports.
      Dictionary<int, Point3D> dictVertical = new Dictionary<int, Point3D>();
      dictLeft = new Dictionary<int, int>();
      dictRight = new Dictionary<int, int>();
      for (int k = 0; k < m_allSHSingleEdgeLine.Count; k++)
      {
        SHSingleEdgeInstance curLine = m_allSHSingleEdgeLine[k];
        if (curLine.IsVertical)
        {
          if (m_SHTypeItem.IntValue == 1)
          {
            dictVertical.Add(k, curLine.m_oriStartPt);
          }
          else
          {
            dictVertical.Add(k, curLine.m_oriEndPt);
          }
        }
      }
      double dtol = 0.05;
      for (int k = 0; k < m_allSHSingleEdgeLine.Count; k++)
      {//连接点重合的
        SHSingleEdgeInstance curLine = m_allSHSingleEdgeLine[k];
        if (curLine.IsVertical)
        {
          continue;
        }
        Point3D ptLine1 = curLine.m_oriStartPt;
        foreach (KeyValuePair<int, Point3D> pair in dictVertical)
        {
          if (SHGeometryUitl.Distance(ptLine1, pair.Value) < dtol)
          {
            dictLeft.Add(k, pair.Key);
            break;
          }
        }
        Point3D ptLine2 = curLine.m_oriEndPt;
        foreach (KeyValuePair<int, Point3D> pair in dictVertical)
        {
          if (SHGeometryUitl.Distance(ptLine2, pair.Value) < dtol)
          {
            dictRight.Add(k, pair.Key);
            break;
          }
        }
      }
    }
   
    /// <summary>
    /// Draws one 225 by 225 PNG per layout at the plan angle. Each image's Order is its index in
    /// m_allSHSingleLine, which SelectedListItem uses to switch layouts.
    /// </summary>
    private void ShowAllProjectList()
    {
      m_listImage = new List<ImageInfo>();
      int iOrder = 0;
      foreach (List<SHSingleLine> pipeDrawingViewdata in m_allSHSingleLine)
      {
        double sizex = 225;
        double sizey = 225;
        C3dGeometry geomerty = new C3dGeometry();
        m_CalModel = new CalculationModel();

        geomerty.reset();
        SHAutoIntergratedLogic.CreateGeometryOfCalModel(m_SHTypeItem.IntValue,
          pipeDrawingViewdata, m_CalModel, m_pipeDatas, m_outPipePt, ref geomerty);
        geomerty.setViewAngle(m_plAngel, 0);

        MemoryStream mf = new MemoryStream();
        geomerty.drawPng(ref mf, (short)sizex, (short)sizey);
        BitmapImage bitmapImage = new BitmapImage();
        bitmapImage.BeginInit();
        bitmapImage.StreamSource = mf;
        // OnLoad reads the stream completely at EndInit, and Freeze makes the image read-only so
        // WPF can share it.
        bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
        bitmapImage.EndInit();
        bitmapImage.Freeze();
        ImageInfo ii = new ImageInfo();
        ii.Order = iOrder;
        ii.Pic = bitmapImage;
        ii.Select = false;
        m_listImage.Add(ii);
        iOrder++;
      }
      OnPropertyChanged("ListPictures");
    }

    /// <summary>
    /// Only vertical lines count, with the end point used for the maximum and the start point for
    /// the minimum. With no vertical lines both extremes remain at their seed values.
    /// </summary>
    private void GetMaxMinZ()
    {
      m_dMinz = double.MaxValue;
      m_dMaxz = double.MinValue;
      foreach (SHSingleLine singleLine in m_currentSHSingleLine)
      {
        if (singleLine.IsVertical)
        {
          if (singleLine.m_endPt.Z > m_dMaxz)
          {
            m_dMaxz = singleLine.m_endPt.Z;
          }
          if (singleLine.m_startPt.Z < m_dMinz)
          {
            m_dMinz = singleLine.m_startPt.Z;
          }
        }
      }
    }

    /// <summary>
    /// Adds one empty slot to every per-layout list so SetSelectedSolutionDatas can later assign
    /// that index.
    /// </summary>
    private void AddNullDataForSolution()
    {
      m_MEPListAll.Add(new List<MEPDataList>());
      m_SHListVerticalAll.Add(new List<SHInstance>());
      m_SHListHorizonAll.Add(new List<SHInstance>());
      m_SHListAll.Add(new List<SHInstance>());
      m_dictSortedVerticalAll.Add(new Dictionary<int, int>());
      m_dictSortedHorizonAll.Add(new Dictionary<int, int>());
      m_dictVerticalSHAll.Add(new SortedDictionary<int, SHInstance>());
      m_dictHorizonSHAll.Add(new SortedDictionary<int, SHInstance>());
      m_dictVertcialFHAll.Add(new Dictionary<int, double>());
      m_lstHorizonRootAll.Add(new List<SHInstance>());
      m_dictRodTypeAll.Add(new Dictionary<int, SHRodAndBarType>());
      m_lst3DGeometries.Add(new CGeometryModel());
      m_dictRootInfosAll.Add(new Dictionary<int, List<SHRootInfo>>());
      m_dictAffectedHorizonAll.Add(new Dictionary<int, List<int>>());
      m_dictAffectedVerticalAll.Add(new Dictionary<int, List<int>>());
    }

    /// <summary>
    /// Replaces the per-layout lists with empty ones; AddNullDataForSolution must run once per
    /// layout before any slot is assigned.
    /// </summary>
    private void InitialAllDataSomeSolution()
    {
      m_MEPListAll = new List<List<MEPDataList>>();
      m_SHListVerticalAll = new List<List<SHInstance>>();
      m_SHListHorizonAll = new List<List<SHInstance>>();
      m_SHListAll = new List<List<SHInstance>>();
      m_dictSortedVerticalAll = new List<Dictionary<int, int>>();
      m_dictSortedHorizonAll = new List<Dictionary<int, int>>();
      m_dictVerticalSHAll = new List<SortedDictionary<int, SHInstance>>();
      m_dictHorizonSHAll = new List<SortedDictionary<int, SHInstance>>();
      m_dictVertcialFHAll = new List<Dictionary<int, double>>();
      m_lstHorizonRootAll = new List<List<SHInstance>>();
      m_dictRodTypeAll = new List<Dictionary<int, SHRodAndBarType>>();
      m_lst3DGeometries = new List<CGeometryModel>();
      m_dictRootInfosAll = new List<Dictionary<int, List<SHRootInfo>>>();
      m_dictAffectedHorizonAll = new List<Dictionary<int, List<int>>>();
      m_dictAffectedVerticalAll = new List<Dictionary<int, List<int>>>();
    }

    /// <summary>
    /// Stores references, not copies, so later in-place changes to the current containers also show
    /// in the slot.
    /// </summary>
    private void SetSelectedSolutionDatas(int iSelected)
    {
      m_MEPListAll[iSelected] = m_MEPList;
      m_SHListVerticalAll[iSelected] = m_SHListVertical;
      m_SHListHorizonAll[iSelected] = m_SHListHorizon;
      m_SHListAll[iSelected] = m_SHList;
      m_dictSortedVerticalAll[iSelected] = m_dictSortedVertical;
      m_dictSortedHorizonAll[iSelected] = m_dictSortedHorizon;
      m_dictVerticalSHAll[iSelected] = m_dictVerticalSH;
      m_dictHorizonSHAll[iSelected] = m_dictHorizonSH;
      m_dictVertcialFHAll[iSelected] = m_dictVertcialFH;
      m_lstHorizonRootAll[iSelected] = m_lstHorizonRoot;
      m_dictRodTypeAll[iSelected] = m_dictRodType;
      m_lst3DGeometries[iSelected] = m_CalModelGeo;
      m_dictRootInfosAll[iSelected] = m_dictRootInfos;
      m_dictAffectedHorizonAll[iSelected] = m_dictAffectedHorizon;
      m_dictAffectedVerticalAll[iSelected] = m_dictAffectedVertical;
    }

    /// <summary>
    /// Restores every current-layout field from the selected slot, including the displayed
    /// geometry.
    /// </summary>
    private void GetSelectedSolutionDatas()
    {
      m_MEPList = m_MEPListAll[m_iSelectedNo];
      m_SHListVertical = m_SHListVerticalAll[m_iSelectedNo];
      m_SHListHorizon = m_SHListHorizonAll[m_iSelectedNo];
      m_SHList = m_SHListAll[m_iSelectedNo];
      m_dictSortedVertical = m_dictSortedVerticalAll[m_iSelectedNo];
      m_dictSortedHorizon = m_dictSortedHorizonAll[m_iSelectedNo];
      m_dictVerticalSH = m_dictVerticalSHAll[m_iSelectedNo];
      m_dictHorizonSH = m_dictHorizonSHAll[m_iSelectedNo];
      m_dictVertcialFH = m_dictVertcialFHAll[m_iSelectedNo];
      m_lstHorizonRoot = m_lstHorizonRootAll[m_iSelectedNo];
      m_dictRodType = m_dictRodTypeAll[m_iSelectedNo];
      m_CalModelGeo = m_lst3DGeometries[m_iSelectedNo];
      m_dictRootInfos = m_dictRootInfosAll[m_iSelectedNo];
      m_dictAffectedHorizon = m_dictAffectedHorizonAll[m_iSelectedNo];
      m_dictAffectedVertical = m_dictAffectedVerticalAll[m_iSelectedNo];
    }

    /// <summary>
    /// A slot with no vertical instances is computed on demand and stored; otherwise the stored
    /// layout is restored.
    /// </summary>
    public void ChangeSolutionForListBox()
    {
      if (m_SHListVerticalAll[m_iSelectedNo] == null || m_SHListVerticalAll[m_iSelectedNo].Count < 1)
      {
        CalculateCurrentSolution();
        SetSelectedSolutionDatas(m_iSelectedNo);
      } else
      {
        GetSelectedSolutionDatas();
      }
      OnPropertyChanged("CalcuationModel");
    }
    /// <summary>
    /// 统一创建对应的度架
    /// </summary>
    public void OnCreateSHInstance()
    {
      // Y and O verticals switch the end-distance rules; without both shapes selected nothing is
      // created.
      if (m_SteelShapeItemVer != null)
      {
        if (m_SteelShapeItemVer.StrValue == "Y" || m_SteelShapeItemVer.StrValue == "O")
        {
          m_bYSteelVertical = true;
        } else
        {
          m_bYSteelVertical = false;
        }
      }
      if (m_SteelShapeItemHor == null || m_SteelShapeItemVer == null)
      {
        return;
      }
      int progressMaxValue = 100;
      string progressinfo = "  {0}";
      string title = "BelviLix";
      m_pf = new ProgressForm(title, progressinfo, progressMaxValue);
      m_pf.HideAbortButton();
      try
      {
        // Any failure in the block, such as an empty layout list at index 0, is caught below and
        // leaves an empty result with a warning.
        InitialAllDataSomeSolution();
        if (!m_allSteelRodAndBar.ContainsKey(m_SteelShapeItemHor.StrValue))
        {
          GetAllFamilyForSelectedSteel(m_SteelShapeItemHor.StrValue);
        }
        if (!m_allSteelRodAndBar.ContainsKey(m_SteelShapeItemVer.StrValue))
        {
          GetAllFamilyForSelectedSteel(m_SteelShapeItemVer.StrValue);
        }

        // Supports always use the first beam direction and no side placement; hangers place on the
        // side only for beam direction 1.
        if (m_SHTypeItem.IntValue == 0)
        {//支撑
          m_iSupportHanger = 0;
          m_bSide = false;
          m_DirBeamItem = m_lstDirBeam[0];
        } else
        {//吊架
          m_iSupportHanger = 1;
          if (m_DirBeamItem != null)
          {
            if (m_DirBeamItem.IntValue == 0)
            {
              m_bSide = false;
            } else
            {
              m_bSide = true;
            }
          }
        }
        m_bPositiveUI = (m_SteelDirOpenItem.IntValue == 0) ? true : false;
        // Reorders the pipe list against the active view, then measures the sample widths, which
        // the layout generator needs.
        ModifyFirstPipeData(m_pipeDatas);
        GetVerticalRodAndHorizonBarWidth();
        m_pf.Increment(3);
        m_allSHSingleLine = new List<List<SHSingleLine>>();
        m_allSHSingleLine = SHAutoIntergratedLogic.CalculateMEPModelFrameLineDataOptimize(null, 
          m_pipeDatas, m_outPipePt, m_SHTypeItem.IntValue == 1, m_dWidthVertical, m_dWidthHorizon,
          m_dVT, m_dVerticalRodDisMin);
        // Sorted and then de-duplicated, so thumbnail order follows the comparer.
        m_allSHSingleLine.Sort(new SHSingleLineSolutionSortComparer());
        m_allSHSingleLine = m_allSHSingleLine.Distinct(new SHSingleLineDistinct()).ToList();
        m_pf.Increment(7);
        // ChangeLinesForSupport changes the line objects themselves, so this pass updates every
        // stored layout.
        foreach (List<SHSingleLine> layoutLines in m_allSHSingleLine)
        {
          m_currentSHSingleLine = layoutLines;
          ChangeLinesForSupport();
        }
        m_currentSHSingleLine = m_allSHSingleLine[0];
        GetMaxMinZ();
        for (int i = 0; i < m_allSHSingleLine.Count; i++)
        {
          AddNullDataForSolution();
        }
        // Computed in reverse so that, after the loop, the current fields hold layout 0, which is
        // selected next.
        for (int i = m_allSHSingleLine.Count - 1; i >-1; i--)
        {
          m_currentSHSingleLine = m_allSHSingleLine[i];
          CalculateCurrentSolution();
          SetSelectedSolutionDatas(i);
        }
        // Selecting the first thumbnail restores layout 0 through ChangeSolutionForListBox.
        ShowAllProjectList();
        if (m_listImage.Count > 0)
        {
          SelectedListItem = m_listImage[0];
        }
        m_pf.IncrementToEnd();
      } catch (Exception)
      {
        // Resets every per-layout and current container so the dialog shows no layouts.
        InitialAllDataSomeSolution();
        m_allSHSingleLine = new List<List<SHSingleLine>>();
        ClearAllData();
        ShowAllProjectList();
        ResourceManager resMan = SHCommonSettings.SHResourceManager;
        MessageBox.Show(resMan.GetString("Warning_AutomaticIntegrateNoSolution"), resMan.GetString("UI_WaringTitle"));
      }
      m_pf.Close();
    }

    /// <summary>
    /// Replaces the instance's MEP relationships with one per MEP in the list, each with the MEP
    /// id, link id and insulation flag.
    /// </summary>
    private void createRelationBeforInstallation(SHInstance shInstance, List<MEPModelData> meps)
    {
      shInstance.InstanceData.clearMepRelationship();
      foreach (MEPModelData iMep in meps)
      {
        SHRelationship curShRelation = new SHRelationShipWithMEP(shInstance.InstanceID, iMep.Id, iMep.LinkInstanceID, iMep.bIgoreInsulation);
        shInstance.InstanceData.Relationships.Add(curShRelation);
      }
    }

    /// <summary>
    /// Replaces the containers instead of clearing them, so references already stored in per-layout
    /// slots keep their contents.
    /// </summary>
    private void ClearAllData()
    {
      m_dictSortedVertical = new Dictionary<int, int>();
      m_dictSortedHorizon = new Dictionary<int, int>();
      m_SHList = new List<SHInstance>();
      m_SHListVertical = new List<SHInstance>();
      m_SHListHorizon = new List<SHInstance>();
      m_SHHasInstalled = new List<String>();
      m_MEPList = new List<MEPDataList>();

      m_dictHorizonSH = new SortedDictionary<int, SHInstance>();
      m_dictVerticalSH = new SortedDictionary<int, SHInstance>();
      m_dictVertcialFH = new Dictionary<int, double>();
      m_dictRodType = new Dictionary<int, SHRodAndBarType>();
      m_lstHorizonRoot = new List<SHInstance>();
      m_dictRootInfos = new Dictionary<int, List<SHRootInfo>>();
    }
  

    /// <summary>
    /// Builds every instance of the current layout: it sorts the edges, works out their relations,
    /// picks roots and the section plane from the first edge, then creates, parameterises and
    /// calculates one instance per edge. Finally it redraws the geometry.
    /// </summary>
    private void CalculateCurrentSolution()
    {
      ClearAllData();
      GetMaxMinZ();
      m_allSHSingleEdgeLine = SHAutoIntergratedLogic.ConvertToMEPModelFrameRelationData(m_currentSHSingleLine);
      Dictionary<int, int> dictLeft = null, dictRight = null;
      JudgeIsUnderlying(ref dictLeft, ref dictRight);

      Plane selSecPlaneNor = new Plane();
      List<SHRootInfo> selRootInfos = new List<SHRootInfo>();
      SetParameterForFirst(m_allSHSingleEdgeLine[0], ref selRootInfos, ref selSecPlaneNor);
      m_selPlane = selSecPlaneNor;
      GetPreviewAngle();
      // For beam direction 1 the support point is moved with GetClosedPoint against the chosen
      // section plane.
      if (m_DirBeamItem.IntValue == 1)
      {
        m_outPipePt = SHGeometryUitl.GetClosedPoint(m_outPipePt, selSecPlaneNor);
      }
      Plane plFind = null;
      if (m_DirBeamItem.IntValue == 1)
      {
        JudgeFindBeamRoot(selRootInfos, ref plFind); //第一侧平面都在左侧
      }
      bool bSucceed = false;
      // With beam direction 1 and no big steel beam root, bSucceed makes every vertical take its
      // line length as FH.
      if (m_DirBeamItem.IntValue == 1 && plFind == null)
      {
        bSucceed = true;
      } 
      //竖梁排序多一段排序
      SortSigleLines(m_dictSortedVertical, m_dictSortedHorizon);
      SortSigleLines(m_dictSortedVertical, m_dictSortedHorizon, true);
      //找出横撑，竖撑的依赖关系
      FindInstanceRelations(m_dictSortedHorizon, m_dictSortedVertical, ref m_dictAffectedHorizon,
        ref m_dictAffectedVertical);
      List<int> listIndex = new List<int>();
      Dictionary<int, bool> dictIInside = new Dictionary<int, bool>();
      // Supplies the MEPs each edge carries, listIndex (edges that keep the global LT and RT) and
      // dictIInside (the side flag per edge).
      Dictionary<int, MEPDataList> optimizeMepDatas = SHAutoIntergratedLogic.GetMEPDataForSingleLine(
        m_bPositiveUI, m_dWidthVertical, m_SHTypeItem.IntValue, m_allSHSingleEdgeLine, m_pipeDatas,
        m_outPipePt, selSecPlaneNor, ref listIndex, ref dictIInside);
      m_pf.Increment(5);
      double dtol = 0.05;
      for (int i = 0; i < m_allSHSingleEdgeLine.Count; i++)
      {
        bool bBoundary = false;
        SHSingleEdgeInstance edgeInstanceCur = m_allSHSingleEdgeLine[i];
        // Inner edges count as boundary, except the bottom vertical of a support or the top
        // vertical of a hanger.
        if (edgeInstanceCur.m_lineSide == SHSingleLineSide.INNER)
        {
          bBoundary = true;
          if (edgeInstanceCur.IsVertical)
          {
            if (m_SHTypeItem.IntValue == 0)
            {//支撑
              if (Math.Abs(edgeInstanceCur.m_oriStartPt.Z - m_dMinz) < dtol)
              {
                bBoundary = false;
              }
            } else
            {
              if (Math.Abs(edgeInstanceCur.m_oriEndPt.Z - m_dMaxz) < dtol)
              {
                bBoundary = false;
              }
            }
          }
        }
        MEPDataList mepFind = edgeInstanceCur.m_mepData;
        bool bAddEd = false;
        if (edgeInstanceCur.m_shRodType == SHSingleSHRodType.HangerRodCrossArm 
          || edgeInstanceCur.m_shRodType == SHSingleSHRodType.HangerVerticalRodAndBar)
        {
          bAddEd = true;
        }
        double dED = 0, dFH = 0;
        bool bVertical = edgeInstanceCur.IsVertical;
        if (edgeInstanceCur.IsVertical)
        {
          dED = edgeInstanceCur.m_ED;
          // A vertical from Z 0 to Z 800 gives dFH 800.
          dFH = Math.Abs(edgeInstanceCur.m_oriStartPt.Z - edgeInstanceCur.m_oriEndPt.Z);
        }
        bool bLeftSide = false, bInMatch = false;
        if (dictIInside.ContainsKey(i))
        {
          bInMatch = dictIInside[i];
        }
        SHRodAndBarType findRodType = (SHRodAndBarType)(-1);
        SHFamily findFamily = FindUsedFamily(edgeInstanceCur.m_shRodType, ref findRodType, bInMatch, bVertical, bBoundary);
        
        if (findFamily != null)
        {
          List<SHSymbolProperty> symbolInfos = new List<SHSymbolProperty>();
          symbolInfos = findFamily.SymbolDataList.Values.ToList();
          if (symbolInfos.Count >= 1)
          {
            SHInstance newInstance = null;
            newInstance = SHAutoIntergratedLogic.CreateSHInstance(findFamily, symbolInfos[0].ID);
            if (newInstance != null)
            {
              bool bLTRTValues = false;
              if (listIndex != null && listIndex.Count > 0)
              {
                foreach (int iIndex in listIndex)
                {
                  if (i == iIndex)
                  {
                    bLTRTValues = true;
                    break;
                  }
                }
              }
              bool bLeftED = false;
              // Outer horizontals whose ends meet a vertical get end distances on that side; inner
              // ones do not.
              if (dictLeft != null && dictLeft.ContainsKey(i))
              {
                if (m_allSHSingleEdgeLine[i].m_lineSide == SHSingleLineSide.INNER)
                {
                  bLeftED = false;
                }
                else
                {
                  bLeftED = true;
                }
              }
              bool bRightED = false;
              if (dictRight != null && dictRight.ContainsKey(i))
              {
                if (m_allSHSingleEdgeLine[i].m_lineSide == SHSingleLineSide.INNER)
                {
                  bRightED = false;
                }
                else
                {
                  bRightED = true;
                }
              }
              bool bModifyVT = false;
              // In a support, any vertical whose category differs from the first edge's has its VT
              // raised.
              if (m_allSHSingleEdgeLine[0].m_shRodType != edgeInstanceCur.m_shRodType &&
                m_SHTypeItem.IntValue == 0 &&  bVertical)
              {//支撑情况下，不是最底部的撑杆，需要多上升VT+H
                bModifyVT = true;
              }
              // An inner vertical with a single install point gets the horizontal height as its
              // end distance.
              if (m_allSHSingleEdgeLine[i].m_lineSide == SHSingleLineSide.INNER && 
                m_allSHSingleEdgeLine[i].IsVertical && (newInstance.InstanceData.InstallPointsList != null) &&
                newInstance.InstanceData.InstallPointsList.Count == 1)
              {//竖向构件外侧的构架需要计算此参数
                bAddEd = true;
                dED = m_dWidthHorizon;
              }
              MdifyParameterforSHInstance(newInstance, bVertical, bLTRTValues, dED, bAddEd, 
                m_dWidthHorizon, edgeInstanceCur.m_LTRTValue, bSucceed, dFH, bLeftED, bRightED,bModifyVT);
              // The first edge uses its optimised MEPs, or its own MEPs when it is inner, and the
              // main pipe list otherwise. Picking starts with the positive side and switches when
              // it faces against the section plane.
              if (i == 0)
              {//第一次计算采用的竖梁
                mepFind = m_pipeDatas;
                if (optimizeMepDatas.ContainsKey(i))
                {
                  mepFind = optimizeMepDatas[i];
                }else
                {
                  if (edgeInstanceCur.m_lineSide == SHSingleLineSide.INNER)
                  {
                    mepFind = edgeInstanceCur.m_mepData;
                  }
                }
                if (mepFind.Count < 1)
                {
                  continue;
                }
                //第一次，先计算，不管是否是端部
                ModifyFirstPipeData(mepFind, false);
                Plane sendPlaneSelect = new Plane(ref selSecPlaneNor.OrginalPt, ref selSecPlaneNor.Normal);
                List<SHRootInfo> rootPlanesUse = new List<SHRootInfo>();
                SHInstallLogic.AutoPickRootAndSecPlaneByDir(mepFind, newInstance, true,
                  new List<SHInstance>(), null, m_outPipePt, ref rootPlanesUse, ref sendPlaneSelect);
                if (SHGeometryUitl.IsOpposite(sendPlaneSelect.Normal, selSecPlaneNor.Normal, 0.05))
                {
                  sendPlaneSelect = new Plane(ref selSecPlaneNor.OrginalPt, ref selSecPlaneNor.Normal);
                  rootPlanesUse.Clear();
                  SHInstallLogic.AutoPickRootAndSecPlaneByDir(mepFind, newInstance, false,
                    new List<SHInstance>(), null, m_outPipePt, ref rootPlanesUse, ref sendPlaneSelect);
                }
                CaculateFirstEndVerticalSHInstance(ref newInstance, mepFind, rootPlanesUse, sendPlaneSelect);
                createRelationBeforInstallation(newInstance, mepFind);
                m_SHListVertical.Add(newInstance);
                if (bSucceed)
                {
                  ChangeSHInstanceFH(newInstance, dFH);
                }
                // An edge without a sorted position is stored under 0, and an existing entry is
                // never replaced.
                int iStoreIndex = 0;
                if (m_dictSortedVertical.ContainsKey(i))
                {
                  iStoreIndex = m_dictSortedVertical[i];
                }
                if (!m_dictVerticalSH.ContainsKey(iStoreIndex))
                {
                  m_dictVerticalSH.Add(iStoreIndex, newInstance);
                }
                if (!m_dictVertcialFH.ContainsKey(iStoreIndex))
                {
                  m_dictVertcialFH.Add(iStoreIndex, edgeInstanceCur.m_oriEndPt.Z - edgeInstanceCur.m_oriStartPt.Z);
                }
                if (!m_dictRodType.ContainsKey(iStoreIndex))
                {
                  m_dictRodType.Add(iStoreIndex, findRodType);
                }
                if (!m_dictRootInfos.ContainsKey(iStoreIndex))
                {
                  m_dictRootInfos.Add(iStoreIndex, rootPlanesUse);
                }
              }
              else if (bVertical)
              {
                // Other verticals pick roots against the horizontals already built, with the side
                // flag taken from the MEP direction.
                if (optimizeMepDatas.ContainsKey(i))
                {
                  mepFind = optimizeMepDatas[i];
                }
                else
                {
                  if (edgeInstanceCur.m_lineSide == SHSingleLineSide.INNER)
                  {
                    mepFind = edgeInstanceCur.m_mepData;
                  }
                }
                if (mepFind.Count < 1)
                {
                  continue;
                }
                //其他计算
                ModifyFirstPipeData(mepFind,false);
                bool bIsLeftSide = true;
                if (dictIInside.ContainsKey(i))
                {
                  bIsLeftSide = dictIInside[i];
                }
                Plane sendPlaneSelect = new Plane(ref selSecPlaneNor.OrginalPt, ref selSecPlaneNor.Normal);
                List<SHRootInfo> rootPlanesUse = new List<SHRootInfo>();
                bool bSame = true;
                if (SHGeometryUitl.IsOpposite(mepFind[0].GetMEPNormal(), m_pipeDatas[0].GetMEPNormal(), 0.05))
                {
                  bSame = false;
                }
                SHInstallLogic.AutoPickRootAndSecPlaneByDir(mepFind, newInstance, bSame,
                  m_SHListHorizon, null, m_outPipePt, ref rootPlanesUse, ref sendPlaneSelect);
                if (SHGeometryUitl.IsOpposite(sendPlaneSelect.Normal, selSecPlaneNor.Normal, 0.05))
                {
                  sendPlaneSelect = new Plane(ref selSecPlaneNor.OrginalPt, ref selSecPlaneNor.Normal);
                  rootPlanesUse.Clear();
                  SHInstallLogic.AutoPickRootAndSecPlaneByDir(mepFind, newInstance, !bSame,
                    m_SHListHorizon, null, m_outPipePt, ref rootPlanesUse, ref sendPlaneSelect);
                }
                CalculateVerticalSHInstance(newInstance, mepFind, rootPlanesUse, sendPlaneSelect,
                  bIsLeftSide, bLTRTValues, m_dWidthHorizon, bLeftSide);
                if (bSucceed)
                {
                  ChangeSHInstanceFH(newInstance, dFH);
                }
                createRelationBeforInstallation(newInstance, mepFind);
                m_SHListVertical.Add(newInstance);
                int iStoreIndex = 0;
                if (m_dictSortedVertical.ContainsKey(i))
                {
                  iStoreIndex = m_dictSortedVertical[i];
                }
                if (!m_dictVerticalSH.ContainsKey(iStoreIndex))
                {
                  m_dictVerticalSH.Add(iStoreIndex, newInstance);
                }
                if (!m_dictVertcialFH.ContainsKey(iStoreIndex))
                {
                  m_dictVertcialFH.Add(iStoreIndex, edgeInstanceCur.m_oriEndPt.Z - edgeInstanceCur.m_oriStartPt.Z);
                }
                if (!m_dictRodType.ContainsKey(iStoreIndex))
                {
                  m_dictRodType.Add(iStoreIndex, findRodType);
                }
                if (!m_dictRootInfos.ContainsKey(iStoreIndex))
                {
                  m_dictRootInfos.Add(iStoreIndex, rootPlanesUse);
                }
              } else
              {//横梁计算
                // Horizontals keep their own MEP list, which is also used for the relationships.
                if (edgeInstanceCur.m_mepData.Count < 1)
                {
                  continue;
                }
                ModifyFirstPipeData(edgeInstanceCur.m_mepData,false);
                CalculateHorizonSHInstance(newInstance, edgeInstanceCur.m_mepData, selSecPlaneNor);
                createRelationBeforInstallation(newInstance, mepFind);
                m_SHListHorizon.Add(newInstance);
                int iStoreIndex = 0;
                if (m_dictSortedHorizon.ContainsKey(i))
                {
                  iStoreIndex = m_dictSortedHorizon[i];
                }
                if (!m_dictHorizonSH.ContainsKey(iStoreIndex))
                {
                  m_dictHorizonSH.Add(iStoreIndex, newInstance);
                }
              }
              m_SHList.Add(newInstance);
              m_MEPList.Add(mepFind);
              // Integer division: 2 layouts with 10 edges give 4 per instance, and more than 85
              // instances in total give 0.
              m_pf.Increment(85 / (m_allSHSingleLine.Count * m_allSHSingleEdgeLine.Count));
            }
          }
        }
      }
      InitGeometryModel(m_currentSHSingleLine);
    }

    /// <summary>
    /// Straight-line distance; (0,0,0) to (3,4,0) gives 5.
    /// </summary>
    private double CalculateTwoPointsDistance(Point3D pt1, Point3D pt2)
    {
      return Math.Sqrt(Math.Pow(pt1.X - pt2.X, 2) + Math.Pow(pt1.Y - pt2.Y, 2) + Math.Pow(pt1.Z - pt2.Z, 2));
    }

    /// <summary>
    /// Marks the instance as auto-integrated with the current weld type, then picks roots for the
    /// MEP list. The installed ids are passed only when there are more than one. IsPossitive is
    /// false when the first MEP runs opposite to the picked plane normal within 0.005. Root planes
    /// are merged by code, and RootSHID is the first installed id.
    /// </summary>
    public Boolean CalculatedEverySH(MEPDataList lstMEP, ref SHInstance newInstance)
    {
      newInstance.InstanceData.IsAutoIntergrated = true;
      newInstance.InstanceData.iTypeWeld = m_iTypeWeld;

      if (lstMEP.Count > 0)
      {
        //与主管方向一致还是相反
        double dtol = 0.005;
        MEPModelData mepFind = lstMEP[0];
        Point3D startPt = mepFind.StartPoint;
        Point3D endPt = mepFind.EndPoint;
        Vector3D dirSH = new Vector3D(endPt.X - startPt.X,
        endPt.Y - startPt.Y, endPt.Z - startPt.Z);
        Plane selectedPlane = new Plane();
        List<SHRootInfo> selRootInfos = new List<SHRootInfo>();
        SHInstallLogic.AutoPickRootAndSecPlane(lstMEP, newInstance,
          (m_SHHasInstalled.Count > 1) ? m_SHHasInstalled : null, null, m_outPipePt, ref selRootInfos, ref selectedPlane); //定位根部点 
        Vector3D dirPipe = selectedPlane.Normal;
        if (SHGeometryUitl.IsParallel(dirSH, dirPipe, dtol) && SHGeometryUitl.IsOpposite(dirSH, dirPipe, dtol))
        {
          newInstance.InstanceData.IsPossitive = false;
        } else
        {
          newInstance.InstanceData.IsPossitive = true;
        }
        Dictionary<RootPoint, PlaneReference> selectedRootPlanes = new Dictionary<RootPoint, PlaneReference>();
        //选择默认根部平面
        if (selRootInfos != null && selRootInfos.Count > 0)
        {
          foreach (SHRootInfo shRoot in selRootInfos)
          {
            selectedRootPlanes.Add(shRoot.RootPt, shRoot.AvRootPlanes[shRoot.CurRootType]);
          }
          foreach (KeyValuePair<RootPoint, PlaneReference> pair in selectedRootPlanes)
          {
            if (newInstance.InstanceData.RootPlanes.ContainsKey(pair.Key.Code))
            {
              newInstance.InstanceData.RootPlanes[pair.Key.Code] = pair.Value;
            }
            else
            {
              newInstance.InstanceData.RootPlanes.Add(pair.Key.Code, pair.Value);
            }
          }
        }
      }
      if (m_SHHasInstalled.Count > 0)
      {
        newInstance.RootSHID = m_SHHasInstalled[0];
      }
      return true;
    }

    /// <summary>
    /// 安装所有吊架
    /// </summary>
    public void OnInstallSHInstance()
    {
      // Runs only once Window_Loaded has stored the window. It saves every selection, records
      // telemetry and closes with DialogResult true.
      if (m_installWnd != null)
      {
        saveUItoXml();
        saveTelemetryInfo();
        m_installWnd.DialogResult = true;
        m_installWnd.Close();
      }
    }


    /// <summary>
    /// 设置钢材形状和材质，注意：铰支吊架设置吊杆上部根部的形状和材质
    /// </summary>
    /// <param name="newInstance"></param>
    /// <returns></returns>
    public Boolean SetSteelParameters(SHInstance newInstance, bool bVertical = false)
    {
      // Uses the vertical or horizontal shape and material selection. It finds the first sub-part
      // of that shape, resolves its manufacturer code, keeps only the section symbols the sub-part
      // allows, and applies the symbol whose specification matches the material. It returns false
      // when no sub-part matches or an initialised code cannot be resolved.
      ResourceManager resMan = SHCommonSettings.SHResourceManager;
      string strSteelShape = SteelShapeItemHor.StrValue;
      if (bVertical)
      {
        strSteelShape = SteelShapeItemVer.StrValue;
      }
      string strSteelMat = SteelMaterialItemHor.ShowName;
      if (bVertical)
      {
        strSteelMat = SteelMaterialItemVer.ShowName;
      }
      SHSubPartProperty subpartTmp = null;
      int SubPartCurId = 0;
      foreach (KeyValuePair<int, SHSubPartProperty> pair in newInstance.FamilyData.SubPartList)
      {
        if (pair.Value.PartFamily == strSteelShape)
        {
          subpartTmp = pair.Value;
          SubPartCurId = pair.Key;
          break;
        }
      }
      if (subpartTmp == null)
      {
        return false;
      }
      //转换材质
      Dictionary<string, string> qTSLNameTable = SHCommonSettings.SteelManuCodeToQSTLName;
      string actualManuName = null;
      string manuNameInFamily = subpartTmp.PartManufacturerCode;
      // An initialised code is accepted as a table key, or it is translated back from a
      // manufacturer name. An uninitialised one falls back to the current standard and then to the
      // first table key.
      if (subpartTmp.IsPartManuCodeInit)
      {
        if (qTSLNameTable.ContainsKey(manuNameInFamily))
        {
          actualManuName = manuNameInFamily;
        }
        else if (SHCommonSettings.SteelManuCodeToName.Values.Contains(manuNameInFamily))
        {
          foreach (var pair in SHCommonSettings.SteelManuCodeToName)
          {
            if (pair.Value == manuNameInFamily)
            {
              actualManuName = pair.Key;
              break;
            }
          }
        }
        if (actualManuName == null)
        {
          actualManuName = manuNameInFamily;
          return false;
        }
      }
      else
      {
        if (qTSLNameTable.ContainsKey(manuNameInFamily))
        {
          actualManuName = manuNameInFamily;
        }
        else if (qTSLNameTable.ContainsKey(SHCommonSettings.CurrentSteelStandard))
        {
          actualManuName = SHCommonSettings.CurrentSteelStandard;
        }
        else
        {
          actualManuName = qTSLNameTable.Keys.ToList()[0];
        }
      }
      SHSteelSymbolProperty symbolInfoFind = null;
      SHSteelFamily steelFamily = null;
      string strSymbol = actualManuName;
      if (string.IsNullOrWhiteSpace(strSymbol))
      {
        strSymbol = SHCommonSettings.CurrentSteelStandard;
      }
      if (SHCommonLogic.getSteelSectionDatas(strSymbol, subpartTmp.PartFamily, ref steelFamily))
      {
        //改变Symbol数据
        Dictionary<int, SubPartSpecED> dictEDCur = newInstance.SymbolData.SubPartSpecEDList;
        if (dictEDCur != null && dictEDCur.ContainsKey(SubPartCurId))
        {
          SubPartSpecED specEDCur = dictEDCur[SubPartCurId];
          Dictionary<string, SHSteelSymbolProperty> dictSymbolSpec = new Dictionary<string, SHSteelSymbolProperty>();
          Dictionary<string, SHSteelSymbolProperty> dictSymbolSpecOld = steelFamily.SymbolDataList;
          string steelFamilyCode = steelFamily.FamilyData.Code;
          foreach (KeyValuePair<string, SHSteelSymbolProperty> pair in dictSymbolSpecOld)
          {
            string symbolSelected = pair.Key;//Key就是Symbol
            if (specEDCur.IsAvailableSpec(steelFamilyCode, symbolSelected))
            {
              dictSymbolSpec.Add(symbolSelected, pair.Value);
            }
          }
          // Replaces the returned steel family's symbol list with the filtered one before the
          // material search.
          steelFamily.SymbolDataList = dictSymbolSpec;
        }

        foreach (KeyValuePair<string, SHSteelSymbolProperty> pair in steelFamily.SymbolDataList)
        {
          if (strSteelMat == pair.Value.Specification)//按规格查名称
          {
            symbolInfoFind = pair.Value;
            break;
          }
        }
      }
      // Specification and code are written even when no symbol matched, but the section parameters
      // change only when one did.
      newInstance.InstanceData.SubPartSpecList[SubPartCurId].Specification = strSteelMat;
      newInstance.FamilyData.SubPartList[SubPartCurId].PartManufacturerCode = strSymbol;
      if (symbolInfoFind != null)
      {
        SHInstallLogic.ModifySHFromSubPartParas(newInstance, SubPartCurId, symbolInfoFind.ParaValues);
      }
      return true;
    }
    #endregion
  }
}
