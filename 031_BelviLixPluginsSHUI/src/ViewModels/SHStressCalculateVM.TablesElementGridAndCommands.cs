/*
 * Builds the DataTables behind the load and check grids, works out each MEP load's unit mass from
 * its cross-section and material densities, and fills the element grid whose section choices are
 * written back into the calculation model. InitializeMepTable and InitializeCheckTable define the
 * table columns, and the relation builders then link each child table to its parent by an ID
 * column; those tables must already be in m_LoadDataSet or m_CheckDataSet.
 * UpDataAutoLoadDataFromMepLoad records a validity flag per load number and sets the static
 * m_mepLoadIndex, which ExpandOneItem checks. InitElementGridData fills the section-list caches
 * that Spec_SelectionChanged searches when a row's specification changes. The rest expands or
 * collapses Xceed grid detail rows and forwards command calls.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Xceed.Wpf.DataGrid;
using ZalveZo;
using BrabeRex;


namespace BelviLix.Plugins.SH.UI.ViewModels
{
    internal partial class SHStressCalculateVM : CBaseViewModel
    {
        /// <summary>
        /// Static, so one value is shared by every instance of this view model;
        /// UpDataAutoLoadDataFromMepLoad overwrites it with the validity flag of the load it last
        /// processed.
        /// </summary>
        public static bool m_curLoadUnitMassFlag = true;
        /// <summary>
        /// Load number of the load last processed by UpDataAutoLoadDataFromMepLoad. While it is
        /// still 0, ExpandOneItem returns without touching any row.
        /// </summary>
        public static int m_mepLoadIndex = 0 ;

        /// <summary>
        /// Static like the fields above, so every instance of the view model reads and writes the
        /// same value.
        /// </summary>
        public static int m_InitLoadIndex = 1;

        // Used to initialize the loadUnitReadOnly
        public static int m_InitUnitReanOnlyIndex = 1 ;

        #region 检测结果表格初始化
        /// <summary>
        /// Defines the columns of the three load tables: one row per MEP load keyed by an Int32 ID,
        /// plus basic and detail child tables whose Int32 parent-number columns hold that ID. The
        /// tables are only created here. MakeLoadDataRelation finds them by table name in
        /// m_LoadDataSet, so they must be added there before the relations are built.
        /// </summary>
        private void InitializeMepTable()
        {

            #region 管道负荷生成临时数据表格
            // Replaces any earlier table, so a second call discards the rows and any binding to
            // the old instance.
            m_mepLoadData = new DataTable(BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_TABLE_NAME);
            DataColumn column;

            column = new DataColumn();
            // Must stay Int32 so its type matches both parent-number columns; DataRelation needs
            // parent and child columns of the same type.
            column.DataType = Type.GetType("System.Int32");
            column.ColumnName = BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_ID_NO;
            m_mepLoadData.Columns.Add(column);

            //管种类
            column = new DataColumn();
            column.DataType = Type.GetType("System.String");
            column.ColumnName = BelviLix.Plugins.SH.UI.Views.TK.MEP_TYPE;
            m_mepLoadData.Columns.Add(column);

            //管规格
            column = new DataColumn();
            column.DataType = Type.GetType("System.String");
            column.ColumnName = BelviLix.Plugins.SH.UI.Views.TK.MEP_SPECIFICATION;
            m_mepLoadData.Columns.Add(column);

            //付加貨載
            column = new DataColumn();
            column.DataType = Type.GetType("System.Double");
            column.ColumnName = BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_UNIT_MASS;
            m_mepLoadData.Columns.Add(column);

            //用户自定义数据
            column = new DataColumn();
            // Read back with a plain bool cast in ExpandAllItems, so rows need a non-null value
            // here.
            column.DataType = Type.GetType("System.Boolean");
            column.ColumnName = BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_USER_DEFINED;
            m_mepLoadData.Columns.Add(column);

            //冷却帶區間寬度(管種類是桁架時
            column = new DataColumn();
            column.DataType = Type.GetType("System.Double");
            column.ColumnName = BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_WIDTH;
            m_mepLoadData.Columns.Add(column);

            //匹配負荷表格菜單是否可用( 判斷為假時，當選取當前設備管道時，只可以被計算，不能修改其數值，為真時可以修改其數值)
            column = new DataColumn();
            // Read together with the user-defined column in ExpandAllItems: if either is true, the
            // row's details are collapsed.
            column.DataType = Type.GetType("System.Boolean");
            column.ColumnName = BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_AVAILABLE;
            m_mepLoadData.Columns.Add(column);
            #endregion

            #region 负荷基本数据生成临时数据表格
            //负荷基本数据
            m_loadBasicData = new DataTable(BelviLix.Plugins.SH.UI.Views.TK.LOAD_BASIC_TABLE_NAME);
            column = new DataColumn();
            column.DataType = Type.GetType("System.Int32");
            column.ColumnName = BelviLix.Plugins.SH.UI.Views.TK.LOAD_BASIC_PARENT_NO;
            m_loadBasicData.Columns.Add(column);
            //人工层番号
            column = new DataColumn();
            column.DataType = Type.GetType("System.String");
            column.ColumnName = BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_NO;
            m_loadBasicData.Columns.Add(column);
            //负荷类型
            column = new DataColumn();
            column.DataType = Type.GetType("System.Int32");
            column.ColumnName = BelviLix.Plugins.SH.UI.Views.TK.MEP_BASIC_LOAD_Type;
            m_loadBasicData.Columns.Add(column);
            //管理編號值
            column = new DataColumn();
            column.DataType = Type.GetType("System.String");
            column.ColumnName = BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_VALUE;
            m_loadBasicData.Columns.Add(column);
            column = new DataColumn();
            column.DataType = Type.GetType("System.Double");
            column.ColumnName = BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_MASS;
            m_loadBasicData.Columns.Add(column);

            column = new DataColumn();
            column.DataType = Type.GetType("System.Double");
            column.ColumnName = BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_SPACE;
            m_loadBasicData.Columns.Add(column);

            column = new DataColumn();
            column.DataType = Type.GetType("System.Double");
            column.ColumnName = BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_FACTOR;
            m_loadBasicData.Columns.Add(column);
            column = new DataColumn();
            column.DataType = Type.GetType("System.String");
            column.ColumnName = BelviLix.Plugins.SH.UI.Views.TK.MEP_BASIC_LOAD_Name;
            m_loadBasicData.Columns.Add(column);
            #endregion

            #region 负荷详细数据生成临时数据表格
            //负荷详细数据
            m_loadDetaildata = new DataTable(BelviLix.Plugins.SH.UI.Views.TK.LOAD_DETAIL_TABLE_NAME);
            column = new DataColumn();
            column.DataType = Type.GetType("System.String");
            column.ColumnName = BelviLix.Plugins.SH.UI.Views.TK.LOAD_DETAIL_NAME;
            m_loadDetaildata.Columns.Add(column);

            column = new DataColumn();
            column.DataType = Type.GetType("System.String");
            column.ColumnName = BelviLix.Plugins.SH.UI.Views.TK.LOAD_DETAIL_VALUE;
            m_loadDetaildata.Columns.Add(column);

            column = new DataColumn();
            column.DataType = Type.GetType("System.String");
            column.ColumnName = BelviLix.Plugins.SH.UI.Views.TK.LOAD_DETAIL_KEY;
            m_loadDetaildata.Columns.Add(column);

            column = new DataColumn();
            column.DataType = Type.GetType("System.Boolean");
            column.ColumnName = BelviLix.Plugins.SH.UI.Views.TK.LOAD_DETAIL_AVAILABLE;
            m_loadDetaildata.Columns.Add(column);

            //可见性
            column = new DataColumn();
            column.DataType = Type.GetType("System.Boolean");
            column.ColumnName = BelviLix.Plugins.SH.UI.Views.TK.LOAD_DETAIL_VISIBILITY;
            m_loadDetaildata.Columns.Add(column);

            //父表格
            column = new DataColumn();
            // Child key for the load relation; each value must match a load ID in the parent
            // table.
            column.DataType = Type.GetType("System.Int32");
            column.ColumnName = BelviLix.Plugins.SH.UI.Views.TK.LOAD_DETAIL_PARENT_NO;
            m_loadDetaildata.Columns.Add(column);
            #endregion


        }
        /// <summary>
        /// Builds the check header and detail tables, adds both to a new DataSet, links them, and
        /// then publishes the set through CheckDataSet. The order matters: MakeCheckDataRelation
        /// finds the tables by name in m_CheckDataSet, so they must be added first, and the
        /// property is set last so the bound view gets the finished set.
        /// </summary>
        private void InitializeCheckTable()
        {

            #region 构件内力检查生成临时数据表格
            //检测(SH_CHECH)表格
            m_shCheckData = new DataTable(BelviLix.Plugins.SH.UI.Views.TK.SH_CHECH_TABLE_NAME);
            DataColumn column; ;

            //ID番号
            column = new DataColumn();
            // String, matching the detail table's String parent-number column so the relation can
            // join them.
            column.DataType = Type.GetType("System.String");
            column.ColumnName = BelviLix.Plugins.SH.UI.Views.TK.SH_CHECK_NO;
            m_shCheckData.Columns.Add(column);

            column = new DataColumn();
            column.DataType = Type.GetType("System.String");
            column.ColumnName = BelviLix.Plugins.SH.UI.Views.TK.SH_CHECK_STATUS;
            m_shCheckData.Columns.Add(column);
            #endregion

            #region 构件内力检查详细信息数据生成临时数据表格
            //桁架检查详细(SH_CHECH_DETAIL)表格
            m_shCheckDetailData = new DataTable(BelviLix.Plugins.SH.UI.Views.TK.SH_CHECH_DETAIL_TABLE_NAME);

            column = new DataColumn();
            column.DataType = Type.GetType("System.String");
            column.ColumnName = BelviLix.Plugins.SH.UI.Views.TK.SH_CHECK_DETAIL_PARENT_NO;
            m_shCheckDetailData.Columns.Add(column);

            //检查项目名称
            column = new DataColumn();
            column.DataType = Type.GetType("System.String");
            column.ColumnName = BelviLix.Plugins.SH.UI.Views.TK.SH_DETAIL_CHECK_ITEM;
            m_shCheckDetailData.Columns.Add(column);

            //检查值
            column = new DataColumn();
            column.DataType = Type.GetType("System.String");
            column.ColumnName = BelviLix.Plugins.SH.UI.Views.TK.SH_DETAIL_CALCULATE_VALUE;
            m_shCheckDetailData.Columns.Add(column);

            //限制值
            column = new DataColumn();
            column.DataType = Type.GetType("System.String");
            column.ColumnName = BelviLix.Plugins.SH.UI.Views.TK.SH_DETAIL_CHECK_LIMIT;
            m_shCheckDetailData.Columns.Add(column);

            //检查结果
            column = new DataColumn();
            // Unlike the header's String status column, the detail status is held as a Double.
            column.DataType = Type.GetType("System.Double");
            column.ColumnName = BelviLix.Plugins.SH.UI.Views.TK.SH_DETAIL_CHECK_STATUS;
            m_shCheckDetailData.Columns.Add(column);
            #endregion

            m_CheckDataSet = new DataSet();
            m_CheckDataSet.Tables.Add(m_shCheckData);
            m_CheckDataSet.Tables.Add(m_shCheckDetailData);
            MakeCheckDataRelation();
            CheckDataSet = m_CheckDataSet;
        }

        /// <summary>
        /// Makes the load table the parent of both the detail and the basic tables by load ID. A
        /// DataRelation built this way also adds constraints by default: load IDs must be unique,
        /// and each child parent-number must match an existing ID or be null. FoldThisAllItems
        /// later walks these relations by their names.
        /// </summary>
        private void MakeLoadDataRelation()
        {
            DataColumn pcolumn = m_LoadDataSet.Tables[BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_TABLE_NAME].Columns[BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_ID_NO];
            DataColumn ccolumn = m_LoadDataSet.Tables[BelviLix.Plugins.SH.UI.Views.TK.LOAD_DETAIL_TABLE_NAME].Columns[BelviLix.Plugins.SH.UI.Views.TK.LOAD_DETAIL_PARENT_NO];

            DataRelation relation = new DataRelation(BelviLix.Plugins.SH.UI.Views.TK.LOAD_DETAIL_PARENTTOCHILED, pcolumn, ccolumn);
            // Adding the relation to the child's ParentRelations also registers it with the
            // DataSet. It fails if either table is not in m_LoadDataSet or a relation with this
            // name already exists.
            m_LoadDataSet.Tables[BelviLix.Plugins.SH.UI.Views.TK.LOAD_DETAIL_TABLE_NAME].ParentRelations.Add(relation);

            //负荷基本与管道索引关系
            relation = new DataRelation(BelviLix.Plugins.SH.UI.Views.TK.LOAD_BASIC_PARENTTOCHILED, m_LoadDataSet.Tables[BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_TABLE_NAME].Columns[BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_ID_NO], m_LoadDataSet.Tables[BelviLix.Plugins.SH.UI.Views.TK.LOAD_BASIC_TABLE_NAME].Columns[BelviLix.Plugins.SH.UI.Views.TK.LOAD_BASIC_PARENT_NO]);
            m_LoadDataSet.Tables[BelviLix.Plugins.SH.UI.Views.TK.LOAD_BASIC_TABLE_NAME].ParentRelations.Add(relation);
        }
        /// <summary>
        /// Links each check detail row to its header row through the String check number. The same
        /// default constraints apply: check numbers must be unique, and each detail row must name
        /// an existing header.
        /// </summary>
        private void MakeCheckDataRelation()
        {
            DataColumn pcolumn = m_CheckDataSet.Tables[BelviLix.Plugins.SH.UI.Views.TK.SH_CHECH_TABLE_NAME].Columns[BelviLix.Plugins.SH.UI.Views.TK.SH_CHECK_NO];
            DataColumn ccolumn = m_CheckDataSet.Tables[BelviLix.Plugins.SH.UI.Views.TK.SH_CHECH_DETAIL_TABLE_NAME].Columns[BelviLix.Plugins.SH.UI.Views.TK.SH_CHECK_DETAIL_PARENT_NO];

            DataRelation relation = new DataRelation(BelviLix.Plugins.SH.UI.Views.TK.SH_CHECH_DETAIL_PARENTTOCHILED, pcolumn, ccolumn);
            m_CheckDataSet.Tables[BelviLix.Plugins.SH.UI.Views.TK.SH_CHECH_DETAIL_TABLE_NAME].ParentRelations.Add(relation);
        }

        #endregion

        /// <summary>
        /// Recomputes the unit mass of one MEP load from its cross-section areas and material
        /// densities, and decides whether the load's inputs are complete. The result goes into
        /// loadUnitMass.UnitMass, the flag goes into m_curLoadUnitMassFlag and m_loadUnitFlags
        /// under loadNo, and history is saved only when the flag holds. A null load returns before
        /// any state changes.
        /// </summary>
        private void UpDataAutoLoadDataFromMepLoad(MEPLoad loadData, int loadNo)
        {
            if (loadData == null)
            {
                return;
            }
            // Set before the branches, so the save check at the end depends only on the computed
            // flag.
            m_mepLoadDetailDataChanged = true;

            #region 自動取得付加貨載
            {
                // Starts true. Each check below can only clear it, and a system type that matches
                // no branch leaves it true.
                bool flag = true;
                if (loadData.MepModelData.SystemType == MEPSystem.PIPE_SYSTEM)
                {
                    // A direct cast throws if the model data is not a PipeData; the null check
                    // only covers a null value.
                    PipeData pipeData = (PipeData)loadData.MepModelData;
                    if (pipeData != null)
                    {
                        double diameter = pipeData.OutDiameter;
                        double thickness = pipeData.Thickness;
                        double addHeatPreserLen = loadData.loadUnitMass.Parameter1;
                        // Wall ring area: π/4·(D² − (D−2t)²) simplifies to π·(D−t)·t. With D = 100
                        // and t = 5 this gives π·95·5·1e-6 ≈ 0.001492.
                        double secArea = Math.PI * (diameter - thickness) * thickness * 1e-6;
                        // Insulation ring of thickness L around the outer diameter: π·((D/2+L)² −
                        // (D/2)²) = π·(D+L)·L. With D = 100 and L = 20 this gives π·120·20·1e-6 ≈
                        // 0.00754.
                        double heatPreserSecArea = Math.PI * (diameter + addHeatPreserLen) * addHeatPreserLen * 1e-6;
                        //计算管道截面积，管内部截面积 
                        double innerSecArea = Math.PI / 4 * (diameter - 2 * thickness) * (diameter - 2 * thickness) * 1e-6;

                        // Each layer adds area × density only when its material exists, so a
                        // missing material adds 0 instead of failing.
                        double unitMass = 0;
                        if (loadData.loadUnitMass.MepMaterial != null)
                        {
                            unitMass += secArea * loadData.loadUnitMass.MepMaterial.Density;
                        }

                        if (loadData.loadUnitMass.MediumMaterial != null)
                        {
                            unitMass += innerSecArea * loadData.loadUnitMass.MediumMaterial.Density;
                        }

                        MaterialProperty insulMaterial = loadData.loadUnitMass.InsulationMaterial;
                        if (insulMaterial != null && insulMaterial.Density > 0)
                        {
                            unitMass += heatPreserSecArea * loadData.loadUnitMass.InsulationMaterial.Density;
                            //判断是否保温材料
                            flag = flag && loadData.loadUnitMass.Parameter1 >= 0 ? true : false;
                        }

                        loadData.loadUnitMass.UnitMass = unitMass;

                        //判断是否有管道材料
                        flag = flag && loadData.loadUnitMass.MepMaterial != null && loadData.loadUnitMass.MepMaterial.Density > 0 ? true : false;
                        //判断是否有介质材质
                        flag = flag && loadData.loadUnitMass.MediumMaterial != null && loadData.loadUnitMass.MediumMaterial.Density > 0 ? true : false;
                    }
                }
                else if (loadData.MepModelData.SystemType == MEPSystem.DUCT_SYSTEM)
                {
                    // Here Parameter1 is the insulation thickness and Parameter2 the wall
                    // thickness of the duct.
                    DuctData ductData = (DuctData)loadData.MepModelData;
                    if (ductData != null)
                    {
                        double width = ductData.Width;
                        double height = ductData.Height;
                        double distance1 = loadData.loadUnitMass.Parameter1;
                        double distance2 = loadData.loadUnitMass.Parameter2;
                        //计算管道截面积，管内部截面积 
                        double innerSecArea = (width + height - distance2 * 2) * distance2 * 2 * 1e-6;
                        // Insulation band outside the rectangle: (w+2d)(h+2d) − w·h = 2d·(w+h+2d).
                        double heatPreserSecArea = (width + height + distance1 * 2) * distance1 * 2 * 1e-6;

                        // For a round duct the width is taken as the diameter, and both areas are
                        // recomputed as rings.
                        if (ductData.Shape == MEPSystemShape.ROUND_SHAPE)
                        {
                            double radius = width * 0.5;
                            innerSecArea = Math.PI * (radius * radius - (radius - distance2) * (radius - distance2)) * 1e-6;
                            heatPreserSecArea = Math.PI * ((radius + distance1) * (radius + distance1) - (radius) * (radius)) * 1e-6;
                        }

                        double unitMass = 0;

                        MaterialProperty mepMaterial = loadData.loadUnitMass.MepMaterial;
                        if (mepMaterial != null && mepMaterial.Density > 0)
                        {
                            // The wall band uses the MEP material density; a duct has no medium
                            // term.
                            unitMass += innerSecArea * mepMaterial.Density;
                        }

                        MaterialProperty insulMaterial = loadData.loadUnitMass.InsulationMaterial;
                        if (insulMaterial != null && insulMaterial.Density > 0)
                        {
                            unitMass += heatPreserSecArea * insulMaterial.Density;
                            //判断是否保温材料
                            flag = flag && loadData.loadUnitMass.Parameter1 >= 0 ? true : false;
                        }

                        loadData.loadUnitMass.UnitMass = unitMass;

                        //判断是否有管道材料
                        flag = flag && loadData.loadUnitMass.MepMaterial != null && loadData.loadUnitMass.MepMaterial.Density > 0 ? true : false;
                        // A duct also needs a positive wall thickness, because with Parameter2 at
                        // 0 the wall area, and so the mass, is 0.
                        flag = flag && loadData.loadUnitMass.Parameter2 > 0 ? true : false;
                    }
                }
                else if (loadData.MepModelData.SystemType == MEPSystem.TRUSS_SYSTEM)
                {
                    // For a truss the two parameters are added directly as masses, with no area.
                    // The load is valid only when both are positive; for example 12 + 3 gives 15
                    // and keeps the flag true.
                    double unitMass = loadData.loadUnitMass.Parameter1 + loadData.loadUnitMass.Parameter2;
                    loadData.loadUnitMass.UnitMass = unitMass;
                    flag = (loadData.loadUnitMass.Parameter1 > 0 && loadData.loadUnitMass.Parameter2 > 0) ? true : false;
                }
                else if (loadData.MepModelData.SystemType == MEPSystem.GENERAL_RECT_SYSTEM)
                {
                    // Uses as instead of a cast, so model data of another type gives null and
                    // skips the computation.
                    GeneralRectData generalRectDataData = loadData.MepModelData as GeneralRectData;
                    if (generalRectDataData != null)
                    {
                        double width = generalRectDataData.Width;
                        double height = generalRectDataData.Height;
                        double distance1 = loadData.loadUnitMass.Parameter1;
                        double distance2 = loadData.loadUnitMass.Parameter2;
                        //计算管道截面积，管内部截面积 
                        double innerSecArea = (width + height - distance2 * 2) * distance2 * 2 * 1e-6;
                        double heatPreserSecArea = (width + height + distance1 * 2) * distance1 * 2 * 1e-6;

                        if (generalRectDataData.Shape == MEPSystemShape.ROUND_SHAPE)
                        {
                            double radius = width * 0.5;
                            innerSecArea = Math.PI * (radius * radius - (radius - distance2) * (radius - distance2)) * 1e-6;
                            heatPreserSecArea = Math.PI * ((radius + distance1) * (radius + distance1) - (radius) * (radius)) * 1e-6;
                        }

                        double unitMass = 0;

                        MaterialProperty mepMaterial = loadData.loadUnitMass.MepMaterial;
                        if (mepMaterial != null && mepMaterial.Density > 0)
                        {
                            unitMass += innerSecArea * mepMaterial.Density;
                        }

                        MaterialProperty insulMaterial = loadData.loadUnitMass.InsulationMaterial;
                        if (insulMaterial != null && insulMaterial.Density > 0)
                        {
                            unitMass += heatPreserSecArea * insulMaterial.Density;
                            //判断是否保温材料
                            flag = flag && loadData.loadUnitMass.Parameter1 >= 0 ? true : false;
                        }

                        loadData.loadUnitMass.UnitMass = unitMass;

                        //判断是否有管道材料
                        flag = flag && loadData.loadUnitMass.MepMaterial != null && loadData.loadUnitMass.MepMaterial.Density > 0 ? true : false;
                        // Same completeness rule as for ducts: a positive MEP material density and
                        // a positive Parameter2.
                        flag = flag && loadData.loadUnitMass.Parameter2 > 0 ? true : false;
                    }
                }
                m_curLoadUnitMassFlag = flag;
                m_mepLoadIndex = loadNo;
                // Upsert by load number, so recomputing the same load replaces its earlier flag
                // instead of adding a duplicate key.
                if (m_loadUnitFlags.ContainsKey(loadNo))
                {
                    m_loadUnitFlags[loadNo] = m_curLoadUnitMassFlag;
                }
                else
                {
                    m_loadUnitFlags.Add(loadNo, m_curLoadUnitMassFlag);
                }

                // Set on every pass, even when the load is invalid and nothing is saved.
                m_bClcLenCoeffi = true;
                // Incomplete inputs are kept in the table but not written to either history.
                if (m_curLoadUnitMassFlag && m_mepLoadDetailDataChanged)
                {
                    SaveMepLoadHistoryData(loadNo);

                    // Passes the MEP element's unique identifier together with the load number;
                    // the meaning of the fixed -1, true and true arguments is defined by
                    // SaveMepLengthHistoryData.
                    SaveMepLengthHistoryData(loadNo, loadData.MepModelData.UniqueIdentify(), -1, true, true);
                }
            }
            #endregion

        }

        //数据表格和集合控件绑定的改变方法
        public void MaterialComboBox_BeginningEdit(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Re-applies the detail-row expansion after the grid's source is replaced, because new
        /// item containers start out with their default expansion.
        /// </summary>
        public void MepLoadGrid_ItemsSourceChangeCompleted(object sender, System.EventArgs e)
        {
            UpdateMepLoadDetailExpand();
        }

        /// <summary>
        /// The setter replaces the whole collection and raises a change notification.
        /// InitElementGridData clears and refills the current collection in place instead, so the
        /// bound grid keeps the same instance.
        /// </summary>
        public ObservableCollection<ElementGridData> ElementGridDatas
        {
            get { return m_eleGridDatas; }
            set
            {
                m_eleGridDatas = value;
                OnPropertyChanged("ElementGridDatas");
            }
        }

        /// <summary>
        /// Builds one grid row per distinct business element, grouping every non-virtual
        /// calculation element that shares it, and lists the sections that element may switch to.
        /// The section lists are cached under two keys: instance ID plus part number for elements
        /// with part numbers, or the row's number string for elements without them.
        /// Calculation-element keys are used as 1-based indexes into m_idxAvailbleSectList, so they
        /// must run from 1 to the element count.
        /// </summary>
        public void InitElementGridData()
        {
            if (m_CalModel == null)
            {
                return;
            }

            m_eleGridDatas.Clear();
            {
                int count = m_CalModel.m_calElements.Count;
                for (int i = 0; i < count; i++)
                {
                    // Pads the index list with -1, meaning no section list, one slot per
                    // calculation element, so the writes at p.Value[i] - 1 stay in range.
                    m_idxAvailbleSectList.Add(-1);
                }
            }

            // Groups element keys by business element; for example, elements 3 and 7 sharing one
            // business element produce one entry with the list [3, 7].
            Dictionary<ElementData, List<int>> eleGrid2EleDict = new Dictionary<ElementData, List<int>>();
            foreach (KeyValuePair<int, CalModelElement> pair in m_CalModel.m_calElements)
            {
                if (!pair.Value.IsVirtualEle())
                {
                    if (!eleGrid2EleDict.ContainsKey(pair.Value.BusiEle))
                    {
                        eleGrid2EleDict.Add(pair.Value.BusiEle, new List<int>());
                    }

                    eleGrid2EleDict[pair.Value.BusiEle].Add(pair.Key);
                }
            }

            // Maps instance/part keys to positions in m_AvailableSectDblList. It is local, so it
            // only knows lists added during this call.
            Dictionary<string, int> symblePartNo2idxDict = new Dictionary<string, int>();
            int iAvailableSpecCount = 0;
            foreach (KeyValuePair<ElementData, List<int>> p in eleGrid2EleDict)
            {
                iAvailableSpecCount++;
                string noString = null;
                for (int i = 0; i < p.Value.Count; i++)
                {
                    // Starts from null; appending to a null string treats it as empty. Keys [3, 7]
                    // give "(3),(7)" and a single key 3 gives "(3)".
                    noString += "(" + p.Value[i] + ")";
                    if (i < p.Value.Count - 1)
                    {
                        noString += ",";
                    }
                }


                ElementGridData elementGridData = new ElementGridData();
                elementGridData.NoString = noString;
                elementGridData.OldSpecification = p.Key.SteelData.SymbolData.Specification;
                elementGridData.NewSpecification = elementGridData.OldSpecification;
                elementGridData.BusiEle = p.Key;
                // The current specification is always offered, and it stays the only choice if no
                // section list is found.
                elementGridData.AvailableSpecList.Add(elementGridData.OldSpecification);

                if (p.Key.PartNoList != null && p.Key.PartNoList.Count > 0 && p.Key.HostSH != null)
                {
                    #region 基于选中实例（构件单元）获取截面可选数据
                    SHInstance sh = p.Key.HostSH;
                    List<SHSteel> availSteelList = null;
                    foreach (int partNo in p.Key.PartNoList)
                    {
                        // The cache key is the instance ID and part number joined as text; for
                        // example, ID 12 and part 3 give "123".
                        string symblePartNo = sh.InstanceID + "" + partNo;
                        if (m_partNoStrToSteelList.ContainsKey(symblePartNo))
                        {
                            availSteelList = m_partNoStrToSteelList[symblePartNo];
                            // The indexer throws if the key was cached by an earlier call but not
                            // during this one, because this dictionary starts empty on each call.
                            int idxAvailableSect = symblePartNo2idxDict[symblePartNo];
                            for (int i = 0; i < p.Value.Count; i++)
                            {
                                m_idxAvailbleSectList[p.Value[i] - 1] = idxAvailableSect;
                            }
                            // One cached part is enough; the whole element shares that part's
                            // section list.
                            break;
                        }
                    }

                    if (availSteelList == null)
                    {
                        // Only the first part number is queried. The returned list is then
                        // registered under every part of the element.
                        SHCommonLogic.getAvailableSteelDatasByPart(sh, p.Key.PartNoList[0], ref availSteelList);
                        if (availSteelList != null)
                        {
                            // The new list's position is the list count before appending, so each
                            // index points at the list just added.
                            int idxAvailableSect = m_AvailableSectDblList.Count;
                            m_AvailableSectDblList.Add(availSteelList);
                            foreach (int partNo in p.Key.PartNoList)
                            {
                                string symblePartNo = sh.InstanceID + "" + partNo;
                                symblePartNo2idxDict[symblePartNo] = idxAvailableSect;
                            }
                            for (int i = 0; i < p.Value.Count; i++)
                            {
                                m_idxAvailbleSectList[p.Value[i] - 1] = idxAvailableSect;
                            }
                        }
                    }

                    if (availSteelList != null)
                    {
                        foreach (int partNo in p.Key.PartNoList)
                        {
                            string symblePartNo = sh.InstanceID + "" + partNo;
                            if (!m_partNoStrToSteelList.ContainsKey(symblePartNo))
                            {
                                // Caching under each part lets later elements that share any of
                                // these parts reuse the list without another query.
                                m_partNoStrToSteelList.Add(symblePartNo, availSteelList);
                            }
                        }
                    }

                    if (availSteelList != null)
                    {
                        elementGridData.AvailableSpecList.Clear();
                        foreach (SHSteel steel in availSteelList)
                        {
                            elementGridData.AvailableSpecList.Add(steel.SymbolData.Specification);
                        }
                    }
                    #endregion
                }
                else if (p.Key.HostSH != null)
                {
                    #region 基于选中管道构件单体获取截面可选数据
                    // Without part numbers, every symbol of the element's steel family becomes a
                    // candidate section.
                    SHSteel steelData = p.Key.SteelData;
                    string manufactCode = steelData.FamilyData.ManufacturerCode;
                    string familyCode = steelData.FamilyData.Code;
                    SHSteelFamily steelFamily = null;
                    if (SHCommonLogic.getSteelSectionDatas(manufactCode, familyCode, ref steelFamily))
                    {
                        List<SHSteel> availSteelList = new List<SHSteel>();
                        foreach (KeyValuePair<string, SHSteelSymbolProperty> pair in steelFamily.SymbolDataList)
                        {
                            SHSteel sectTmp = new SHSteel();
                            sectTmp.FamilyData = steelFamily.FamilyData;
                            sectTmp.SymbolData = pair.Value;

                            availSteelList.Add(sectTmp);
                        }

                        if (availSteelList.Count > 0)
                        {
                            int idxAvailableSect = m_AvailableSectDblList.Count;
                            m_AvailableSectDblList.Add(availSteelList);
                            for (int i = 0; i < p.Value.Count; i++)
                            {
                                m_idxAvailbleSectList[p.Value[i] - 1] = idxAvailableSect;
                            }
                            // Dictionary.Add throws on a duplicate key, so neither map may already
                            // hold this row's number string or business element.
                            m_eleGridNoStrToSteelList.Add(noString, availSteelList);
                            m_calEleToEleGrid.Add(p.Key, noString);

                            elementGridData.AvailableSpecList.Clear();
                            foreach (SHSteel steel in availSteelList)
                            {
                                elementGridData.AvailableSpecList.Add(steel.SymbolData.Specification);
                            }
                        }
                    }
                    #endregion
                }

                // Keeps the current specification selectable even when the fetched list leaves it
                // out.
                if (!elementGridData.AvailableSpecList.Contains(elementGridData.OldSpecification))
                {
                    elementGridData.AvailableSpecList.Add(elementGridData.OldSpecification);
                }

                ElementGridDatas.Add(elementGridData);
                // The handler is attached after the row's properties are set, so filling the row
                // does not trigger a model update.
                elementGridData.PropertyChanged += new PropertyChangedEventHandler(Spec_SelectionChanged);
            }
        }

        /// <summary>
        /// Runs on any property change of a grid row, without checking the property name. It finds
        /// the steel whose specification equals the row's NewSpecification, applies it to the
        /// matching calculation elements of the same host instance, and then re-syncs every row
        /// with its element's actual specification. If nothing matches, the model is left
        /// unchanged.
        /// </summary>
        public void Spec_SelectionChanged(object sender, PropertyChangedEventArgs e)
        {
            ElementGridData eleGridData = sender as ElementGridData;

            #region 选择新截面
            SHInstance sh = null;
            SHSteel steelData = null;
            bool fromPartNoList = true;
            // Rows with part numbers are matched through the instance/part cache; rows without
            // them are matched through the number-string cache.
            string noString = eleGridData.NoString;
            if (eleGridData.BusiEle != null)
            {
                sh = eleGridData.BusiEle.HostSH;
                if (eleGridData.BusiEle.PartNoList != null)
                {
                    #region 基于关联的实例构件
                    foreach (int partNo in eleGridData.BusiEle.PartNoList)
                    {
                        string symblePartNo = sh.InstanceID + "" + partNo;
                        if (m_partNoStrToSteelList.ContainsKey(symblePartNo))
                        {
                            foreach (SHSteel steel in m_partNoStrToSteelList[symblePartNo])
                            {
                                if (steel.SymbolData.Specification == eleGridData.NewSpecification)
                                {
                                    steelData = steel;
                                    break;
                                }
                            }
                        }
                        if (steelData != null)
                        {
                            break;
                        }
                    }
                    #endregion
                }
                // Only reached when the part search found nothing. Taking this path switches the
                // update below to matching by number string.
                if (m_eleGridNoStrToSteelList.ContainsKey(noString) && steelData == null)
                {
                    foreach (SHSteel steel in m_eleGridNoStrToSteelList[noString])
                    {
                        if (steel.SymbolData.Specification == eleGridData.NewSpecification)
                        {
                            steelData = steel;
                            break;
                        }
                    }
                    fromPartNoList = false;
                }
            }

            if (steelData == null)
            {
                return;
            }
            #endregion

            #region 将结果保存到数据结构中
            // Distinct part numbers of the edited row; any element of the same host that shares
            // one of them gets the new section.
            List<int> partNos = new List<int>();
            if (eleGridData.BusiEle.PartNoList != null)
            {
                foreach (int v in eleGridData.BusiEle.PartNoList)
                {
                    if (!partNos.Contains(v))
                    {
                        partNos.Add(v);
                    }
                }
            }

            foreach (KeyValuePair<int, CalModelElement> pair in this.m_CalModel.m_calElements)
            {
                CalModelElement calEle = pair.Value;

                // Elements of other host instances are never changed, even if their part numbers
                // match.
                if (sh == calEle.BusiEle.HostSH)
                {
                    #region 根据指定实例（构件）进行截面替换修改
                    if (fromPartNoList)
                    {
                        bool flag = false;
                        if (calEle.BusiEle.PartNoList != null)
                        {
                            foreach (int partNo in calEle.BusiEle.PartNoList)
                            {
                                if (partNos.Contains(partNo))
                                {
                                    flag = true;
                                    break;
                                }
                            }
                        }
                        // Compares symbol IDs so that elements that already carry the chosen
                        // section are not reassigned.
                        if (flag && calEle.BusiEle.SteelData.SymbolData.ID != steelData.SymbolData.ID)
                        {
                            calEle.BusiEle.SteelData = steelData;
                        }
                    }
                    #endregion
                    #region 根据已选择构件单体进行截面替换修改
                    else
                    {
                        if (m_calEleToEleGrid.ContainsKey(calEle.BusiEle) && m_calEleToEleGrid[calEle.BusiEle] == noString && calEle.BusiEle.SteelData.SymbolData.ID != steelData.SymbolData.ID)
                        {
                            calEle.BusiEle.SteelData = steelData;
                        }
                    }
                    #endregion
                }
            }
            #endregion

            // Pulls each row's displayed specification back from its element, so rows that share
            // parts with the edited row show the new section too. If the setter raises
            // PropertyChanged, this handler runs again, but the inequality check stops writes once
            // all values match.
            foreach (ElementGridData eg in this.ElementGridDatas)
            {
                if (eg.NewSpecification != eg.BusiEle.SteelData.SymbolData.Specification)
                {
                    eg.NewSpecification = eg.BusiEle.SteelData.SymbolData.Specification;
                }
            }
        }

        /// <summary>
        /// Sets detail expansion for every row in this context and then recurses into child
        /// contexts. A row stays collapsed when it is available or user-defined and is expanded
        /// otherwise. Each row must be a DataRowView whose two flag columns hold non-null bools, or
        /// the cast throws.
        /// </summary>
        private void ExpandAllItems(DataGridContext dataGridContext)
        {
            if (dataGridContext == null || !dataGridContext.HasDetails)
                return;

            foreach (object item in dataGridContext.Items)
            {
                DataRow row = ((DataRowView)item).Row;
                bool btmp = (bool)row[BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_AVAILABLE];
                bool btmp1 = (bool)row[BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_USER_DEFINED];
                // Either flag is enough to collapse; the details are expanded only when both are
                // false.
                btmp |= btmp1;
                if (btmp)
                {
                    if (dataGridContext.AreDetailsExpanded(item))
                    {
                        dataGridContext.CollapseDetails(item);
                    }
                }
                else
                {
                    if (!dataGridContext.AreDetailsExpanded(item))
                    {
                        dataGridContext.ExpandDetails(item);
                    }
                }
            }

            foreach (DataGridContext childsContext in dataGridContext.GetChildContexts())
            {
                ExpandAllItems(childsContext);
            }
        }

        //根据负荷编号设定详细信息的展开
        private void ExpandOneItem(DataGridContext dataGridContext, int iLoadNo)
        {
            // m_mepLoadIndex stays 0 until a load has been processed, so nothing is expanded
            // before the first load calculation.
            if (dataGridContext == null || !dataGridContext.HasDetails || m_mepLoadIndex == 0)
                return;

            try
            {
                foreach (object item in dataGridContext.Items)
                {
                    DataRow row = ((DataRowView)item).Row;
                    if (iLoadNo == (int)row[BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_ID_NO])
                    {

                        bool btmp = false;
                        // A load with no read-only entry is treated as read-only and gets
                        // expanded; only an explicit false collapses it.
                        if (m_loadUnitReadOnlyFlags.ContainsKey(iLoadNo))
                        {
                            btmp = !m_loadUnitReadOnlyFlags[iLoadNo];
                        }

                        if (btmp)
                        {
                            if (dataGridContext.AreDetailsExpanded(item))
                            {
                                dataGridContext.CollapseDetails(item);
                            }
                        }
                        else
                        {
                            if (!dataGridContext.AreDetailsExpanded(item))
                            {
                                dataGridContext.ExpandDetails(item);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }
        //根据负荷编号折叠当前详细信息
        private void FoldThisAllItems(DataGridContext dataGridContext)
        {
            // Collapses the load row that owns the currently selected row, in this context and all
            // child contexts. When nothing is selected, loadNo stays 0 and only a row with ID 0
            // would match.
            if (dataGridContext == null || !dataGridContext.HasDetails)
                return;

            foreach (object item in dataGridContext.Items)
            {
                int loadNo = 0;
                //最新選取的列索引
                if (m_selectedRow != null)
                {
                    DataRow findRowHave = null;
                    // A selected load row is used directly. A selected basic or detail row is
                    // taken up to its load row through the matching relation name set in
                    // MakeLoadDataRelation.
                    if (m_selectedRow.DataView.Table.TableName == BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_TABLE_NAME)
                    {
                        findRowHave = m_selectedRow.Row;
                    }
                    else
                    {
                        // Index [0] requires the child row to have at least one parent row.
                        findRowHave = m_selectedRow.Row.GetParentRows(m_selectedRow.DataView.Table.TableName == BelviLix.Plugins.SH.UI.Views.TK.LOAD_BASIC_TABLE_NAME ? BelviLix.Plugins.SH.UI.Views.TK.LOAD_BASIC_PARENTTOCHILED : BelviLix.Plugins.SH.UI.Views.TK.LOAD_DETAIL_PARENTTOCHILED)[0];
                    }
                    if (findRowHave != null)
                    {
                        // The selection is looked up again for every item, so it gives the same
                        // load number on each pass.
                        loadNo = (int)findRowHave[BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_ID_NO];
                    }
                }
                DataRow row = ((DataRowView)item).Row;
                if (loadNo == (int)row[BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_ID_NO])
                {
                    if (dataGridContext.AreDetailsExpanded(item))
                    {
                        dataGridContext.CollapseDetails(item);
                    }
                }

            }

            foreach (DataGridContext childsContext in dataGridContext.GetChildContexts())
            {
                FoldThisAllItems(childsContext);
            }
        }

        private void ExecuteDiagrams(object param)
        {
            DiagramsCommandExecute();
        }

        private bool CanExecuteDiagrams(object param)
        {
            return CanDiagrams();
        }

        /// <summary>
        /// Both export commands share CanExportCommand and differ only in the flag passed to
        /// ExportCommandExecute.
        /// </summary>
        private void ExecuteExportWithFlag(object param)
        {
            ExportCommandExecute(true);
        }

        private bool CanExecuteExportWithFlag(object param)
        {
            return CanExportCommand();
        }

        private void ExecuteExportWithoutFlag(object param)
        {
            ExportCommandExecute(false);
        }

        private bool CanExecuteExportWithoutFlag(object param)
        {
            return CanExportCommand();
        }

        private void ExecuteModelSelection(object param)
        {
            ModelSelectionCommandExecute();
        }
    }
}
