/*
 * Combines per-load-case section forces of structural elements into factored load groups, finds
 * the extreme values among them, and builds colour-legend geometry for four result drawings.
 * GenerateLoadCase turns working conditions into a list of factored load cases.
 * GenerateCombSectionForceList applies every one of those cases to every element through
 * GetLoadGroup and produces a nested dictionary: element key, then group index, then section list.
 * The GetMax…ComboSectionForce methods scan that dictionary. A group index is the position of its
 * case in the GenerateLoadCase list, so both lists must come from the same conditions and seismic
 * flag. The drawing classes share one legend routine that differs only in its unit label.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Windows.Forms;
using Verification;
using BrabeRex;
using Qdraw;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace QuanoZo
{
    public class GenerateLoadGroup
    {
        /// <summary>
        /// Picks at most two conditions from the list. The first condition whose SH and earth
        /// factors both exceed 0.001 becomes the main condition. The first condition whose SH
        /// factor exceeds 0.001 but whose earth factor does not becomes the sub condition. Later
        /// matches of either kind are ignored.
        /// </summary>
        public static List<XMLLoadCase> GenerateLoadCase(List<XMLWorkingCondition> lstWorkCondtions, bool bConsiderSeismic)
        {
            XMLWorkingCondition mainLoadCondition, subLoadCondition;
            List<XMLLoadCase> lstLoadCase = new List<XMLLoadCase>();
            XMLWorkingCondition tmpCondition = null;
            mainLoadCondition = subLoadCondition = null;
            foreach (XMLWorkingCondition condition in lstWorkCondtions)
            {
                tmpCondition = condition;
                // The 0.001 threshold treats tiny factors as absent. A condition whose earth
                // factor is negative, or whose SH factor is zero or negative, falls outside the
                // main branch, and such a condition can become the sub condition only if its SH
                // factor is positive.
                if (tmpCondition.SHloadFactor > 0.001 && tmpCondition.EarthloadFactor > 0.001)
                {
                    if (mainLoadCondition == null)
                        mainLoadCondition = tmpCondition;
                     continue;
                } 
                else if(tmpCondition.SHloadFactor > 0.001)
                {
                    if (subLoadCondition == null)
                        subLoadCondition = tmpCondition;
                }
            }
            // When a sub condition exists, its SH-only case is added first, so it takes group
            // index 0 and is what GetMaxEffectLoadCase returns.
            if (subLoadCondition != null)
            {
                XMLLoadCase SLCase = new XMLLoadCase();
                SLCase.SHloadFactor = subLoadCondition.SHloadFactor;
                lstLoadCase.Add(SLCase);
            }
            // The main condition is found whether or not the flag is set, but its cases are
            // emitted only when seismic is considered. With the flag off, the result holds at most
            // one case; with no qualifying conditions at all, it is empty.
            if (mainLoadCondition != null && bConsiderSeismic)
            {
                // Four cases follow in the order +X, −X, +Y, −Y. For SH 1.2 and earth 1.3 they are
                // (1.2, 1.3, 0), (1.2, −1.3, 0), (1.2, 0, 1.3) and (1.2, 0, −1.3), written as (SH,
                // earth X, earth Y).
                XMLLoadCase pXPlusCase1 = new XMLLoadCase();
                pXPlusCase1.SHloadFactor = mainLoadCondition.SHloadFactor;
                pXPlusCase1.EarthloadFactor = mainLoadCondition.EarthloadFactor;
                lstLoadCase.Add(pXPlusCase1);

                XMLLoadCase pXMinusCase1 = new XMLLoadCase();
                pXMinusCase1.SHloadFactor = mainLoadCondition.SHloadFactor;
                pXMinusCase1.EarthloadFactor = -mainLoadCondition.EarthloadFactor;
                lstLoadCase.Add(pXMinusCase1);

                XMLLoadCase pYPlusCase1 = new XMLLoadCase();
                pYPlusCase1.SHloadFactor = mainLoadCondition.SHloadFactor;
                // The Y cases reuse the main condition's single earth factor and place it in
                // EarthloadFactorY, leaving EarthloadFactor at its default.
                pYPlusCase1.EarthloadFactorY = mainLoadCondition.EarthloadFactor;
                lstLoadCase.Add(pYPlusCase1);

                XMLLoadCase pYMinusCase1 = new XMLLoadCase();
                pYMinusCase1.SHloadFactor = mainLoadCondition.SHloadFactor;
                pYMinusCase1.EarthloadFactorY = -mainLoadCondition.EarthloadFactor;
                lstLoadCase.Add(pYMinusCase1);
            }
            return lstLoadCase;
        }
        /// <summary>
        /// Builds one element's combined section-force list for a load case. Load case keys 1, 2
        /// and 3 in LoadCaseToSecForce are scaled by the SH, earth X and earth Y factors
        /// respectively, and the results are summed section by section.
        /// </summary>
        public static List<SectionForce> GetLoadGroup(XMLLoadCase caseGroup, Dictionary<int, List<SectionForce>> LoadCaseToSecForce)
        {
            int n, iLoad;
            List<SectionForce> lstSectionForce, lstSecForGroup;
            double fLoadFactor;
            lstSecForGroup = new List<SectionForce>();
            Dictionary<int, double> LoadFactor =  new Dictionary<int, double>();
            // The SH factor is used only when positive, while both earth factors pass on their
            // absolute value so that the negative seismic directions are kept.
            if(caseGroup.SHloadFactor>0.001)
                LoadFactor.Add(1, caseGroup.SHloadFactor);
            if(Math.Abs(caseGroup.EarthloadFactor)>0.001)
                LoadFactor.Add(2, caseGroup.EarthloadFactor);
            if (Math.Abs(caseGroup.EarthloadFactorY) > 0.001)
                LoadFactor.Add(3, caseGroup.EarthloadFactorY);
            SectionForce onceSecForce, tmpSecForce;
            foreach (KeyValuePair<int, double> item in LoadFactor)
            {
                iLoad = item.Key;
                fLoadFactor = item.Value;
                // A factor whose load-case key has no section forces for this element contributes
                // nothing. If no key matches, the result is an empty list.
                if (!LoadCaseToSecForce.ContainsKey(iLoad))
                {
                    continue;
                }
                lstSectionForce = LoadCaseToSecForce[iLoad];
                for (n = 0; n < lstSectionForce.Count; n++)
                {
                    // The first list applied fills the group, and later lists add onto it by
                    // section index. A longer later list appends its extra sections scaled alone,
                    // and a shorter one leaves the trailing sections unchanged.
                    if (n >= lstSecForGroup.Count)
                    {
                        onceSecForce = new SectionForce();
                        onceSecForce.dFx = lstSectionForce[n].dFx * fLoadFactor;
                        onceSecForce.dFy = lstSectionForce[n].dFy * fLoadFactor;
                        onceSecForce.dFz = lstSectionForce[n].dFz * fLoadFactor;
                        onceSecForce.dMx = lstSectionForce[n].dMx * fLoadFactor;
                        onceSecForce.dMy = lstSectionForce[n].dMy * fLoadFactor;
                        onceSecForce.dMz = lstSectionForce[n].dMz * fLoadFactor;
                        lstSecForGroup.Add(onceSecForce);
                    }
                    else
                    {
                        // Suppose key 1 has dMy 10 with factor 1.2 and key 2 has dMy 4 with factor
                        // 1.3. The combined dMy is then 12 + 5.2 = 17.2. The element's own
                        // per-case lists are only read, and the sums go into new SectionForce
                        // objects.
                        tmpSecForce = new SectionForce();
                        tmpSecForce.dFx = lstSecForGroup[n].dFx + lstSectionForce[n].dFx * fLoadFactor;
                        tmpSecForce.dFy = lstSecForGroup[n].dFy + lstSectionForce[n].dFy * fLoadFactor;
                        tmpSecForce.dFz = lstSecForGroup[n].dFz + lstSectionForce[n].dFz * fLoadFactor;
                        tmpSecForce.dMx = lstSecForGroup[n].dMx + lstSectionForce[n].dMx * fLoadFactor;
                        tmpSecForce.dMy = lstSecForGroup[n].dMy + lstSectionForce[n].dMy * fLoadFactor;
                        tmpSecForce.dMz = lstSecForGroup[n].dMz + lstSectionForce[n].dMz * fLoadFactor;
                        lstSecForGroup[n] = tmpSecForce;
                    }
                }
            }
            return lstSecForGroup;
        }

        /// <summary>
        /// 获取单元内力组合的中间变量，key1:element; key2: loadGroup; val：每个element的SectionForce 
        /// </summary>
        public static Dictionary<int, Dictionary<int,List< SectionForce>>> GenerateCombSectionForceList(CalculationResult calResult, List<XMLWorkingCondition> lstWorkCondtions, bool bConsiderSeismic)
        {
            int i;
            Dictionary<int, List<SectionForce>> dictLoadGroup;
            Dictionary<int, Dictionary<int, List<SectionForce>>> dictCombElement;
            List<SectionForce> lstSecForce;
            XMLLoadCase caseGroup;

            List<XMLLoadCase> lstLoadCase = null;
            dictCombElement = null;
            dictLoadGroup = null;
            caseGroup = null;
            lstSecForce = null;
            // The case list is built once and reused for every element, so a group index means the
            // same load case across all elements.
            lstLoadCase = GenerateLoadCase(lstWorkCondtions, bConsiderSeismic);
            dictCombElement = new Dictionary<int, Dictionary<int, List<SectionForce>>>();

            foreach (KeyValuePair<int, ElementCalResult> onceElement in calResult.EleCalResults)
            {
                dictLoadGroup =  new Dictionary<int, List<SectionForce>>();
                // Starting at −1 and incrementing before use gives keys 0, 1, 2… that match
                // positions in lstLoadCase.
                i = -1;
                foreach (XMLLoadCase item in lstLoadCase)
                {
                    caseGroup = item;
                    i++;
                    lstSecForce = GetLoadGroup(caseGroup, onceElement.Value.LoadCaseToSecForce);
                    dictLoadGroup.Add(i, lstSecForce);
                }
                dictCombElement.Add(onceElement.Key, dictLoadGroup);
            }
            return dictCombElement;
        }
        /// <summary>
        /// 获取单元最大弯矩的SectionForce
        /// </summary>
        public static bool GetMaxMomentComboSectionForce(Dictionary<int, Dictionary<int, List<SectionForce>>> dictComboElement, ref int iEleIdx, ref int iGroupIdx, ref int iSectIdx, ref double fMaxMoment)
        {
            // These defaults survive when the dictionary is empty or every moment is zero. The
            // method still returns true in that case, so callers must check for iEleIdx == −1
            // rather than rely on the return value.
            iEleIdx = -1;
            iGroupIdx = -1;
            iSectIdx = -1;
            fMaxMoment = 0.0;
            int i;
            bool bRet = false;
            foreach (KeyValuePair<int, Dictionary<int, List<SectionForce>>> onceElement in dictComboElement)
            {
                foreach (KeyValuePair<int, List<SectionForce>> onceGroup in onceElement.Value)
                {
                    i = -1;
                    foreach (SectionForce secForce in onceGroup.Value)
                    {
                        i++;
                        // dMy and dMz are compared by magnitude against the running maximum, but
                        // the signed value is kept. For dMy −8 and dMz 5 the result is −8, because
                        // 5 is not greater than 8. The strict comparison leaves a tie with the
                        // section found first.
                        if(Math.Abs(secForce.dMy)>Math.Abs(fMaxMoment))
                        {
                            fMaxMoment = secForce.dMy;
                            iSectIdx = i;
                            iGroupIdx = onceGroup.Key;
                            iEleIdx = onceElement.Key;
                        }
                        if (Math.Abs(secForce.dMz) > Math.Abs(fMaxMoment))
                        {
                            fMaxMoment = secForce.dMz;
                            iSectIdx = i;
                            iGroupIdx = onceGroup.Key;
                            iEleIdx = onceElement.Key;
                        }
                    }
                }
            }
            // The result is true on every path, including when nothing was found.
            bRet = true;
            return bRet;
        }

        /// <summary>
        /// 获取单元最大剪力的SectionForce
        /// </summary>
        public static bool GetMaxShearComboSectionForce(Dictionary<int, Dictionary<int, List<SectionForce>>> dictComboElement, ref int iEleIdx, ref int iGroupIdx, ref int iSectIdx, ref double fMaxShear)
        {
            // Same scan as the moment search, but over the two shear components dFy and dFz. The
            // largest magnitude wins, its sign is kept, and the −1 indices remain if nothing is
            // found.
            iEleIdx = -1;
            iGroupIdx = -1;
            iSectIdx = -1;
            fMaxShear = 0.0;
            int i;
            bool bRet = false;
            foreach (KeyValuePair<int, Dictionary<int, List<SectionForce>>> onceElement in dictComboElement)
            {
                foreach (KeyValuePair<int, List<SectionForce>> onceGroup in onceElement.Value)
                {
                    i = -1;
                    foreach (SectionForce secForce in onceGroup.Value)
                    {
                        i++;
                        if (Math.Abs(secForce.dFy) > Math.Abs(fMaxShear))
                        {
                            fMaxShear = secForce.dFy;
                            iSectIdx = i;
                            iGroupIdx = onceGroup.Key;
                            iEleIdx = onceElement.Key;
                        }
                        if (Math.Abs(secForce.dFz) > Math.Abs(fMaxShear))
                        {
                            fMaxShear = secForce.dFz;
                            iSectIdx = i;
                            iGroupIdx = onceGroup.Key;
                            iEleIdx = onceElement.Key;
                        }
                    }
                }
            }
            bRet = true;
            return bRet;
        }

        /// <summary>
        /// 获取单元最大轴力的SectionForce
        /// </summary>
        public static bool GetMaxAxisForceComboSectionForce(Dictionary<int, Dictionary<int, List<SectionForce>>> dictComboElement, ref int iEleIdx, ref int iGroupIdx, ref int iSectIdx, ref double fMaxN)
        {
            iEleIdx = -1;
            iGroupIdx = -1;
            iSectIdx = -1;
            fMaxN = 0.0;
            int i;
            bool bRet = false;
            foreach (KeyValuePair<int, Dictionary<int, List<SectionForce>>> onceElement in dictComboElement)
            {
                foreach (KeyValuePair<int, List<SectionForce>> onceGroup in onceElement.Value)
                {
                    i = -1;
                    foreach (SectionForce secForce in onceGroup.Value)
                    {
                        i++;
                        // Only dFx is examined. The signed value with the largest magnitude is
                        // returned, and a tie keeps the earlier section.
                        if (Math.Abs(secForce.dFx) > Math.Abs(fMaxN))
                        {
                            fMaxN = secForce.dFx;
                            iSectIdx = i;
                            iGroupIdx = onceGroup.Key;
                            iEleIdx = onceElement.Key;
                        }
                    }
                }
            }
            bRet = true;
            return bRet;
        }

        /// <summary>
        /// 获取单元最大支座反力的SectionForce
        /// </summary>
        public static bool GetMaxSupportForceComboSectionForce(Dictionary<int, Dictionary<int, List<SectionForce>>> dictComboElement, ref int iEleIdx, ref int iGroupIdx, ref int iSectIdx, ref double fMaxN, ref double fMaxShear)
        {
            // Ranks sections by a resultant force and reports the axial and shear components of
            // the winning section. fMaxFrcI holds the running resultant and is not returned.
            iEleIdx = -1;
            iGroupIdx = -1;
            iSectIdx = -1;
            fMaxN = 0.0;
            fMaxShear = 0.0;
            int i;
            double fFrcI;
            double fMaxFrcI = 0.0;
            bool bRet = false;
            foreach (KeyValuePair<int, Dictionary<int, List<SectionForce>>> onceElement in dictComboElement)
            {
                foreach (KeyValuePair<int, List<SectionForce>> onceGroup in onceElement.Value)
                {
                    i = -1;
                    foreach (SectionForce secForce in onceGroup.Value)
                    {
                        i++;
                        // The resultant is the larger of the axial force combined with each shear
                        // in turn. For Fx 3, Fy 4 and Fz 1 this gives max(5, √10 ≈ 3.16) = 5.
                        fFrcI = Math.Max(Math.Sqrt(secForce.dFx * secForce.dFx + secForce.dFy*secForce.dFy), Math.Sqrt(secForce.dFx * secForce.dFx + secForce.dFz * secForce.dFz));
                        if (Math.Abs(fFrcI)>Math.Abs(fMaxFrcI))
                        {
                            fMaxFrcI = fFrcI;
                            // The reported shear is the larger signed component, not the larger
                            // magnitude. In the example above it is 4, and fMaxN is 3.
                            fMaxShear = Math.Max(secForce.dFy, secForce.dFz);
                            fMaxN = secForce.dFx;
                            iSectIdx = i;
                            iGroupIdx = onceGroup.Key;
                            iEleIdx = onceElement.Key;
                        }
                    }
                }
            }
            bRet = true;
            return bRet;
        }

        /// <summary>
        /// Returns the first generated case. That is the SH-only case when a sub condition exists,
        /// otherwise the +X seismic case, and null when no case is generated. calResult takes no
        /// part in the choice.
        /// </summary>
        public static XMLLoadCase GetMaxEffectLoadCase(CalculationResult calResult, List<XMLWorkingCondition> lstWorkCondtions, bool bConsiderSeismic)
        {
            List<XMLLoadCase> lstLoadCase =null;
            lstLoadCase = GenerateLoadCase(lstWorkCondtions, bConsiderSeismic);
            if(lstLoadCase.Count > 0)
            {
                return lstLoadCase[0];
            }
            return null;
        }
    }

    public partial class BendMomentDrawing
    {
        private List<SHInstance> m_shList = null;
        private CalculationModel m_drawCalModel = null;
        private CalculationResult m_calResult = null;
        private XMLLoadCase m_caseGroup = null;
        private double m_MaxMoment = 0;
        private Dictionary<int, double> m_dicEleIndexToMaxMoment = null;
        private Dictionary<int, bool> m_dicEleIndexToIsIyDir = null;
        private Dictionary<int, Vector3D> m_dicEleIndexToDrawDir = null;
        private bool m_bUseForUI = false;
        private double m_dScale = 0;

        Point3D m_pMin, m_pMax;
        ModelShowView m_eShowView;
        #region 生成Legend

        public C3dGeometry GetLegendC3dGeom()
        {
            Double fMaxData, fMinData;
            C3dGeometry geo = null;
            Dictionary<int, Dictionary<double, double>> lstPointDataDic = null;
            C3dPoint cornermin, cornermax;
            C3dGmodel model = null;
            C3dGeometry resultGeom;
            C3dVector matrix;
            List<Color> listByValue;
            bool bMinIsZero;
            Dictionary<int, bool> DirectionUy = null;
            lstPointDataDic = null;
            geo = null;
            model = null;
            listByValue = null;
            cornermax = cornermin = null;
            matrix = null;
            DirectionUy = null;
            // The per-element position-to-value dictionaries come from GetPosToVal. Only their
            // values feed the legend, and the direction map filled through the ref argument is not
            // read here.
            lstPointDataDic = GetPosToVal(ref DirectionUy);
            if ((lstPointDataDic == null) || (lstPointDataDic.Count < 1))
            {
                return null;
            }

            // The minimum and maximum are taken over absolute values, so the legend spans
            // magnitudes. Values −5, 2 and 3 give a range from 2 to 5.
            fMaxData = double.MinValue;
            fMinData = double.MaxValue;
            foreach (KeyValuePair<int, Dictionary<double, double>> deflection in lstPointDataDic)
            {
                foreach (KeyValuePair<double, double> shadow in deflection.Value)
                {
                    if (Math.Abs(shadow.Value) < fMinData)
                    {
                        fMinData = Math.Abs(shadow.Value);
                    }

                    if (Math.Abs(shadow.Value) > fMaxData)
                    {
                        fMaxData = Math.Abs(shadow.Value);
                    }
                }
            }
            // When Module1.bxh returns true for the data, the lower end is pinned to 0 instead of
            // the smallest magnitude found.
            bMinIsZero = Module1.bxh(lstPointDataDic);
            if (bMinIsZero)
            {
                fMinData = 0;
            }
            // A zero-width range yields no legend. For example, when every value has magnitude 4
            // and the minimum is not pinned, both ends equal 4 and null is returned.
            if (fMaxData < fMinData || fMaxData == fMinData)
            {
                return null;
            }
            geo = new C3dGeometry();
            model = new C3dGmodel();
            // The model is fetched from the new geometry, filled, and then written back with
            // setPictureModel.
            geo.getPictureModel(ref model);
            listByValue = null;
            // The colour list is derived from the range, and Module1.bxv then draws the legend
            // into the model using that list, the fixed numeric arguments and the "N.m" label.
            listByValue = Module1.bxj((fMaxData), (fMinData));
            Module1.bxv((fMaxData), (fMinData), listByValue, 600, 30, 16.5, "N.m", ref model);
            cornermin = null;
            cornermax = null;
            model.getBoundingBox(ref cornermin, ref cornermax);
            matrix = new C3dVector();
            // Moving by the negated bounding-box centre places the legend at the origin. A box
            // from (0, 0, 0) to (10, 4, 0) moves by (−5, −2, 0).
            matrix.set(-(cornermin.x + cornermax.x) / 2, -(cornermin.y + cornermax.y) / 2, -(cornermin.z + cornermax.z) / 2);
            model.move(matrix);
            geo.enableTextVisibilityInRenderedMode(true);
            geo.setPictureModel(model);
            geo.setViewAngle(270, 0);
            resultGeom = geo;
            return resultGeom;
        }
    }
    #endregion

    public partial class ShearForceDrawing
    {
        private List<SHInstance> m_shList = null;
        private CalculationModel m_drawCalModel = null;
        private CalculationResult m_calResult = null;
        private XMLLoadCase m_caseGroup = null;
        private double m_MaxF = 0;
        private Dictionary<int, double> m_dicEleIndexToMaxF = null;
        private Dictionary<int, bool> m_dicEleIndexToIsIyDir = null;
        private Dictionary<int, Vector3D> m_dicEleIndexToDrawDir = null;
        private bool m_bUseForUI = false;
        private double m_dScale = 0;

        Point3D m_pMin, m_pMax;

        ModelShowView m_eShowView;
        #region 生成Legend

        public C3dGeometry GetLegendC3dGeom()
        {
            Double fMaxData, fMinData;
            C3dGeometry geo = null;
            Dictionary<int, Dictionary<double, double>> lstPointDataDic = null;
            C3dPoint cornermin, cornermax;
            C3dGmodel model = null;
            C3dGeometry resultGeom;
            C3dVector matrix;
            List<Color> listByValue;
            bool bMinIsZero;
            Dictionary<int, bool> DirectionUy = null;
            lstPointDataDic = null;
            geo = null;
            model = null;
            listByValue = null;
            cornermax = cornermin = null;
            matrix = null;
            DirectionUy = null;
            // Same legend steps as the moment drawing: magnitude range, optional zero minimum,
            // null for an empty or flat range, then centring at the origin.
            lstPointDataDic = GetPosToVal(ref DirectionUy);
            if ((lstPointDataDic == null) || (lstPointDataDic.Count < 1))
            {
                return null;
            }

            fMaxData = double.MinValue;
            fMinData = double.MaxValue;
            foreach (KeyValuePair<int, Dictionary<double, double>> deflection in lstPointDataDic)
            {
                foreach (KeyValuePair<double, double> shadow in deflection.Value)
                {
                    if (Math.Abs(shadow.Value) < fMinData)
                    {
                        fMinData = Math.Abs(shadow.Value);
                    }

                    if (Math.Abs(shadow.Value) > fMaxData)
                    {
                        fMaxData = Math.Abs(shadow.Value);
                    }
                }
            }
            bMinIsZero = Module1.bxh(lstPointDataDic);
            if (bMinIsZero)
            {
                fMinData = 0;
            }
            if (fMaxData < fMinData || fMaxData == fMinData)
            {
                return null;
            }
            geo = new C3dGeometry();
            model = new C3dGmodel();
            geo.getPictureModel(ref model);
            listByValue = null;
            listByValue = Module1.bxj((fMaxData), (fMinData));
            // The only difference from the moment legend is the "N" unit label.
            Module1.bxv((fMaxData), (fMinData), listByValue, 600, 30, 16.5, "N", ref model);
            cornermin = null;
            cornermax = null;
            model.getBoundingBox(ref cornermin, ref cornermax);
            matrix = new C3dVector();
            matrix.set(-(cornermin.x + cornermax.x) / 2, -(cornermin.y + cornermax.y) / 2, -(cornermin.z + cornermax.z) / 2);
            model.move(matrix);
            geo.enableTextVisibilityInRenderedMode(true);
            geo.setPictureModel(model);
            geo.setViewAngle(270, 0);
            resultGeom = geo;
            return resultGeom;
        }
    }
    #endregion

    public partial class AxisForceDrawing
    {
        private List<SHInstance> m_shList = null;
        private CalculationModel m_drawCalModel = null;
        private CalculationResult m_calResult = null;
        private XMLLoadCase m_caseGroup = null;
        private double m_MaxAxisF = 0;
        private Dictionary<int, double> m_dicEleIndexToMaxAxisF = null;
        private bool m_bUseForUI = false;
        private double m_dScale = 0;

        Point3D m_pMin, m_pMax;

        ModelShowView m_eShowView;

        #region 生成Legend
        public C3dGeometry GetLegendC3dGeom()
        {
            Double fMaxData, fMinData;
            C3dGeometry geo = null;
            Dictionary<int, Dictionary<double, double>> lstPointDataDic = null;
            C3dPoint cornermin, cornermax;
            C3dGmodel model = null;
            C3dGeometry resultGeom;
            C3dVector matrix;
            List<Color> listByValue;
            bool bMinIsZero;
            Dictionary<int, bool> DirectionUy = null;
            lstPointDataDic = null;
            geo = null;
            model = null;
            listByValue = null;
            cornermax = cornermin = null;
            matrix = null;
            DirectionUy = null;
            // Follows the shared legend routine unchanged apart from the "N" unit label passed
            // below. It returns null when GetPosToVal yields no data or the magnitude range is
            // flat.
            lstPointDataDic = GetPosToVal(ref DirectionUy);
            if ((lstPointDataDic == null) || (lstPointDataDic.Count < 1))
            {
                return null;
            }

            fMaxData = double.MinValue;
            fMinData = double.MaxValue;
            foreach (KeyValuePair<int, Dictionary<double, double>> deflection in lstPointDataDic)
            {
                foreach (KeyValuePair<double, double> shadow in deflection.Value)
                {
                    if (Math.Abs(shadow.Value) < fMinData)
                    {
                        fMinData = Math.Abs(shadow.Value);
                    }

                    if (Math.Abs(shadow.Value) > fMaxData)
                    {
                        fMaxData = Math.Abs(shadow.Value);
                    }
                }
            }
            bMinIsZero = Module1.bxh(lstPointDataDic);
            if (bMinIsZero)
            {
                fMinData = 0;
            }
            if (fMaxData < fMinData || fMaxData == fMinData)
            {
                return null;
            }
            geo = new C3dGeometry();
            model = new C3dGmodel();
            geo.getPictureModel(ref model);
            listByValue = null;
            listByValue = Module1.bxj((fMaxData), (fMinData));
            // The same arguments as the shear legend are used, so the two legends differ only in
            // the data GetPosToVal supplies.
            Module1.bxv((fMaxData), (fMinData), listByValue, 600, 30, 16.5, "N", ref model);
            cornermin = null;
            cornermax = null;
            model.getBoundingBox(ref cornermin, ref cornermax);
            matrix = new C3dVector();
            matrix.set(-(cornermin.x + cornermax.x) / 2, -(cornermin.y + cornermax.y) / 2, -(cornermin.z + cornermax.z) / 2);
            model.move(matrix);
            geo.enableTextVisibilityInRenderedMode(true);
            geo.setPictureModel(model);
            geo.setViewAngle(270, 0);
            resultGeom = geo;
            return resultGeom;
        }
    }
    #endregion

    public partial class DeflectionDrawing
    {
        private List<SHInstance> m_shList = null;
        private CalculationModel m_drawCalModel = null;
        private CalculationResult m_calResult = null;
        private double m_MaxDeflection = 0;
        private Dictionary<int, double> m_dicEleIndexToDeflection = null;
        private bool m_bUseForUI = false;
        private double m_dScale = 0;

        Point3D m_pMin, m_pMax;

        ModelShowView m_eShowView;
        #region 生成Legend

        public C3dGeometry GetLegendC3dGeom()
        {
            Double fMaxData, fMinData;
            C3dGeometry geo = null;
            Dictionary<int, Dictionary<double, double>> lstPointDataDic = null;
            C3dPoint cornermin, cornermax;
            C3dGmodel model = null;
            C3dGeometry resultGeom;
            C3dVector matrix;
            List<Color> listByValue;
            bool bMinIsZero;
            Dictionary<int, bool> DirectionUy = null;
            lstPointDataDic = null;
            geo = null;
            model = null;
            listByValue = null;
            cornermax = cornermin = null;
            matrix = null;
            DirectionUy = null;
            // The legend is built from the same magnitude range with the same zero-pinning and
            // flat-range rules as the other three drawings.
            lstPointDataDic = GetPosToVal(ref DirectionUy);
            if ((lstPointDataDic == null) || (lstPointDataDic.Count < 1))
            {
                return null;
            }

            fMaxData = double.MinValue;
            fMinData = double.MaxValue;
            foreach (KeyValuePair<int, Dictionary<double, double>> deflection in lstPointDataDic)
            {
                foreach (KeyValuePair<double, double> shadow in deflection.Value)
                {
                    if (Math.Abs(shadow.Value) < fMinData)
                    {
                        fMinData = Math.Abs(shadow.Value);
                    }

                    if (Math.Abs(shadow.Value) > fMaxData)
                    {
                        fMaxData = Math.Abs(shadow.Value);
                    }
                }
            }
            bMinIsZero = Module1.bxh(lstPointDataDic);
            if (bMinIsZero)
            {
                fMinData = 0;
            }
            if (fMaxData < fMinData || fMaxData == fMinData)
            {
                return null;
            }
            geo = new C3dGeometry();
            model = new C3dGmodel();
            geo.getPictureModel(ref model);
            listByValue = null;
            listByValue = Module1.bxj((fMaxData), (fMinData));
            // The "mm" label is the only argument that differs from the force legends.
            Module1.bxv((fMaxData), (fMinData), listByValue, 600, 30, 16.5, "mm", ref model);
            cornermin = null;
            cornermax = null;
            model.getBoundingBox(ref cornermin, ref cornermax);
            matrix = new C3dVector();
            matrix.set(-(cornermin.x + cornermax.x) / 2, -(cornermin.y + cornermax.y) / 2, -(cornermin.z + cornermax.z) / 2);
            model.move(matrix);
            geo.enableTextVisibilityInRenderedMode(true);
            geo.setPictureModel(model);
            // All four legends use this fixed view angle after centring, so their framing depends
            // only on the drawn model's size.
            geo.setViewAngle(270, 0);
            resultGeom = geo;
            return resultGeom;
        }
    }
    #endregion
}
