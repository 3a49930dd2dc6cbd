/*
 * Builds load combinations from working conditions and reduces per-case analysis results to
 * governing values. GenerateLoadComboGroup turns each condition into a group mapping load case
 * numbers 1, 2 and 3 to factors. GenerateCombSectionForceList and GenerateCombSectionDisList then
 * sum per-section results of those cases into one list per group, keyed by the group's 0-based
 * position in the list, not by the 1-based index given to its constructor. The GetMax methods scan
 * those dictionaries for the largest magnitude and report its key and section index.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Verification
{
    public class LoadCaseUtil
    {
        /// <summary>
        /// Conditions whose SHloadFactor is below 1e-07, including negative ones, produce no group,
        /// so iGroupIdx counts only the kept conditions. Example: SHloadFactor 1.2, EarthloadFactor
        /// 1.3 and EarthloadFactorY 0 give entries {1: 1.2, 2: 1.3}, name "1.20DL +1.30Rx" and
        /// bSeismic true.
        /// </summary>
        public static List<LoadComboGroupInfo> GenerateLoadComboGroup(List<XMLLoadCase> workingConditions)
        {
            List<LoadComboGroupInfo> lstComboGroup = new List<LoadComboGroupInfo>();

            int iGroupIdx = 0;
            foreach (XMLLoadCase workingCondition in workingConditions)
            {
                if (workingCondition.SHloadFactor < 1e-07)
                {
                    continue;
                }

                iGroupIdx++;
                LoadComboGroupInfo ComboGroup = new LoadComboGroupInfo(iGroupIdx);
                Dictionary<int, double> dictLoadFactorInfo = new Dictionary<int, double>();

                string strName = "";

                if (workingCondition.SHloadFactor > 1e-07)
                {
                    dictLoadFactorInfo.Add(1, workingCondition.SHloadFactor);

                    strName += String.Format("{0:F2}DL", workingCondition.SHloadFactor);
                }

                if (Math.Abs(workingCondition.EarthloadFactor) > 1e-07)
                {
                    dictLoadFactorInfo.Add(2, workingCondition.EarthloadFactor);

                    // The custom format prints an explicit sign either way, so -0.5 becomes "
                    // -0.50Rx"; its zero section cannot apply because of the check above.
                    strName += String.Format(" {0:+0.00;-0.00;0}Rx", workingCondition.EarthloadFactor);
                }

                if (Math.Abs(workingCondition.EarthloadFactorY) > 1e-07)
                {
                    dictLoadFactorInfo.Add(3, workingCondition.EarthloadFactorY);

                    strName += String.Format(" {0:+0.00;-0.00;0}Ry", workingCondition.EarthloadFactorY);
                }

                ComboGroup.dictLoadFactorInfo = dictLoadFactorInfo;

                // A group is seismic when either earthquake factor is nonzero, whatever its sign.
                if (Math.Abs(workingCondition.EarthloadFactor) > 1e-07 ||
                    Math.Abs(workingCondition.EarthloadFactorY) > 1e-07)
                {
                    ComboGroup.bSeismic = true;
                }

                ComboGroup.name = strName;

                lstComboGroup.Add(ComboGroup);
            }

            return lstComboGroup;
        }

        /// <summary>
        /// Sums factor times case forces section by section for each group. Example: group {1: 1.2,
        /// 2: 1.3} with section dMy 10 in case 1 and 4 in case 2 gives 12 + 5.2 = 17.2.
        /// </summary>
        public static Dictionary<int, List<XMLSectionForce>> GenerateCombSectionForceList(
            List<LoadComboGroupInfo> lstComboGroup, 
            List<XMLCalLoadCaseResult> caseResults)
        {
            // key为LoadCaseNo，值为内力结果
            Dictionary<int, List<XMLSectionForce>> dicLoadCaseSectionForces = new Dictionary<int, List<XMLSectionForce>>();
            foreach (XMLCalLoadCaseResult result in caseResults)
            {
                // Dictionary.Add throws ArgumentException if two results share an iLoadCaseNo.
                dicLoadCaseSectionForces.Add((int)result.iLoadCaseNo, result.CalSectForceResults);
            }

            // key为comb工况组Index，值为所有截面内力结果
            Dictionary<int, List<XMLSectionForce>> dicComboSectionForces = new Dictionary<int, List<XMLSectionForce>>();
            for (int i = 0; i < lstComboGroup.Count; i++)
            {
                List<XMLSectionForce> clCombSectionForces = new List<XMLSectionForce>();

                foreach (KeyValuePair<int, double> loakFactorInfo in lstComboGroup[i].dictLoadFactorInfo)
                {
                    int iLoadCaseNo = loakFactorInfo.Key;
                    double dFactor = loakFactorInfo.Value;

                    // A factor whose load case has no result adds nothing to the group.
                    if (dicLoadCaseSectionForces.ContainsKey(iLoadCaseNo))
                    {
                        List<XMLSectionForce> clCaseSectionForces = dicLoadCaseSectionForces[iLoadCaseNo];
                        for (int j = 0; j < clCaseSectionForces.Count; j++)
                        {
                            // The first contributing case sets the list length; a later case with
                            // more sections appends its extra sections scaled by its own factor
                            // only, so each combo list is as long as its longest case.
                            if (j >= clCombSectionForces.Count)
                            {//扩充一个截面
                                XMLSectionForce secforce = new XMLSectionForce();
                                secforce.dFx = clCaseSectionForces[j].dFx * dFactor;
                                secforce.dFy = clCaseSectionForces[j].dFy * dFactor;
                                secforce.dFz = clCaseSectionForces[j].dFz * dFactor;
                                secforce.dMx = clCaseSectionForces[j].dMx * dFactor;
                                secforce.dMy = clCaseSectionForces[j].dMy * dFactor;
                                secforce.dMz = clCaseSectionForces[j].dMz * dFactor;

                                clCombSectionForces.Add(secforce);
                            }
                            else
                            {
                                // A new XMLSectionForce is stored rather than editing the entry,
                                // so the objects inside caseResults are not written to.
                                XMLSectionForce secforce = new XMLSectionForce();
                                secforce.dFx = clCombSectionForces[j].dFx + clCaseSectionForces[j].dFx * dFactor;
                                secforce.dFy = clCombSectionForces[j].dFy + clCaseSectionForces[j].dFy * dFactor;
                                secforce.dFz = clCombSectionForces[j].dFz + clCaseSectionForces[j].dFz * dFactor;
                                secforce.dMx = clCombSectionForces[j].dMx + clCaseSectionForces[j].dMx * dFactor;
                                secforce.dMy = clCombSectionForces[j].dMy + clCaseSectionForces[j].dMy * dFactor;
                                secforce.dMz = clCombSectionForces[j].dMz + clCaseSectionForces[j].dMz * dFactor;

                                clCombSectionForces[j] = secforce;
                            }
                        }
                    }
                }

                // Groups with no matching results get no key, so keys can skip indices and there
                // may be fewer entries than groups.
                if (clCombSectionForces.Count > 0)
                {
                    dicComboSectionForces.Add(i, clCombSectionForces);
                }
            }

            return dicComboSectionForces;
        }

        /// <summary>
        /// Displacement counterpart of GenerateCombSectionForceList with two differences: only the
        /// result whose iLoadCaseNo is 1 is indexed, and factors are not applied. Each group
        /// containing case 1 therefore receives a copy of that case's dUx, dUy and dUz, and groups
        /// without it get no entry.
        /// </summary>
        public static Dictionary<int, List<XMLSectionDisp>> GenerateCombSectionDisList(
            List<LoadComboGroupInfo> lstComboGroup,
            List<XMLCalLoadCaseResult> caseResults)
        {
            // key为LoadCaseNo，值为位移结果
            Dictionary<int, List<XMLSectionDisp>> dicLoadCaseSectionDisps = new Dictionary<int, List<XMLSectionDisp>>();
            foreach (XMLCalLoadCaseResult result in caseResults)
            {
                if (result.iLoadCaseNo == 1)
                {
                    dicLoadCaseSectionDisps.Add((int)result.iLoadCaseNo, result.CalDispResults);
                }
            }

            // key为comb工况组Index，值为所有截面位移结果
            Dictionary<int, List<XMLSectionDisp>> dicComboSectionDisps = new Dictionary<int, List<XMLSectionDisp>>();
            for (int i = 0; i < lstComboGroup.Count; i++)
            {
                List<XMLSectionDisp> clCombSectionDisps = new List<XMLSectionDisp>();

                foreach (KeyValuePair<int, double> loakFactorInfo in lstComboGroup[i].dictLoadFactorInfo)
                {
                    int iLoadCaseNo = loakFactorInfo.Key;

                    if (dicLoadCaseSectionDisps.ContainsKey(iLoadCaseNo))
                    {
                        List<XMLSectionDisp> clCaseSectionDisps = dicLoadCaseSectionDisps[iLoadCaseNo];
                        for (int j = 0; j < clCaseSectionDisps.Count; j++)
                        {
                            if (j >= clCombSectionDisps.Count)
                            {//扩充一个截面
                                XMLSectionDisp secDisp = new XMLSectionDisp();
                                secDisp.dUx = clCaseSectionDisps[j].dUx;
                                secDisp.dUy = clCaseSectionDisps[j].dUy;
                                secDisp.dUz = clCaseSectionDisps[j].dUz;

                                clCombSectionDisps.Add(secDisp);
                            }
                            else
                            {
                                XMLSectionDisp secDisp = new XMLSectionDisp();
                                secDisp.dUx = clCombSectionDisps[j].dUx + clCaseSectionDisps[j].dUx ;
                                secDisp.dUy = clCombSectionDisps[j].dUy + clCaseSectionDisps[j].dUy;
                                secDisp.dUz = clCombSectionDisps[j].dUz + clCaseSectionDisps[j].dUz;

                                clCombSectionDisps[j] = secDisp;
                            }
                        }
                    }
                }

                if (clCombSectionDisps.Count > 0)
                {
                    dicComboSectionDisps.Add(i, clCombSectionDisps);
                }
            }

            return dicComboSectionDisps;
        }

        /// <summary>
        /// Scans every section of every group for the largest |dMy| or |dMz| and reports the signed
        /// moment, its group key and section index, the larger-magnitude shear of dFy and dFz (dFz
        /// on a tie) and the axial force dFx.
        /// </summary>
        public static bool GetMaxMomentComboSectionForce(Dictionary<int, List<XMLSectionForce>> dicComboSectionForces,
            ref int iGroupIdx, ref int iSectIdx,
            ref double fMaxMoment, ref double fV_MaxMonent, ref double fN_MaxMonent)
        {
            fMaxMoment = (double)0;
            iSectIdx = -1;
            iGroupIdx = -1;

            foreach (KeyValuePair<int, List<XMLSectionForce>> comboForce in dicComboSectionForces)
            {
                List<XMLSectionForce> clCombSectionForces = comboForce.Value;
                for(  int j=0; j < clCombSectionForces.Count; j++)
                {
                    // Comparisons are strict, so on equal magnitudes the first found is kept, and
                    // dMz replaces dMy on the same section only when strictly larger.
                    if (Math.Abs(clCombSectionForces[j].dMy) > Math.Abs(fMaxMoment))
                    {
                        fMaxMoment = clCombSectionForces[j].dMy;
                        iSectIdx = j;
                        iGroupIdx = comboForce.Key;
                        fV_MaxMonent = Math.Abs(clCombSectionForces[j].dFy) > Math.Abs(clCombSectionForces[j].dFz) ?
                            clCombSectionForces[j].dFy : clCombSectionForces[j].dFz;
                        fN_MaxMonent = clCombSectionForces[j].dFx;
                    }

                    if (Math.Abs(clCombSectionForces[j].dMz) > Math.Abs(fMaxMoment))
                    {
                        fMaxMoment = clCombSectionForces[j].dMz;
                        iSectIdx = j;
                        iGroupIdx = comboForce.Key;
                        fV_MaxMonent = Math.Abs(clCombSectionForces[j].dFy) > Math.Abs(clCombSectionForces[j].dFz) ?
                            clCombSectionForces[j].dFy : clCombSectionForces[j].dFz;
                        fN_MaxMonent = clCombSectionForces[j].dFx;
                    }
                }
            }

            // False when no section has a nonzero moment, including empty input; the indices are
            // then -1, fMaxMoment is 0, and fV_MaxMonent and fN_MaxMonent keep the caller's
            // values.
            return iSectIdx >= 0 ? true : false;
        }

        /// <summary>
        /// Same scan on dFx alone: reports the signed axial force of largest magnitude, or false
        /// with -1 indices and 0 when every dFx is zero or the input is empty.
        /// </summary>
        public static bool GetMaxAxisForceComboSectionForce(Dictionary<int, List<XMLSectionForce>> dicComboSectionForces,
            ref int iGroupIdx, ref int iSectIdx,
            ref double fMaxN)
        {
            fMaxN = (double)0;
            iSectIdx = -1;
            iGroupIdx = -1;

            foreach (KeyValuePair<int, List<XMLSectionForce>> comboForce in dicComboSectionForces)
            {
                List<XMLSectionForce> clCombSectionForces = comboForce.Value;
                for (int j = 0; j < clCombSectionForces.Count; j++)
                {
                    if (Math.Abs(clCombSectionForces[j].dFx) > Math.Abs(fMaxN))
                    {
                        fMaxN = clCombSectionForces[j].dFx;
                        iSectIdx = j;
                        iGroupIdx = comboForce.Key;
                    }
                }
            }

            return iSectIdx >= 0 ? true : false;
        }

        /// <summary>
        /// Same scan on dUz, reporting the signed value of largest magnitude; false with -1 indices
        /// and 0 when every dUz is zero or the dictionary is empty.
        /// </summary>
        public static bool GetMaxDeflectionComboSectionDisp(Dictionary<int, List<XMLSectionDisp>> dicComboSectionDisps,
            ref int iGroupIdx, ref int iSectIdx,
            ref double fMaxDeflection)
        {
            fMaxDeflection = (double)0;
            iSectIdx = -1;
            iGroupIdx = -1;

            foreach (KeyValuePair<int, List<XMLSectionDisp>> comboDisp in dicComboSectionDisps)
            {
                List<XMLSectionDisp> clCombSectionDisp = comboDisp.Value;
                for (int j = 0; j < clCombSectionDisp.Count; j++)
                {
                    if (Math.Abs(clCombSectionDisp[j].dUz) > Math.Abs(fMaxDeflection))
                    {
                        fMaxDeflection = clCombSectionDisp[j].dUz;
                        iSectIdx = j;
                        iGroupIdx = comboDisp.Key;
                    }
                }
            }

            return iSectIdx >= 0 ? true : false;
        }
    }
}
