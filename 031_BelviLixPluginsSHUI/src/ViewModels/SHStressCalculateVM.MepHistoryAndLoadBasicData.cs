/*
 * Keeps per-element history for the MEP load editor of a stress calculation view model, and builds
 * the basic load rows shown in its grid. SaveMepLoadHistoryData writes each element's user-defined
 * unit mass and its material or dimension items to one XML history file. SaveMepLengthHistoryData,
 * GetMepLengthHistoryData and GetMepDefalutLengthByHistoryData save and read factor and span
 * records in a second file, nested by support, then pipe, then load type. Each of these history
 * methods reloads the whole file, indexes it by id in a dictionary, and a save writes every record
 * back. GetLoadBasicData either applies stored length history to each load type or saves the
 * current values as new history. Support records are keyed only by m_SHList[0].InstanceID, so
 * m_SHList must hold at least one item.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using ZalveZo;
using BrabeRex;
using QuanoZo;
using BelviLix.Plugins.SH.UI.Views;
using MessageBox = System.Windows.Forms.MessageBox;
using Xceed.Wpf.DataGrid;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    internal partial class SHStressCalculateVM : CBaseViewModel
    {
        /// <summary>
        /// If iLoadNo is a key of m_mepLoadList, only that entry is updated; otherwise every entry
        /// is. For example, with keys {1,2}, iLoadNo 2 updates only entry 2, while iLoadNo 5
        /// updates both. Records already in the file for other elements are kept and written back
        /// unchanged.
        /// </summary>
        private void SaveMepLoadHistoryData(int iLoadNo)
        {
            // A null result is treated as an empty history, so saving still goes ahead when
            // nothing has been stored yet.
            List<XMLMepLoadTem> listMepLoadTem = SHMepLoadComfig.GetAllMepLoadTemplates(StressCalLogic.SHHistoryLoadConfigFileName());
            if (null == listMepLoadTem)
            {
                listMepLoadTem = new List<XMLMepLoadTem>();
            }

            Dictionary<string, XMLMepLoadTem> dictMepLoadTem = new Dictionary<string, XMLMepLoadTem>();
            foreach (XMLMepLoadTem item in listMepLoadTem)
            {
                // Dictionary.Add throws ArgumentException if the file holds two records with the
                // same MepElementId.
                dictMepLoadTem.Add(item.MepElementId, item);
            }

            bool bSaveAll = true;
            if (m_CalModel.m_mepLoadList.ContainsKey(iLoadNo))
            {
                bSaveAll = false;
            }
            foreach (var item in m_CalModel.m_mepLoadList)
            {
                int key = item.Key;
                if (bSaveAll == false && key != iLoadNo)
                {
                    continue;
                }

                LoadUnitMass curLoadUnitMass = item.Value.loadUnitMass;
                string strMepID = item.Value.MepModelData.UniqueIdentify();
                double dCoeFficient = curLoadUnitMass.UserDefUnitMass;
                XMLMepLoadTem mepLoadtem = null;
                // Only Pipe, Duct and Tray entries get a record. For any other type mepLoadtem
                // stays null, and none of the type blocks below match, so it is never
                // dereferenced.
                if (curLoadUnitMass.MepType == MEPSystem.Pipe || curLoadUnitMass.MepType == MEPSystem.Duct || curLoadUnitMass.MepType == MEPSystem.Tray)
                {
                    //手动修改了单位质量后，需保存修改的值。
                    if (dictMepLoadTem.ContainsKey(strMepID))
                    {
                        mepLoadtem = dictMepLoadTem[strMepID];
                    }
                    else
                    {
                        mepLoadtem = new XMLMepLoadTem();
                        mepLoadtem.MepElementId = strMepID;
                        dictMepLoadTem.Add(strMepID, mepLoadtem);
                    }
                    // The user-defined unit mass always overwrites the stored value, even when the
                    // record already existed.
                    mepLoadtem.UserDefineValue = dCoeFficient;
                }
                // A pipe record holds four items in a fixed order: pipe material, medium,
                // insulation, then Parameter1 stored as name, id and value. The items carry no
                // type tag, so only their position tells them apart.
                if (curLoadUnitMass.MepType == MEPSystem.Pipe)
                {
                    // If Materials is null, only UserDefineValue is kept for this element.
                    if (mepLoadtem.Materials != null)
                    {
                        mepLoadtem.Materials.Clear();

                        //历史数据所存数据项
                        //管材                     
                        mepLoadtem.Materials.Add(CoverteToXMLMaterial(curLoadUnitMass.MepMaterial));

                        //流体                        
                        mepLoadtem.Materials.Add(CoverteToXMLMaterial(curLoadUnitMass.MediumMaterial));

                        //保温材料
                        mepLoadtem.Materials.Add(CoverteToXMLMaterial(curLoadUnitMass.InsulationMaterial));

                        //OD
                        double curItem3Value = curLoadUnitMass.Parameter1;
                        // double.ToString() formats with the current culture, so the decimal
                        // separator in the stored name depends on the machine's settings.
                        string curStr3Value = curItem3Value.ToString();
                        mepLoadtem.Materials.Add(new XMLMaterial(curStr3Value, curStr3Value, curItem3Value));
                    }
                }
                // A duct record holds pipe material, insulation, then Parameter2 before
                // Parameter1. This order differs from the parameter numbering, so it must be kept
                // when reading the items back.
                if (curLoadUnitMass.MepType == MEPSystem.Duct)
                {
                    if (mepLoadtem.Materials != null)
                    {
                        mepLoadtem.Materials.Clear();
                        //历史数据所存数据项                        
                        //管材
                        mepLoadtem.Materials.Add(CoverteToXMLMaterial(curLoadUnitMass.MepMaterial));

                        //保温材料
                        mepLoadtem.Materials.Add(CoverteToXMLMaterial(curLoadUnitMass.InsulationMaterial));

                        // m_dimensionA
                        double curItem9Value = curLoadUnitMass.Parameter2;
                        string curStr9Value = curItem9Value.ToString();
                        mepLoadtem.Materials.Add(new XMLMaterial(curStr9Value, curStr9Value, curItem9Value));



                        // m_dimensionB
                        double curStr11Value = curLoadUnitMass.Parameter1;
                        string curItem11Value = curStr11Value.ToString();
                        mepLoadtem.Materials.Add(new XMLMaterial(curItem11Value, curItem11Value, curStr11Value));

                    }
                }
                // A tray record holds no materials, only Parameter1 followed by Parameter2.
                if (curLoadUnitMass.MepType == MEPSystem.Tray)
                {
                    if (mepLoadtem.Materials != null)
                    {
                        mepLoadtem.Materials.Clear();

                        //m_minimumInnerWidth
                        double curItem5Value = curLoadUnitMass.Parameter1;
                        string curStr5Value = curItem5Value.ToString();
                        mepLoadtem.Materials.Add(new XMLMaterial(curStr5Value, curStr5Value, curItem5Value));

                        //m_minimumInnerHeight
                        double curItem6Value = curLoadUnitMass.Parameter2;
                        string curStr6Value = curItem6Value.ToString();
                        mepLoadtem.Materials.Add(new XMLMaterial(curStr6Value, curStr6Value, curItem6Value));
                    }
                }
            }

            // Every record, touched or not, is written back, so the file is replaced as a whole.
            List<XMLMepLoadTem> listMepDatas = new List<XMLMepLoadTem>();
            listMepDatas.AddRange(dictMepLoadTem.Values);
            SHMepLoadComfig.SaveAllMepLoadTemplates(listMepDatas, StressCalLogic.SHHistoryLoadConfigFileName());
            // Clears the dirty flag shared with the length history save.
            m_mepLoadDetailDataChanged = false;
        }

        /// <summary>
        /// Saves history for each load entry whose element id equals pipeId. Each one is placed
        /// under the first support's record and the pipe's PipeLineInfo, then its XMLPipeLength for
        /// loadType. saveDefValue writes DefLength, the reference span checked on read.
        /// saveUserValue writes Factor and Length.
        /// </summary>
        private void SaveMepLengthHistoryData(int iLoadNo, string pipeId, int loadType, bool saveDefValue = false, bool saveUserValue = true)
        {

            List<XMLMepLengthTem> listMepLengthTem = SHMepLengthComfig.GetAllMepLengthTemplates(StressCalLogic.SHHistoryLengthConfigFileName());
            if (null == listMepLengthTem)
            {
                listMepLengthTem = new List<XMLMepLengthTem>();
            }

            Dictionary<string, XMLMepLengthTem> dictMepLengthTem = new Dictionary<string, XMLMepLengthTem>();
            foreach (XMLMepLengthTem item in listMepLengthTem)
            {
                // Records are keyed by SHElementId, and a duplicate id in the file makes Add
                // throw.
                dictMepLengthTem.Add(item.SHElementId, item);
            }

            // iLoadNo: Load0 0, iLoadNo: Load1 1, iLoadNo: Load2.. 2
            //cal init 单位质量
            foreach (var item in m_CalModel.m_mepLoadList)
            {
                // Several entries can share one pipeId. Each is processed in turn, so the last
                // one's values win.
                if (item.Value.MepModelData.UniqueIdentify() != pipeId)
                {
                    continue;
                }

                string strSHID = m_SHList[0].InstanceID;
                double unitMass = item.Value.loadUnitMass.UnitMass;

                //cal init 载荷系数
                double loadFactor = 0;
                //cal init 载荷距离
                double loadSpace = 0;
                bool bNotSet = false;                
                // If this entry has no data for loadType, only OriUnitMass is recorded below and
                // ValueList is left untouched.
                if (item.Value.m_loadList.ContainsKey(loadType))
                {
                    loadFactor = item.Value.m_loadList[loadType].LoadFactor;
                    loadSpace = item.Value.m_loadList[loadType].LoadSpace;
                }
                else
                {
                    bNotSet = true;
                } 

                XMLMepLengthTem mepLengthtem = null;
                if (dictMepLengthTem.ContainsKey(strSHID))
                {
                    mepLengthtem = dictMepLengthTem[strSHID];
                }
                else
                {
                    mepLengthtem = new XMLMepLengthTem(strSHID);
                    dictMepLengthTem.Add(strSHID, mepLengthtem);
                }

                //现有管道配置
                PipeLineInfo pipeInfo = null;
                // The scan does not stop on a match, so if duplicate PipeIds exist, the last one
                // is used.
                foreach (PipeLineInfo pipeline in mepLengthtem.PipeLengthInfos)
                {
                    if (pipeline.PipeId != pipeId)
                    {
                        continue;
                    }
                    pipeInfo = pipeline;
                }

                //没有找到管道配置保护，先注册
                if (null == pipeInfo)
                {
                    pipeInfo = new PipeLineInfo(pipeId);
                    mepLengthtem.PipeLengthInfos.Add(pipeInfo);
                }

                //检查修改的值，有变化重新写入
                {
                    //早先计算过的单位质量
                    pipeInfo.OriUnitMass = unitMass;

                    if (bNotSet == false)
                    {
                        //获取需要配置的管道管段类型
                        XMLPipeLength length = null;
                        foreach (XMLPipeLength storedLength in pipeInfo.ValueList)
                        {
                            if (storedLength.Type != loadType )
                            {
                                continue;
                            }
                            length = storedLength;
                        }

                        if (null == length)
                        {
                            // A missing entry for this load type is created here, and the flags
                            // below may then overwrite its fields.
                            length = new XMLPipeLength(loadType, loadFactor, loadSpace);
                            pipeInfo.ValueList.Add(length);
                        }

                        // Example: with saveDefValue true and loadSpace 1500, DefLength becomes
                        // 1500. A later read with defLength 1800 then rejects the stored values.
                        if (saveDefValue == true)
                        {
                            length.DefLength = loadSpace;
                        } 
                        
                        // Example: with saveDefValue false, saveUserValue true and loadSpace 1500,
                        // Length becomes 1500 and DefLength keeps its earlier value.
                        if (saveUserValue == true)
                        {
                            length.Factor = loadFactor;
                            length.Length = loadSpace;
                        }
                    }
                }
            }

            List<XMLMepLengthTem> listMepDatas = new List<XMLMepLengthTem>();
            listMepDatas.AddRange(dictMepLengthTem.Values);
            SHMepLengthComfig.SaveAllMepLengthTemplates(listMepDatas, StressCalLogic.SHHistoryLengthConfigFileName());
            m_mepLoadDetailDataChanged = false;
        }

        /// <summary>
        /// Returns true, with the stored Factor and Length, only when the file, the first support's
        /// record, the pipe's record and the load type entry all exist. Outside batch calculation,
        /// the unit mass and default span must also match the stored ones within 0.0001. On false,
        /// factor is 0 and length is defLength, so callers get usable outputs either way.
        /// </summary>
        private bool GetMepLengthHistoryData(string pipeId, double unitMass, int loadType, double defLength, out double factor, out double length)
        {
            factor = 0;
            length = defLength;

            List<XMLMepLengthTem> listMepLengthTem = SHMepLengthComfig.GetAllMepLengthTemplates(StressCalLogic.SHHistoryLengthConfigFileName());
            if (null == listMepLengthTem)
            {
                return false;
            }

            Dictionary<string, XMLMepLengthTem> dictMepLengthTem = new Dictionary<string, XMLMepLengthTem>();
            foreach (XMLMepLengthTem item in listMepLengthTem)
            {
                dictMepLengthTem.Add(item.SHElementId, item);
            }

            // Only the first support's record is looked up.
            if (!dictMepLengthTem.ContainsKey(m_SHList[0].InstanceID))
            {
                return false;
            }

            XMLMepLengthTem mepLengtModel = dictMepLengthTem[m_SHList[0].InstanceID];

            //现有管道配置
            PipeLineInfo pipeInfo = null;
            foreach (PipeLineInfo pipeline in mepLengtModel.PipeLengthInfos)
            {
                if (pipeline.PipeId != pipeId)
                {
                    continue;
                }
                pipeInfo = pipeline;
            }

            //没有找到管道配置，保存了历史负重，直接返回
            if (null == pipeInfo)
            {
                return false;
            }

            //管材的单位质量发生了变化，也拒绝使用历史数据
            if (InBatchCalCommand == false && Math.Abs(pipeInfo.OriUnitMass - unitMass ) > 0.0001)
            {
                return false;
            }

            //获取一下配置路段的负荷配置
            XMLPipeLength pipeLength = null;
            foreach (XMLPipeLength storedLength in pipeInfo.ValueList)
            {
                if (storedLength.Type != loadType )
                {
                    continue;
                }
                pipeLength = storedLength;
            }

            //但是没有对应的数据，直接返回，历史记录不用管了
            if (null == pipeLength)
            {
                return false;
            }

            //默认FT发生变化是，也拒绝使用历史数据
            if (InBatchCalCommand == false && Math.Abs(pipeLength.DefLength - defLength) > 0.0001)
            {
                return false;
            }

            factor = pipeLength.Factor;
            length = pipeLength.Length;
            return true;
        }

        /// <summary>
        /// Follows the same lookup chain as GetMepLengthHistoryData, but returns the stored
        /// DefLength with no unit mass or span checks. length stays -1 when any step finds nothing.
        /// </summary>
        private bool GetMepDefalutLengthByHistoryData(string pipeId, int loadType, out double length)
        {
            length = -1;

            List<XMLMepLengthTem> listMepLengthTem = SHMepLengthComfig.GetAllMepLengthTemplates(StressCalLogic.SHHistoryLengthConfigFileName());
            if (null == listMepLengthTem)
            {
                return false;
            }

            Dictionary<string, XMLMepLengthTem> dictMepLengthTem = new Dictionary<string, XMLMepLengthTem>();
            foreach (XMLMepLengthTem item in listMepLengthTem)
            {
                dictMepLengthTem.Add(item.SHElementId, item);
            }

            if (!dictMepLengthTem.ContainsKey(m_SHList[0].InstanceID))
            {
                return false;
            }

            XMLMepLengthTem mepLengtModel = dictMepLengthTem[m_SHList[0].InstanceID];

            //现有管道配置
            PipeLineInfo pipeInfo = null;
            foreach (PipeLineInfo pipeline in mepLengtModel.PipeLengthInfos)
            {
                if (pipeline.PipeId != pipeId)
                {
                    continue;
                }
                pipeInfo = pipeline;
            }

            //没有找到管道配置，保存了历史负重，直接返回
            if (null == pipeInfo)
            {
                return false;
            }

            //获取一下配置路段的负荷配置
            XMLPipeLength pipeLength = null;
            foreach (XMLPipeLength storedLength in pipeInfo.ValueList)
            {
                if (storedLength.Type != loadType)
                {
                    continue;
                }
                pipeLength = storedLength;
            }

            //但是没有对应的数据，直接返回，历史记录不用管了
            if (null == pipeLength)
            {
                return false;
            }

            length = pipeLength.DefLength;

            return true;
        }

        /// <summary>
        /// Returns true only when every load type of every MEP load passes GetMepLengthHistoryData;
        /// the first miss returns false. When m_mepLoadList is empty, the support record existing
        /// is enough. Each inner call reloads the history file.
        /// </summary>
        private bool CanUseMepLengthHistoryData()
        {
            List<XMLMepLengthTem> listMepLengthTem = SHMepLengthComfig.GetAllMepLengthTemplates(StressCalLogic.SHHistoryLengthConfigFileName());
            if (null == listMepLengthTem)
            {
                return false;
            }

            Dictionary<string, XMLMepLengthTem> dictMepLengthTem = new Dictionary<string, XMLMepLengthTem>();
            foreach (XMLMepLengthTem item in listMepLengthTem)
            {
                dictMepLengthTem.Add(item.SHElementId, item);
            }

            if (!dictMepLengthTem.ContainsKey(m_SHList[0].InstanceID))
            {
                return false;
            }

            foreach (var item in m_CalModel.m_mepLoadList)
            {
                MEPLoad mepLoad = item.Value;
                foreach (var basicLoadPair in mepLoad.m_loadList)
                {
                    string pipeId = mepLoad.MepModelData.UniqueIdentify();
                    double unitMass = mepLoad.loadUnitMass.UnitMass;
                    int loadType = basicLoadPair.Key;
                    // The load's current LoadSpace is passed as the default span that the stored
                    // DefLength must match.
                    double defLength = basicLoadPair.Value.LoadSpace;
                    double factor, len;
                    if (false == GetMepLengthHistoryData(pipeId, unitMass, loadType, defLength, out factor, out len))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Copies only Name, UniqueID and Density. A null input yields null rather than an empty
        /// material.
        /// </summary>
        private XMLMaterial CoverteToXMLMaterial(MaterialProperty materialPro)
        {
            if (materialPro == null)
            {
                return null;
            }

            return new XMLMaterial()
            {
                Name = materialPro.Name,
                UniqueID = materialPro.UniqueID,
                Density = materialPro.Density,
            };
        }

        private bool CheckLoadData()
        {
            return false;
        }

        /// <summary>
        /// Commits any pending edit in MepLoadBasicGrid before reading the selection. If the
        /// current item belongs to the detail table, its parent row is used instead. LoadBasicView
        /// is rebuilt and announced only when the selected row actually changes. Reselecting the
        /// same row only moves m_mepLoadIndex from 0 to 1.
        /// </summary>
        public void MepLoadGrid_SelectionChanged(object sender, DataGridSelectionChangedEventArgs e)
        {
            if (sender == null)
            {
                return;
            }

            m_stressCalUI.MepLoadBasicGrid.EndEdit();
            DataGridControl dg = (DataGridControl)sender;
            // The cast throws InvalidCastException if the current item is not a DataRowView.
            DataRowView drv = (DataRowView)dg.CurrentContext.CurrentItem;

            if(drv != null && drv.DataView.Table.TableName == TK.LOAD_DETAIL_TABLE_NAME)
            {
                //有可能选择的是一个明细项目，这时的明细项目就是上一层级
                drv = (DataRowView)dg.CurrentContext.ParentItem;
            }

            if (drv != null)
            {
                if (m_selectedRow != drv)
                {
                    // Unboxing to int requires the id column to hold int values.
                    m_mepLoadIndex = (int)drv[TK.MEP_LOAD_ID_NO];
                    m_selectedRow = drv;
                    LoadBasicView = m_selectedRow.CreateChildView(TK.LOAD_BASIC_PARENTTOCHILED);
                    OnPropertyChanged("LoadBasicView");
                }
                else
                {
                    if(m_mepLoadIndex == 0)
                    {
                        m_mepLoadIndex = 1;
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the current basic load row in m_SelectedLoadBasicRow; a null current item is
        /// stored as null.
        /// </summary>
        public void LoadBasicDataChange_SelectionChanged(object sender, DataGridSelectionChangedEventArgs e)
        {
            if (sender == null)
            {
                return;
            }

            DataGridControl dg = (DataGridControl)sender;
            DataRowView drv = (DataRowView)dg.CurrentContext.CurrentItem;

            if (drv != m_SelectedLoadBasicRow)
            {
                m_SelectedLoadBasicRow = drv;
            }
        }
  
        public void FamilySymbolDataView_EditCommitted(object sender, DataGridItemEventArgs e)
        {
        }
        /// <summary>
        /// Appends one row per load type of mepLoad to the shared m_loadBasicData and returns that
        /// same table. Rows are not cleared here, so repeated calls add to it. Labels come from the
        /// key: 0 gives G, or Q when LoadRange &gt; 0; 1 gives F; 2 gives El; any other key gives
        /// Ec. For example, rowNo 3, key 0 and LoadRange 0 give "G3".
        /// </summary>
        public DataTable GetLoadBasicData(MEPLoad mepLoad, int rowNo, bool canUseHistoryData, bool saveDefLength)
        {
            if (null == mepLoad)
            {
                return null;
            }
            System.Resources.ResourceManager rm = SHCommonSettings.SHResourceManager;
            foreach (var item in mepLoad.m_loadList)
            {
                DataRow row = m_loadBasicData.NewRow();
                row[TK.LOAD_BASIC_PARENT_NO] = rowNo;
                row[TK.MEP_BASIC_LOAD_Type] = item.Key;
                // Negative or zero mass and span are clamped to 0 in the model itself, not only in
                // the displayed row.
                if(item.Value.LoadMass <= 0)
                {
                    item.Value.LoadMass = 0;
                }
                if(item.Value.LoadSpace <= 0)
                {
                    item.Value.LoadSpace = 0;
                }

                if (item.Key == 0)
                {
                    row[TK.MEP_LOAD_NO] = "G" + rowNo;
                    if (mepLoad.LoadRange > 0)
                    {
                        row[TK.MEP_LOAD_NO] = "Q" + rowNo;
                    }

                    row[TK.MEP_BASIC_LOAD_Name] = rm.GetString("UI_Gravity_Load");
                }
                else if (item.Key == 1)
                {
                    row[TK.MEP_LOAD_NO] = "F" + rowNo;
                    row[TK.MEP_BASIC_LOAD_Name] = rm.GetString("UI_Horizontal_Load");
                }
                else if (item.Key == 2)
                {
                    row[TK.MEP_LOAD_NO] = "El" + rowNo;
                    row[TK.MEP_BASIC_LOAD_Name] = rm.GetString("UI_Seismic_Load");
                }
                else
                {
                    row[TK.MEP_LOAD_NO] = "Ec" + rowNo;
                    row[TK.MEP_BASIC_LOAD_Name] = rm.GetString("UI_Seismic_Load");
                }

                //单位质量,并经过3位小数，四舍五入
                double unitWeight = item.Value.LoadMass;
                row[TK.MEP_LOAD_MASS] = Math.Round(unitWeight,3);
                double fLoadValue = 0;
                string strLoad = ""; 
                bool bCanGetValue = false;
                double dLoadRange = mepLoad.LoadRange;
                int iLoadType = item.Key;
                // Load type 2 gets no load value on this path, so its value cell stays empty
                // unless the history branch fills it.
                if (iLoadType != 2)
                {
                    bCanGetValue = item.Value.GetLoadValue(dLoadRange, ref fLoadValue, ref strLoad);
                }              
                if (true == bCanGetValue)
                {
                    //载荷值
                    // N/m在界面上会以N mm为单位，并经过3位小数，四舍五入
                    row[TK.MEP_LOAD_VALUE] = Math.Round(fLoadValue, 3) + strLoad;
                }

                //管道跨度
                //去掉 mm 
                double laodSpace = item.Value.LoadSpace;
                // LoadSpace is held in millimetres and shown in metres to three decimals: 1500
                // becomes 1.5.
                row[TK.MEP_LOAD_SPACE] = Math.Round(laodSpace /1000, 3 );

                //载荷系数
                //负载/载荷系数
                double laodFacotr = item.Value.LoadFactor;
                row[TK.MEP_LOAD_FACTOR] = Math.Round(laodFacotr, 3);

                double factor, length;
                //是否可以用之前的设置作为默认值
                if (canUseHistoryData == true && GetMepLengthHistoryData(mepLoad.MepModelData.UniqueIdentify(), mepLoad.loadUnitMass.UnitMass, item.Key, laodSpace, out factor, out length) == true)
                {
                    //载荷系数
                    //负载/载荷系数
                    row[TK.MEP_LOAD_SPACE] = Math.Round(length/1000, 3);
                    row[TK.MEP_LOAD_FACTOR] = Math.Round(factor, 3);

                    //必须设置的吧， 否则当时使用的历史的负荷配置
                    item.Value.LoadSpace = length;
                    item.Value.LoadFactor = factor;
                    // The model is updated too, so later calculations use the stored span. Mass is
                    // unit mass × length × factor × 0.001: for example, 10 × 1500 × 1.2 × 0.001 =
                    // 18.
                    item.Value.LoadMass = mepLoad.loadUnitMass.GetUnitMass() * length * factor * 0.001;
                    row[TK.MEP_LOAD_MASS] = Math.Round(item.Value.LoadMass, 3);
                    
                    //载荷值
                    //N/m在界面上会以N mm为单位，并经过3位小数，四舍五入
                    if(item.Value.GetLoadValue(dLoadRange, ref fLoadValue, ref strLoad) == true)
                    {
                        row[TK.MEP_LOAD_VALUE] = Math.Round(fLoadValue, 3) + strLoad;
                    }
                }
                else
                {
                    //以默认值保存一个新的历史配置
                    SaveMepLengthHistoryData(rowNo, mepLoad.MepModelData.UniqueIdentify(), item.Key, saveDefLength, true);
                }

                // The row is added only after all its cells, history ones included, are set.
                m_loadBasicData.Rows.Add(row);
            }

            return m_loadBasicData;
        }
    }
}
