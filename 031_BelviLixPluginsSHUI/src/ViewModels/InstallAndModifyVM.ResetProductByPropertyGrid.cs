/*
 * Applies one edited property-grid value to the selected product m_selectedSH and, when bulk
 * update is on, to the products in m_otherSHs, then recalculates what that edit affects. The
 * property's Category picks the path: geometry parameters, position parameters, sub-part
 * specifications or the per-pipe insulation flag; other categories get no handling beyond the
 * opening snapshot. Parameter values are captured before the edit and compared with fresh values
 * afterwards, using a 0.01 tolerance, and the first kind of change found decides which calculate,
 * part-position and install-info steps run. Most paths end with resetGeometry and
 * resetProductInfo, mark m_hasChangedLocation and return, so the order of the checks matters.
 */
using BelviLix.Plugins.SH.UI.Common;
using BrabeRex;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ZalveZo;
using BeldeNia;
using BelviLix.Plugins.SH.UI.Views;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    partial class InstallAndModifyVM : CBaseViewModel
    {
        /// <summary>
        /// reset product by changed parameter in propertygrid
        /// </summary>
        private void resetProductByPropertyGrid(Property property)
        {
            // Snapshot of every parameter before the edit; each later branch compares against it.
            // TryGetValue leaves a missing key's value at 0, so a key absent both before and after
            // compares 0 with 0 and never counts as a change.
            Dictionary<string, double> oldAllParams = m_selectedSH.GetAllParameters();
            double oldLT = 0;
            oldAllParams.TryGetValue(SHPredefinedParam.pLT, out oldLT);
            double oldRT = 0;
            oldAllParams.TryGetValue(SHPredefinedParam.pRT, out oldRT);
            double oldVT = 0;
            oldAllParams.TryGetValue(SHPredefinedParam.pVT, out oldVT);

            double oldFH0 = 0;
            oldAllParams.TryGetValue(SHPredefinedParam.pFH0, out oldFH0);
            double oldFH1 = 0;
            oldAllParams.TryGetValue(SHPredefinedParam.pFH1, out oldFH1);
            double oldWT = 0;
            // The thickness snapshot prefers pWT and uses pB_W only when pWT is absent; with
            // neither key oldWT stays 0. newWT is read in the same order below, so both sides use
            // the same key as long as the key set does not change.
            if (oldAllParams.ContainsKey(SHPredefinedParam.pWT))
            {
                oldAllParams.TryGetValue(SHPredefinedParam.pWT, out oldWT);
            }
            else if (oldAllParams.ContainsKey(SHPredefinedParam.pB_W))
            {
                oldAllParams.TryGetValue(SHPredefinedParam.pB_W, out oldWT);
            }

            // One parameter snapshot per other product, in the same order as m_otherSHs. The index
            // loops below read oldOtherSHsParams[index] for m_otherSHs[index], so they rely on
            // isNeedToUpdateSHInBulk giving the same answer and on m_otherSHs not changing during
            // this call.
            List<Dictionary<string, double>> oldOtherSHsParams = new List<Dictionary<string, double>>();

            List<List<ShRootInstallInfo>> oldOtherSHRootInstallList = new List<List<ShRootInstallInfo>>();
            if (isNeedToUpdateSHInBulk())
            {
                foreach (var other in m_otherSHs)
                {
                    oldOtherSHsParams.Add(other.GetAllParameters());
                    // Root install info is recalculated for each other product while the snapshot
                    // is taken; its list is kept only when CalRootInstallInfo reports success, so
                    // that list can be shorter than m_otherSHs.
                    SHCalculateRootInstallInfo calculator = new SHCalculateRootInstallInfo(other);
                    if (calculator.CalRootInstallInfo())
                    {
                        oldOtherSHRootInstallList.Add(other.ShRootInstallInfoList);
                    }
                }
            }

            // Geometry branch: only names that already exist in the instance parameters are
            // handled; an unknown name changes nothing.
            if (property.Category == CProductPropertys.CategoryGeometryParam)
            {
                Dictionary<string, double> instanceParam = m_selectedSH.InstanceData.InstanceParameters;
                if (instanceParam.ContainsKey(property.Name))
                {
                    double newValue = Convert.ToDouble(property.Value);
                    // The other products receive the new value before the tolerance check, so they
                    // are updated even when the selected product's value differs by 0.01 or less
                    // and nothing else below runs.
                    updateSHParameterInBulk(property.Name, newValue);
                    // Changes of 0.01 or less are ignored: 100.0 to 100.005 stops here, while
                    // 100.0 to 100.02 stores the value and continues.
                    if (Math.Abs(instanceParam[property.Name] - newValue) > 0.01)
                    {
                        instanceParam[property.Name] = newValue;
                        // The new values below are read only after ModifySHParameters, so they
                        // include whatever that call changed, not only the edited parameter.
                        SHInstallLogic.ModifySHParameters(m_selectedSH);

                        Dictionary<string, double> allParams = m_selectedSH.GetAllParameters();
                        double newLT = 0;
                        allParams.TryGetValue(SHPredefinedParam.pLT, out newLT);
                        double newRT = 0;
                        allParams.TryGetValue(SHPredefinedParam.pRT, out newRT);
                        double newVT = 0;
                        allParams.TryGetValue(SHPredefinedParam.pVT, out newVT);

                        double newFH0 = 0;
                        allParams.TryGetValue(SHPredefinedParam.pFH0, out newFH0);
                        double newFH1 = 0;
                        allParams.TryGetValue(SHPredefinedParam.pFH1, out newFH1);
                        // newWT uses the same pWT-then-pB_W order as oldWT.
                        double newWT = 0;
                        if (allParams.ContainsKey(SHPredefinedParam.pWT))
                        {
                            allParams.TryGetValue(SHPredefinedParam.pWT, out newWT);
                        }
                        else if (allParams.ContainsKey(SHPredefinedParam.pB_W))
                        {
                            allParams.TryGetValue(SHPredefinedParam.pB_W, out newWT);
                        }

                        // update out parameters
                        SHInstallLogic.UpdataInstallParaInfo(m_selectedSH, oldAllParams);
                        // Each other product's install info is updated from its own old snapshot,
                        // by index. After this the checks run in fixed order (pLT/pRT, pVT,
                        // pFH0/pFH1, thickness, then a default) and each path returns, so if pLT
                        // and pVT both moved only the pLT/pRT path runs.
                        if (isNeedToUpdateSHInBulk())
                        {
                            for (int index = 0; index < m_otherSHs.Count; index++)
                            {
                                SHInstallLogic.UpdataInstallParaInfo(m_otherSHs[index], oldOtherSHsParams[index]);
                            }
                        }
                        // check left offset
                        if (Math.Abs(newLT - oldLT) > 0.01 || Math.Abs(newRT - oldRT) > 0.01)
                        {
                            // Offsets are reset only for UsageFlag Both; other usage flags go
                            // straight to the recalculation below. When pLT and pRT both changed,
                            // only pLT's offset is reset.
                            if (m_selectedSH.FamilyData.UsageFlag == SHUsageFlag.Both)
                            {
                                if (Math.Abs(newLT - oldLT) > 0.01)
                                {
                                    // The selected product is shifted by its own delta, e.g. pLT
                                    // going from 100 to 120 passes 20.
                                    resetOffsetByChangeFH(m_selectedSH, SHPredefinedParam.pLT, newLT - oldLT);

                                    if (isNeedToUpdateSHInBulk())
                                    {
                                        for (int index = 0; index < m_otherSHs.Count; index++)
                                        {
                                            // Each other product gets the selected product's new
                                            // pLT minus its own old pLT, so all end at the same
                                            // target: with new pLT 120 and another product's old
                                            // pLT 90, that product is shifted by 30. Each other
                                            // snapshot needs a pLT key for the indexer.
                                            resetOffsetByChangeFH(m_otherSHs[index],
                                            SHPredefinedParam.pLT, newLT - oldOtherSHsParams[index][SHPredefinedParam.pLT]);
                                            SHInstallLogic.ModifySHParameters(m_otherSHs[index]);
                                        }
                                    }
                                }
                                else
                                {
                                    // Reached only when pRT alone moved; the same per-product
                                    // delta rule applies to pRT.
                                    resetOffsetByChangeFH(m_selectedSH, SHPredefinedParam.pRT, newRT - oldRT);
                                    if (isNeedToUpdateSHInBulk())
                                    {
                                        for (int index = 0; index < m_otherSHs.Count; index++)
                                        {
                                            resetOffsetByChangeFH(m_otherSHs[index],
                                            SHPredefinedParam.pRT, newRT - oldOtherSHsParams[index][SHPredefinedParam.pRT]);
                                            SHInstallLogic.ModifySHParameters(m_otherSHs[index]);
                                        }
                                    }
                                }
                            }
                            // The flag is cleared on every pLT/pRT change, whatever the usage
                            // flag, before calculate runs.
                            m_selectedSH.LtOrRtIsFromCalcuate = false;
                            // calculate(false) is chosen only when all six conditions hold:
                            // direction V, WithRoot, Parallel, MEPCount 0, a non-null root install
                            // list and exactly one entry in it; a null list or two entries lead to
                            // calculate(true).
                            if (m_selectedSH.FamilyData.SystemDirType == MEPSystemDirection.V &&
                                m_selectedSH.FamilyData.ConnectType == SHConnectType.WithRoot &&
                                m_selectedSH.FamilyData.InstallMode == SHInstallMode.Parallel &&
                                m_selectedSH.FamilyData.MEPCount == 0 &&
                                m_selectedSH.ShRootInstallInfoList != null &&
                                m_selectedSH.ShRootInstallInfoList.Count == 1)
                            {
                                this.calculate(false);
                            }
                            else
                            {
                                this.calculate(true);
                            }

                            // ModifySHParameters runs again after calculate, and only then are the
                            // install points, geometry and product info rebuilt, in that order.
                            SHInstallLogic.ModifySHParameters(m_selectedSH);
                            // update install pionts
                            this.calculateInstallInfo(true);
                            resetGeometry();
                            resetProductInfo();
                            // Marks the location as changed before returning, so the later checks
                            // are skipped.
                            m_hasChangedLocation = true;
                            return;
                        }

                        // check vertical dimension
                        if (Math.Abs(newVT - oldVT) > 0.01)
                        {
                            // For a pVT change the choice is three-way: the same six-condition
                            // case as above uses calculate(false), any other WithRoot or
                            // WithoutRod product uses calculate(true), and all remaining connect
                            // types use calculate(false).
                            if (m_selectedSH.FamilyData.SystemDirType == MEPSystemDirection.V &&
                                m_selectedSH.FamilyData.ConnectType == SHConnectType.WithRoot &&
                                m_selectedSH.FamilyData.InstallMode == SHInstallMode.Parallel &&
                                m_selectedSH.FamilyData.MEPCount == 0 &&
                                m_selectedSH.ShRootInstallInfoList != null &&
                                m_selectedSH.ShRootInstallInfoList.Count == 1)
                            {
                                this.calculate(false);
                            }
                            else if (m_selectedSH.FamilyData.ConnectType == SHConnectType.WithRoot
                                || m_selectedSH.FamilyData.ConnectType == SHConnectType.WithoutRod)
                            {
                                calculate(true);
                            }
                            else
                            {
                                this.calculate(false);
                            }

                            // As in the pLT/pRT path, ModifySHParameters follows calculate, then
                            // install points, geometry and product info are rebuilt.
                            SHInstallLogic.ModifySHParameters(m_selectedSH);
                            // update install pionts
                            this.calculateInstallInfo(true);
                            resetGeometry();
                            resetProductInfo();
                            m_hasChangedLocation = true;
                            return;
                        }

                        // check pFH0 offset
                        if (Math.Abs(newFH0 - oldFH0) > 0.01 || Math.Abs(newFH1 - oldFH1) > 0.01)
                        {
                            // pFH0 wins when both moved; pFH1 is handled only when pFH0 stayed
                            // within 0.01.
                            if (Math.Abs(newFH0 - oldFH0) > 0.01)
                            {
                                resetOffsetByChangeFH(m_selectedSH, SHPredefinedParam.pFH0, newFH0 - oldFH0);
                                if (isNeedToUpdateSHInBulk())
                                {
                                    for (int index = 0; index < m_otherSHs.Count; index++)
                                    {
                                        // As with pLT, each other product is shifted by the
                                        // selected product's new value minus its own old value,
                                        // then ModifySHParameters runs on it.
                                        resetOffsetByChangeFH(m_otherSHs[index],
                                            SHPredefinedParam.pFH0, newFH0 - oldOtherSHsParams[index][SHPredefinedParam.pFH0]);
                                        SHInstallLogic.ModifySHParameters(m_otherSHs[index]);
                                    }
                                }
                            }
                            else
                            {
                                resetOffsetByChangeFH(m_selectedSH, SHPredefinedParam.pFH1, newFH1 - oldFH1);
                                if (isNeedToUpdateSHInBulk())
                                {
                                    for (int index = 0; index < m_otherSHs.Count; index++)
                                    {
                                        resetOffsetByChangeFH(m_otherSHs[index],
                                            SHPredefinedParam.pFH1, newFH1 - oldOtherSHsParams[index][SHPredefinedParam.pFH1]);
                                        SHInstallLogic.ModifySHParameters(m_otherSHs[index]);
                                    }
                                }
                            }

                            // This path repositions parts with calculatePartPos instead of calling
                            // calculate, and refreshes root planes after the geometry instead of
                            // calling resetProductInfo.
                            this.calculatePartPos();
                            // update install pionts
                            this.calculateInstallInfo(true);
                            resetGeometry();
                            calculateRootPlanes();
                            m_hasChangedLocation = true;
                            return;
                        }

                        // check wall thickness
                        if (Math.Abs(newWT - oldWT) > 0.01)
                        {
                            // Only a product with four rods, UsageFlag Body, MEPCount 0 and one
                            // layer gets a full calculate(true), with ModifySHParameters before
                            // and after it; every other thickness change only repositions parts.
                            if (m_selectedSH.FamilyData.RodNum == 4 &&
                                m_selectedSH.FamilyData.UsageFlag == SHUsageFlag.Body &&
                                m_selectedSH.FamilyData.MEPCount == 0 &&
                                m_selectedSH.FamilyData.LayerNum == 1)
                            {
                                SHInstallLogic.ModifySHParameters(m_selectedSH);
                                this.calculate(true);

                                SHInstallLogic.ModifySHParameters(m_selectedSH);
                                // update install pionts
                                this.calculateInstallInfo(true);
                                resetGeometry();
                                resetProductInfo();
                                m_hasChangedLocation = true;
                                return;
                            }

                            // Same steps as the default path below.
                            this.calculatePartPos();
                            // update install pionts
                            this.calculateInstallInfo(true);
                            resetGeometry();
                            resetProductInfo();
                            m_hasChangedLocation = true;
                            return;
                        }
                        // Default path: the value changed but none of pLT, pRT, pVT, pFH0, pFH1 or
                        // the thickness moved by more than 0.01, so only part positions, install
                        // points, geometry and product info are refreshed.
                        this.calculatePartPos();
                        // update install pionts
                        this.calculateInstallInfo(true);
                        resetGeometry();
                        resetProductInfo();
                        m_hasChangedLocation = true;
                        return;
                    }
                }
            }
            else if (property.Category == CProductPropertys.CategoryPositionParam)
            {
                // Distance edits move the product along the first entry of m_pipeDatas; with a
                // null or empty list nothing happens.
                if (property.Name == SHCommonSettings.DistanceName)
                {
                    // This conversion sits outside the try, so an unreadable value is not turned
                    // into a message box.
                    double newValue = Convert.ToDouble(property.Value);
                    try
                    {
                        if (m_pipeDatas != null && m_pipeDatas.Count > 0)
                        {
                            // m_outPipePt is passed by ref, and setNewLocation is called with it
                            // only when setNewSHLocation returns true. This path does not set
                            // m_hasChangedLocation.
                            if (SHInstallLogic.setNewSHLocation(m_pipeDatas[0], ref m_outPipePt, newValue, true))
                            {
                                this.setNewLocation(ref m_outPipePt);
                                // update install pionts
                                this.calculateLTRTDis(true);
                                resetGeometry();
                                resetProductInfo();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception from the relocation steps is shown with a localized title
                        // and ends the call.
                        var resource = SHCommonSettings.SHResourceManager;
                        MessageBox.Show(ex.Message, resource.GetString("UI_WaringTitle"));
                        return;
                    }
                }
                else if (property.Name == SHCommonSettings.NormalName)
                {
                    // The user's normal choice is stored under the family ID, so the entry is
                    // keyed by the family rather than by this instance.
                    string shID = m_selectedSH.FamilyData.ID;
                    bool newValue = Convert.ToBoolean(property.Value);
                    // A first choice is added; re-selecting the value already stored returns at
                    // once without recalculating.
                    if (!m_userSHNormalRelation.ContainsKey(shID))
                    {
                        m_userSHNormalRelation.Add(shID, newValue);
                    }
                    else if (m_userSHNormalRelation[shID] == newValue)
                    {
                        return;
                    }
                    // Covers both the newly added and the changed case; calculate runs before
                    // calculateLTRTDis, then ModifySHParameters, geometry and product info follow.
                    m_userSHNormalRelation[shID] = newValue;
                    // update parameters
                    this.calculate();
                    // update install pionts
                    this.calculateLTRTDis();
                    SHInstallLogic.ModifySHParameters(m_selectedSH);
                    resetGeometry();
                    resetProductInfo();
                    m_hasChangedLocation = true;
                    return;
                }
                else if (property.Name == SHPredefinedParam.pHorAngle || property.Name == SHPredefinedParam.pVerAngle)
                {
                    // Angle snapshots come from the same pre-edit dictionary; a missing angle
                    // reads as 0.
                    double oldHorAngle = 0;
                    oldAllParams.TryGetValue(SHPredefinedParam.pHorAngle, out oldHorAngle);
                    double oldVerAngle = 0;
                    oldAllParams.TryGetValue(SHPredefinedParam.pVerAngle, out oldVerAngle);

                    Dictionary<string, double> instanceParam = m_selectedSH.InstanceData.InstanceParameters;
                    if (instanceParam.ContainsKey(property.Name))
                    {
                        double newValue = Convert.ToDouble(property.Value);

                        // With bChangeSeismicAngle set, a vertical angle below 90 is mirrored
                        // about 90: 60 becomes 120, while 90 or more is kept. The mirrored value
                        // is what both the other products and the selected product receive.
                        if (m_selectedSH.FamilyData.bChangeSeismicAngle && property.Name == SHPredefinedParam.pVerAngle)
                        {
                            if (newValue < 90)
                            {
                                newValue = 180 - newValue;
                            }
                        }

                        updateSHParameterInBulk(property.Name, newValue);
                        // Same 0.01 rule as the geometry branch; the bulk update above has already
                        // run regardless.
                        if (Math.Abs(instanceParam[property.Name] - newValue) > 0.01)
                        {
                            instanceParam[property.Name] = newValue;
                            SHInstallLogic.ModifySHParameters(m_selectedSH);

                            Dictionary<string, double> allParams = m_selectedSH.GetAllParameters();
                            double newHorAngle = 0;
                            allParams.TryGetValue(SHPredefinedParam.pHorAngle, out newHorAngle);
                            double newVerAngle = 0;
                            allParams.TryGetValue(SHPredefinedParam.pVerAngle, out newVerAngle);
                            // Recalculation happens only if an angle still differs after
                            // ModifySHParameters; otherwise the stored value stays without a
                            // geometry refresh and m_hasChangedLocation is untouched.
                            if (Math.Abs(newHorAngle - oldHorAngle) > 0.01
                                || Math.Abs(newVerAngle - oldVerAngle) > 0.01)
                            {
                                this.calculate(true);
                                // update install pionts
                                SHInstallLogic.ModifySHParameters(m_selectedSH);
                                resetGeometry();
                                resetProductInfo();
                                m_hasChangedLocation = true;
                            }
                        }
                    }
                }
                else if (property.Name == SHPredefinedParam.pLTDis ||
                property.Name == SHPredefinedParam.pRTDis)
                {
                    // pLTDis/pRTDis edits are not sent to the other products directly; only the
                    // compensating pLT/pRT values built below are.
                    double oldLTDis = 0;
                    oldAllParams.TryGetValue(SHPredefinedParam.pLTDis, out oldLTDis);
                    double oldRTDis = 0;
                    oldAllParams.TryGetValue(SHPredefinedParam.pRTDis, out oldRTDis);
                    Dictionary<string, double> instanceParam = m_selectedSH.InstanceData.InstanceParameters;
                    if (instanceParam.ContainsKey(property.Name))
                    {
                        double newValue = Convert.ToDouble(property.Value);
                        if (Math.Abs(instanceParam[property.Name] - newValue) > 0.01)
                        {
                            instanceParam[property.Name] = newValue;
                            SHInstallLogic.ModifySHParameters(m_selectedSH);

                            Dictionary<string, double> allParams = m_selectedSH.GetAllParameters();
                            double newLTDis = 0;
                            allParams.TryGetValue(SHPredefinedParam.pLTDis, out newLTDis);
                            double newRTDis = 0;
                            allParams.TryGetValue(SHPredefinedParam.pRTDis, out newRTDis);
                            if (Math.Abs(newLTDis - oldLTDis) > 0.01
                                || Math.Abs(newRTDis - oldRTDis) > 0.01)
                            {
                                // Each side's compensating value is its current parameter plus the
                                // old distance minus the new one: pLT 200 with pLTDis going from
                                // 50 to 80 gives pLT 170. A side whose pLT or pRT key is absent is
                                // left out, so outParams may hold two, one or no entries.
                                var outParams = new Dictionary<string, double>();
                                if (allParams.ContainsKey(SHPredefinedParam.pLT))
                                {
                                    double newLT = allParams[SHPredefinedParam.pLT]
                                        + oldLTDis - newLTDis;
                                    outParams.Add(SHPredefinedParam.pLT, newLT);
                                }
                                if (allParams.ContainsKey(SHPredefinedParam.pRT))
                                {
                                    double newRT = allParams[SHPredefinedParam.pRT]
                                        + oldRTDis - newRTDis;
                                    outParams.Add(SHPredefinedParam.pRT, newRT);
                                }
                                updateSHParameterInBulk(outParams);
                                // The same outParams go to the other products first and then to
                                // the selected one, before calculate runs with its default
                                // argument.
                                m_selectedSH.SetOutParams(outParams);

                                this.calculate();
                                SHInstallLogic.ModifySHParameters(m_selectedSH);
                                resetGeometry();
                                resetProductInfo();
                                m_hasChangedLocation = true;
                            }
                        }
                    }
                }
                else if (property.Name == SHCommonSettings.RootDirection)
                {
                    // property.Value is unboxed with an int cast, so the grid must hold a boxed
                    // int here. The direction is stored before the normal relation is adjusted.
                    m_selectedSH.InstanceData.RootPointDirection = (int)(property.Value);
                    string shID = m_selectedSH.FamilyData.ID;
                    // Direction 4 forces the normal relation to true and 5 forces it to false; any
                    // other direction leaves the stored choice as it is, but the product is still
                    // recalculated below.
                    if ((int)(property.Value) == 4)
                    {
                        if (m_userSHNormalRelation.ContainsKey(shID))
                        {
                            m_userSHNormalRelation[shID] = true;
                        }
                        else
                        {
                            m_userSHNormalRelation.Add(shID, true);
                        }
                    }
                    else if ((int)(property.Value) == 5)
                    {
                        if (!m_userSHNormalRelation.ContainsKey(shID))
                        {
                            m_userSHNormalRelation.Add(shID, false);
                        }
                        m_userSHNormalRelation[shID] = false;
                    }
                    // update parameters
                    this.calculate();
                    // update install pionts
                    this.calculateLTRTDis();
                    SHInstallLogic.ModifySHParameters(m_selectedSH);
                    resetGeometry();
                    resetProductInfo();
                    m_hasChangedLocation = true;
                    return;
                }
            }
            else if (property.Category == CProductPropertys.CatetorySubPartSpec)
            {
                // The property name is the sub-part key; Convert.ToInt16 throws if the name is not
                // a number in the short range. sameKeys gathers each key changed in this edit, for
                // the width check further down.
                int key = Convert.ToInt16(property.Name);
                List<int> sameKeys = new List<int>();
                // Only keys present in the instance's spec list are handled, and only the four
                // editor types checked below lead to any change.
                if (m_selectedSH.InstanceData.SubPartSpecList.ContainsKey(key))
                {
                    if (property.Editor != null)
                    {
                        if (property.Editor is UISelectSteelEditor
                            || property.Editor is UISelectSpecEditor
                            || property.Editor is UISelectManuSteelEditor)
                        {
                            // checkList holds the properties that share the same combined spec
                            // string, so one edit updates all sub-parts with that combination;
                            // with no combined string or no matching entry, only the edited
                            // property is changed.
                            List<Property> checkList = new List<Property>();
                            var ppStr = CProductPropertys.GetSubPartSpecCombineStr(m_selectedSH.GetSubPartPP(key));
                            if (ppStr != null && CProductPropertys.SameSpecPropertyList.ContainsKey(ppStr))
                            {
                                checkList.AddRange(CProductPropertys.SameSpecPropertyList[ppStr]);
                            }
                            else
                            {
                                checkList.Add(property);
                            }

                            foreach (var check in checkList)
                            {
                                int checkKey = Convert.ToInt16(check.Name);
                                sameKeys.Add(checkKey);
                                Dictionary<string, double> parameters = null;
                                double weight = -1;
                                // A trailing @ suffix is cut at the last @, so "X@1" becomes "X"
                                // and "X@Y@1" becomes "X@Y"; the cut value is written to each
                                // property in checkList.
                                if ((property.Value as string).Contains("@"))
                                {
                                    string changeValue = property.Value as string;
                                    int atIndex = changeValue.LastIndexOf('@');
                                    changeValue = changeValue.Remove(atIndex);
                                    check.Value = changeValue;
                                }
                                else
                                {
                                    check.Value = property.Value as string;
                                }

                                // The specification text is copied to the same key on each other
                                // product when bulk update is on, so those products need that key
                                // in their spec lists.
                                m_selectedSH.InstanceData.SubPartSpecList[checkKey].Specification
                                    = check.Value as string;
                                if (isNeedToUpdateSHInBulk())
                                {
                                    foreach (var subSH in m_otherSHs)
                                    {
                                        subSH.InstanceData.SubPartSpecList[checkKey].Specification
                                            = check.Value as string;
                                    }
                                }

                                parameters = null;
                                // -1 marks that no weight was found; a unit weight is written only
                                // when a non-negative weight is found below.
                                weight = -1; // get weight
                                // The weight and parameter source depend on the editor of the
                                // edited property, not of each check entry, so every entry in
                                // checkList takes the same data. The steel editor also sets the
                                // manufacturer code, on the selected family's sub-part only.
                                if (property.Editor is UISelectSteelEditor)
                                {
                                    UISelectSteelEditor editor = property.Editor as UISelectSteelEditor;
                                    parameters = editor.SectionSteelData.ParaValues;
                                    weight = editor.SectionSteelData.UnitWeight;

                                    m_selectedSH.FamilyData.SubPartList[checkKey].PartManufacturerCode =
                                    editor.SteelStdCode;
                                }
                                else if (property.Editor is UISelectSpecEditor)
                                {
                                    // The spec editor takes its weight from pWEI when present and
                                    // copies the article number to the selected product and, in
                                    // bulk, to the other products.
                                    UISelectSpecEditor editor = property.Editor as UISelectSpecEditor;
                                    parameters = editor.SelectedSpecData.TypeParameters;
                                    if (parameters.ContainsKey(SHPredefinedParam.pWEI))
                                    {
                                        weight = parameters[SHPredefinedParam.pWEI];
                                    }
                                    m_selectedSH.InstanceData.SubPartSpecList[checkKey].ArticleNo =
                                        editor.SelectedSpecData.ArticleNo;
                                    if (isNeedToUpdateSHInBulk())
                                    {
                                        foreach (var subSH in m_otherSHs)
                                        {
                                            subSH.InstanceData.SubPartSpecList[checkKey].ArticleNo =
                                            editor.SelectedSpecData.ArticleNo;
                                        }
                                    }
                                }
                                else if (property.Editor is UISelectManuSteelEditor)
                                {
                                    // UISelectManuSteelEditor prefers pWEI and falls back to
                                    // UnitWeight, so it yields a weight unless the value it finds
                                    // is negative.
                                    UISelectManuSteelEditor editor = property.Editor as UISelectManuSteelEditor;
                                    parameters = editor.SelectedSpecData.ParaValues;
                                    if (parameters.ContainsKey(SHPredefinedParam.pWEI))
                                    {
                                        weight = parameters[SHPredefinedParam.pWEI];
                                    }
                                    else
                                    {
                                        weight = editor.SelectedSpecData.UnitWeight;
                                    }
                                }
                                // A weight of 0 is stored; any negative weight, including the -1
                                // marker, is skipped.
                                if (weight >= 0 && m_selectedSH.InstanceData.SubPartSpecList.ContainsKey(checkKey))
                                {
                                    m_selectedSH.InstanceData.SubPartSpecList[checkKey].UnitWeight = weight;
                                    if (isNeedToUpdateSHInBulk())
                                    {
                                        foreach (var subSH in m_otherSHs)
                                        {
                                            subSH.InstanceData.SubPartSpecList[checkKey].UnitWeight = weight;
                                        }
                                    }
                                }

                                // Sub-part parameters are pushed into the selected product and the
                                // other products; in Intensive install mode calculate(false) runs
                                // once per check entry, inside the loop.
                                if (parameters != null)
                                {
                                    // update parameters
                                    SHInstallLogic.ModifySHFromSubPartParas(m_selectedSH, checkKey, parameters);
                                    updateSHFromSubPartParasInBulk(checkKey, parameters);
                                    if (m_selectedSH.FamilyData.InstallMode == SHInstallMode.Intensive)
                                    {
                                        calculate(false);
                                    }
                                }
                            }
                            // update pionts
                            Dictionary<string, double> allParams = m_selectedSH.GetAllParameters();
                            // New pLT, pRT and pVT are read before UpdataInstallParaInfo is given
                            // the old snapshot; unlike the geometry branch, the other products'
                            // install info is not updated here.
                            double newLT = 0;
                            allParams.TryGetValue(SHPredefinedParam.pLT, out newLT);
                            double newRT = 0;
                            allParams.TryGetValue(SHPredefinedParam.pRT, out newRT);
                            double newVT = 0;
                            allParams.TryGetValue(SHPredefinedParam.pVT, out newVT);
                            SHInstallLogic.UpdataInstallParaInfo(m_selectedSH, oldAllParams);
                            // Priority matches the geometry branch: a pLT/pRT change uses
                            // calculate with its default argument, then a pVT change uses
                            // calculate(false); both return early without calculateInstallInfo.
                            if (Math.Abs(newLT - oldLT) > 0.01 || Math.Abs(newRT - oldRT) > 0.01)
                            {
                                this.calculate();
                                SHInstallLogic.ModifySHParameters(m_selectedSH);
                                resetGeometry();
                                resetProductInfo();
                                m_hasChangedLocation = true;
                                return;
                            }
                            if (Math.Abs(newVT - oldVT) > 0.01)
                            {
                                this.calculate(false);
                                SHInstallLogic.ModifySHParameters(m_selectedSH);
                                resetGeometry();
                                resetProductInfo();
                                m_hasChangedLocation = true;
                                return;
                            }

                            // If the edited sub-part or any sub-part in sameKeys has a width map
                            // name, calculate(false) and ModifySHParameters run; otherwise only
                            // part positions are recomputed.
                            bool bIsSHWidthUse = false;
                            if (m_selectedSH.GetSubPartPP(key).SWidthMapName != null)
                            {
                                bIsSHWidthUse = true;
                            }
                            else
                            {
                                foreach (var sameKey in sameKeys)
                                {
                                    if (m_selectedSH.GetSubPartPP(sameKey).SWidthMapName != null)
                                    {
                                        bIsSHWidthUse = true;
                                        break;
                                    }
                                }
                            }
                            if (bIsSHWidthUse)
                            {
                                this.calculate(false);
                                SHInstallLogic.ModifySHParameters(m_selectedSH);
                            }
                            else
                            {
                                this.calculatePartPos();
                            }

                            // Here m_hasChangedLocation is set before the install points are
                            // rebuilt; the spec paths that returned earlier set it as well.
                            m_hasChangedLocation = true;
                            // update install pionts
                            this.calculateInstallInfo(true);
                            resetGeometry();
                            resetProductInfo();
                            return;
                        }
                        else if (property.Editor is UISelectPartEditor)
                        {
                            // For a part editor, m_hasChangedLocation is set only when the value
                            // carries an @ suffix, which is removed from the property itself;
                            // without one the value is stored back as a string.
                            if ((property.Value as string).Contains("@"))
                            {
                                m_hasChangedLocation = true;
                                string changeValue = property.Value as string;
                                int atIndex = changeValue.LastIndexOf('@');
                                changeValue = changeValue.Remove(atIndex);
                                property.Value = changeValue;
                            }
                            else
                            {
                                property.Value = property.Value as string;
                            }

                            var editor = property.Editor as UISelectPartEditor;
                            m_selectedSH.InstanceData.SubPartSpecList[key].Specification
                                = property.Value as string;
                            // The article number is copied only when the editor has selected spec
                            // data; otherwise the earlier number stays, on the selected and on the
                            // other products.
                            if (editor.SelectedSpecData != null)
                            {
                                m_selectedSH.InstanceData.SubPartSpecList[key].ArticleNo =
                                    editor.SelectedSpecData.ArticleNo;
                            }
                            if (isNeedToUpdateSHInBulk())
                            {
                                foreach (var subSH in m_otherSHs)
                                {
                                    subSH.InstanceData.SubPartSpecList[key].Specification
                                        = property.Value as string;
                                    if (editor.SelectedSpecData != null)
                                    {
                                        subSH.InstanceData.SubPartSpecList[key].ArticleNo =
                                            editor.SelectedSpecData.ArticleNo;
                                    }
                                }
                            }

                            // A RootParting sub-part needs root planes and parameters rebuilt; any
                            // other part type only refreshes install points, geometry and product
                            // info.
                            if (m_selectedSH.GetSubPartPP(key).GetSubpartType() == SHSubpartType.RootParting)
                            {
                                // The flag is cleared before the root planes are recalculated.
                                m_selectedSH.LtOrRtIsFromCalcuate = false;
                                if (m_selectedSH is SHInstance shInstance)
                                {
                                    // The spec list is copied into a new dictionary, whose entries
                                    // are shared. The part-to-instance map is kept by reference.
                                    // Both are put back below for a Draritra root part, after
                                    // calculateRootPlanes and resetPartSpecNoUseHistorySymbolData
                                    // have run.
                                    Dictionary<int, SubPartSpecProperty> specList =
                                        new Dictionary<int, SubPartSpecProperty>(
                                            m_selectedSH.InstanceData.SubPartSpecList);
                                    Dictionary<int, SHInstance> partToSHInstanceList = m_selectedSH.PartToSHInstanceList;

                                    // IsPossitive is forced to true only while root planes and
                                    // parameters are recalculated for a single-rod Draritra
                                    // product. It is set to false afterwards, not back to its
                                    // earlier value.
                                    if (SHInstallLogic.JudgeDraritraProduct(shInstance) && m_selectedSH.FamilyData.RodNum == 1)
                                    {
                                        shInstance.InstanceData.IsPossitive = true;
                                    }
                                    // These two calls run after the snapshots above and before the
                                    // Draritra test, which reads PartToSHInstanceList[key] from
                                    // the map as it stands after them.
                                    calculateRootPlanes(true);
                                    resetPartSpecNoUseHistorySymbolData();

                                    // The restore happens only when the product is a Draritra
                                    // product and the part at key is a Draritra root part; in
                                    // every other case the list and map left by the two calls
                                    // above are kept.
                                    if (SHInstallLogic.JudgeDraritraProduct(shInstance) && SHInstallLogic.JudgeIsDraritraRootPart(
                                            shInstance.PartToSHInstanceList[key]))
                                    {
                                        shInstance.InstanceData.SubPartSpecList = specList;
                                        shInstance.PartToSHInstanceList = partToSHInstanceList;
                                        SHInstance subPlane = shInstance.PartToSHInstanceList[key];

                                        // subPlane is taken from the restored map, so
                                        // ChangeLtOrRtForDraritraBeamPlane works on the instance
                                        // held before recalculation.
                                        ChangeLtOrRtForDraritraBeamPlane(subPlane);
                                    }
                                    // calculateParameters runs for every SHInstance on this path,
                                    // after any restore, so it sees the restored list and map when
                                    // they were put back.
                                    calculateParameters();

                                    if (SHInstallLogic.JudgeDraritraProduct(shInstance) && m_selectedSH.FamilyData.RodNum == 1)
                                    {
                                        shInstance.InstanceData.IsPossitive = false;
                                    }
                                }
                                // ModifySHParameters runs for any RootParting change, including
                                // when m_selectedSH is not an SHInstance.
                                SHInstallLogic.ModifySHParameters(m_selectedSH);
                            }
                            // update install pionts
                            this.calculateInstallInfo(true);
                            resetGeometry();
                            resetProductInfo();
                            return;
                        }
                    }
                }
            }
            else if (property.Category == CProductPropertys.IgnorePipeInsulation)
            {
                // For this category the property name is a pipe Id; only the first pipe whose Id
                // matches is handled, then the method returns.
                string id = property.Name;
                bool value = Convert.ToBoolean(property.Value);
                foreach (MEPModelData pipeData in m_pipeDatas)
                {
                    if (pipeData.Id == id)
                    {
                        // The flag is set before the family lookup so the lookup sees the new
                        // insulation setting; it is flipped back if no valid symbol is found.
                        pipeData.bIgoreInsulation = value;
                        SHFamily newFamily = null;
                        if (SHEditLogic.getSHFamilyValidSymbolByInstance(m_selectedSH, m_pipeDatas, ref newFamily))
                        {
                            // judge whether family is change
                            bool isSymbolChanged = false;
                            // The symbol set counts as changed when the counts differ or any new
                            // key is missing from the current family: {A,B} against {A,C} is
                            // changed, while the same keys in another order are not.
                            if (newFamily.SymbolDataList.Count != SelectedFamily.SymbolDataList.Count)
                            {
                                isSymbolChanged = true;
                            }
                            else
                            {
                                foreach (var symbol in newFamily.SymbolDataList)
                                {
                                    if (!SelectedFamily.SymbolDataList.ContainsKey(symbol.Key))
                                    {
                                        isSymbolChanged = true;
                                        break;
                                    }
                                }
                            }
                            if (isSymbolChanged)
                            {
                                // The selected family takes the new symbol and instance lists,
                                // then the symbol list and the instance are rebuilt from them.
                                SelectedFamily.SymbolDataList = newFamily.SymbolDataList;
                                SelectedFamily.InstanceDataList = newFamily.InstanceDataList;
                                resetSymbolList();

                                bool bIsSHFamilyChanged = false;
                                resetSHInstance(ref bIsSHFamilyChanged);
                            }

                            // calculate(true) and the refresh run whether or not the symbols
                            // changed, and the relation between the product and the pipes is
                            // updated last.
                            calculate(true);

                            SHInstallLogic.ModifySHParameters(m_selectedSH);
                            resetGeometry();
                            resetProductInfo();

                            m_hasChangedLocation = true;
                            SHCommonLogic.UpdateRelationBetweenSHAndMEP(m_selectedSH, m_pipeDatas);
                        }
                        else
                        {
                            var resource = SHCommonSettings.SHResourceManager;
                            MessageBox.Show(resource.GetString("Warning_CopySHNoValidSymbol"),
                                resource.GetString("UI_WaringTitle"));
                            // The old flag is restored and product info is refreshed after the
                            // warning, so the pipe keeps its earlier insulation setting.
                            pipeData.bIgoreInsulation = !value;
                            resetProductInfo();
                        }
                        return;
                    }
                }
            }
        }
    }
}
