/*
 * Handles edits made in the stress-calculation load grids and keeps the load model in step with
 * the displayed rows. An edit to a row's unit mass, or to a child row's space, mass or factor, is
 * written into the matching MEPLoad or MEPBasicLoad. Each load's mass is then recomputed as unit
 * mass × space × factor × 0.001 and copied back into the rows, rounded to three decimals, before
 * ReCalculateAndCheck and the history-saving helpers run. The material combo-box handlers change
 * the unit-mass inputs of a load, or add user-typed materials to the shared lookup dictionaries.
 * The LostFocus handlers clamp negative text to zero in the selected row and end the grid edit,
 * which relies on m_SelectedLoadBasicRow or m_selectedRow already pointing at the edited row.
 */
using System;
using System.Windows.Controls;
using System.Resources;
using System.Data;
using System.Linq;

using WinForms = System.Windows.Forms;
using Systems = System.Windows;
using BelviLix.Plugins.SH.UI.Views;
using BrabeRex;
using Xceed.Wpf.DataGrid;
using Systems_Browser = System.Windows;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    /// <summary>
    /// ViewModel for the stress calculation dialog.
    /// </summary>
    internal partial class SHStressCalculateVM : CBaseViewModel
    {
        //New
        public void MEPLoadData_EditCommitted(object sender, Xceed.Wpf.DataGrid.DataGridItemEventArgs e)
        {
            // The detail table's rows are skipped, so only main load rows go on to the unit-mass
            // handling.
            var dataRowView = (DataRowView)e.Item;
            string itemrowTableName = dataRowView.Row.Table.TableName;
            if (dataRowView == null || itemrowTableName == TK.LOAD_DETAIL_TABLE_NAME)
                return;

            // Only a committed edit of the unit-mass column is handled. m_curSelectedColumn must
            // already hold the column being edited, or the commit is ignored.
            if (m_curSelectedColumn == TK.MEP_LOAD_UNIT_MASS)
            {
                if (!IsNumeric(dataRowView[m_curSelectedColumn].ToString()))
                    return;

                // The row's ID column doubles as the key into m_mepLoadList, so a row and its
                // MEPLoad share one number.
                int rowNo = (int)dataRowView[TK.MEP_LOAD_ID_NO];
                MEPLoad mepLoad = m_CalModel.m_mepLoadList[rowNo];

                double mass = (double)dataRowView[m_curSelectedColumn];

                //Check Flag when lost focus,
                m_curLoadUnitMassFlag = true;
                if (mass <= 0)
                    m_curLoadUnitMassFlag = false;

                // Keeps one flag per row: a row that is edited again overwrites its earlier flag
                // instead of adding a second entry.
                if (m_loadUnitFlags.ContainsKey(rowNo))
                    m_loadUnitFlags[rowNo] = m_curLoadUnitMassFlag;
                else
                    m_loadUnitFlags.Add(rowNo, m_curLoadUnitMassFlag);

                if (m_curLoadUnitMassFlag == true)  //모두에서 세팅됨.
                {
                    // The cell gets a value just off the target before the rounded value, so the
                    // second write is always a real change of the cell's content. This holds even
                    // when the rounded mass equals what the cell already shows.
                    dataRowView[TK.MEP_LOAD_UNIT_MASS] = mass + 0.000000001; // type1이 리 턴될때 flax set 때문에 값이 세팅 되지 않는 문제 방지
                    dataRowView[TK.MEP_LOAD_UNIT_MASS] = Math.Round(mass, 3);
                }

                if (MepLoadCheckFlag == true)
                {
                    dataRowView[TK.MEP_LOAD_AVAILABLE] = m_curLoadUnitMassFlag;
                    dataRowView[TK.MEP_LOAD_AVAILABLE] = m_curLoadUnitMassFlag;
                }

                OnPropertyChanged(nameof(MepLoadView));

                // The old unit mass is read before UserDefUnitMass is assigned, so that the
                // comparison below can tell whether the loads need recomputing.
                double oldMass = mepLoad.loadUnitMass.GetUnitMass();

                // A zero or negative mass leaves the model untouched and ends the handler. Only
                // the flag and the grid cell have been updated by then.
                if (mass > 0)
                {
                    mepLoad.loadUnitMass.UserDefUnitMass = mass;

                    // User Define 만 저장 된다.
                    SaveMepLoadHistoryData(rowNo);

                    // The comparison uses three decimals. For example, an old 12.3451 and a new
                    // 12.3449 both round to 12.345, so the child loads are not recomputed.
                    if (Math.Round(oldMass, 3) != Math.Round(mass, 3))
                    {
                        // Every basic load of this MEPLoad is recomputed from the new unit mass.
                        // For example, unit mass 10, LoadSpace 2500 and factor 1.2 give 10 × 2500
                        // × 1.2 × 0.001 = 30.
                        foreach (var item in mepLoad.m_loadList)
                            item.Value.LoadMass = mepLoad.loadUnitMass.GetUnitMass() * item.Value.LoadSpace * item.Value.LoadFactor * 0.001;
                        // Child rows are found through the table relation, and each row's load
                        // type selects its MEPBasicLoad from m_loadList.
                        DataRow[] childRows = dataRowView.Row.GetChildRows(TK.LOAD_BASIC_PARENTTOCHILED);

                        if (childRows != null)
                        {
                            foreach (var row in childRows)
                            {
                                row[TK.MEP_LOAD_MASS] = Math.Round(mepLoad.m_loadList[(int)row[TK.MEP_BASIC_LOAD_Type]].LoadMass, 3);

                                double loadValue = 0;
                                string unit = "";
                                // GetLoadValue gives a number and a unit through its ref
                                // arguments. The value column is only rewritten when it returns
                                // true; otherwise the old text stays.
                                if (mepLoad.m_loadList[(int)row[TK.MEP_BASIC_LOAD_Type]].GetLoadValue(mepLoad.LoadRange, ref loadValue, ref unit) == true)
                                    row[TK.MEP_LOAD_VALUE] = Math.Round(loadValue, 3) + unit;
                            }
                        }
                        OnPropertyChanged(nameof(LoadBasicView));

                        // Recalculation runs after all child rows hold their new masses, so it
                        // sees consistent data. The load grid is then folded through its data-grid
                        // context.
                        ReCalculateAndCheck();
                        FoldThisAllItems(DataGridControl.GetDataGridContext(m_stressCalUI.MepLoadGrid));
                    }
                    // The sync callback runs only when MepLoadCheckFlag is set, a callback is
                    // attached, and the mass differs exactly from the previous value, not just at
                    // three decimals.
                    if(MepLoadCheckFlag == true)
                    if(SyncPipeLineInfosToRecal != null)
                    {
                        if(mass != oldMass)
                        SyncPipeLineInfosToRecal();
                    }
                }
                else
                    return;
            }
        }
        
        //New
        public void MEPLoadBasic_EditCommitted(object sender, Xceed.Wpf.DataGrid.DataGridItemEventArgs e)
        {
            // Handles commits in the basic-load grid. m_curSelectedBasicColumn decides which of
            // the three column branches below runs.
            var dataRowView = (DataRowView)e.Item;
            string itemrowTableName = dataRowView.Row.Table.TableName;
            if (dataRowView == null)
                return;

            // Space is shown in the grid in units 1000 times larger than the stored LoadSpace. An
            // entry of 2.5 is therefore stored as 2500.
            if (m_curSelectedBasicColumn == TK.MEP_LOAD_SPACE)
            {
                if (!IsNumeric(dataRowView[m_curSelectedBasicColumn].ToString()))
                    return;

                // The parent number links this basic-load row to the MEPLoad it belongs to. Its
                // type column selects the entry in that load's m_loadList.
                int parentLoadNo = (int)dataRowView[TK.LOAD_BASIC_PARENT_NO];       //MEPLoad rowNo와 동일
                MEPLoad mepLoad = m_CalModel.m_mepLoadList[parentLoadNo];

                MEPBasicLoad LoadBasic = mepLoad.m_loadList[(int)dataRowView[TK.MEP_BASIC_LOAD_Type]];

                double loadSpace = (double)dataRowView[m_curSelectedBasicColumn];

                // The handler returns when the stored space already equals the new entry × 1000,
                // rounded to three decimals. Re-committing an unchanged cell then does no
                // recalculation and saves no history.
                if (LoadBasic.LoadSpace == Math.Round(loadSpace * 1000, 3))
                    return;

                LoadBasic.LoadSpace = loadSpace * 1000;
                // The mass follows the same formula as the unit-mass edit. With unit mass 10,
                // space 2.5 (stored as 2500) and factor 1 it becomes 25.
                LoadBasic.LoadMass = mepLoad.loadUnitMass.GetUnitMass() * LoadBasic.LoadSpace * LoadBasic.LoadFactor * 0.001;
                dataRowView[TK.MEP_LOAD_MASS] = Math.Round(LoadBasic.LoadMass, 3);

                double loadValue = 0;
                string unit = "";
                if (LoadBasic.GetLoadValue(mepLoad.LoadRange, ref loadValue, ref unit) == true)
                    dataRowView[TK.MEP_LOAD_VALUE] = Math.Round(loadValue, 3) + unit;

                //if the changed data is capacity Load , change the linked load data automatically
                int iCurloadType = (int)dataRowView[TK.MEP_BASIC_LOAD_Type];
                // The two capacity load types are linked: a space entered on one is copied to the
                // other, along with its recomputed mass, value and history.
                if (iCurloadType == (int)LoadType.TYPE_CAPACITY_D || iCurloadType == (int)LoadType.TYPE_CAPACITY_W)
                {
                    // When TYPE_CAPACITY_W is edited the partner is TYPE_CAPACITY_D. Otherwise the
                    // fixed number assigned here is used as the partner key.
                    int target = 1;
                    if (iCurloadType == (int)LoadType.TYPE_CAPACITY_W)
                        target = (int)LoadType.TYPE_CAPACITY_D;

                    // Nothing is linked if this MEPLoad has no entry for the partner type.
                    if (mepLoad.m_loadList.ContainsKey(target))
                    {
                        MEPBasicLoad m_LoadBasic = mepLoad.m_loadList[target];
                        m_LoadBasic.LoadSpace = loadSpace * 1000;
                        m_LoadBasic.LoadMass = mepLoad.loadUnitMass.GetUnitMass() * m_LoadBasic.LoadSpace * m_LoadBasic.LoadFactor * 0.001;

                        // Only the first row in m_LoadBasicView whose type matches the partner is
                        // updated. The loop stops there.
                        foreach (DataRowView dataRow in m_LoadBasicView) // linked load data
                        {
                            if ((int)dataRow[TK.MEP_BASIC_LOAD_Type] == target)
                            {
                                // The partner row gets the grid-unit space, not the ×1000 stored
                                // value, so both rows display the same entry.
                                dataRow[TK.MEP_LOAD_SPACE] = loadSpace;
                                dataRow[TK.MEP_LOAD_MASS] = Math.Round(m_LoadBasic.LoadMass, 3);

                                if (m_LoadBasic.GetLoadValue(mepLoad.LoadRange, ref loadValue, ref unit) == true)
                                    dataRow[TK.MEP_LOAD_VALUE] = Math.Round(loadValue, 3) + unit;

                                SaveMepLengthHistoryData(parentLoadNo, mepLoad.MepModelData.UniqueIdentify(), target);
                                break;
                            }
                        }
                    }
                }
                // History for the edited type is saved after recalculation. For capacity loads the
                // partner's history has already been saved inside the loop.
                ReCalculateAndCheck();
                SaveMepLengthHistoryData(parentLoadNo, mepLoad.MepModelData.UniqueIdentify(), iCurloadType);
            }

            // The branches are separate ifs, not else-ifs. Only one matches, because each compares
            // the same selected column against a different key.
            if (m_curSelectedBasicColumn == TK.MEP_LOAD_MASS)
            {
                if (!IsNumeric(dataRowView[m_curSelectedBasicColumn].ToString()))
                    return;

                int parentLoadNo = (int)dataRowView[TK.LOAD_BASIC_PARENT_NO];       //MEPLoad rowNo와 동일
                MEPLoad mepLoad = m_CalModel.m_mepLoadList[parentLoadNo];
                MEPBasicLoad LoadBasic = mepLoad.m_loadList[(int)dataRowView[TK.MEP_BASIC_LOAD_Type]];
                double loadMass = (double)dataRowView[m_curSelectedBasicColumn];

                // The new mass is compared with the stored mass rounded to three decimals, so
                // confirming the displayed value changes nothing.
                if (loadMass == Math.Round(LoadBasic.LoadMass, 3))
                    return;

                // A directly typed mass replaces the computed one without touching space or
                // factor. A later change to unit mass, space or factor recomputes it from the
                // formula and overwrites it.
                LoadBasic.LoadMass = loadMass;
                dataRowView[TK.MEP_LOAD_MASS] = Math.Round(LoadBasic.LoadMass, 3);

                double loadValue = 0;
                string unit = "";
                if (LoadBasic.GetLoadValue(mepLoad.LoadRange, ref loadValue, ref unit) == true)
                    dataRowView[TK.MEP_LOAD_VALUE] = Math.Round(loadValue, 3) + unit;

                ReCalculateAndCheck();
                // This branch passes -1 to the history helper in place of a load type.
                SaveMepLengthHistoryData(parentLoadNo, mepLoad.MepModelData.UniqueIdentify(), -1);
            }

            if (m_curSelectedBasicColumn == TK.MEP_LOAD_FACTOR)
            {
                if (!IsNumeric(dataRowView[m_curSelectedBasicColumn].ToString()))
                    return;

                int parentLoadNo = (int)dataRowView[TK.LOAD_BASIC_PARENT_NO];       //MEPLoad rowNo와 동일
                MEPLoad mepLoad = m_CalModel.m_mepLoadList[parentLoadNo];
                MEPBasicLoad LoadBasic = mepLoad.m_loadList[(int)dataRowView[TK.MEP_BASIC_LOAD_Type]];

                // The new factor is compared here against the stored LoadSpace, within 0.001, to
                // decide whether to return early.
                double loadFactor = (double)dataRowView[m_curSelectedBasicColumn];
                if (Math.Abs(LoadBasic.LoadSpace - loadFactor) < 0.001)
                    return;
                LoadBasic.LoadFactor = loadFactor;
                // Only this basic load is recomputed. Capacity partners are not linked on a factor
                // edit.
                LoadBasic.LoadMass = mepLoad.loadUnitMass.GetUnitMass() * LoadBasic.LoadSpace * LoadBasic.LoadFactor * 0.001;
                dataRowView[TK.MEP_LOAD_MASS] = Math.Round(LoadBasic.LoadMass, 3);

                double loadValue = 0;
                string unit = "";
                if (LoadBasic.GetLoadValue(mepLoad.LoadRange, ref loadValue, ref unit) == true)
                    dataRowView[TK.MEP_LOAD_VALUE] = Math.Round(loadValue, 3) + unit;
                int iCurloadType = (int)dataRowView[TK.MEP_BASIC_LOAD_Type];

                ReCalculateAndCheck();
                SaveMepLengthHistoryData(parentLoadNo, mepLoad.MepModelData.UniqueIdentify(), iCurloadType);
            }
        }

        //New       Material ComboBox From MEP Input
        public void LoadDetailComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selected item is a MaterialProperty from the combo's list. Its Density field
            // also carries the number used for thickness and unit-mass keys below.
            ComboBox cb = (ComboBox)sender;
            if (cb != null && cb.Items.Count > 0 && cb.SelectedItem != null)
            {
                MaterialProperty materialData = (MaterialProperty)cb.SelectedItem;
                // m_selectedLoadDetailRow must be the detail row being edited. Its parent, through
                // the detail relation, gives the MEPLoad index.
                DataRow childDataRow = m_selectedLoadDetailRow.Row;
                DataRow[] parentRow = childDataRow.GetParentRows(TK.LOAD_DETAIL_PARENTTOCHILED);

                int mepRowNo = (int)parentRow[0][TK.MEP_LOAD_ID_NO];
                MEPLoad mepLoad = m_CalModel.m_mepLoadList[mepRowNo];

                // No change is made when the unit mass is user defined, the model object is an IFC
                // object, or no material is selected. Only the sync callback at the end still
                // runs.
                if (mepLoad.loadUnitMass.IsUserDefined() || mepLoad.MepModelData.bIFCObject || materialData == null)
                    return;

                // The detail key column decides which unit-mass input the selection sets. Each
                // block below handles a pipe/duct pair or a single key.
                string valueStr = childDataRow[TK.LOAD_DETAIL_KEY].ToString();
                if (valueStr == TK.LOAD_PIPE_MATERIAL_KEY || valueStr == TK.LOAD_DUCT_MATERIAL_KEY)
                {
                    mepLoad.loadUnitMass.MepMaterial = materialData;
                    // A material with zero density marks this detail row as not available.
                    childDataRow[TK.LOAD_DETAIL_AVAILABLE] = materialData.Density > 0;
                }
                if (valueStr == TK.LOAD_PIPE_MEDIUM_MATERIAL_KEY || valueStr == TK.LOAD_DUCT_MEDIUM_MATERIAL_KEY)
                {
                    mepLoad.loadUnitMass.MediumMaterial = materialData;
                    childDataRow[TK.LOAD_DETAIL_AVAILABLE] = materialData.Density > 0;
                }

                if (valueStr == TK.LOAD_PIPE_INSULATION_MATERIAL_KEY || valueStr == TK.LOAD_DUCT_INSULATION_MATERIAL_KEY)
                {
                    // When no insulation material with density is set yet, thickness is zero, and
                    // the new material has density, the matching thickness row of the same load is
                    // marked by whether Parameter1 is zero or more.
                    if (mepLoad.loadUnitMass.InsulationMaterial == null || mepLoad.loadUnitMass.InsulationMaterial.Density == 0)
                    {
                        if (mepLoad.loadUnitMass.Parameter1 == 0 && materialData.Density > 0)
                        {
                            foreach (DataRow item in m_loadDetaildata.Rows)
                            {
                                if ((int)item[TK.LOAD_DETAIL_PARENT_NO] == mepRowNo)
                                {
                                    if ((string)item[TK.LOAD_DETAIL_KEY] == TK.LOAD_DUCT_INSULATION_THICKNESS_KEY
                                        || (string)item[TK.LOAD_DETAIL_KEY] == TK.LOAD_PIPE_INSULATION_THICKNESS_KEY)
                                    {
                                        item[TK.LOAD_DETAIL_AVAILABLE] = mepLoad.loadUnitMass.Parameter1 >= 0;
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    if((mepLoad.loadUnitMass.InsulationMaterial != null && mepLoad.loadUnitMass.InsulationMaterial.Density > 0) || mepLoad.loadUnitMass.InsulationMaterial != null)
                    {
                        // Choosing a zero-density insulation material marks the matching thickness
                        // row of this load as available again.
                        if(materialData.Density == 0)
                        {
                            foreach (DataRow item in m_loadDetaildata.Rows)
                            {
                                if ((int)item[TK.LOAD_DETAIL_PARENT_NO] == mepRowNo)
                                {
                                    if ((string)item[TK.LOAD_DETAIL_KEY] == TK.LOAD_DUCT_INSULATION_THICKNESS_KEY
                                        || (string)item[TK.LOAD_DETAIL_KEY] == TK.LOAD_PIPE_INSULATION_THICKNESS_KEY)
                                    {
                                        item[TK.LOAD_DETAIL_AVAILABLE] = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    mepLoad.loadUnitMass.InsulationMaterial = materialData;
                    // Insulation uses >= 0, so a zero-density insulation still leaves its own row
                    // available, unlike the pipe and medium material rows.
                    childDataRow[TK.LOAD_DETAIL_AVAILABLE] = materialData.Density >= 0;
                }

                if (valueStr == TK.LOAD_PIPE_INSULATION_THICKNESS_KEY || valueStr == TK.LOAD_DUCT_INSULATION_THICKNESS_KEY)
                {
                    // For thickness keys the selected item's Density value is taken as the
                    // thickness, held in Parameter1.
                    mepLoad.loadUnitMass.Parameter1 = materialData.Density;

                    // The thickness row's availability is only updated when an insulation material
                    // with density is set.
                    if (mepLoad.loadUnitMass.InsulationMaterial != null && mepLoad.loadUnitMass.InsulationMaterial.Density > 0)
                        childDataRow[TK.LOAD_DETAIL_AVAILABLE] = materialData.Density >= 0;
                }
                // Duct wall thickness, tray unit mass and cable unit mass are also taken from the
                // selected item's Density, stored in Parameter2 or Parameter1.
                if (valueStr == TK.LOAD_DUCT_THICKNESS_KEY)
                {
                    mepLoad.loadUnitMass.Parameter2 = materialData.Density;
                    childDataRow[TK.LOAD_DETAIL_AVAILABLE] = materialData.Density > 0;
                }
                 
                if (valueStr == TK.LOAD_CABLE_UNIT_MASS_KEY)
                {
                    mepLoad.loadUnitMass.Parameter1 = materialData.Density;
                    childDataRow[TK.LOAD_DETAIL_AVAILABLE] = materialData.Density > 0;
                }
                if (valueStr == TK.LOAD_TRAY_UNIT_MASS_KEY)
                {
                    mepLoad.loadUnitMass.Parameter2 = materialData.Density;
                    childDataRow[TK.LOAD_DETAIL_AVAILABLE] = materialData.Density > 0;
                }

                // The unit mass is read before and after UpDataAutoLoadDataFromMepLoad, so the
                // comparison below reflects only this selection's effect.
                double oldMass = mepLoad.loadUnitMass.GetUnitMass();
                UpDataAutoLoadDataFromMepLoad(mepLoad, mepRowNo);

                double mass = mepLoad.loadUnitMass.GetUnitMass();

                // When the rounded mass already equals the cell, the exact value is written before
                // the rounded one so the cell still registers a change.
                if ((double)parentRow[0][TK.MEP_LOAD_UNIT_MASS] == Math.Round(mass, 3))
                {
                    parentRow[0][TK.MEP_LOAD_UNIT_MASS] = mass;
                    parentRow[0][TK.MEP_LOAD_UNIT_MASS] = Math.Round(mass, 3);
                }
                else
                    parentRow[0][TK.MEP_LOAD_UNIT_MASS] = Math.Round(mass, 3);
                // The available column takes the flag left by the last unit-mass commit. It is not
                // recomputed from the new mass here.
                parentRow[0][TK.MEP_LOAD_AVAILABLE] = m_curLoadUnitMassFlag;
                OnPropertyChanged(nameof(MepLoadView));
                // Child loads are recomputed only when the unit mass changed at three decimals,
                // using the same unit mass × space × factor × 0.001 formula.
                if (Math.Round(oldMass, 3) != Math.Round(mass, 3))
                {
                    foreach (var item in mepLoad.m_loadList)
                        item.Value.LoadMass = mass * item.Value.LoadSpace * item.Value.LoadFactor * 0.001;
                    // The child rows come from m_selectedRow, so that must be the same main row
                    // whose detail is being edited.
                    DataRow[] childRows = m_selectedRow.Row.GetChildRows(TK.LOAD_BASIC_PARENTTOCHILED);

                    if (childRows != null)
                    {
                        foreach (var item in childRows)
                        {
                            item[TK.MEP_LOAD_MASS] = Math.Round(mepLoad.m_loadList[(int)item[TK.MEP_BASIC_LOAD_Type]].LoadMass, 3);
                            double loadValue = 0;
                            string unit = "";
                            if (mepLoad.m_loadList[(int)item[TK.MEP_BASIC_LOAD_Type]].GetLoadValue(mepLoad.LoadRange, ref loadValue, ref unit) == true)
                                item[TK.MEP_LOAD_VALUE] = Math.Round(loadValue, 3) + unit;
                        }
                    }
                    OnPropertyChanged(nameof(LoadBasicView));
                    ReCalculateAndCheck();
                }
            }
            // The sync callback runs on every selection change with an attached callback,
            // including when no item is selected or the handler returned early above.
            if(SyncPipeLineInfosToRecal != null)
            {
                SyncPipeLineInfosToRecal();
            }
            return;
        }
        
        //New
        public void LoadSpaceVal_LostFocus(object sender, Systems.RoutedEventArgs e)
        {
            // The sender must be a TextBox, or the cast throws.
            TextBox textBox = (TextBox)sender;
            var value = textBox.Text;

            // IsNumeric already fails on an empty or unparsable string, so only convertible text
            // gets past here.
            if (IsNumeric(value) == false || value == "")
                return;
            double val = 0;

            try
            {
                val = Convert.ToDouble(value);
            }
            catch (Exception ex)
            {
                ResourceManager resourceManager = SHCommonSettings.SHResourceManager;
                WinForms.MessageBox.Show(ex.Message + ": " + value + " in LoadSpaceVal_LostFocus", resourceManager.GetString("UI_WaringTitle"));
            }

            // A negative space is stored as 0 in the selected basic-load row. Zero and positive
            // values are left for the grid's own commit.
            if (val < 0)
            {
                val = 0;
                m_SelectedLoadBasicRow[TK.MEP_LOAD_SPACE] = val;
            }
            // The basic-load grid's edit is ended whether or not the value was clamped.
            m_stressCalUI.MepLoadBasicGrid.EndEdit();
        }

        //New
        public void LoadFactorVal_LostFocus(object sender, Systems.RoutedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;              //->sender로 불러 오는 Text 값 출력
            var value = textBox.Text;                                           //->cbVache.Text도 TextBox.Text와 동일함.

            if (IsNumeric(value) == false || value == "")
                return;
            double val = 0;
        
            try
            {
                val = Convert.ToDouble(value);
            }
            catch (Exception ex)
            {
                ResourceManager resourceManager = SHCommonSettings.SHResourceManager;
                WinForms.MessageBox.Show(ex.Message + ": " + value + " in LoadFactorVal_LostFocus", resourceManager.GetString("UI_WaringTitle"));
            }
        
            // Negative factors are clamped to 0 in the same way as space, in the selected
            // basic-load row.
            if (val < 0)
            {
                val = 0;
                m_SelectedLoadBasicRow[TK.MEP_LOAD_FACTOR] = val;
            }
            m_stressCalUI.MepLoadBasicGrid.EndEdit();
        }

        //New
        public void LoadUnitMass_LostFocus(object sender, Systems.RoutedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            var value = textBox.Text;

            if (IsNumeric(value) == false || value == "")
                return;
            double val = 0;

            try
            {
                val = Convert.ToDouble(value);
            }
            catch (Exception ex)
            {
                ResourceManager resourceManager = SHCommonSettings.SHResourceManager;
                WinForms.MessageBox.Show(ex.Message + ": " + value  + " in LoadUnitMass_LostFocus", resourceManager.GetString("UI_WaringTitle"));
            }

            // A negative unit mass is written as 0 into m_selectedRow, the main load row, and the
            // main load grid's edit is ended.
            if (val < 0)
            {
                val = 0;
                m_selectedRow[TK.MEP_LOAD_UNIT_MASS] = val;
            }
            m_stressCalUI.MepLoadGrid.EndEdit();
        }

        //New
        public void LoadMass_LostFocus(object sender, Systems.RoutedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            var value = textBox.Text;

            if (IsNumeric(value) == false || value == "")
                return;
            double val = 0;

            try
            {
                val = Convert.ToDouble(value);
            }
            catch (Exception ex)
            {
                ResourceManager resourceManager = SHCommonSettings.SHResourceManager;
                WinForms.MessageBox.Show(ex.Message + ": " + value + " in LoadMass_LostFocus", resourceManager.GetString("UI_WaringTitle"));
            }

            // A negative typed mass is clamped to 0 in the selected basic-load row.
            if (val < 0)
            {
                val = 0;
                m_SelectedLoadBasicRow[TK.MEP_LOAD_MASS] = val;
            }
            m_stressCalUI.MepLoadBasicGrid.EndEdit();
        }

        //New 
        private bool IsNumeric(string value)
        {
            if (value == "")
                return false;

            try
            {
                Convert.ToDouble(value);
                return true;
            }
            catch (Exception ex)
            {
            }
            return false;
        }

        //New
        public void LoadDetailComboBox_LostFocus(object sender, Systems.RoutedEventArgs e)
        {
            // Handles text typed into a detail combo box. Empty text selects or creates a blank
            // material, numeric text selects or creates a material with that density, and any
            // other text does nothing.
            ComboBox cb = sender as ComboBox;
            string text = cb.Text;
            string cbVache = text.Trim();

            try
            {
                if (text == "")
                {
                    DataRow dataRow = m_selectedLoadDetailRow.Row;
                    string valueStr = dataRow[TK.LOAD_DETAIL_KEY] as string;
                    // The MEP-type dictionary is checked first. The detail-type dictionary is only
                    // used when the key is not in it.
                    if (valueStr != null && m_dicMepTypeToMaterail.ContainsKey(valueStr))
                    {
                        //Data Null Check or Data newItem
                        MaterialProperty newMaterial = null;
                        // The first material with an empty UniqueID for this key is reused. One is
                        // created with zero density only when none exists, so repeated blank
                        // entries do not add duplicates.
                        foreach (var item in m_dicMepTypeToMaterail[valueStr])
                        {
                            if (item.UniqueID == "")
                            {
                                newMaterial = item;
                                break;
                            }
                        }

                        if (newMaterial == null)
                        {
                            newMaterial = new MaterialProperty("", "", 0);
                            m_dicMepTypeToMaterail[valueStr].Add(newMaterial);
                        }
                        // The blank material is also registered by its ID in
                        // m_dicUniqueIDToMaterial, unless that ID is already there.
                        if (!m_dicUniqueIDToMaterial.ContainsKey(newMaterial.UniqueID))
                            m_dicUniqueIDToMaterial.Add(newMaterial.UniqueID, newMaterial);

                        OnPropertyChanged(nameof(MaterialDataList));

                        // The detail row stores the material's UniqueID, and the combo then shows
                        // that material.
                        dataRow[TK.LOAD_DETAIL_VALUE] = newMaterial.UniqueID;
                        cb.SelectedItem = newMaterial;
                    }
                    else
                    {
                        if (valueStr != null && m_dicDetailTypeToMaterail.ContainsKey(valueStr))
                        {
                            //Data Null Check or Data newItem
                            MaterialProperty newMaterial = null;
                            foreach (var item in m_dicDetailTypeToMaterail[valueStr])
                            {
                                if (item.UniqueID == "")
                                {
                                    newMaterial = item;
                                    break;
                                }
                            }

                            if (newMaterial == null)
                            {
                                newMaterial = new MaterialProperty("", "", 0);
                                m_dicDetailTypeToMaterail[valueStr].Add(newMaterial);
                            }
                            if (!m_dicUniqueIDToMaterial.ContainsKey(newMaterial.UniqueID))
                                m_dicUniqueIDToMaterial.Add(newMaterial.UniqueID, newMaterial);

                            OnPropertyChanged(nameof(MaterialDataList));

                            dataRow[TK.LOAD_DETAIL_VALUE] = newMaterial.UniqueID;
                            cb.SelectedItem = newMaterial;
                        }
                    }
                }
                else
                {
                    if (IsNumeric(cbVache))         
                    {
                        // New Material Value
                        double newDensity = 0;

                        try
                        {
                            newDensity = Convert.ToDouble(cbVache);
                        }
                        catch (Exception ex)
                        {
                            ResourceManager resourceManager = SHCommonSettings.SHResourceManager;
                            WinForms.MessageBox.Show(ex.Message + ": " + cbVache + " in LoadDetailComboBox_LostFocus", resourceManager.GetString("UI_WaringTitle"));
                        }
                        // The typed density is rounded to three decimals before any match or
                        // creation, so 7.8504 and 7.85 are treated alike.
                        newDensity = Math.Round(newDensity, 3);

                        string blankName = "";
                        DataRow datarow = m_selectedLoadDetailRow.Row;
                        string valueVache = datarow[TK.LOAD_DETAIL_KEY] as string;
                        // For detail-type keys the typed text itself is the material's ID and
                        // name. An existing material with that ID is reused; otherwise a new one
                        // is added with the typed density.
                        if (m_dicDetailTypeToMaterail.ContainsKey(valueVache))
                        {
                            //Data Null Check or Data newItem
                            blankName = cbVache;

                            MaterialProperty newMaterial = null;
                            bool bFindMatching = false;
                            
                            foreach (var item in m_dicDetailTypeToMaterail[valueVache])
                            {
                                if (blankName == item.UniqueID)
                                {
                                    bFindMatching = true;
                                    newMaterial = item;
                                    break;
                                }
                            }

                            if (!bFindMatching)
                            {
                                newMaterial = new MaterialProperty(blankName, blankName, newDensity);
                                m_dicDetailTypeToMaterail[valueVache].Add(newMaterial);
                                m_dicDetailTypeToMaterail[valueVache].OrderBy(item => item.Density);
                            }

                            OnPropertyChanged(nameof(MaterialDataList));
                            cb.SelectedItem = newMaterial;
                        }
                        else
                        {
                            // For other keys the new material's name is the localized user-defined
                            // label. Its ID is the density followed by that label, for example
                            // 7.85 plus the label.
                            blankName = "UserDefined";
                            ResourceManager resourceManager = SHCommonSettings.SHResourceManager;
                            if (resourceManager != null)
                                blankName = resourceManager.GetString("UI_MaterialUserDefined");

                            bool bFinded = false;
                            string name = newDensity.ToString() + blankName;
                            // No material is added when any entry in m_MaterialDataList already
                            // has this density at three decimals, and the current selection is
                            // then left as it is.
                            foreach (var item in m_MaterialDataList)    //들어가 있는 로드가 있음, 근데 없음
                            {
                                if (Math.Round(item.Density, 3) == newDensity)
                                {
                                    bFinded = true;
                                    break;
                                }
                            }
                            if (!bFinded)
                            {
                                valueVache = datarow[TK.LOAD_DETAIL_KEY] as string;
                                // The new material is added only for keys in the MEP-type
                                // dictionary. It goes into both that list and
                                // m_dicUniqueIDToMaterial, and its ID is written to the detail
                                // row.
                                if (valueVache != null && this.m_dicMepTypeToMaterail.ContainsKey(valueVache))
                                {
                                    MaterialProperty newMaterial = new MaterialProperty(blankName, name, newDensity);
                                    m_dicMepTypeToMaterail[valueVache].Add(newMaterial);
                                    m_dicUniqueIDToMaterial.Add(name, newMaterial);
                                    OnPropertyChanged(nameof(MaterialDataList));
                                    datarow[TK.LOAD_DETAIL_VALUE] = name;
                                    cb.SelectedItem = newMaterial;
                                }
                            }
                        }
                    }
                }
                // Any exception thrown in this handler, including from a missing key or a
                // duplicate ID added to m_dicUniqueIDToMaterial, is caught and discarded by the
                // empty catch below.
                m_stressCalUI.DetailLoadData.EndInit();
            }
            catch (Exception ex)
            {
            }
        }
    }              
}
