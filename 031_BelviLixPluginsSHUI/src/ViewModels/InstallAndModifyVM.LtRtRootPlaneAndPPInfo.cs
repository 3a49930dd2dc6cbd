/*
 * Handles the draritra beam LT/RT parameters, the product, root and install property grids, and FH
 * values shared across bulk supports, all for one view model. The three init methods each create a
 * fresh PropertyManageCls and hook a reset handler to PropertyValueChanged, so later grid edits
 * come back through those handlers. The handlers change the shared state: m_selectedSH,
 * m_parentSH, m_selRootInfos, m_otherSHs and m_pipeDatas. Parameter changes follow one order: edit
 * the dictionary from GetAllParameters, pass it to SetOutParams, then call
 * SHInstallLogic.ModifySHParameters. After that the geometry, product info or grids are refreshed,
 * and bulk edits repeat the same change on each instance in m_otherSHs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
using System.Diagnostics;
using Microsoft.Win32;
using BrabeRex;
using ZalveZo;
using BelviLix.Plugins.SH.UI.Views;
using RenroTix;
using System.Runtime.InteropServices;
namespace BelviLix.Plugins.SH.UI.ViewModels
{
    partial class InstallAndModifyVM:CBaseViewModel
    {
        #region // for draritra beam plane
        /// <summary>
        /// This only acts when the root is recognised as a beam for draritra. It writes LT or RT
        /// depending on bIsLtRoot, and only if that parameter exists on the selected support.
        /// </summary>
        private void ChangeLtOrRtForDraritraBeamPlane( SHInstance shRootPart)
        {
            // These three values are filled by JudgeRootIsBeamForDraritra through ref; if it
            // returns false the method leaves every parameter as it was.
            PlaneReference beamPlRef = null;
            bool bIsLtRoot = false;
            Vector3D vDirect = new Vector3D(0, 0, 0);
            //when click location change, to judge it is draritra057,if true, calculate and modify the Lt or Rt params
            if (!CProductPropertys.JudgeRootIsBeamForDraritra(m_selRootInfos, m_selectedSH, shRootPart, ref beamPlRef, ref bIsLtRoot, ref vDirect))
                return;

            // The base plane passes through the support's location with the support's Y axis as
            // its normal. When Y is within 0.05 of parallel to the beam direction returned above,
            // the X axis is used instead, so the normal does not lie along that direction.
            Vector3D vAxisY = m_selectedSH.InstancePlacement.AxisY;
            if (SHGeometryUitl.IsParallel(vAxisY, vDirect, 0.05))
                vAxisY = m_selectedSH.InstancePlacement.AxisX;
            Point3D ptOrg1 = m_selectedSH.InstancePlacement.Location;
            Plane plBase = new Plane(
                                ref ptOrg1,
                                ref vAxisY
                                );

            //find closed pt for base pl in beam div plane
            Point3D ptForDivPlane = new Point3D(0, 0, 0);
            // Returns the beam plane width and writes a point on the beam's dividing plane into
            // ptForDivPlane through ref.
            double width = SHInstallLogic.GetBeamPlaneWidth(beamPlRef, vDirect, ref ptForDivPlane);

            // The dividing-plane point is projected onto the base plane and then given the
            // support's own Z. The distance taken below is therefore measured in the horizontal
            // plane only.
            Point3D ptDest2 = SHGeometryUitl.GetClosedPoint(ptForDivPlane, plBase);
            ptDest2.Z = ptOrg1.Z; //refresh the Z value for Dest2 

            // Part positions are recalculated before the move length is read. The getter takes no
            // arguments, so its result comes from state outside this method.
            calculatePartPos();
            double dLengthForRootPart = SHInstallLogic.GetMoveLengthForDraritraRootPart();
            // If the support has no pB parameter, dMax stays 0 and nothing is taken off for it.
            double dMax = 0;
            Dictionary<string, double> allPara = m_selectedSH.GetAllParameters();
            if(allPara.ContainsKey(SHPredefinedParam.pB))
                dMax = allPara[SHPredefinedParam.pB];
            // dLt and dRt are the two candidate values, and they differ by the width plus twice
            // the move length. Example: distance 500, width 200, move length 30, pB 40 gives dLt =
            // 500 - 100 - 30 - 20 = 350 and dRt = 350 + 60 + 200 = 610.
            double dLt = SHGeometryUitl.Distance(ptDest2, ptOrg1) - width / 2 - dLengthForRootPart - dMax / 2;
            double dRt = dLt + dLengthForRootPart * 2 + width;

            // Only the parameter matching bIsLtRoot is written. If the support lacks that
            // parameter, both branches are skipped and the unchanged dictionary is still written
            // back and recalculated below.
            if (bIsLtRoot && allPara.ContainsKey(SHPredefinedParam.pLT))
            {
                // JudgeNeedModifyLtRt returns early when the current value already matches the
                // candidate for the root part's side, using a 0.05 tolerance.
                double dOriLt = allPara[SHPredefinedParam.pLT];
                if (!JudgeNeedModifyLtRt(shRootPart, dLt, dRt, dOriLt))
                    return;
                // Switches between the candidates: a value within 0.5 of dLt becomes dRt, and
                // anything else becomes dLt. With the example above, 350.2 becomes 610, and 610
                // becomes 350.
                if (Math.Abs(dLt - dOriLt) < 0.5)
                    allPara[SHPredefinedParam.pLT] = dRt;
                else
                    allPara[SHPredefinedParam.pLT] = dLt;
            }
            else if (!bIsLtRoot && allPara.ContainsKey(SHPredefinedParam.pRT))
            {
                // Same switch as the LT branch, applied to RT. The current RT is also compared
                // against dLt.
                double dOriRt = allPara[SHPredefinedParam.pRT];
                if (!JudgeNeedModifyLtRt(shRootPart, dLt, dRt, dOriRt))
                    return;
                if (Math.Abs(dLt - dOriRt) < 0.5)
                    allPara[SHPredefinedParam.pRT] = dRt;
                else
                    allPara[SHPredefinedParam.pRT] = dLt;
            }

            // The edited dictionary is written back and applied. Positions are then recalculated
            // again because the parameter change can move parts.
            m_selectedSH.SetOutParams(allPara);
            SHInstallLogic.ModifySHParameters(m_selectedSH);
            calculatePartPos();
        }
        /// <summary>
        /// Returns whether the root part's "current" condition property has MinValue above 9.5 and
        /// MaxValue above 18. Only the first property with that name decides. Example: 10 and 20
        /// give true, 5 and 20 give false. With no such property the result is true.
        /// </summary>
        private bool JudgeIsLeftRootPart(SHInstance shRootPart)
        {
            foreach (SHConditionProperty shConditionProperty in shRootPart.SymbolData.ConditionPropertyList)
            {
                if (shConditionProperty.Name == "current")
                {
                    if (shConditionProperty.MinValue > 9.5 && shConditionProperty.MaxValue > 18)        //left
                        return true;
                    else
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns false when dReal already equals the candidate meant for this root part, within
        /// 0.05. Which candidate applies depends on two tests: whether the root lies opposite its
        /// own X axis as seen from the beam support, and whether JudgeIsLeftRootPart holds.
        /// </summary>
        private bool JudgeNeedModifyLtRt(SHInstance shRootPart,double dMin, double dMax, double dReal)
        {
            Point3D ptRootOrg = shRootPart.InstancePlacement.Location;
            Vector3D vRootAxis = shRootPart.InstancePlacement.AxisX;
            Point3D ptOrgOfBeam = m_selectedSH.InstancePlacement.Location;
            Vector3D vAxisYOfBeam = m_selectedSH.InstancePlacement.AxisY;
            Plane plBase = new Plane(
                                ref ptOrgOfBeam,
                                ref vAxisYOfBeam
                                );

            //find closed pt for base pl in beam div plane
            Point3D ptClosedOfRootPt = SHGeometryUitl.GetClosedPoint(ptRootOrg, plBase);
            // Z is dropped so that only the horizontal offset from the support to the root part is
            // tested.
            Vector3D vDiff = new Vector3D(ptRootOrg.X - ptOrgOfBeam.X, ptRootOrg.Y - ptOrgOfBeam.Y, 0);
            // The four cases are opposite with left part, which expects dMin; opposite with other
            // part, which expects dMax; not opposite with left part, which expects dMax; and not
            // opposite with other part, which expects dMin. Example: dMin 350, dMax 610, dReal
            // 350.02, opposite and left gives false, so nothing is changed.
            if (SHGeometryUitl.IsOpposite(vDiff, vRootAxis, 0.005))//left
            {
                if (JudgeIsLeftRootPart(shRootPart))
                {
                    if (Math.Abs(dReal - dMin) < 0.05)
                        return false;
                }
                else
                {
                    if (Math.Abs(dReal - dMax) < 0.05)
                        return false;
                }
            }
            else
            {
                if (JudgeIsLeftRootPart(shRootPart))
                {
                    if (Math.Abs(dReal - dMax) < 0.05)
                        return false;
                }
                else
                {
                    if (Math.Abs(dReal - dMin) < 0.05)
                        return false;
                }
            }

            // The value differs from the expected candidate, so the caller goes on to rewrite it.
            return true;
        }
        #endregion

        #region// initialize the properties of product
        /// <summary>
        /// Each call replaces m_productInfo with a new manager wired to resetProductByPropertyGrid.
        /// When no support is selected the manager stays empty and no change notification is
        /// raised. Otherwise the method gathers a list of parameter names and passes it with the
        /// current state to CProductPropertys.ConvertToProperties.
        /// </summary>
        private void initProductPPInfo()
        {
            m_productInfo = new PropertyManageCls();
            m_productInfo.PropertyValueChanged = resetProductByPropertyGrid;

            if (m_selectedSH != null)
            {
                List<string> productParamNames = new List<string>();
                // For an assembly sub-part with a known parent, the names listed are the values of
                // the parent's SH-to-part parameter map for this part number.
                if (m_selectedSH.IsAssemblyPart() && m_parentSH != null)
                {
                    SHSubPartProperty shSub = m_parentSH.GetSubPartPP(m_selectedSH.InstanceData.PartNo);
                    if (shSub != null)
                    {
                        foreach (KeyValuePair<string, string> pair in shSub.SHToPartParametersMap)
                        {
                            productParamNames.Add(pair.Value);
                        }
                    }
                }
                //for beam root
                bool bHasBeamRoot = false;
                // A beam root is present if any root is not a point plane. The selected root infos
                // are checked when there are any; otherwise the check falls back to the root
                // planes stored on the instance.
                if (m_selRootInfos != null && m_selRootInfos.Count > 0)
                {
                    foreach (var rootInfo in m_selRootInfos)
                    {
                        if (rootInfo.CurRootType != RootPartType.EJ_RootPointPlane)
                        {
                            bHasBeamRoot = true;
                            break;
                        }
                    }
                }
                else
                {
                    if (m_selectedSH.InstanceData.RootPlanes != null)
                    {
                        foreach (KeyValuePair<string, PlaneReference> pair in m_selectedSH.InstanceData.RootPlanes)
                        {
                            if (pair.Value.RootType != RootPartType.EJ_RootPointPlane)
                            {
                                bHasBeamRoot = true;
                                break;
                            }
                        }
                    }
                }
                //for draritra steel beam for LT RT
                bool bModifyLt = true;
                bool bModifyRt = true;
                // SetModifyLtAndRtForDraritra can clear either flag. A cleared flag puts pLT or
                // pRT into the name list.
                SetModifyLtAndRtForDraritra(ref bModifyLt, ref bModifyRt);
                if (!bModifyLt)
                    productParamNames.Add(SHPredefinedParam.pLT);
                if (!bModifyRt)
                    productParamNames.Add(SHPredefinedParam.pRT);

                //for parallel Bulk
                if (bHasBeamRoot)
                {
                    // These six names are added only when a beam root was found. pLED and pRED
                    // below also need the support to be installed on a steel beam.
                    productParamNames.Add(SHPredefinedParam.pC_H);
                    productParamNames.Add(SHPredefinedParam.pC_W);
                    productParamNames.Add(SHPredefinedParam.pB_T);
                    productParamNames.Add(SHPredefinedParam.pB_W);
                    productParamNames.Add(SHPredefinedParam.pB_H);
                    productParamNames.Add(SHPredefinedParam.pDC);
                }

                if (bHasBeamRoot && m_selectedSH.IsInstalledOnSteelBeam())
                {
                    productParamNames.Add(SHPredefinedParam.pLED);
                    productParamNames.Add(SHPredefinedParam.pRED);
                }

                //for FH for bulk
                List<string> paramsNameFH = FindParamsForSHRootPlane();
                // FindParamsForSHRootPlane can return null, which happens with no pipe data or no
                // root-point codes, so the null check is needed.
                if (paramsNameFH != null && paramsNameFH.Count > 0)
                {
                    foreach (var fhName in paramsNameFH)
                        productParamNames.Add(fhName);
                }

                // m_calParentData is rebuilt only for assembly root parts. For other supports the
                // earlier value is passed on unchanged.
                if (m_selectedSH.IsAssemblyRootPart())
                {
                    bool bUseRootNormal = false;
                    // The per-family user choice is looked up by family ID and defaults to false
                    // when no entry exists.
                    if (m_userSHNormalRelation.ContainsKey(m_selectedSH.FamilyData.ID))
                    {
                        bUseRootNormal = m_userSHNormalRelation[m_selectedSH.FamilyData.ID];
                    }
                    m_calParentData = new CalculateParentSHData(m_selSecPlane, m_selRootInfos, m_pipeDatas, m_outPipePt, bUseRootNormal, AllSymbolSpecs,m_avRootSHIds);
                }
                // A support with no pipe list of its own takes one entry from the parent. It uses
                // the parent's pipe keyed by this sub-part's ClampNo and stores it under key 11 in
                // a new dictionary.
                if (m_selectedSH.MEPPipeNoList==null ||m_selectedSH.MEPPipeNoList.Count==0)
                {
                    if (m_parentSH != null && m_parentSH.MEPPipeNoList != null && m_parentSH.MEPPipeNoList.Count>0)
                    {
                        int partNo=m_selectedSH.InstanceData.PartNo;
                        SHSubPartProperty shSub = m_parentSH.GetSubPartPP(partNo);
                        if (shSub != null)
                        {
                            int clampNo = shSub.ClampNo;
                            if (m_parentSH.MEPPipeNoList.ContainsKey(clampNo))
                            {
                                m_selectedSH.MEPPipeNoList = new Dictionary<int,MEPModelData>();
                                m_selectedSH.MEPPipeNoList.Add(11,m_parentSH.MEPPipeNoList[clampNo]);
                            }
                        }
                    }
                }
                // The flag is true only when all three hold: the part number is 0 or below, the
                // common setting allows insulation to be ignored, and the family install mode is
                // not NotUse.
                bool bContainsPipeInsulation = m_selectedSH.InstanceData.PartNo <= 0;
                bContainsPipeInsulation = bContainsPipeInsulation && SHCommonSettings.InsulationCanBeIgnored;
                bContainsPipeInsulation = bContainsPipeInsulation && m_selectedSH.FamilyData.InstallMode != SHInstallMode.NotUse;
                List<Property> pArry = CProductPropertys.ConvertToProperties(m_selRootInfos, m_selectedSH, m_pipeDatas, m_outPipePt, productParamNames, m_calParentData, bContainsPipeInsulation, m_otherSHs,m_installWnd);
                foreach (var p in pArry)
                {
                    m_productInfo.Add(p);
                }
                // Tells the view that the product grid's contents were replaced.
                OnPropertyChanged("ProductInfo");
            }
        }
        #endregion

        #region// Modify FH for directed selection pt for bulk
        //for bulk
        private void resetFHValueRootPlaneForBulk(
            SHInstance shCur,
            SHRootInfo rootInfoCur,
            PlaneReference plCurSH
                                            )
        {
            // Maps FH0 and FH1 to the root-point codes each one relates to; the lists are filled
            // by ref. Reading m_pipeDatas[0] needs at least one pipe entry.
            Dictionary<string,List<string>> paramsRootPt = new Dictionary<string,List<string>>();
            paramsRootPt.Add(SHPredefinedParam.pFH0, new List<string>());
            paramsRootPt.Add(SHPredefinedParam.pFH1, new List<string>());
            SHInstallLogic.FindRelationParasAndRootPt(ref paramsRootPt, m_selectedSH, m_pipeDatas[0].bVertical);

            // paraFH ends up as the first FH parameter whose code list holds the current root
            // point's code, or stays empty when none does.
            string paraFH = "";
            foreach (var pair in paramsRootPt)
            {
                if (pair.Value.IndexOf(rootInfoCur.RootPt.Code) != -1)
                {
                    paraFH = pair.Key;
                    break;
                }
            }

            if (plCurSH != null && rootInfoCur != null)
            {
                double precise = 0.01;
                // The target support's root-plane origin is projected onto the selected root point
                // plane, and the plane reference is moved to that projection.
                Point3D ptTemp = plCurSH.GetOrginalPt();
                Vector3D vNormalTemp = plCurSH.GetNormal();
                Plane plRootPlane = new Plane(
                                                ref ptTemp,
                                                ref vNormalTemp
                                                );
                Point3D ptClosed = rootInfoCur.AvRootPlanes[RootPartType.EJ_RootPointPlane].GetOrginalPt();
                Vector3D vNormalClosed = rootInfoCur.AvRootPlanes[RootPartType.EJ_RootPointPlane].GetNormal();
                Plane plPointPlane = new Plane(
                                                ref ptClosed,
                                                 ref vNormalClosed
                                                 );
                Point3D ptClosedPoint = SHGeometryUitl.GetClosedPoint(ptTemp, plPointPlane);
                //pl original for installed sh root plane also change
                plCurSH.SetOrginalPt(ptClosedPoint);

                //relevant distance when the root point plane move
                double dRelative = SHGeometryUitl.Distance(ptTemp, ptClosedPoint);
                // The shift is signed: positive when the move runs against the point plane's
                // normal, negative otherwise. Example: origin at Z 1000, point plane at Z 950 with
                // normal +Z, move (0,0,-50) is opposite, so FH rises by 50. A zero move adds 0
                // whichever sign is chosen.
                if (
                    !SHGeometryUitl.IsOpposite(
                                              new Vector3D(ptClosedPoint.X - ptTemp.X, ptClosedPoint.Y - ptTemp.Y, ptClosedPoint.Z - ptTemp.Z),
                                              vNormalClosed,
                                              precise
                                              )
                    )
                {
                    dRelative = -dRelative;
                }
                Dictionary<string, double> dAllPara = shCur.GetAllParameters();
                // The shift is applied only when the support has the matched FH parameter. The
                // support is then re-evaluated through ModifySHParameters.
                if (dAllPara.ContainsKey(paraFH))
                {
                    dAllPara[paraFH] += dRelative;
                    shCur.SetOutParams(dAllPara);
                    SHInstallLogic.ModifySHParameters(shCur);
                }
            }
        }

        //judge sh can satisfy the filter of para FH0/FH1 and root type respectively
        private List<string> FindParamsForSHRootPlane()
        {
            // Returns the FH parameters (FH0 or FH1) tied to any root-point code in use, or null
            // when there is no pipe data or no such code. Codes come from selected root infos of
            // type EJ_RootPt, or else from the instance's stored root planes of that type.
            // Example: codes {A}, FH0→{A,B}, FH1→{C} returns [FH0]. A list with no match is
            // returned empty, not null.
            if (m_pipeDatas.Count == 0)
                return null;
            List<string> paramsName=new List<string>();
            //find root pt type
            List<string> ptCodes=new List<string>();
            if (m_selRootInfos != null && m_selRootInfos.Count > 0)
            {
                foreach (var rootInfo in m_selRootInfos)
                {
                    if (rootInfo.CurRootType == RootPartType.EJ_RootPt)
                    {
                        ptCodes.Add(rootInfo.RootPt.Code);
                    }
                }
            }
            else
            {
                if (m_selectedSH.InstanceData.RootPlanes != null)
                {
                    foreach (KeyValuePair<string, PlaneReference> pair in m_selectedSH.InstanceData.RootPlanes)
                    {
                        if (pair.Value.RootType == RootPartType.EJ_RootPt)
                        {
                            ptCodes.Add(pair.Key);
                        }
                    }
                }
            }
            if (ptCodes == null || ptCodes.Count == 0)
                return null;
            //judge and get resutls
            Dictionary<string, List<string>> userDefParams = new Dictionary<string, List<string>>();
            userDefParams.Add(SHPredefinedParam.pFH0, new List<string>());
            userDefParams.Add(SHPredefinedParam.pFH1, new List<string>());
            SHInstallLogic.FindRelationParasAndRootPt(ref userDefParams, m_selectedSH, m_pipeDatas[0].bVertical);
            foreach (KeyValuePair<string, List<string>> pair in userDefParams)
            {
                List<string> rootPtCodes=pair.Value;
                foreach (var ptCode in ptCodes)
                {
                    // The second IndexOf keeps each FH name once when several codes match the same
                    // key.
                    if (rootPtCodes.IndexOf(ptCode) != -1 && paramsName.IndexOf(pair.Key)==-1)
                    {
                        paramsName.Add(pair.Key);
                    }
                }
            }
            return paramsName;
        }
        #endregion

        #region// initialize the properties of installed sh root point info
        /// <summary>
        /// Called by the root grid, matching property names with Contains. A change to available
        /// roots or reference level first spreads the change to bulk supports for FH and FHNOT
        /// roots, then rebuilds the root grid. A change to available roots, offset or angle
        /// recalculates parameters and install info and refreshes geometry and product info. A
        /// change to available roots runs both blocks.
        /// </summary>
        private void resetRootInfoByPropertyGrid(Property property)
        {
            
            if (property.Name.Contains(CRootPropertys.AvailableRootsName) || property.Name.Contains(CRootPropertys.ReferenceLevelName))
            {
                if(isNeedToUpdateSHInBulk() && property.Name.Contains(CRootPropertys.AvailableRootsName) 
                    && property.SourceObject!=null && property.SourceObject is SHRootInfo)
                {
                    SHRootInfo curRootInfo = property.SourceObject as SHRootInfo;
                    Plane plSelSH = curRootInfo.AvRootPlanes[RootPartType.EJ_RootPointPlane].GeometryPlane;
                    ConnectTypeCode selectCode = curRootInfo.RootPt.RootType;
                    // Only FH and FHNOT roots are spread. Other supports are matched by this root
                    // point code in their own root planes.
                    if (selectCode == ConnectTypeCode.FH || selectCode == ConnectTypeCode.FHNOT)
                    {
                        foreach (SHInstance shIns in m_otherSHs)
                        {
                            PlaneReference avRootBase = null;
                            if (shIns.InstanceData.RootPlanes.TryGetValue(curRootInfo.RootPt.Code, out avRootBase))
                            {
                                avRootBase.RootType = RootPartType.EJ_RootPointPlane;
                                // The FH shift is worked out while avRootBase still holds its
                                // previous plane. The selected plane replaces it only after the
                                // shift.
                                resetFHValueRootPlaneForBulk(shIns, curRootInfo, avRootBase);
                                avRootBase.GeometryPlane = plSelSH;

                            }
                        }
                    }
                }
                // Rebuilding replaces m_rootProperties and re-raises "RootInfo" from the current
                // root infos.
                initRootPPInfo();
            }
            if (property.Name.Contains(CRootPropertys.AvailableRootsName)
                || property.Name.Contains(CRootPropertys.OffsetName)
                || property.Name.Contains(CRootPropertys.AngleName)
                )
            {
                //sh position might change with root point plane, it needs recalculate sh insert point and axis
                calculateParameters(false);
                // Install info is recalculated after parameters, because it depends on the new
                // insert point and axis.
                calculateInstallInfo(true);
                if (property.Name.Contains(CRootPropertys.AngleName))
                {
                    // The cached clamp instance is keyed by family ID and symbol ID joined with
                    // "_". Removing it makes calcuateVirtualClamps build it again for the new
                    // angle.
                    string id = m_selectedSH.FamilyData.ID + "_" + m_selectedSH.SymbolData.ID;
                    if(m_allClampSHInstaces.ContainsKey(id))
                                m_allClampSHInstaces.Remove(id);
                    calcuateVirtualClamps();
                }
                // Same bulk spread as above, for offset changes. Here the other support's plane ID
                // and link instance ID are also cleared before its FH value is shifted.
                if (isNeedToUpdateSHInBulk() && property.Name.Contains(CRootPropertys.OffsetName)
                    && property.SourceObject != null && property.SourceObject is SHRootInfo)
                {
                    SHRootInfo curRootInfo = property.SourceObject as SHRootInfo;
                    Plane plSelSH = curRootInfo.AvRootPlanes[RootPartType.EJ_RootPointPlane].GeometryPlane;
                    ConnectTypeCode selectCode = curRootInfo.RootPt.RootType;
                    if (selectCode == ConnectTypeCode.FH || selectCode == ConnectTypeCode.FHNOT)
                    {
                        foreach (SHInstance shIns in m_otherSHs)
                        {
                            PlaneReference avRootBase = null;
                            if (shIns.InstanceData.RootPlanes.TryGetValue(curRootInfo.RootPt.Code, out avRootBase))
                            {
                                avRootBase.RootType = RootPartType.EJ_RootPointPlane;
                                avRootBase.ID = null;
                                avRootBase.LinkInstanceID = null;
                                resetFHValueRootPlaneForBulk(shIns, curRootInfo, avRootBase);
                                avRootBase.GeometryPlane = plSelSH;

                            }
                        }
                    }
                }
                // Geometry and product info are refreshed, and the location is marked as changed.
                resetGeometry(false);
                resetProductInfo();
                m_hasChangedLocation = true;
            }
            
        }
        private void initRootPPInfo()
        {
            m_rootProperties = new PropertyManageCls();
            m_rootProperties.PropertyValueChanged = resetRootInfoByPropertyGrid;

            if (m_selRootInfos != null && m_selRootInfos.Count > 0)
            {
                List<Property> pArry = CRootPropertys.ConvertToProperties(m_selRootInfos,m_selectedSH,m_otherSHs);
                foreach (var p in pArry)
                {
                    m_rootProperties.Add(p);
                }
                OnPropertyChanged("RootInfo");
            }
        }
        #endregion


        #region// initialize the install props
        /// <summary>
        /// Called by the install grid, and only for bolt or plate spec properties. An install-info
        /// editor value containing "@" carries a new plate and bolt layout; that layout is written
        /// into parameters, layouts and bolt sub-parts, including bulk supports. Any other value of
        /// that editor only recalculates install info. A spec-selector editor sets a sub-part
        /// specification. Both full paths end by recalculating install info, rebuilding the grid
        /// when that reports true, and refreshing geometry and product info.
        /// </summary>
        private void resetInstallInfoByPropertyGrid(Property property)
        {
            if (property.Name.Contains(CInstallPropertys.BoltSpeName) || property.Name.Contains(CInstallPropertys.PlateSpeName))
            {
                if (property.Editor == null)
                    return;
                if (property.Editor is UIInstallInfoEditor)
                {
                    if (((string)property.Value).Contains("@"))
                    {
                        UIInstallInfoEditor uiInstallInfoEditor = (UIInstallInfoEditor)property.Editor;
                        int steelPlatedPartId = uiInstallInfoEditor.BoltLayOut.SteelPlatePartId;
                        int boltPartId = uiInstallInfoEditor.BoltLayOut.BoltPartId;
                        double dLength = 0;
                        double dWidth = 0;
                        uiInstallInfoEditor.BoltLayOut.GetPlateSize(ref dLength, ref dWidth);
                        double dThickness = uiInstallInfoEditor.Thickness;

                        //editted the steel plate length/width/thickness and modify the sh parameterlist
                        bool bNeedRecalThickness = false;
                        Dictionary<string, double> para = new Dictionary<string, double>();
                        if (steelPlatedPartId > 0 && m_selectedSH.FamilyData.SubPartList.ContainsKey(steelPlatedPartId) && m_selectedSH.InstanceData.SubPartSpecList.ContainsKey(steelPlatedPartId))
                        {
                            string platePt = m_selectedSH.InstanceData.SubPartSpecList[steelPlatedPartId].UserDef2;
                            // For plate indexes 1 to 9, each length, width or thickness name that
                            // appears in the plate sub-part's UserDef2 string gets the editor's
                            // value. A thickness that differs from the current one by more than
                            // 0.01 sets the recalculation flag.
                            for (int i = 1; i < 10; i++)
                            {
                                if (platePt.Contains(SHPredefinedParam.pSteelPlateLength(i)))
                                    para.Add(SHPredefinedParam.pSteelPlateLength(i), dLength);
                                if (platePt.Contains(SHPredefinedParam.pSteelPlateWidth(i)))
                                    para.Add(SHPredefinedParam.pSteelPlateWidth(i), dWidth);
                                if (platePt.Contains(SHPredefinedParam.pSteelPlateThickness(i)))
                                {
                                    para.Add(SHPredefinedParam.pSteelPlateThickness(i), dThickness);
                                    double preVal = 0.0;
                                    if (m_selectedSH.GetParameter(SHPredefinedParam.pSteelPlateThickness(i), ref preVal))
                                    {
                                        if (Math.Abs(preVal - dThickness) > 0.01)
                                            bNeedRecalThickness = true;
                                    }
                                }
                            }
                        }
                        // The editor's own PtNo index is always added. The ContainsKey guards keep
                        // Add from throwing when the loop already set that key.
                        if (!para.ContainsKey(SHPredefinedParam.pSteelPlateLength(uiInstallInfoEditor.PtNo)))
                            para.Add(SHPredefinedParam.pSteelPlateLength(uiInstallInfoEditor.PtNo), dLength);
                        if (!para.ContainsKey(SHPredefinedParam.pSteelPlateWidth(uiInstallInfoEditor.PtNo)))
                            para.Add(SHPredefinedParam.pSteelPlateWidth(uiInstallInfoEditor.PtNo), dWidth);
                        if (!para.ContainsKey(SHPredefinedParam.pSteelPlateThickness(uiInstallInfoEditor.PtNo)))
                            para.Add(SHPredefinedParam.pSteelPlateThickness(uiInstallInfoEditor.PtNo), dThickness);
                        // The same dictionary goes to bulk supports first, then to the selected
                        // support, which is re-evaluated.
                        updateSHParameterInBulk(para);
                        m_selectedSH.SetOutParams(para);
                        SHInstallLogic.ModifySHParameters(m_selectedSH);

                        // A thickness change forces a full parameter recalculation only for
                        // board-between and all-around connect types.
                        if (bNeedRecalThickness)
                        {
                            if (m_selectedSH.FamilyData.ConnectType == SHConnectType.ST_BoardBetween
                                    || m_selectedSH.FamilyData.ConnectType == SHConnectType.ST_AllAround)
                            {
                                calculateParameters(false);
                                m_hasChangedLocation = true;
                            }
                        }
                        //refresh all sh information in the bolt count
                        foreach (var oldInfo in m_selectedSH.ShRootInstallInfoList)
                        {
                            // Rows of the edited layout are copied onto every existing root
                            // install info that uses the same plate part. This happens only when
                            // both layouts are rectangular structure layouts, which is what makes
                            // the BoltRectangleLayout casts valid.
                            if (oldInfo.m_RootInstallInfo.CurBoltLayout != null
                                && oldInfo.m_RootInstallInfo.CurBoltLayout.SteelPlatePartId == steelPlatedPartId
                                && oldInfo.m_RootInstallInfo.CurBoltLayout.LayoutMode == BoltLayoutMode.EJ_StructureRect
                                && uiInstallInfoEditor.BoltLayOut.LayoutMode == BoltLayoutMode.EJ_StructureRect)
                            {
                                BoltRectangleLayout newP = uiInstallInfoEditor.BoltLayOut as BoltRectangleLayout;
                                BoltRectangleLayout curP = oldInfo.m_RootInstallInfo.CurBoltLayout as BoltRectangleLayout;
                                curP.HorNum = newP.HorNum;
                                curP.VerNum = newP.VerNum;
                                curP.HorSpace = newP.HorSpace;
                                curP.VerSpace = newP.VerSpace;
                                curP.HorMargin = newP.HorMargin;
                                curP.VerMargin = newP.VerMargin;

                            }
                        }
                        //for bulk steel plate
                        if (isNeedToUpdateSHInBulk())
                        {
                            // In bulk mode the same rectangular layout copy is made to matching
                            // install points on each other support.
                            foreach (SHInstance shInsTemp in m_otherSHs)
                            {
                                foreach (KeyValuePair<string, RootInstallInfo> pair in shInsTemp.InstanceData.InstallPointsList)
                                {
                                    if (pair.Value.CurBoltLayout != null
                                        && pair.Value.CurBoltLayout.SteelPlatePartId == steelPlatedPartId
                                        && pair.Value.CurBoltLayout.LayoutMode == BoltLayoutMode.EJ_StructureRect
                                        && uiInstallInfoEditor.BoltLayOut.LayoutMode == BoltLayoutMode.EJ_StructureRect)
                                    {
                                        BoltRectangleLayout newP = uiInstallInfoEditor.BoltLayOut as BoltRectangleLayout;
                                        BoltRectangleLayout curP = pair.Value.CurBoltLayout as BoltRectangleLayout;
                                        curP.HorNum = newP.HorNum;
                                        curP.VerNum = newP.VerNum;
                                        curP.HorSpace = newP.HorSpace;
                                        curP.VerSpace = newP.VerSpace;
                                        curP.HorMargin = newP.HorMargin;
                                        curP.VerMargin = newP.VerMargin;
                                    }
                                }
                            }
                        }

                        //refresh the part of plate pt while change editor pt
                        if (property.Name.Contains(CInstallPropertys.PlateSpeName))
                        {
                            // For the plate property, the grid value is reset to the plate
                            // sub-part's spec. The instance spec is used first, then the symbol
                            // default, and an empty string when neither exists.
                            string spec = "";
                            if (steelPlatedPartId > 0 && m_selectedSH.FamilyData.SubPartList.ContainsKey(steelPlatedPartId))
                            {
                                if (m_selectedSH.InstanceData.SubPartSpecList.ContainsKey(steelPlatedPartId))
                                    spec = m_selectedSH.InstanceData.SubPartSpecList[steelPlatedPartId].Specification;
                                else if (m_selectedSH.SymbolData.SubPartSpecList.ContainsKey(steelPlatedPartId))
                                    spec = m_selectedSH.SymbolData.SubPartSpecList[steelPlatedPartId].Specification;
                            }
                            property.Value = spec;
                        }
                        //adjust the bolt spe
                        string partBoltSpe = "";
                        // For the bolt sub-part, the instance spec takes the editor's bolt spec.
                        // Its count becomes the total of GetBoltNumber over every root install
                        // info using that bolt part, for example layouts of 4 and 6 bolts give 10.
                        // Bulk supports receive the same spec and count.
                        if (boltPartId > 0 && m_selectedSH.FamilyData.SubPartList.ContainsKey(boltPartId))
                        {
                            if (m_selectedSH.InstanceData.SubPartSpecList.ContainsKey(boltPartId))
                            {
                                SubPartSpecProperty subpart = m_selectedSH.InstanceData.SubPartSpecList[boltPartId];
                                subpart.Specification = uiInstallInfoEditor.BoltSpec;
                                int tempCount = 0;
                                foreach (var oldInfo in m_selectedSH.ShRootInstallInfoList)
                                {
                                    if (oldInfo.m_RootInstallInfo.CurBoltLayout != null)
                                    {
                                        if (oldInfo.m_RootInstallInfo.CurBoltLayout.BoltPartId == boltPartId)
                                        {
                                            tempCount += oldInfo.m_RootInstallInfo.CurBoltLayout.GetBoltNumber();
                                        }
                                    }
                                }
                                subpart.Count = tempCount;
                                //for bulk steel plate
                                if (isNeedToUpdateSHInBulk())
                                {
                                    foreach (SHInstance shInsTemp in m_otherSHs)
                                    {
                                        if (shInsTemp.InstanceData.SubPartSpecList.ContainsKey(boltPartId))
                                        {
                                            SubPartSpecProperty subpartTemp = shInsTemp.InstanceData.SubPartSpecList[boltPartId];
                                            subpartTemp.Specification = uiInstallInfoEditor.BoltSpec;
                                            subpartTemp.Count = tempCount;
                                        }
                                    }
                                }
                                partBoltSpe = subpart.Specification;
                            }
                            else if (m_selectedSH.SymbolData.SubPartSpecList.ContainsKey(boltPartId))
                            {
                                partBoltSpe = m_selectedSH.SymbolData.SubPartSpecList[boltPartId].Specification;
                            }
                        }
                        if (property.Name.Contains(CInstallPropertys.BoltSpeName))
                        {
                            // Shows the editor layout's bolt count, a "*", then the bolt spec; a
                            // count of 4 gives "4*" followed by the spec.
                            property.Value = uiInstallInfoEditor.BoltLayOut.GetBoltNumber() + "*" + partBoltSpe;

                        }
                    }
                    else
                    {
                        // A value without "@" only triggers recalculation, and the return skips
                        // the later grid rebuild and geometry refresh.
                        calculateInstallInfo(true);
                        return;
                    }
                }
                else if (property.Editor is UISelectSpecEditor)
                {
                    // The spec is changed only for a positive part number found in both the
                    // family's sub-part list and the instance's spec list, and only when a spec
                    // was chosen. Bulk supports with the same part number get the same name.
                    UISelectSpecEditor selSpeEditor = property.Editor as UISelectSpecEditor;
                    int partNo = selSpeEditor.PartNo();
                    if (partNo > 0 && m_selectedSH.FamilyData.SubPartList.ContainsKey(partNo) )
                    {
                        if (m_selectedSH.InstanceData.SubPartSpecList.ContainsKey(partNo))
                        {
                            SubPartSpecProperty subpart = m_selectedSH.InstanceData.SubPartSpecList[partNo];
                            if (selSpeEditor.SelectedSpecData != null)
                            {
                                subpart.Specification = selSpeEditor.SelectedSpecData.Name;
                                
                            }
                            //for bulk steel plate
                            if (isNeedToUpdateSHInBulk())
                            {
                                foreach (SHInstance shInsTemp in m_otherSHs)
                                {
                                    if (shInsTemp.InstanceData.SubPartSpecList.ContainsKey(partNo))
                                    {
                                        SubPartSpecProperty subpartTemp = shInsTemp.InstanceData.SubPartSpecList[partNo];
                                        if (selSpeEditor.SelectedSpecData != null)
                                        {
                                            subpartTemp.Specification = selSpeEditor.SelectedSpecData.Name;
                                        }

                                    }
                                }
                            }
                        }
                    }
                }
                // When the inner install calculation returns true, the grid values are refreshed
                // without replacing the manager.
                if (calculateInstallInfo_inner(true))
                {
                    initInstallPPInfo(false);
                }
                resetGeometry(false);
                resetProductInfo();
            }
        }
        //rebuild the install properties if breset is true or none exist yet, otherwise only refresh their values
        private void initInstallPPInfo(bool breset)
        {
            // An assembly sub-part with a parent reads the parent's install infos. With no install
            // infos the method returns and the existing grid stays as it was.
            SHInstance SHTemp = m_selectedSH;
            if (m_selectedSH.IsAssemblyPart() && m_parentSH != null)
            {
                SHTemp = m_parentSH;
            }

            List<ShRootInstallInfo> allInfo = SHTemp.ShRootInstallInfoList;
            List<Property> pArry = null;
            if (allInfo != null && allInfo.Count > 0)
            {
                pArry = CInstallPropertys.ConvertToProperties(SHTemp, allInfo, m_otherSHs,m_installWnd);
            }
            if (pArry == null)
                return;
            // A reset, or no existing grid, creates a new manager wired to
            // resetInstallInfoByPropertyGrid. Otherwise values are copied by matching names: new
            // names are not added, and rows with no match keep their old values.
            if (breset || m_installProperties == null || m_installProperties.Count==0)
            {
                m_installProperties = new PropertyManageCls();
                m_installProperties.PropertyValueChanged = resetInstallInfoByPropertyGrid;
                foreach (var p in pArry)
                {
                    m_installProperties.Add(p);
                }
                OnPropertyChanged("InstallInfo");
            }
            else
            {
                for (int i = 0; i < m_installProperties.Count; i++)
                {
                    Property p = m_installProperties[i];
                    foreach (var p2 in pArry)
                    {
                        if (p.Name == p2.Name)
                        {
                            p.Value = p2.Value;
                            break;
                        }
                    }
                }
                OnPropertyChanged("InstallInfo");
            }
        }
        #endregion
    }
}
