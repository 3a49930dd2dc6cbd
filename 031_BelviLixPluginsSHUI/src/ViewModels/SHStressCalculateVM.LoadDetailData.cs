/*
 * Builds the detail rows for one MEP load and appends them to the shared load-detail table, each
 * tagged with the caller's parent row number. GetLoadDetailData picks a branch from the model's
 * system type: piping, ducting or electrical. It adds one row for each material that is present
 * and one row for each numeric parameter. In the same pass it records each material and each
 * rounded parameter value in the view model's lookup collections, so later choice lists can offer
 * them. Rows and lookups build up across calls, because nothing here clears them.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Text;
using ZalveZo;
using BrabeRex;
using BelviLix.Plugins.SH.UI;
using BelviLix.Plugins.SH.UI.Views;
using BrabeRex;
using Image = System.Drawing.Image;
using ListView = System.Windows.Controls.ListView;
using ListViewItem = System.Windows.Controls.ListViewItem;
using MessageBox = System.Windows.MessageBox;
using TreeView = System.Windows.Controls.TreeView;
using TreeViewItem = System.Windows.Controls.TreeViewItem;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    internal partial class SHStressCalculateVM : CBaseViewModel
    {
        /// <summary>
        /// Returns the shared m_loadDetaildata table itself, not a new table, with this load's rows
        /// appended. It returns null when the load or the resource manager is missing. If the
        /// system type matches no branch, nothing is added and the table comes back unchanged.
        /// </summary>
        public DataTable GetLoadDetailData(MEPLoad mepLoad, int rowNo)
        {
            // With no load there is nothing to describe, so the table is not touched.
            if (null == mepLoad)
            {
                return null;
            }

            ResourceManager rm = SHCommonSettings.SHResourceManager;
            // Every row label comes from this resource manager, so no rows are built without it.
            if (null == rm)
            {
                return null;
            }
            // A single row variable is reused for each new row, and it is reassigned by NewRow
            // before each use.
            DataRow row;
            MEPModelData mepModel = mepLoad.MepModelData;
            // User-defined unit masses and IFC objects get hidden detail rows, because every row
            // below stores the negation of this flag as its visibility.
            bool bUserDefine = mepLoad.loadUnitMass.IsUserDefined() || mepLoad.MepModelData.bIFCObject;
            // The pipe branch needs both the piping system type and a PipeData model. A piping
            // type with any other model class falls through to the later checks.
            if (mepModel.SystemType == MEPSystem.HVAC_PIPING && mepModel is PipeData)//Pipe
            {
                // These two hold the insulation thickness, raw and rounded, for the thickness
                // lookup further down this branch.
                double pdParam = 0;
                string strParam = "";
                // The material's UniqueID is stored as the cell value so it can be matched against
                // the lookup collections filled just below. The row counts as available only when
                // the material has a positive density.
                if (mepLoad.loadUnitMass.MepMaterial != null)
                {
                    MaterialProperty mp = mepLoad.loadUnitMass.MepMaterial;
                    row = m_loadDetaildata.NewRow();
                    row[TK.LOAD_DETAIL_PARENT_NO] = rowNo;
                    row[TK.LOAD_DETAIL_VISIBILITY] = !bUserDefine;
                    row[TK.LOAD_DETAIL_NAME] = rm.GetString(TK.LOAD_PIPE_MATERIAL);
                    row[TK.LOAD_DETAIL_VALUE] = mp.UniqueID;
                    row[TK.LOAD_DETAIL_KEY] = TK.LOAD_PIPE_MATERIAL_KEY;
                    row[TK.LOAD_DETAIL_AVAILABLE] = mp.Density > 0;
                    m_loadDetaildata.Rows.Add(row);
                    // The first MaterialProperty seen for a UniqueID is kept. Later loads with the
                    // same ID do not replace it.
                    if (m_dicUniqueIDToMaterial.ContainsKey(mp.UniqueID) == false)
                    {
                        m_dicUniqueIDToMaterial.Add(mp.UniqueID, mp);
                    }
                    // The ID list and the material list for this key are added to under the same
                    // check, so they stay in step with each other. The code indexes these
                    // collections directly, so the entry for this key must already exist.
                    if (m_dicMepTypeToUniqueIDs[TK.LOAD_PIPE_MATERIAL_KEY].Contains(mp.UniqueID) == false)
                    {
                        m_dicMepTypeToUniqueIDs[TK.LOAD_PIPE_MATERIAL_KEY].Add(mp.UniqueID);
                        m_dicMepTypeToMaterail[TK.LOAD_PIPE_MATERIAL_KEY].Add(mp);
                    }
                }
                // The medium row follows the same steps under the medium key, also needing a
                // positive density to be available.
                if (mepLoad.loadUnitMass.MediumMaterial != null)
                {
                    MaterialProperty mp = mepLoad.loadUnitMass.MediumMaterial;
                    row = m_loadDetaildata.NewRow();
                    row[TK.LOAD_DETAIL_PARENT_NO] = rowNo;
                    row[TK.LOAD_DETAIL_VISIBILITY] = !bUserDefine;
                    row[TK.LOAD_DETAIL_NAME] = rm.GetString(TK.LOAD_MEDIUM_MATERIAL);
                    row[TK.LOAD_DETAIL_VALUE] = mp.UniqueID;
                    row[TK.LOAD_DETAIL_KEY] = TK.LOAD_PIPE_MEDIUM_MATERIAL_KEY;
                    row[TK.LOAD_DETAIL_AVAILABLE] = mp.Density > 0;
                    m_loadDetaildata.Rows.Add(row);
                    if (m_dicUniqueIDToMaterial.ContainsKey(mp.UniqueID) == false)
                    {
                        m_dicUniqueIDToMaterial.Add(mp.UniqueID, mp);
                    }
                    if (m_dicMepTypeToUniqueIDs[TK.LOAD_PIPE_MEDIUM_MATERIAL_KEY].Contains(mp.UniqueID) == false)
                    {
                        m_dicMepTypeToUniqueIDs[TK.LOAD_PIPE_MEDIUM_MATERIAL_KEY].Add(mp.UniqueID);
                        m_dicMepTypeToMaterail[TK.LOAD_PIPE_MEDIUM_MATERIAL_KEY].Add(mp);
                    }
                }
                // Insulation is available at a density of zero or more, so a zero-density
                // insulation still counts, unlike the pipe and medium rows.
                if (mepLoad.loadUnitMass.InsulationMaterial != null)
                {
                    MaterialProperty mp = mepLoad.loadUnitMass.InsulationMaterial;
                    row = m_loadDetaildata.NewRow();
                    row[TK.LOAD_DETAIL_PARENT_NO] = rowNo;
                    row[TK.LOAD_DETAIL_VISIBILITY] = !bUserDefine;
                    row[TK.LOAD_DETAIL_NAME] = rm.GetString(TK.LOAD_INSULATION_MATERIAL);
                    row[TK.LOAD_DETAIL_VALUE] = mp.UniqueID;
                    row[TK.LOAD_DETAIL_KEY] = TK.LOAD_PIPE_INSULATION_MATERIAL_KEY;
                    row[TK.LOAD_DETAIL_AVAILABLE] = mp.Density >= 0;
                    m_loadDetaildata.Rows.Add(row);
                    if (m_dicUniqueIDToMaterial.ContainsKey(mp.UniqueID) == false)
                    {
                        m_dicUniqueIDToMaterial.Add(mp.UniqueID, mp);
                    }
                    if (m_dicMepTypeToUniqueIDs[TK.LOAD_PIPE_INSULATION_MATERIAL_KEY].Contains(mp.UniqueID) == false)
                    {
                        m_dicMepTypeToUniqueIDs[TK.LOAD_PIPE_INSULATION_MATERIAL_KEY].Add(mp.UniqueID);
                        m_dicMepTypeToMaterail[TK.LOAD_PIPE_INSULATION_MATERIAL_KEY].Add(mp);
                    }
                }
                // The insulation thickness row is added even when there is no insulation material.
                // Its availability is set only when insulation exists with a positive density;
                // otherwise that cell is left unset and keeps the column's default.
                row = m_loadDetaildata.NewRow();
                row[TK.LOAD_DETAIL_PARENT_NO] = rowNo;
                row[TK.LOAD_DETAIL_VISIBILITY] = !bUserDefine;
                row[TK.LOAD_DETAIL_NAME] = rm.GetString(TK.LOAD_INSULATION_THICKNESS);
                // The value is rounded to three places and then turned into text using the current
                // culture. For example, 12.34567 becomes "12.346" and 5.0 becomes "5".
                row[TK.LOAD_DETAIL_VALUE] = Math.Round(mepLoad.loadUnitMass.Parameter1, 3).ToString();
                row[TK.LOAD_DETAIL_KEY] = TK.LOAD_PIPE_INSULATION_THICKNESS_KEY;
                if (mepLoad.loadUnitMass.InsulationMaterial != null)
                {
                    if (mepLoad.loadUnitMass.InsulationMaterial.Density > 0)
                    {
                        // A thickness of zero still counts as available here, because the test is
                        // greater than or equal to zero.
                        row[TK.LOAD_DETAIL_AVAILABLE] = mepLoad.loadUnitMass.Parameter1 >= 0;
                    }
                }
                m_loadDetaildata.Rows.Add(row);

                // This thickness option is recorded under a per-key collection. The rounded text
                // is passed as both the first and second constructor arguments, and the raw value
                // is passed third.
                pdParam = mepLoad.loadUnitMass.Parameter1;
                strParam = Math.Round(mepLoad.loadUnitMass.Parameter1, 3).ToString();
                // The first value seen for a key creates that key's collection, seeded with the
                // value. Later values take the else path.
                if (m_dicDetailTypeToMaterail.ContainsKey(TK.LOAD_PIPE_INSULATION_THICKNESS_KEY) == false)
                {
                    var mp = new ObservableCollection<MaterialProperty>();
                    mp.Add(new MaterialProperty(strParam, strParam, pdParam));
                    m_dicDetailTypeToMaterail.Add(TK.LOAD_PIPE_INSULATION_THICKNESS_KEY, mp);
                }
                else
                {
                    bool bIsExist = false;
                    // Duplicates are found by comparing the rounded text, so 2.0004 and 2.0001
                    // both give "2", and only the first of them is stored.
                    foreach(var mp in m_dicDetailTypeToMaterail[TK.LOAD_PIPE_INSULATION_THICKNESS_KEY])
                    {
                        if(mp.UniqueID == strParam)
                        {
                            bIsExist = true;
                            break;
                        }
                    }
                    if(!bIsExist)
                    {
                        m_dicDetailTypeToMaterail[TK.LOAD_PIPE_INSULATION_THICKNESS_KEY].Add(new MaterialProperty(strParam, strParam, pdParam));
                        m_dicDetailTypeToMaterail[TK.LOAD_PIPE_INSULATION_THICKNESS_KEY].OrderBy(item => item.Density);
                    }
                }
            }
            else if (mepModel.SystemType == MEPSystem.HVAC_DUCTING && mepModel is DuctData)//Duct
            {
                // The duct branch has its own row order: material, duct thickness, insulation
                // material, medium, then insulation thickness. The keys are separate from the pipe
                // keys, so pipe and duct lookups never mix.
                if (mepLoad.loadUnitMass.MepMaterial != null)
                {
                    MaterialProperty mp = mepLoad.loadUnitMass.MepMaterial;
                    row = m_loadDetaildata.NewRow();
                    row[TK.LOAD_DETAIL_PARENT_NO] = rowNo;
                    row[TK.LOAD_DETAIL_VISIBILITY] = !bUserDefine;
                    row[TK.LOAD_DETAIL_NAME] = rm.GetString(TK.LOAD_DUCT_MATERIAL);
                    row[TK.LOAD_DETAIL_VALUE] = mp.UniqueID;
                    row[TK.LOAD_DETAIL_KEY] = TK.LOAD_DUCT_MATERIAL_KEY;
                    // The duct material, like the pipe material, needs a positive density to be
                    // available.
                    row[TK.LOAD_DETAIL_AVAILABLE] = mp.Density > 0;
                    m_loadDetaildata.Rows.Add(row);
                    if (m_dicUniqueIDToMaterial.ContainsKey(mp.UniqueID) == false)
                    {
                        m_dicUniqueIDToMaterial.Add(mp.UniqueID, mp);
                    }
                    if (m_dicMepTypeToUniqueIDs[TK.LOAD_DUCT_MATERIAL_KEY].Contains(mp.UniqueID) == false)
                    {
                        m_dicMepTypeToUniqueIDs[TK.LOAD_DUCT_MATERIAL_KEY].Add(mp.UniqueID);
                        m_dicMepTypeToMaterail[TK.LOAD_DUCT_MATERIAL_KEY].Add(mp);
                    }
                }

                // The duct wall thickness comes from Parameter2, while insulation thickness uses
                // Parameter1. This row is always added and counts as available only for a value
                // above zero.
                row = m_loadDetaildata.NewRow();
                row[TK.LOAD_DETAIL_PARENT_NO] = rowNo;
                row[TK.LOAD_DETAIL_VISIBILITY] = !bUserDefine;
                row[TK.LOAD_DETAIL_NAME] = rm.GetString(TK.LOAD_DUCT_THICKNESS);
                row[TK.LOAD_DETAIL_VALUE] = Math.Round(mepLoad.loadUnitMass.Parameter2, 3).ToString();
                row[TK.LOAD_DETAIL_KEY] = TK.LOAD_DUCT_THICKNESS_KEY;
                row[TK.LOAD_DETAIL_AVAILABLE] = mepLoad.loadUnitMass.Parameter2 > 0;
                m_loadDetaildata.Rows.Add(row);

                // Duct insulation uses the same zero-or-more density rule as pipe insulation. The
                // visibility and parent cells are set in the reverse order here, which makes no
                // difference to the row.
                if (mepLoad.loadUnitMass.InsulationMaterial != null)
                {
                    MaterialProperty mp = mepLoad.loadUnitMass.InsulationMaterial;
                    row = m_loadDetaildata.NewRow();
                    row[TK.LOAD_DETAIL_VISIBILITY] = !bUserDefine;
                    row[TK.LOAD_DETAIL_PARENT_NO] = rowNo;
                    row[TK.LOAD_DETAIL_NAME] = rm.GetString(TK.LOAD_INSULATION_MATERIAL);
                    row[TK.LOAD_DETAIL_VALUE] = mp.UniqueID;
                    row[TK.LOAD_DETAIL_KEY] = TK.LOAD_DUCT_INSULATION_MATERIAL_KEY;
                    row[TK.LOAD_DETAIL_AVAILABLE] = mp.Density >= 0;
                    m_loadDetaildata.Rows.Add(row);
                    if (m_dicUniqueIDToMaterial.ContainsKey(mp.UniqueID) == false)
                    {
                        m_dicUniqueIDToMaterial.Add(mp.UniqueID, mp);
                    }
                    if (m_dicMepTypeToUniqueIDs[TK.LOAD_DUCT_INSULATION_MATERIAL_KEY].Contains(mp.UniqueID) == false)
                    {
                        m_dicMepTypeToUniqueIDs[TK.LOAD_DUCT_INSULATION_MATERIAL_KEY].Add(mp.UniqueID);
                        m_dicMepTypeToMaterail[TK.LOAD_DUCT_INSULATION_MATERIAL_KEY].Add(mp);
                    }
                }
                // The duct medium is added after the insulation, so it appears below it in the
                // table. It needs a positive density to be available.
                if (mepLoad.loadUnitMass.MediumMaterial != null)
                {
                    MaterialProperty mp = mepLoad.loadUnitMass.MediumMaterial;
                    row = m_loadDetaildata.NewRow();
                    row[TK.LOAD_DETAIL_VISIBILITY] = !bUserDefine;
                    row[TK.LOAD_DETAIL_PARENT_NO] = rowNo;
                    row[TK.LOAD_DETAIL_NAME] = rm.GetString(TK.LOAD_MEDIUM_MATERIAL);
                    row[TK.LOAD_DETAIL_VALUE] = mp.UniqueID;
                    row[TK.LOAD_DETAIL_KEY] = TK.LOAD_DUCT_MEDIUM_MATERIAL_KEY;
                    row[TK.LOAD_DETAIL_AVAILABLE] = mp.Density > 0;
                    m_loadDetaildata.Rows.Add(row);
                    if (m_dicUniqueIDToMaterial.ContainsKey(mp.UniqueID) == false)
                    {
                        m_dicUniqueIDToMaterial.Add(mp.UniqueID, mp);
                    }
                    if (m_dicMepTypeToUniqueIDs[TK.LOAD_DUCT_MEDIUM_MATERIAL_KEY].Contains(mp.UniqueID) == false)
                    {
                        m_dicMepTypeToUniqueIDs[TK.LOAD_DUCT_MEDIUM_MATERIAL_KEY].Add(mp.UniqueID);
                        m_dicMepTypeToMaterail[TK.LOAD_DUCT_MEDIUM_MATERIAL_KEY].Add(mp);
                    }
                }
                // As in the pipe branch, the insulation thickness row is always added. Its
                // availability is set only when an insulation material with a positive density is
                // present.
                row = m_loadDetaildata.NewRow();
                row[TK.LOAD_DETAIL_VISIBILITY] = !bUserDefine;
                row[TK.LOAD_DETAIL_PARENT_NO] = rowNo;
                row[TK.LOAD_DETAIL_NAME] = rm.GetString(TK.LOAD_INSULATION_THICKNESS);
                row[TK.LOAD_DETAIL_VALUE] = Math.Round(mepLoad.loadUnitMass.Parameter1, 3).ToString();
                row[TK.LOAD_DETAIL_KEY] = TK.LOAD_DUCT_INSULATION_THICKNESS_KEY;
                if (mepLoad.loadUnitMass.InsulationMaterial != null)
                {
                    if (mepLoad.loadUnitMass.InsulationMaterial.Density > 0)
                    {
                        row[TK.LOAD_DETAIL_AVAILABLE] = mepLoad.loadUnitMass.Parameter1 >= 0;
                    }
                }
                m_loadDetaildata.Rows.Add(row);

                // This records the insulation thickness option under the duct key, removing
                // duplicates by its rounded text.
                double pdParam = mepLoad.loadUnitMass.Parameter1;
                string strParam = Math.Round(mepLoad.loadUnitMass.Parameter1, 3).ToString();
                if (m_dicDetailTypeToMaterail.ContainsKey(TK.LOAD_DUCT_INSULATION_THICKNESS_KEY) == false)
                {
                    var mp = new ObservableCollection<MaterialProperty>();
                    mp.Add(new MaterialProperty(strParam, strParam, pdParam));
                    m_dicDetailTypeToMaterail.Add(TK.LOAD_DUCT_INSULATION_THICKNESS_KEY, mp);
                }
                else
                {
                    bool bIsExist = false;
                    foreach (var mp in m_dicDetailTypeToMaterail[TK.LOAD_DUCT_INSULATION_THICKNESS_KEY])
                    {
                        if (mp.UniqueID == strParam)
                        {
                            bIsExist = true;
                            break;
                        }
                    }
                    if (!bIsExist)
                    {
                        m_dicDetailTypeToMaterail[TK.LOAD_DUCT_INSULATION_THICKNESS_KEY].Add(new MaterialProperty(strParam, strParam, pdParam));
                        m_dicDetailTypeToMaterail[TK.LOAD_DUCT_INSULATION_THICKNESS_KEY].OrderBy(item => item.Density);
                    }
                }
 
                {
                    // The inner block reuses the pdParam and strParam variables declared just
                    // above, now loading them with Parameter2. This records the wall thickness
                    // options separately from the insulation thickness options.
                    pdParam = mepLoad.loadUnitMass.Parameter2;
                    strParam = Math.Round(mepLoad.loadUnitMass.Parameter2, 3).ToString();
                    if (m_dicDetailTypeToMaterail.ContainsKey(TK.LOAD_DUCT_THICKNESS_KEY) == false)
                    {
                        var mp = new ObservableCollection<MaterialProperty>();
                        mp.Add(new MaterialProperty(strParam, strParam, pdParam));
                        m_dicDetailTypeToMaterail.Add(TK.LOAD_DUCT_THICKNESS_KEY, mp);
                    }
                    else
                    {
                        bool bIsExist = false;
                        foreach (var mp in m_dicDetailTypeToMaterail[TK.LOAD_DUCT_THICKNESS_KEY])
                        {
                            if (mp.UniqueID == strParam)
                            {
                                bIsExist = true;
                                break;
                            }
                        }
                        if (!bIsExist)
                        {
                            m_dicDetailTypeToMaterail[TK.LOAD_DUCT_THICKNESS_KEY].Add(new MaterialProperty(strParam, strParam, pdParam));
                            m_dicDetailTypeToMaterail[TK.LOAD_DUCT_THICKNESS_KEY].OrderBy(item => item.Density);
                        }
                    }
                }
            }
            else if (mepModel.SystemType == MEPSystem.HVAC_ELECTRICAL)//Cable tray
            {
                // The cable unit mass comes from Parameter1 and counts as available only when
                // above zero.
                row = m_loadDetaildata.NewRow();
                row[TK.LOAD_DETAIL_VISIBILITY] = !bUserDefine;
                row[TK.LOAD_DETAIL_PARENT_NO] = rowNo;
                row[TK.LOAD_DETAIL_NAME] = rm.GetString(TK.LOAD_CABLE_UNIT_MASS);
                row[TK.LOAD_DETAIL_VALUE] = Math.Round(mepLoad.loadUnitMass.Parameter1, 3).ToString();
                row[TK.LOAD_DETAIL_KEY] = TK.LOAD_CABLE_UNIT_MASS_KEY;
                row[TK.LOAD_DETAIL_AVAILABLE] = mepLoad.loadUnitMass.Parameter1 > 0;
                m_loadDetaildata.Rows.Add(row);

                // The tray unit mass comes from Parameter2 and follows the same above-zero rule as
                // the cable unit mass.
                row = m_loadDetaildata.NewRow();
                row[TK.LOAD_DETAIL_VISIBILITY] = !bUserDefine;
                row[TK.LOAD_DETAIL_PARENT_NO] = rowNo;
                row[TK.LOAD_DETAIL_NAME] = rm.GetString(TK.LOAD_TRAY_UNIT_MASS);
                row[TK.LOAD_DETAIL_VALUE] = Math.Round(mepLoad.loadUnitMass.Parameter2, 3).ToString();
                row[TK.LOAD_DETAIL_KEY] = TK.LOAD_TRAY_UNIT_MASS_KEY;
                row[TK.LOAD_DETAIL_AVAILABLE] = mepLoad.loadUnitMass.Parameter2 > 0;
                m_loadDetaildata.Rows.Add(row);

                {
                    // Each block is scoped on its own so that it can declare its own pdParam and
                    // strParam. This one records the cable unit mass by its rounded text.
                    double pdParam = mepLoad.loadUnitMass.Parameter1;
                    string strParam = Math.Round(mepLoad.loadUnitMass.Parameter1, 3).ToString();
                    if (m_dicDetailTypeToMaterail.ContainsKey(TK.LOAD_CABLE_UNIT_MASS_KEY) == false)
                    {
                        var mp = new ObservableCollection<MaterialProperty>();
                        mp.Add(new MaterialProperty(strParam, strParam, pdParam));
                        m_dicDetailTypeToMaterail.Add(TK.LOAD_CABLE_UNIT_MASS_KEY, mp);
                    }
                    else
                    {
                        bool bIsExist = false;
                        foreach (var mp in m_dicDetailTypeToMaterail[TK.LOAD_CABLE_UNIT_MASS_KEY])
                        {
                            if (mp.UniqueID == strParam)
                            {
                                bIsExist = true;
                                break;
                            }
                        }
                        if (!bIsExist)
                        {
                            m_dicDetailTypeToMaterail[TK.LOAD_CABLE_UNIT_MASS_KEY].Add(new MaterialProperty(strParam, strParam, pdParam));
                            m_dicDetailTypeToMaterail[TK.LOAD_CABLE_UNIT_MASS_KEY].OrderBy(item => item.Density);
                        }
                    }
                }
                {
                    // This block records the tray unit mass under its own key in the same way, so
                    // the cable and tray values never share a collection.
                    double pdParam = mepLoad.loadUnitMass.Parameter2;
                    string strParam = Math.Round(mepLoad.loadUnitMass.Parameter2, 3).ToString();
                    if (m_dicDetailTypeToMaterail.ContainsKey(TK.LOAD_TRAY_UNIT_MASS_KEY) == false)
                    {
                        var mp = new ObservableCollection<MaterialProperty>();
                        mp.Add(new MaterialProperty(strParam, strParam, pdParam));
                        m_dicDetailTypeToMaterail.Add(TK.LOAD_TRAY_UNIT_MASS_KEY, mp);
                    }
                    else
                    {
                        bool bIsExist = false;
                        foreach (var mp in m_dicDetailTypeToMaterail[TK.LOAD_TRAY_UNIT_MASS_KEY])
                        {
                            if (mp.UniqueID == strParam)
                            {
                                bIsExist = true;
                                break;
                            }
                        }
                        if (!bIsExist)
                        {
                            m_dicDetailTypeToMaterail[TK.LOAD_TRAY_UNIT_MASS_KEY].Add(new MaterialProperty(strParam, strParam, pdParam));
                            m_dicDetailTypeToMaterail[TK.LOAD_TRAY_UNIT_MASS_KEY].OrderBy(item => item.Density);
                        }
                    }
                    }
            }

            // All branches end here, and the caller receives the same shared table it may already
            // be holding from earlier calls.
            return m_loadDetaildata;
        }
    }
}
