/*
 * Backs a WPF dialog that shows check results for one load case (bending moment, shear, axial
 * force, deflection and support force) as 3D geometry plus data grids. Selecting a check type runs
 * RefreshCheckItemGeoMod, which asks StressCalLogic for line, solid and legend geometry and
 * per-position values, once per type, and caches them in dictionaries keyed by CheckResultType.
 * The cached values then feed one of two targets, chosen by the selected type: a linked
 * summary/detail DataSet or a separate support force table. The constructor's order matters. The
 * geometry dictionaries and the selected item must exist before the tables are filled, and the
 * tables must exist before any data refresh clears them. A grid row class for element
 * specifications and a small holder class follow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.CompilerServices;
using BelviLix.Plugins.SH.UI.Views;
using Qdraw;
using BrabeRex;
using ZalveZo;


using System.Windows.Media.Imaging;
using System.Data;
using System.Windows.Threading;

using System.Drawing;
using System.Linq.Expressions;
using Verification;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    /// <summary>
    /// View model for the check result dialog. It holds the inputs passed to StressCalLogic,
    /// per-type caches of geometry and values, and the DataTables bound to the grids. It also
    /// receives the window's Loaded, selection-changed and button events directly as handlers.
    /// </summary>
    class SHStressCheckVM : CBaseViewModel
    {
        #region member
        /// <summary>
        /// These inputs are handed unchanged to each StressCalLogic call. They are kept for the
        /// dialog's lifetime because geometry is built lazily, per check type.
        /// </summary>
        List<SHInstance> m_SHList;
        CalculationModel m_CalModel;
        CalculationResult m_CalResult;
        /// <summary>
        /// Set by Window_Loaded from the event sender; OK and Cancel do nothing while it is null.
        /// </summary>
        Window m_installWnd = null;
        /// <summary>
        /// Per-type geometry caches. InitGeometryModel adds every type with a null value, so
        /// lookups never miss a key, and a null line entry tells RefreshCheckItemGeoMod that the
        /// type still has to be built.
        /// </summary>
        Dictionary<CheckResultType, CGeometryModel> m_dicCheckNoToLineGeo;
        Dictionary<CheckResultType, CGeometryModel> m_dicCheckNoToSolidGeo;
        Dictionary<CheckResultType, CGeometryModel> m_dicCheckNoToLegendGeo;

        /// <summary>
        /// The summary and detail tables form the linked DataSet for element checks. The support
        /// force table is separate and is filled at most once.
        /// </summary>
        DataTable m_shCheckResultData = null;
        DataTable m_shCheckResultDetailData = null;
        DataTable m_shSupportForceData = null;
        /// <summary>
        /// Values returned by StressCalLogic per check type. The outer key is an element or support
        /// number and the inner map goes from position to value. For support forces, the inner pair
        /// holds the vertical value as key and the horizontal value as value.
        /// </summary>
        Dictionary<CheckResultType, Dictionary<int, Dictionary<double, double>>> m_dicPosToVal;
        /// <summary>
        /// Stored from each StressCalLogic call; it is null for support forces, whose call returns
        /// no such map.
        /// </summary>
        Dictionary<CheckResultType, Dictionary<int, bool>> m_dicEleIndex2DataShow;

        /// <summary>
        /// Unit suffix per type, appended to both grid column headers, e.g. "M (N.m)".
        /// </summary>
        Dictionary<CheckResultType, string> m_dicTypeToValHeader;

        private string m_MaxValueHeader = "";
        private string m_ValueHeader = "";

        /// <summary>
        /// True while the selected check is SupportForce; it drives IsSupportForce and
        /// IsNotSupportForce, which toggle the two grids.
        /// </summary>
        private bool m_bIsSupportForce = false;


        /// <summary>
        /// Load case whose factors label the diagrams; it is passed to every calculation except
        /// deflection.
        /// </summary>
        XMLLoadCase m_caseGroup;
        #endregion

        #region vm
        /// <summary>
        /// Order matters. InitGeometryModel creates the dictionaries and selects the first item,
        /// then the 2D setter switches the shown geometry to the line model. The tables are built
        /// last because building them fills the summary table from the already cached bending
        /// moment values.
        /// </summary>
        public SHStressCheckVM(List<SHInstance> shList, CalculationModel calModel, CalculationResult calResult, XMLLoadCase caseGroup)
        {
            m_SHList = shList;
            m_CalModel = calModel;
            m_CalResult = calResult;
            m_caseGroup = caseGroup;
            InitGeometryModel();
            // During InitGeometryModel the 2D flag was still false, so the solid model was shown.
            // Setting it here re-runs RefreshCheckItemGeoMod, which now uses the cached line model
            // without recomputing.
            Checked2DGeo = true;
            InitializeCheckResultTable();
            // The support table is created only here, after the first data fill.
            // InitializeSupportForceDatas clears it, so it must exist before SupportForce can be
            // selected.
            initialSupportForceDataTable();
        }

        /// <summary>
        /// Builds the diagram label from the load factors. Earth terms are added only when their
        /// factor exceeds 0.001 in magnitude, and they carry an explicit sign. So SHloadFactor 1.2,
        /// EarthloadFactor 0.5 and EarthloadFactorY -0.3 give "(1.20DL+0.50Eh-0.30Ev)", while zero
        /// earth factors give just "(1.20DL)".
        /// </summary>
        string GetLoadCaseName()
        {
            string strLoadCaseName = string.Format("{0:F2}DL", m_caseGroup.SHloadFactor);
            if (Math.Abs(m_caseGroup.EarthloadFactor) > 1e-3)
                strLoadCaseName += string.Format("{0:+0.00;-0.00;0}Eh", m_caseGroup.EarthloadFactor);
            if (Math.Abs(m_caseGroup.EarthloadFactorY) > 1e-3)
                strLoadCaseName += string.Format("{0:+0.00;-0.00;0}Ev", m_caseGroup.EarthloadFactorY);

            strLoadCaseName = "(" + strLoadCaseName + ")";
            return strLoadCaseName;
        }
        /// <summary>
        /// 获取数值、线网图、应力图信息
        /// </summary>
        void InitGeometryModel()
        {
            // Every check type gets the same four registrations: a unit header, null placeholders
            // in the three geometry caches, and a list item with its icon and label. A type
            // missing here would make the dictionary lookups in RefreshCheckItemGeoMod throw.
            m_dicCheckNoToLineGeo = new Dictionary<CheckResultType, CGeometryModel>();
            m_dicCheckNoToSolidGeo = new Dictionary<CheckResultType, CGeometryModel>();
            m_dicCheckNoToLegendGeo = new Dictionary<CheckResultType, CGeometryModel>();
            m_CheckItems = new List<CheckItem>();
            m_dicPosToVal = new Dictionary<CheckResultType, Dictionary<int, Dictionary<double, double>>>();
            m_dicEleIndex2DataShow = new Dictionary<CheckResultType, Dictionary<int, bool>>();

            m_dicTypeToValHeader = new Dictionary<CheckResultType, string>();
            System.Windows.Media.Imaging.BitmapImage bitmapImg;
            System.Resources.ResourceManager resCulture = SHCommonSettings.SHResourceManager;
            // Computed once and appended to every label except deflection's, which always shows
            // "(DL)".
            string strLoadChseName = GetLoadCaseName();

            //曲げ
            m_dicTypeToValHeader.Add(CheckResultType.BendMoment, "M (N.m)");
            m_dicCheckNoToLineGeo.Add(CheckResultType.BendMoment, null);
            m_dicCheckNoToSolidGeo.Add(CheckResultType.BendMoment, null);
            m_dicCheckNoToLegendGeo.Add(CheckResultType.BendMoment, null);
            bitmapImg = CommonFunction.BitmapToBitmapImage((System.Drawing.Bitmap)resCulture.GetObject("BendMomentImage"));
            m_CheckItems.Add(new CheckItem(CheckResultType.BendMoment, resCulture.GetString("BendMomentDiagram") + strLoadChseName, bitmapImg));
            //せん断
            m_dicTypeToValHeader.Add(CheckResultType.ShearForce, "FQ (N)");
            m_dicCheckNoToLineGeo.Add(CheckResultType.ShearForce, null);
            m_dicCheckNoToSolidGeo.Add(CheckResultType.ShearForce, null);
            m_dicCheckNoToLegendGeo.Add(CheckResultType.ShearForce, null);
            bitmapImg = CommonFunction.BitmapToBitmapImage((System.Drawing.Bitmap)resCulture.GetObject("ShearForceImage"));
            m_CheckItems.Add(new CheckItem(CheckResultType.ShearForce, resCulture.GetString("ShearForceDiagram") + strLoadChseName, bitmapImg));
            //軸力
            m_dicTypeToValHeader.Add(CheckResultType.AxisForce, "FN (N)");
            m_dicCheckNoToLineGeo.Add(CheckResultType.AxisForce, null);
            m_dicCheckNoToSolidGeo.Add(CheckResultType.AxisForce, null);
            m_dicCheckNoToLegendGeo.Add(CheckResultType.AxisForce, null);
            bitmapImg = CommonFunction.BitmapToBitmapImage((System.Drawing.Bitmap)resCulture.GetObject("AxisForceImage"));
            m_CheckItems.Add(new CheckItem(CheckResultType.AxisForce, resCulture.GetString("AxisForceDiagram") + strLoadChseName, bitmapImg));
            //たわみ(UZ)
            m_dicTypeToValHeader.Add(CheckResultType.Deflection, "UZ (mm)");
            m_dicCheckNoToLineGeo.Add(CheckResultType.Deflection, null);
            m_dicCheckNoToSolidGeo.Add(CheckResultType.Deflection, null);
            m_dicCheckNoToLegendGeo.Add(CheckResultType.Deflection, null);
            bitmapImg = CommonFunction.BitmapToBitmapImage((System.Drawing.Bitmap)resCulture.GetObject("DeflectionImage"));
            m_CheckItems.Add(new CheckItem(CheckResultType.Deflection, resCulture.GetString("DeflectionDiagram") + "(DL)", bitmapImg));
            //支持力
            m_dicTypeToValHeader.Add(CheckResultType.SupportForce, "(N)");
            m_dicCheckNoToLineGeo.Add(CheckResultType.SupportForce, null);
            m_dicCheckNoToSolidGeo.Add(CheckResultType.SupportForce, null);
            m_dicCheckNoToLegendGeo.Add(CheckResultType.SupportForce, null);
            bitmapImg = CommonFunction.BitmapToBitmapImage((System.Drawing.Bitmap)resCulture.GetObject("SupportForceImage"));
            m_CheckItems.Add(new CheckItem(CheckResultType.SupportForce, resCulture.GetString("SupportForceDiagram") + strLoadChseName, bitmapImg));

            // Bending moment is the first item and the initial selection. Refreshing it here runs
            // its calculation, so its values are cached before the tables are built.
            SelectedCheckItem = m_CheckItems[0];
            RefreshCheckItemGeoMod(SelectedCheckItem);
        }

        /// <summary>
        /// MaxValueヘッダー
        /// </summary>
        public string MaxValueHeader
        {
            get { return m_MaxValueHeader; }
            set
            {
                m_MaxValueHeader = value;
                OnPropertyChanged("MaxValueHeader");
            }
        }
        /// <summary>
        /// Valueヘッダー
        /// </summary>
        public string ValueHeader
        {
            get { return m_ValueHeader; }
            set
            {
                m_ValueHeader = value;
                OnPropertyChanged("ValueHeader");
            }
        }

        CheckItem m_selectedCheckItem;
        public CheckItem SelectedCheckItem
        {
            get { return m_selectedCheckItem; }
            set
            {
                m_selectedCheckItem = value;
                OnPropertyChanged("SelectedCheckItem");
            }
        }
        /// <summary>
        /// List shown in the selector, built in the order bending, shear, axial, deflection,
        /// support.
        /// </summary>
        List<CheckItem> m_CheckItems;

        public List<CheckItem> CheckItems
        {
            get { return m_CheckItems; }
            set
            {
                m_CheckItems = value;
                OnPropertyChanged("CheckItems");
            }
        }

        /// <summary>
        /// Geometry currently shown, taken from either the line cache or the solid cache.
        /// </summary>
        CGeometryModel m_CheckResultGeoMod;

        public CGeometryModel CheckResultGeoMod
        {
            get { return m_CheckResultGeoMod; }
            set
            {
                m_CheckResultGeoMod = value;
                OnPropertyChanged("CheckResultGeoMod");
            }
        }

        CGeometryModel m_LegenGeoMod;
        public CGeometryModel LegenGeoMod
        {
            get
            {
                // The getter also sets LegendVisibility as a side effect: the legend shows only
                // when a legend model exists and the 3D view is on.
                if (m_LegenGeoMod == null || !m_Checded3DGeo)
                    LegendVisibility = System.Windows.Visibility.Collapsed;
                else
                    LegendVisibility = System.Windows.Visibility.Visible;
                return m_LegenGeoMod;
            }
            set
            {
                m_LegenGeoMod = value;
                OnPropertyChanged("LegenGeoMod");
            }
        }
        bool m_Checded3DGeo;
        public bool Checked3DGeo
        {
            get { return m_Checded3DGeo; }
            set
            {
                // Switching views re-selects the line or solid geometry through
                // RefreshCheckItemGeoMod and refreshes whichever grid the selected type uses.
                // Unlike Checked2DGeo, this setter touches the tables, so it relies on them
                // already existing.
                m_Checded3DGeo = value;
                if (m_Checded3DGeo)
                    LegendVisibility = System.Windows.Visibility.Visible;
                else
                    LegendVisibility = System.Windows.Visibility.Collapsed;

                RefreshCheckItemGeoMod(SelectedCheckItem);
                if (SelectedCheckItem.CheckType == CheckResultType.SupportForce)
                {
                    InitializeSupportForceDatas();
                }
                else
                {
                    InitializeCheckResultDatas();
                }
                    OnPropertyChanged("Checded3DGeo");
            }
        }
        bool m_Checded2DGeo;
        public bool Checked2DGeo
        {
            get { return m_Checded2DGeo; }
            set
            {
                // Legend visibility is the inverse of this flag, matching the 3D setter; the shown
                // model is chosen from this flag inside RefreshCheckItemGeoMod.
                m_Checded2DGeo = value;

                if (m_Checded2DGeo == false)
                    LegendVisibility = System.Windows.Visibility.Visible;
                else
                    LegendVisibility = System.Windows.Visibility.Collapsed;

                RefreshCheckItemGeoMod(SelectedCheckItem);
                OnPropertyChanged("Checded2DGeo");
            }
        }
        System.Windows.Visibility m_LegendVisibility;
        public System.Windows.Visibility LegendVisibility
        {
            get { return m_LegendVisibility; }
            set
            {
                m_LegendVisibility = value;
                OnPropertyChanged("LegendVisibility");
            }
        }

        System.Data.DataView m_CheckResultDataView;
        public System.Data.DataView CheckResultDataView
        {
            get { return m_CheckResultDataView; }
            set
            {
                m_CheckResultDataView = value;
                OnPropertyChanged("CheckResultDataView");
            }
        }

        System.Data.DataView m_SupportForceDataView;
        public System.Data.DataView SupportForceDataView
        {
            get { return m_SupportForceDataView; }
            set
            {
                m_SupportForceDataView = value;
                OnPropertyChanged("SupportForceDataView");
            }
        }

        System.Data.DataSet m_CheckResultDataSet;
        public System.Data.DataSet CheckResultDataSet
        {
            get { return m_CheckResultDataSet; }
            set
            {
                m_CheckResultDataSet = value;
                OnPropertyChanged("CheckResultDataSet");
            }
        }

        System.Windows.Visibility m_IsSupportForce = System.Windows.Visibility.Collapsed;
        public System.Windows.Visibility IsSupportForce
        {
            get
            {
                // Computed from m_bIsSupportForce, so RefreshCheckItemGeoMod raises change
                // notifications for both visibility properties after updating the flag.
                if (m_bIsSupportForce) return System.Windows.Visibility.Visible;
                else return System.Windows.Visibility.Collapsed;
            }
            set
            {
                m_IsSupportForce = value;
                OnPropertyChanged("IsSupportForce");
            }
        }
        System.Windows.Visibility m_IsNotSupportForce = System.Windows.Visibility.Collapsed;
        public System.Windows.Visibility IsNotSupportForce
        {
            get
            {
                if (!m_bIsSupportForce) return System.Windows.Visibility.Visible;
                else return System.Windows.Visibility.Collapsed;
            }
            set
            {
                m_IsNotSupportForce = value;
                OnPropertyChanged("IsNotSupportForce");

            }
        }

        /// <summary>
        /// 初始化数据表
        /// </summary>
        void InitializeCheckResultTable()
        {
            //检查结果
            m_shCheckResultData = new System.Data.DataTable(TK.SH_CHECH_RESULT_TABLE_NAME);
            // Summary table: one row per element, with its number label and the position and value
            // of its largest-magnitude result.
            System.Data.DataColumn dcNodeNo = new DataColumn();
            dcNodeNo.DataType = System.Type.GetType("System.String");
            dcNodeNo.ColumnName = TK.SH_CHECK_RESULT_NO;
            m_shCheckResultData.Columns.Add(dcNodeNo);
            System.Data.DataColumn dcPosX = new DataColumn();
            dcPosX.DataType = System.Type.GetType("System.Double");
            dcPosX.ColumnName = TK.SH_CHECK_RESULT_POSITION;
            m_shCheckResultData.Columns.Add(dcPosX);
            System.Data.DataColumn dcPosY = new DataColumn();
            dcPosY.DataType = System.Type.GetType("System.Double");
            dcPosY.ColumnName = TK.SH_CHECK_RESULT_VALUE;
            m_shCheckResultData.Columns.Add(dcPosY);

            //詳細データ
            m_shCheckResultDetailData = new System.Data.DataTable(TK.SH_CHECH_RESULT_DETAIL_TABLE_NAME);
            // Detail table: one row per sampled position, tied to its summary row by the label
            // string.
            System.Data.DataColumn dcParentNodeNo = new DataColumn();
            dcParentNodeNo.DataType = System.Type.GetType("System.String");
            dcParentNodeNo.ColumnName = TK.SH_CHECK_RESULT_DETAIL_PARENT_NO;
            m_shCheckResultDetailData.Columns.Add(dcParentNodeNo);
            System.Data.DataColumn dcNPosX = new DataColumn();
            dcNPosX.DataType = System.Type.GetType("System.Double");
            dcNPosX.ColumnName = TK.SH_CHECK_RESULT_DETAIL_POSITION;
            m_shCheckResultDetailData.Columns.Add(dcNPosX);
            System.Data.DataColumn dcNPosY = new DataColumn();
            dcNPosY.DataType = System.Type.GetType("System.Double");
            dcNPosY.ColumnName = TK.SH_CHECK_RESULT_DETAIL_VALUE;
            m_shCheckResultDetailData.Columns.Add(dcNPosY);

            m_CheckResultDataSet = new DataSet();
            m_CheckResultDataSet.Tables.Add(m_shCheckResultData);
            m_CheckResultDataSet.Tables.Add(m_shCheckResultDetailData);
            // The relation lets the grid expand a summary row into its detail rows. By default it
            // adds a unique key on the summary label and a foreign key on the detail label.
            MakeCheckResultDataRelation();
            // Assigning through the property raises the notification for the bound DataSet.
            CheckResultDataSet = m_CheckResultDataSet;

            InitializeCheckResultDatas();
        }

        void initialSupportForceDataTable()
        {
            // The table is created once and reused on later calls.
            if (m_shSupportForceData != null)
                return;

            m_shSupportForceData = new System.Data.DataTable(TK.SH_SUPPORT_FORCE_TABLE_NAME);
            System.Data.DataColumn dcNodeNo = new DataColumn();
            dcNodeNo.DataType = System.Type.GetType("System.String");
            dcNodeNo.ColumnName = TK.SH_SUPPORT_FORCE_NODE_NO;
            m_shSupportForceData.Columns.Add(dcNodeNo);
            System.Data.DataColumn dcHorizontalVal = new DataColumn();
            dcHorizontalVal.DataType = System.Type.GetType("System.Double");
            dcHorizontalVal.ColumnName = TK.SH_SUPPORT_FORCE_HORIZONTAL_VALUE;
            m_shSupportForceData.Columns.Add(dcHorizontalVal);
            System.Data.DataColumn dcVerticalVal = new DataColumn();
            dcVerticalVal.DataType = System.Type.GetType("System.Double");
            dcVerticalVal.ColumnName = TK.SH_SUPPORT_FORCE_VERTICAL_VALUE;
            m_shSupportForceData.Columns.Add(dcVerticalVal);
        }

        /// <summary>
        /// データリレイション設定
        /// </summary>
        void MakeCheckResultDataRelation()
        {
            //检查结果とその明细データを関連付ける
            System.Data.DataColumn dcParent = m_CheckResultDataSet.Tables[TK.SH_CHECH_RESULT_TABLE_NAME].Columns[TK.SH_CHECK_RESULT_NO];
            System.Data.DataColumn dcChild = m_CheckResultDataSet.Tables[TK.SH_CHECH_RESULT_DETAIL_TABLE_NAME].Columns[TK.SH_CHECK_RESULT_DETAIL_PARENT_NO];
            // With constraints created, a detail row whose label has no matching summary row is
            // rejected, which fixes the order in which rows are added when filling.
            System.Data.DataRelation dRelation = new DataRelation(TK.SH_CHECK_RESULT_PARENTTOCHILED, dcParent, dcChild);
            m_CheckResultDataSet.Tables[TK.SH_CHECH_RESULT_DETAIL_TABLE_NAME].ParentRelations.Add(dRelation);
        }

        /// <summary>
        /// 様々な荷重結果表示
        /// </summary>
        void InitializeCheckResultDatas()
        {
            // Nothing is cleared when no type has been calculated yet. Otherwise both tables are
            // emptied, detail first, so no detail row is left pointing at a removed summary row.
            if (m_dicPosToVal == null || m_dicPosToVal.Count < 1)
                return;
            m_shCheckResultDetailData.Clear();
            m_shCheckResultData.Clear();
            CheckResultType resultType = SelectedCheckItem.CheckType;
            // Support forces are excluded because they go to their own table; for a type with no
            // data the tables stay empty.
            if (!m_dicPosToVal.ContainsKey(resultType) || m_dicPosToVal[resultType] == null || m_dicPosToVal[resultType].Count < 1 || resultType == CheckResultType.SupportForce)
                return;

            foreach (KeyValuePair<int, Dictionary<double, double>> item in m_dicPosToVal[resultType])
            {
                // Detail values use three decimals, or four for deflection; positions always use
                // two.
                int decimalCount = 3;
                if (resultType == CheckResultType.Deflection)
                    decimalCount = 4;

                // element データ
                DataRow drcr = m_shCheckResultData.NewRow();
                // The summary row is added before its details because the foreign key requires the
                // parent label, e.g. "(12)" for element 12, to exist first. Its max columns are
                // filled after the loop through the same row reference.
                drcr[TK.SH_CHECK_RESULT_NO] = "(" + item.Key + ")";
                m_shCheckResultData.Rows.Add(drcr);

                double maxPos = 0;
                double maxVal = 0;
                foreach (var chk in item.Value)
                {
                    DataRow drc = m_shCheckResultDetailData.NewRow();
                    drc[TK.SH_CHECK_RESULT_DETAIL_PARENT_NO] = "(" + item.Key + ")";
                    drc[TK.SH_CHECK_RESULT_DETAIL_POSITION] = Math.Round(chk.Key, 2);
                    drc[TK.SH_CHECK_RESULT_DETAIL_VALUE] = Math.Round(chk.Value, decimalCount);
                    m_shCheckResultDetailData.Rows.Add(drc);
                    // Keeps the signed value with the largest magnitude and its position; the
                    // strict comparison keeps the first of equal magnitudes. For values 5 at 0, -8
                    // at 1.5 and 7 at 3, the summary shows -8 at 1.5; if every value is 0, it
                    // shows 0 at position 0.
                    if (Math.Abs(chk.Value) > Math.Abs(maxVal))
                    {
                        maxVal = chk.Value;
                        maxPos = chk.Key;
                    }
                }

                // element データ
                drcr[TK.SH_CHECK_RESULT_POSITION] = Math.Round(maxPos, 2);
                // The summary value is always rounded to three decimals, even for deflection.
                drcr[TK.SH_CHECK_RESULT_VALUE] = Math.Round(maxVal, 3);
            }

            // A new view is created on each fill, so the grid rebinds to the refilled summary
            // table.
            CheckResultDataView = new System.Data.DataView(m_shCheckResultData);
            CheckResultDataView.Table = m_shCheckResultData;
            OnPropertyChanged("CheckResultDataView");
        }

        void InitializeSupportForceDatas()
        {
            // Runs only while SupportForce is selected and some values have been cached.
            if (m_dicPosToVal == null || m_dicPosToVal.Count < 1 || SelectedCheckItem.CheckType != CheckResultType.SupportForce)
                return;

            // Support rows are built once. Later calls only re-raise the notification, so the
            // table keeps the rows from its first fill.
            if (m_SupportForceDataView != null)
            {
                OnPropertyChanged("SupportForceDataView");
                return;
            }

            m_shSupportForceData.Clear();
            CheckResultType resultType = SelectedCheckItem.CheckType;
            if (!m_dicPosToVal.ContainsKey(resultType) || m_dicPosToVal[resultType] == null || m_dicPosToVal[resultType].Count < 1)
                return;

            // Supports are listed in ascending key order, e.g. keys 3, 1, 2 give rows S1, S2, S3.
            foreach (KeyValuePair<int, Dictionary<double, double>> it in m_dicPosToVal[resultType].OrderBy(o => o.Key).ToDictionary(p => p.Key, p => p.Value))
            {
                int decimalCount = 2;
                //data
                DataRow drc = m_shSupportForceData.NewRow();
                drc[TK.SH_SUPPORT_FORCE_NODE_NO] = "S" + it.Key;
                // Values are filled only when a support has exactly one entry. That entry's key
                // becomes the vertical value and its value the horizontal value, both to two
                // decimals; otherwise the row shows just its label.
                if (it.Value.Count == 1)
                {
                    KeyValuePair<double, double> chk = it.Value.First();
                    drc[TK.SH_SUPPORT_FORCE_VERTICAL_VALUE] = Math.Round(chk.Key, decimalCount);
                    drc[TK.SH_SUPPORT_FORCE_HORIZONTAL_VALUE] = Math.Round(chk.Value, decimalCount);
                }

                m_shSupportForceData.Rows.Add(drc);
            }

            // Assigned to the field rather than the property, so the notification is raised
            // explicitly below.
            m_SupportForceDataView = new System.Data.DataView(m_shSupportForceData);
            SupportForceDataView.Table = m_shSupportForceData;
            OnPropertyChanged("SupportForceDataView");
        }

        //Window読み込み完了ハンドル処理
        public void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Keeps the window for OK and Cancel and centres it in the desktop work area. For
            // example, a 1920 by 1040 work area and an 800 by 600 window give Left 560 and Top
            // 220.
            m_installWnd = sender as Window;
            System.Windows.Rect workingArea = SystemParameters.WorkArea;
            if (m_installWnd != null)
            {
                m_installWnd.Left = (workingArea.Width - m_installWnd.Width) / 2;
                m_installWnd.Top = (workingArea.Height - m_installWnd.Height) / 2;
                m_installWnd.Activate();
                // Re-raising the geometry notifications makes the loaded view pick up the models
                // set during construction.
                OnPropertyChanged("CheckResultGeoMod");
                OnPropertyChanged("LegenGeoMod");
            }
        }

        public void CheckDataList_Changed(object sender, SelectionChangedEventArgs e)
        {
            // Geometry is refreshed first because that step computes and caches the values the
            // table fill then reads.
            if (SelectedCheckItem == null) return;
            RefreshCheckItemGeoMod(SelectedCheckItem);
            if (SelectedCheckItem.CheckType == CheckResultType.SupportForce)
            {
                InitializeSupportForceDatas();
            }
            else
            {
                InitializeCheckResultDatas();
            }
        }

        bool RefreshCheckItemGeoMod(CheckItem checkItem)
        {
            // Rejects null and any type whose integer value lies outside 0 to 4, returning false
            // without changing anything.
            if (checkItem == null || (int)checkItem.CheckType < 0 || (int)checkItem.CheckType > 4)
                return false;

            CheckResultType checkType = checkItem.CheckType;

            if (checkType == CheckResultType.SupportForce)
                m_bIsSupportForce = true;
            else
                m_bIsSupportForce = false;

            OnPropertyChanged("IsNotSupportForce");
            OnPropertyChanged("IsSupportForce");

            // The calculation runs only while the cached line model is null, so each type is
            // normally computed once. If StressCalLogic reports failure or returns no line
            // geometry, the entry stays null and the next selection tries again.
            if (m_dicCheckNoToLineGeo[checkType] == null)
            {
                Qdraw.C3dGeometry geo3dLine = null;
                Qdraw.C3dGeometry geo3dSolid = null;
                Qdraw.C3dGeometry geo3dLegend = null;
                Dictionary<int, Dictionary<double, double>> dicPosToVal = null;
                Dictionary<int, bool> dicEleIndex2DataShow = null;
                bool isAddGeo = false;
                if (checkType == CheckResultType.BendMoment)
                {
                    isAddGeo = StressCalLogic.Get3dGeometryOfBendMoment(m_SHList, m_CalModel, m_CalResult, m_caseGroup, ref geo3dLine, ref geo3dSolid, ref geo3dLegend,
                        ref dicPosToVal, ref dicEleIndex2DataShow);
                }
                else if (checkType == CheckResultType.ShearForce)
                {
                    isAddGeo = StressCalLogic.Get3dGeometryOfShearForce(m_SHList, m_CalModel, m_CalResult, m_caseGroup, ref geo3dLine, ref geo3dSolid, ref geo3dLegend,
                        ref dicPosToVal, ref dicEleIndex2DataShow);
                }
                else if (checkType == CheckResultType.AxisForce)
                {
                    isAddGeo = StressCalLogic.Get3dGeometryOfAxisForce(m_SHList, m_CalModel, m_CalResult, m_caseGroup, ref geo3dLine, ref geo3dSolid, ref geo3dLegend,
                        ref dicPosToVal, ref dicEleIndex2DataShow);
                }
                else if (checkType == CheckResultType.Deflection)
                {
                    // Deflection is computed without the load case, which matches its fixed "(DL)"
                    // label.
                    isAddGeo = StressCalLogic.Get3dGeometryOfDeflection(m_SHList, m_CalModel, m_CalResult, ref geo3dLine, ref geo3dSolid, ref geo3dLegend,
                        ref dicPosToVal, ref dicEleIndex2DataShow);
                }
                else if (checkType == CheckResultType.SupportForce)
                {
                    // Support forces yield no legend and no element map, so the legend cache stays
                    // null and m_dicEleIndex2DataShow gets null for this type.
                    isAddGeo = StressCalLogic.Get3dGeometryOfSupport(m_SHList, m_CalModel, m_CalResult, m_caseGroup, ref geo3dLine, ref geo3dSolid, ref dicPosToVal);
                }

                if (isAddGeo)
                {
                    // Value maps are stored only when the call succeeds, so the table fills find
                    // no data for a failed type.
                    m_dicPosToVal[checkType] = dicPosToVal;
                    m_dicEleIndex2DataShow[checkType] = dicEleIndex2DataShow;
                    if (geo3dLine != null)
                    {
                        CGeometryModel geoMod = new CGeometryModel();
                        // The line and legend models reset zoom while the solid model keeps the
                        // current zoom; the legend is the only model marked as not 3D.
                        geoMod.RestZoom = true;
                        geoMod.Is3dGeo = true;
                        geoMod.Geometry = geo3dLine;
                        m_dicCheckNoToLineGeo[checkType] = geoMod;
                    }

                    if (geo3dSolid != null)
                    {
                        CGeometryModel geoMod = new CGeometryModel();
                        geoMod.RestZoom = false;
                        geoMod.Is3dGeo = true;
                        geoMod.Geometry = geo3dSolid;
                        m_dicCheckNoToSolidGeo[checkType] = geoMod;
                    }

                    if (geo3dLegend != null)
                    {
                        CGeometryModel geoMod = new CGeometryModel();
                        geoMod.RestZoom = true;
                        geoMod.Is3dGeo = false;
                        geoMod.Geometry = geo3dLegend;
                        m_dicCheckNoToLegendGeo[checkType] = geoMod;
                    }
                }
            }

            // The 2D view shows the line model and the 3D view the solid one; either may be null,
            // which leaves the view empty.
            if (Checked2DGeo)
                CheckResultGeoMod = m_dicCheckNoToLineGeo[checkType];
            else
                CheckResultGeoMod = m_dicCheckNoToSolidGeo[checkType];
            LegenGeoMod = m_dicCheckNoToLegendGeo[checkType];

            System.Resources.ResourceManager resCulture = SHCommonSettings.SHResourceManager;
            // Without a resource manager, the geometry is already assigned but the headers are
            // left unchanged and false is returned.
            if (resCulture == null) return false;
            // For bending moment this gives "ValueM (N.m)", plus the localized max label followed
            // by "M (N.m)".
            ValueHeader = "Value" + m_dicTypeToValHeader[checkType];
            MaxValueHeader = resCulture.GetString("UI_CalCheckMaxValue") + m_dicTypeToValHeader[checkType];

            // The header setters already raise these; the geometry notifications are repeated once
            // all fields are set.
            OnPropertyChanged("ValueHeader");
            OnPropertyChanged("MaxValueHeader");

            OnPropertyChanged("CheckResultGeoMod");
            OnPropertyChanged("LegenGeoMod");

            return true;
        }

        public void OnOkClicked(object sender, RoutedEventArgs e)
        {
            if(m_installWnd!=null)
            {
                // Setting DialogResult reports true to the ShowDialog caller; nothing happens if
                // the window was never loaded.
                m_installWnd.DialogResult = true;
                m_installWnd.Close();
            }
        }
        public void OnCancelClicked(object sender, RoutedEventArgs e)
        {
            if (m_installWnd != null)
            {
                // Reports false to the ShowDialog caller.
                m_installWnd.DialogResult = false;
                m_installWnd.Close();
            }
        }

        #endregion

    }

    /// <summary>
    /// Grid row that compares an element's current specification with a newly chosen one from
    /// AvailableSpecList.
    /// </summary>
    public class ElementGridData : CBaseViewModel
    {
        private List<string> m_availableSpecList;
        private string m_NewSpecification;
        public ElementGridData()
        {
            m_availableSpecList = new List<string>();
        }
        public string NoString { get; set; }
        public string OldSpecification { get; set; }
        public List<string> AvailableSpecList
        {
            get
            {
                return m_availableSpecList;
            }

            set
            {
                m_availableSpecList = value;
                OnPropertyChanged("AvailableSpecList");
            }
        }
        public string NewSpecification
        {
            get
            {
                return m_NewSpecification;
            }

            set
            {
                m_NewSpecification = value;
                OnPropertyChanged("NewSpecification");
                // TextColor depends on this value, so its change is announced too.
                // OldSpecification has no notification, so changing it alone does not recolor the
                // row.
                OnPropertyChanged("TextColor");
            }
        }

        public string TextColor
        {
            get
            {
                // Black when unchanged and red when different, using ordinal string equality, so
                // two nulls count as the same.
                if (IsSameSpec())
                {
                    return "Black";
                }
                return "Red";
            }
        }

        public bool IsSameSpec()
        {
            return NewSpecification == OldSpecification;
        }
        public ElementData BusiEle;
    }

    /// <summary>
    /// 圧縮材有効座屈長さの情報
    /// </summary>
    public class LengthCoefficientlItem
    {
        /// <summary>
        /// Holds a member number with its Lx and Ly values, all of them settable after
        /// construction.
        /// </summary>
        public LengthCoefficientlItem(int iMemberNo, double x, double y)
        {
            MemberNo = iMemberNo;
            Lx = x;
            Ly = y;
        }

        public int MemberNo { get; set; }
        public double Lx { get; set; }
        public double Ly { get; set; }
    }
}
