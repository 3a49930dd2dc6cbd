/*
 * Runs code-based strength, stability, stiffness and slenderness checks for steel beams, axial
 * members and columns. It also runs strength checks for welds, expansion anchor bolts and base
 * plates, and writes each outcome into an XMLCheckResult. Each core *_For_* method scans the
 * forces of every load-combination group: per section for members, and one force record per group
 * for connections. It keeps the largest demand with its group key and section index, then sets the
 * result, limit, pass flag, check-type number and seismic factor. Wrapper methods call a core with
 * a fixed VerificationCode and, only when it returns true, stamp retResult.iCodeItem with a
 * clause; a false return leaves retResult unwritten. Some cores also write back into
 * checkParameters (dBeta1, dGama0 and out_ fields) for wrappers to read.
 */
using System;
using System.Collections.Generic;
using IntrIdxArray = System.Collections.Generic.List<int>;

namespace Verification {

/// <summary>
/// Holds no fields. Every check is static and takes all inputs as arguments; member checks get
/// checkParameters and retResult by ref, so cores and wrappers write into the caller's variables.
/// The Atlas18R4172 wrappers that call another wrapper inherit its iCheckType and area choices
/// before setting their own iCodeItem.
/// </summary>
public class ElementCheckDef
{
    /// <summary>
    /// Treats the group key of a force dictionary as an index into lstComboGroup, so dictionary
    /// keys must match list positions. A key outside 0..Count-1, including any negative key, gives
    /// false instead of throwing. Example: with three groups, key 3 gives false and key 1 gives
    /// lstComboGroup[1].bSeismic.
    /// </summary>
    public static bool IsSeismicComboGroup(List<LoadComboGroupInfo> lstComboGroup, int iGroupIdx)
    {
        bool bSeismic = false;
        if (iGroupIdx >= 0 && iGroupIdx < lstComboGroup.Count)
        {
            bSeismic = lstComboGroup[iGroupIdx].bSeismic;
        }
        return bSeismic;
    }

    /// <summary>
    /// Bending strength check. For every section of every group it computes (|My|/(dGamaX·Wnx) +
    /// |Mz|/(dGamaY·Wny))·dGama0 and keeps the largest, so My pairs with the x-axis modulus and Mz
    /// with the y-axis one. Example: My=100e6, dGamaX=1.05 and Wnx=500e3 give 190.48; Mz=10e6,
    /// dGamaY=1.2 and Wny=100e3 give 83.33. With dGama0=1 the demand is 273.81, which is then
    /// compared with df·dReduceCoff/dGamaRE.
    /// </summary>
    public static bool AntiMomentStrength_For_Bend(VerificationCode eStlCode,
        List<LoadComboGroupInfo> lstComboGroup, Dictionary<int, List<XMLSectionForce>> dicComboSectionForces,
        verfiSectionWrapper sectionWrapper, ref XMLCheckParameters checkParameters, double df, ref XMLCheckResult retResult,
        VerificationCode eSeismicCode, double dReduceCoff)
    {
        //  3.1.1式 梁截面的抗弯强度验算归结为对梁最不利截面的验算
        //  在Mx/(γx*Wnx)+My/(γy*Wny) 或 My/(γx*Wnx)+Mz/(γy*Wny)
        //  中得到最不利应力和截面位置

        double dMaxValue = double.MinValue;
        // dMaxValue starts at double.MinValue, so the first finite demand always replaces it.
        // iMaxSectIdx stays -1 when every group list is empty, and the check after the loop turns
        // that into a false return.
        int iMaxGroup = -1;
        int iMaxSectIdx = -1;

        double dGama0 = checkParameters.dGama0;

        // Both extreme-fibre moduli are scaled by the net-section coefficient and the smaller one
        // is kept, so the fibre with the least modulus governs. Example: W1x=600e3, W2x=500e3 and
        // dNetSectCoeff=0.85 give Wnx=425e3.
        double dWnx = Math.Min(checkParameters.effectiveSectInfo.dNetSectCoeff * checkParameters.effectiveSectInfo.W1x,
                                checkParameters.effectiveSectInfo.dNetSectCoeff * checkParameters.effectiveSectInfo.W2x);

        double dWny = Math.Min(checkParameters.effectiveSectInfo.dNetSectCoeff * checkParameters.effectiveSectInfo.W1y,
                                    checkParameters.effectiveSectInfo.dNetSectCoeff * checkParameters.effectiveSectInfo.W2y); ;

        double dGamaX = checkParameters.dGamaX;
        double dGamaY = checkParameters.dGamaY;

        foreach (var groupSecForces in dicComboSectionForces)
        {
            var secForces = groupSecForces.Value;
            int iCount = secForces.Count;
            // Empty groups are skipped and never set iMaxGroup; a dictionary whose lists are all
            // empty ends with iMaxSectIdx = -1 and a false return.
            if (iCount == 0)
                continue;

            double dGama_Wny = dGamaY * dWny;
            double dGama_Wnx = dGamaX * dWnx;

            for (int i = 0; i < iCount; ++i)
            {
                XMLSectionForce sectForce = secForces[i];
                XMLSectionForce sectForce1 = secForces[i];                

                double dCoeff1 = Math.Abs(sectForce1.dMz) / dGama_Wny;

                double dCoeff2 = Math.Abs(sectForce.dMy) / dGama_Wnx + dCoeff1;

                dCoeff2 = Math.Abs(dCoeff2) * dGama0;

                // The strict comparison keeps the first section that reaches the maximum, so ties
                // resolve to the earliest group in dictionary enumeration order and the lowest
                // index within it. iSectIdx is an index inside that group's list, not a position
                // across all groups.
                if (dCoeff2 > dMaxValue)
                {
                    dMaxValue = dCoeff2;
                    iMaxSectIdx = i;
                    iMaxGroup = groupSecForces.Key;
                }
            } //  i
        }
        if (iMaxSectIdx < 0)
            return false;

        retResult.iSectIdx = iMaxSectIdx;
        retResult.iGroupIdx = iMaxGroup;
        // Only the governing group decides whether the seismic factor applies; seismic groups with
        // lower demand have no effect on the limit.
        bool bSeismic = IsSeismicComboGroup(lstComboGroup, iMaxGroup);

        double dGamaRE = CodeParameterDef.GammaRE(EnElemType.ELEM_TYPE_BEAM, EnChkType.CHK_TYPE_STREH, eSeismicCode, bSeismic, true);

        retResult.ResultValue = dMaxValue;
        // The limit is df·dReduceCoff/dGamaRE and the demand itself is not divided. Example:
        // df=215, dReduceCoff=1 and a returned factor of 0.75 give 286.67.
        retResult.LimitValue = df * dReduceCoff / dGamaRE;

        // The pass test allows 1E-3 of slack: a demand of 215.0005 against a limit of 215 passes,
        // while 215.002 fails.
        byte bValid = retResult.ResultValue < retResult.LimitValue + 1E-3 ? (byte)1 : (byte)0;
        retResult.bValid = bValid != 0;
        // Each core writes its own iCheckType: 1 here, 2 for shear, 3 for local pressure, 4 for
        // reduced stress, and other numbers further down.
        retResult.iCheckType = 1;
        retResult.df = df;
        // dGamaRE is stored only for a seismic governing group and -1 is written otherwise. The
        // limit above was divided by the looked-up factor in both cases.
        if (bSeismic)
        {
            retResult.dGamaRE = dGamaRE;
        }
        else
        {
            retResult.dGamaRE = -1;
        }

        return true;
    }

    /// <summary>
    /// Runs the bending core with Check_GB50017_2003 and sets the GB02 5.2.1 item only on success;
    /// on failure retResult keeps whatever it already held.
    /// </summary>
    public static bool AntiMomentStrength_STL2003_4_1_1(List<LoadComboGroupInfo> lstComboGroup, Dictionary<int, List<XMLSectionForce>> dicComboSectionForces,
        verfiSectionWrapper sectionWrapper, ref XMLCheckParameters checkParameters, double df, ref XMLCheckResult retResult,
        VerificationCode eSeismicCode, double dReduceCoff)
    {
        var bRet = AntiMomentStrength_For_Bend(VerificationCode.Check_GB50017_2003, lstComboGroup, dicComboSectionForces, sectionWrapper,
            ref checkParameters, df, ref retResult, eSeismicCode, dReduceCoff);
        if (bRet)
        {
            retResult.iCodeItem = (int)GBDesignCodeDef.GB02_CodeItem.CI_5_2_1;
        }

        return bRet;
    }

    /// <summary>
    /// Same flow as the 2003 wrapper, with Check_GB50017_2017 and the GB03 6.1.1 item.
    /// </summary>
    public static bool AntiMomentStrength_STL2017_6_1_1(List<LoadComboGroupInfo> lstComboGroup, Dictionary<int, List<XMLSectionForce>> dicComboSectionForces,
        verfiSectionWrapper sectionWrapper, ref XMLCheckParameters checkParameters, double df, ref XMLCheckResult retResult,
        VerificationCode eSeismicCode, double dReduceCoff)
    {
        var bRet = AntiMomentStrength_For_Bend(VerificationCode.Check_GB50017_2017, lstComboGroup, dicComboSectionForces, sectionWrapper,
            ref checkParameters, df, ref retResult, eSeismicCode, dReduceCoff);
        if (bRet)
        {
            retResult.iCodeItem = (int)GBDesignCodeDef.GB03_CodeItem.CI_6_1_1;
        }

        return bRet;
    }

    /// <summary>
    /// Runs the bending core with the 2003 code and labels the result with the Atlas03S402 4.3.4-A
    /// item.
    /// </summary>
    public static bool AntiMomentStrength_Atlas03S402_4_3_4_A(List<LoadComboGroupInfo> lstComboGroup, Dictionary<int, List<XMLSectionForce>> dicComboSectionForces,
            verfiSectionWrapper sectionWrapper, ref XMLCheckParameters checkParameters, double df, ref XMLCheckResult retResult,
            VerificationCode eSeismicCode, double dReduceCoff)
    {
        var bRet = AntiMomentStrength_For_Bend(VerificationCode.Check_GB50017_2003, lstComboGroup, dicComboSectionForces, sectionWrapper,
                ref checkParameters, df, ref retResult, eSeismicCode, dReduceCoff);
        if (bRet)
        {
            retResult.iCodeItem = (int)GBDesignCodeDef.GB02_CodeItem.CI_5_2_1;
            retResult.iCodeItem = (int)GBDesignCodeDef.Atlas03S402_CodeItem.CI_4_3_4_A;
        }

        return bRet;
    }

    public static bool AntiMomentStrength_Atlas18R4172_5_5_2_1(List<LoadComboGroupInfo> lstComboGroup, Dictionary<int, List<XMLSectionForce>> dicComboSectionForces,
        verfiSectionWrapper sectionWrapper, ref XMLCheckParameters checkParameters, double df, ref XMLCheckResult retResult,
        VerificationCode eSeismicCode, double dReduceCoff)
    {
        var bRet = AntiMomentStrength_For_Bend(VerificationCode.Check_GB50017_2017, lstComboGroup, dicComboSectionForces, sectionWrapper,
                ref checkParameters, df, ref retResult, eSeismicCode, dReduceCoff);
        if (bRet)
        {
            retResult.iCodeItem = (int)GBDesignCodeDef.GB03_CodeItem.CI_6_1_1;
            retResult.iCodeItem = (int)GBDesignCodeDef.Atlas18R417_2_CodeItem.CI_5_5_2_1;
        }

        return bRet;
    }

    /// <summary>
    /// Shear strength check evaluated only at the first and last section of each group list. The
    /// demand is max(|Fy|·Sy/(Iy·tw), |Fz|·Sx/(Ix·tw))·dGama0, so Fy pairs with the y-axis
    /// properties and Fz with the x-axis ones. Example: Fz=200e3, Sx=300e3, Ix=1e8 and tw=8 give
    /// 75; Fy=50e3, Sy=20e3 and Iy=5e6 give 25; the demand is 75. A group with one section checks
    /// it once, because index 0 is also the last index.
    /// </summary>
    public static bool AntiShearStrength_For_Bend(VerificationCode eStlCode,
        List<LoadComboGroupInfo> lstComboGroup, Dictionary<int, List<XMLSectionForce>> dicComboSectionForces,
        verfiSectionWrapper sectionWrapper, ref XMLCheckParameters checkParameters, double dfv, ref XMLCheckResult retResult,
        VerificationCode eSeismicCode, double dReduceCoff)
    {
        double dTw = sectionWrapper.SectionData.Tw;
        // A web thickness below 1e-3 returns false before it can be used as a divisor, so such a
        // section yields no shear result.
        if (dTw < 1e-3)
            return false;

        //  3.1.3 梁的抗剪验算可归结为对梁最大剪应力τmax的验算
        double dSx = sectionWrapper.Sx;
        double dSy = sectionWrapper.Sy;
        double dIx = sectionWrapper.Ix;
        double dIy = sectionWrapper.Iy;

        // Any first moment or inertia below 1e-3 ends the check with false. Together with the web
        // guard, this keeps every divisor in the loop away from zero.
        if(dSx < 1e-3 || dSy < 1e-3 || dIx < 1e-3 || dIy < 1e-3)
            return false;


        double dMaxValue = double.MinValue;
        int iMaxGroup = -1;
        int iMaxSectIdx = -1;

        double dGama0 = checkParameters.dGama0;

        foreach (var groupSecForces in dicComboSectionForces)
        {
            var secForces = groupSecForces.Value;
            int iCount = secForces.Count;

            // Empty groups need no explicit skip here: the loop body never runs for them and they
            // never set iMaxGroup.
            for (int i = 0; i < iCount; ++i)
            {
                // Only list indices 0 and Count-1 are evaluated; intermediate sections are not
                // compared.
                if (i == 0 || i == (iCount - 1))
                {
                    // 工字钢，槽型钢计算 
                    XMLSectionForce sectForce1 = secForces[i];
                    double dValue1 = Math.Abs(sectForce1.dFy) * dSy / (dIy * dTw);
                    XMLSectionForce sectForce = secForces[i];
                    double dValue2 = Math.Abs(sectForce.dFz) * dSx / (dIx * dTw);

                    double dAnt = Math.Max(dValue1, dValue2);
                    dAnt = dAnt * dGama0;

                    if (dAnt > dMaxValue)
                    {
                        dMaxValue = dAnt;
                        iMaxSectIdx = i;
                        iMaxGroup = groupSecForces.Key;
                    }
                }
            }
        }

        if (iMaxSectIdx < 0)
            return false;

        retResult.iSectIdx = iMaxSectIdx;
        retResult.iGroupIdx = iMaxGroup;
        // As in the bending check, the governing group's flag alone selects the seismic factor
        // that divides dfv·dReduceCoff.
        bool bSeismic = IsSeismicComboGroup(lstComboGroup, iMaxGroup);

        double dGamaRE = CodeParameterDef.GammaRE(EnElemType.ELEM_TYPE_BEAM, EnChkType.CHK_TYPE_STREH, eSeismicCode, bSeismic, true);

        retResult.ResultValue = dMaxValue;
        retResult.LimitValue = dfv * dReduceCoff / dGamaRE;

        byte bValid = retResult.ResultValue < retResult.LimitValue + 1E-3 ? (byte)1 : (byte)0;
        retResult.bValid = bValid != 0;
        // iCheckType 2 marks shear, and df receives dfv so the result carries the shear design
        // strength that was used.
        retResult.iCheckType = 2;
        retResult.df = dfv;
        if (bSeismic)
        {
            retResult.dGamaRE = dGamaRE;
        }
        else
        {
            retResult.dGamaRE = -1;
        }

        return true;
    }

    /// <summary>
    /// Runs the shear core with the 2003 code and sets the GB02 5.2.2 item on success.
    /// </summary>
    public static bool AntiShearStrength_STL2003_4_1_2(List<LoadComboGroupInfo> lstComboGroup, Dictionary<int, List<XMLSectionForce>> dicComboSectionForces,
        verfiSectionWrapper sectionWrapper, ref XMLCheckParameters checkParameters, double dfv, ref XMLCheckResult retResult,
        VerificationCode eSeismicCode, double dReduceCoff)
    {
        var bRet = AntiShearStrength_For_Bend(VerificationCode.Check_GB50017_2003, lstComboGroup, dicComboSectionForces, sectionWrapper,
            ref checkParameters, dfv, ref retResult, eSeismicCode, dReduceCoff);
        if (bRet)
        {
            retResult.iCodeItem = (int)GBDesignCodeDef.GB02_CodeItem.CI_5_2_2;
        }

        return bRet;
    }

    /// <summary>
    /// Runs the shear core with the 2017 code and sets the GB03 6.1.3 item on success.
    /// </summary>
    public static bool AntiShearStrength_STL2017_6_1_3(List<LoadComboGroupInfo> lstComboGroup, Dictionary<int, List<XMLSectionForce>> dicComboSectionForces,
        verfiSectionWrapper sectionWrapper, ref XMLCheckParameters checkParameters, double dfv, ref XMLCheckResult retResult,
        VerificationCode eSeismicCode, double dReduceCoff)
    {
        var bRet = AntiShearStrength_For_Bend(VerificationCode.Check_GB50017_2017, lstComboGroup, dicComboSectionForces, sectionWrapper,
            ref checkParameters, dfv, ref retResult, eSeismicCode, dReduceCoff);
        if (bRet)
        {
            retResult.iCodeItem = (int)GBDesignCodeDef.GB03_CodeItem.CI_6_1_3;
        }

        return bRet;
    }

    /// <summary>
    /// Runs the 2003 shear core and labels the result with the Atlas03S402 4.3.4-B item.
    /// </summary>
    public static bool AntiShearStrength_Atlas03S402_4_3_4_B(List<LoadComboGroupInfo> lstComboGroup, Dictionary<int, List<XMLSectionForce>> dicComboSectionForces,
                    verfiSectionWrapper sectionWrapper, ref XMLCheckParameters checkParameters, double dfv, ref XMLCheckResult retResult,
                    VerificationCode eSeismicCode, double dReduceCoff)
    {
        var bRet = AntiShearStrength_For_Bend(VerificationCode.Check_GB50017_2003, lstComboGroup, dicComboSectionForces, sectionWrapper,
                ref checkParameters, dfv, ref retResult, eSeismicCode, dReduceCoff);
        if (bRet)
        {
            retResult.iCodeItem = (int)GBDesignCodeDef.GB02_CodeItem.CI_5_2_2;
            retResult.iCodeItem = (int)GBDesignCodeDef.Atlas03S402_CodeItem.CI_4_3_4_B;
        }

        return bRet;
    }

    public static bool AntiShearStrength_Atlas18R4172_5_5_2_3(List<LoadComboGroupInfo> lstComboGroup, Dictionary<int, List<XMLSectionForce>> dicComboSectionForces,
        verfiSectionWrapper sectionWrapper, ref XMLCheckParameters checkParameters, double dfv, ref XMLCheckResult retResult,
        VerificationCode eSeismicCode, double dReduceCoff)
    {
        var bRet = AntiShearStrength_For_Bend(VerificationCode.Check_GB50017_2017, lstComboGroup, dicComboSectionForces, sectionWrapper,
            ref checkParameters, dfv, ref retResult, eSeismicCode, dReduceCoff);
        if (bRet)
        {
            retResult.iCodeItem = (int)GBDesignCodeDef.GB03_CodeItem.CI_6_1_3;
            retResult.iCodeItem = (int)GBDesignCodeDef.Atlas18R417_2_CodeItem.CI_5_5_2_3;
        }

        return bRet;
    }

    /// <summary>
    /// Local bearing stress under concentrated loads. It takes the largest signed LoadValue among
    /// the element's loads whose LoadRange is not positive, makes it positive, and divides by
    /// dSc·dHw with dSc = 5·dTw + 50. dTw is read from SectionData.Tf and dHw from SectionData.Tw.
    /// Example: Tf=12 gives dSc=110; Tw=8 and a load of 10000 give 10000/880 = 11.36. No dGama0
    /// factor or combination group is involved.
    /// </summary>
    public static bool LocalStressStrength_For_Bend(VerificationCode eStlCode,
        XmlCalModel calModel, int eleNo, verfiSectionWrapper sectionWrapper, ref XMLCheckParameters checkParameters, double df, ref XMLCheckResult retResult,
        VerificationCode eSeismicCode, double dReduceCoff)
    {
        // 如果翼缘上有作用有固定集中荷载且该处未设支撑加劲肋，或有移动的集中荷载且支撑加劲肋间距小于2倍的梁高（对重级房屋工作制吊车梁，间距小于梁高），
        // 则腹板计算高度边缘处的局部承压强度应按下式计算。
        double dTw = sectionWrapper.SectionData.Tf;
        double dHw = sectionWrapper.SectionData.Tw;
        // Either thickness below 1E-3 returns false, which also keeps the product dSc·dHw from
        // being zero.
        if (dTw < 1E-3 || dHw < 1E-3)
            return false;

        double dF = 0;
        double dSc = 5 * dTw + 50 + 0;

        double dMaxLocalLoad = double.MinValue;
        // LoadIndexs holds indices into calModel.m_mepLoadList for this element. An element with
        // no indices leaves bFind false and the check returns false.
        IntrIdxArray arrLoadIdx = calModel.m_calElements[eleNo].LoadIndexs;
        bool bFind = false;

        foreach (var iLoadIdx in arrLoadIdx)
        {
            // Loads with a positive LoadRange are skipped, so only loads with a zero or negative
            // range take part.
            if(calModel.m_mepLoadList[iLoadIdx].LoadRange > 0)
                continue;

            // The comparison uses signed values and Math.Abs is applied afterwards: loads of
            // -30000 and 10000 select 10000. bFind turns true on the first remaining load, because
            // dMaxLocalLoad starts at double.MinValue.
            if (calModel.m_mepLoadList[iLoadIdx].LoadValue > dMaxLocalLoad)
            {
                dMaxLocalLoad = calModel.m_mepLoadList[iLoadIdx].LoadValue;
                bFind = true;
            }
        }

        if (!bFind)
            return false;

        double dFy = Math.Abs(dMaxLocalLoad);

        dF = dFy / (dSc * dHw);

        // Both indices are -1 because this result is not linked to any combination group or
        // section. There is no seismic lookup either, so dGamaRE is -1 and the limit is
        // df·dReduceCoff.
        retResult.iSectIdx = -1;
        retResult.iGroupIdx = -1;
        retResult.ResultValue = dF;
        retResult.LimitValue = df * dReduceCoff;

        byte bValid = retResult.ResultValue < retResult.LimitValue + 1E-3 ? (byte)1 : (byte)0;
        retResult.bValid = bValid != 0;
        retResult.iCheckType = 3;
        retResult.df = df;
        retResult.dGamaRE = -1;

        return true;
    }

    /// <summary>
    /// Runs the local-pressure core with the 2003 code and sets the GB02 5.2.3 item.
    /// </summary>
    public static bool LocalStressStrength_STL2003_4_1_3(XmlCalModel calModel, int eleNo, verfiSectionWrapper sectionWrapper, ref XMLCheckParameters checkParameters, double df, ref XMLCheckResult retResult,
        VerificationCode eSeismicCode, double dReduceCoff)
    {
        var bRet = LocalStressStrength_For_Bend(VerificationCode.Check_GB50017_2003, calModel, eleNo, sectionWrapper, 
            ref checkParameters, df, ref retResult, eSeismicCode, dReduceCoff);
        if (bRet)
        {
            retResult.iCodeItem = (int)GBDesignCodeDef.GB02_CodeItem.CI_5_2_3;
        }

        return bRet;
    }

    /// <summary>
    /// Runs the local-pressure core with the 2017 code and sets the GB03 6.1.4 item.
    /// </summary>
    public static bool LocalStressStrength_STL2017_6_1_4(XmlCalModel calModel, int eleNo, verfiSectionWrapper sectionWrapper, ref XMLCheckParameters checkParameters, double df, ref XMLCheckResult retResult,
        VerificationCode eSeismicCode, double dReduceCoff)
    {
        var bRet = LocalStressStrength_For_Bend(VerificationCode.Check_GB50017_2017, calModel, eleNo, sectionWrapper,
            ref checkParameters, df, ref retResult, eSeismicCode, dReduceCoff);
        if (bRet)
        {
            retResult.iCodeItem = (int)GBDesignCodeDef.GB03_CodeItem.CI_6_1_4;
        }

        return bRet;
    }
    //  3.1.4梁内折算应力的验算，公式中的σmax，τmax以及σc应采用构件同一截面上同一点处的数值
    public static bool DiscountStressStrength_For_Bend(VerificationCode eStlCode,
        XmlCalModel calModel, int eleNo, List<LoadComboGroupInfo> lstComboGroup, Dictionary<int, List<XMLSectionForce>> dicComboSectionForces,
        verfiSectionWrapper sectionWrapper, ref XMLCheckParameters checkParameters, double df, ref XMLCheckResult retResult,
        VerificationCode eSeismicCode, double dReduceCoff)
    {
        // Reduced stress at one governing section picked by
        // LoadCaseUtil.GetMaxMomentComboSectionForce. τ is the larger of |V|·Sx/(Ix·tw) and
        // |V|·Sy/(Iy·tw), σc comes from LocalStressStrength_For_Bend, and σ = |Mz|·(SH/2 −
        // SW)/(Ix·NetCoeff). The demand is sqrt(σ² + σc² − σ·σc + 3τ²); for example σ=150, σc=40
        // and τ=50 give sqrt(25600) = 160. The limit is β·df·dReduceCoff/dGamaRE.
        int iMaxGroup = 0;
        int iMaxSectIdx = 0;
        double dMaxMz = 0;
        double dMaxMy = 0;
        double dMaxFy = 0;
        if (!LoadCaseUtil.GetMaxMomentComboSectionForce(dicComboSectionForces, ref iMaxGroup, ref iMaxSectIdx, ref dMaxMz, ref dMaxMy, ref dMaxFy))
            return false;

        double dTw = sectionWrapper.SectionData.Tw;
        // A web thickness of zero or less returns false before it divides both shear terms.
        if (dTw <= 0)
            return false;

        // Shear-type terms are built as |V|·S/(I·tw) for both axes, and the larger one is used as
        // τ. The helper returns the shear in dMaxMy and the axial force in dMaxFy.
        double dMaxFzTwSx = Math.Abs(dMaxMy) * sectionWrapper.Sx;
        double dMaxFzIx = dMaxFzTwSx / (sectionWrapper.Ix * dTw);

        double dMaxFxTwSy = Math.Abs(dMaxMy) * sectionWrapper.Sy;
        double dMaxFxIy = dMaxFxTwSy / (sectionWrapper.Iy * dTw);
        // The larger axis term becomes τ; for example 40 about x and 12 about y gives τ = 40.
        double dCoeff = Math.Max(dMaxFzIx, dMaxFxIy);

        // A separate result object receives the local-pressure outcome, so retResult is not
        // overwritten. If that check returns false (no concentrated load, or a thin section), the
        // whole reduced-stress check returns false, however large σ and τ are.
        XMLCheckResult StableResult = new XMLCheckResult();
        if (!LocalStressStrength_For_Bend(eStlCode, calModel, eleNo, sectionWrapper, ref checkParameters, df, ref StableResult, eSeismicCode, dReduceCoff))
            return false;

        // Only ResultValue of the local check is used; its limit, pass flag and seismic fields
        // play no part here.
        double dMaxSigmaf = StableResult.ResultValue;

        // Half of SH minus SW is the lever arm for |Mz|. Example: SH=400 and SW=10 give 190; with
        // Mz=60e6, Ix=8e7 and NetCoeff=0.95, σ = 1.14e10/7.6e7 = 150.
        double dHw = sectionWrapper.SectionData.SH * 0.5;
        double dHf = dHw - sectionWrapper.SectionData.SW;
        double dWy = Math.Abs(dMaxMz) * dHf;
        double dSigma = dWy / (sectionWrapper.Ix * sectionWrapper.NetCoeff);

        double dMaxValue = Math.Sqrt(dSigma * dSigma + dMaxSigmaf * dMaxSigmaf - dSigma * dMaxSigmaf + dCoeff * 3 * dCoeff);
        double dBeta = 1;
        // β is 1.2 when σ is negative and 1.1 otherwise. Because |Mz| is used, σ can only turn
        // negative through the sign of dHf, Ix or NetCoeff, for example when SW exceeds SH/2.
        if (dSigma < 0 )
            dBeta = 1.2;
        else
            dBeta = 1.1;

        // This test comes after the stress work because the helper, not this method, sets
        // iMaxSectIdx; a negative index from it yields false.
        if(iMaxSectIdx < 0)
            return false;

        retResult.iSectIdx = iMaxSectIdx;
        retResult.iGroupIdx = iMaxGroup;
        bool bSeismic = IsSeismicComboGroup(lstComboGroup, iMaxGroup);

        double dGamaRE = CodeParameterDef.GammaRE(EnElemType.ELEM_TYPE_BEAM, EnChkType.CHK_TYPE_STREH, eSeismicCode, bSeismic, true);

        retResult.ResultValue = dMaxValue;
        retResult.LimitValue = dBeta * df * dReduceCoff / dGamaRE;

        byte bValid = retResult.ResultValue < retResult.LimitValue + 1E-3 ? (byte)1 : (byte)0;
        retResult.bValid = bValid != 0;
        retResult.iCheckType = 4;
        retResult.df = df;
        if (bSeismic)
        {
            retResult.dGamaRE = dGamaRE;
        }
        else
        {
            retResult.dGamaRE = -1;
        }

        // The chosen β is written into checkParameters.dBeta1, which the ref parameter carries
        // back to the caller. It is set only on a true return.
        checkParameters.dBeta1 = dBeta;

        return true;
    }

    /// <summary>
    /// Runs the reduced-stress core with the 2003 code and sets the GB02 5.2.4 item.
    /// </summary>
    public static bool DiscountStressStrength_STL2003_4_1_4(XmlCalModel calModel, int eleNo, 
                        List<LoadComboGroupInfo> lstComboGroup, Dictionary<int, List<XMLSectionForce>> dicComboSectionForces,
                        verfiSectionWrapper sectionWrapper, ref XMLCheckParameters checkParameters, double df, ref XMLCheckResult retResult,
        VerificationCode eSeismicCode, double dReduceCoff)
    {
        var bRet = DiscountStressStrength_For_Bend(VerificationCode.Check_GB50017_2003, calModel, eleNo, 
                lstComboGroup, dicComboSectionForces, sectionWrapper, ref checkParameters,
                df, ref retResult, eSeismicCode, dReduceCoff);

        if (bRet)
        {
            retResult.iCodeItem = (int)GBDesignCodeDef.GB02_CodeItem.CI_5_2_4;
        }

        return bRet;
    }

    /// <summary>
    /// Runs the reduced-stress core with the 2017 code and sets the GB03 6.1.5 item.
    /// </summary>
    public static bool DiscountStressStrength_STL2017_6_1_5(XmlCalModel calModel, int eleNo,
                        List<LoadComboGroupInfo> lstComboGroup, Dictionary<int, List<XMLSectionForce>> dicComboSectionForces,
                        verfiSectionWrapper sectionWrapper, ref XMLCheckParameters checkParameters, double df, ref XMLCheckResult retResult,
        VerificationCode eSeismicCode, double dReduceCoff)
    {
        var bRet = DiscountStressStrength_For_Bend(VerificationCode.Check_GB50017_2017, calModel, eleNo,
                lstComboGroup, dicComboSectionForces, sectionWrapper, ref checkParameters,
                df, ref retResult, eSeismicCode, dReduceCoff);

        if (bRet)
        {
            retResult.iCodeItem = (int)GBDesignCodeDef.GB03_CodeItem.CI_6_1_5;
        }

        return bRet;
    }

    //  梁的整体稳定验算，取各截面内力组合中的最不利值
    public static bool CheckStability_For_Bend(VerificationCode eStlCode,
        XmlCalModel calModel, int eleNo, double dEleLength, List<LoadComboGroupInfo> lstComboGroup, Dictionary<int, List<XMLSectionForce>> dicComboSectionForces,
        verfiSectionWrapper sectionWrapper, ref XMLCheckParameters checkParameters, double df, bool bTwoSideBend, ref XMLCheckResult retResult,
        VerificationCode eSeismicCode, double dReduceCoff)
    {
        // Overall stability of a bending member. Per section the demand is |My|/(dPhibXBeam·Wx),
        // plus |Mz|/(dGamaY·Wy) when bTwoSideBend is set, all times dGama0. Gross moduli are used,
        // without the net-section coefficient. Example: My=80e6, φ=0.8 and Wx=500e3 give 200; in
        // two-sided mode, Mz=5e6, dGamaY=1.2 and Wy=100e3 add 41.67, for 241.67.
        double dWx = Math.Min(checkParameters.effectiveSectInfo.W1x, checkParameters.effectiveSectInfo.W2x);
        double dWy = Math.Min(checkParameters.effectiveSectInfo.W1y, checkParameters.effectiveSectInfo.W2y);

        double dGamaX = checkParameters.dGamaX;
        double dGamaY = checkParameters.dGamaY;
        double dPhiBx = checkParameters.dPhibXBeam;
        double dGama0 = checkParameters.dGama0;

        double dMaxValue = double.MinValue;
        int iMaxGroup = -1;
        int iMaxSectIdx = -1;

        foreach (var groupSecForces in dicComboSectionForces)
        {
            var secForces = groupSecForces.Value;
            int iCount = secForces.Count;
            if (iCount == 0)
                continue;

            double dPhiBxWx = dPhiBx * dWx;

            double dGama_Wy = dGamaY * dWy;

            for (int i = 0; i < iCount; ++i)
            {
                double dCoff1 = Math.Abs(secForces[i].dMy) / dPhiBxWx;

                // In single-axis mode Mz is ignored entirely, so a section carrying only
                // minor-axis moment gives zero demand.
                if(bTwoSideBend)
                {
                    dCoff1 = Math.Abs(secForces[i].dMz)/ dGama_Wy + dCoff1;
                }

                dCoff1 = dCoff1 * dGama0;

                if (dCoff1 > dMaxValue)
                {
                    dMaxValue = dCoff1;
                    iMaxSectIdx = i;
                    iMaxGroup = groupSecForces.Key;
                }
            } //  i       
        }

        if (iMaxSectIdx < 0)
            return false;

        retResult.iSectIdx = iMaxSectIdx;
        retResult.iGroupIdx = iMaxGroup;
        bool bSeismic = IsSeismicComboGroup(lstComboGroup, retResult.iGroupIdx);

        // The GammaRE lookup passes CHK_TYPE_STAB here rather than the CHK_TYPE_STREH used by the
        // beam strength checks.
        double dGamaRE = CodeParameterDef.GammaRE(EnElemType.ELEM_TYPE_BEAM, EnChkType.CHK_TYPE_STAB, eSeismicCode, bSeismic, true);

        retResult.ResultValue = dMaxValue;
        retResult.LimitValue = df * dReduceCoff / dGamaRE;

        byte bValid = retResult.ResultValue < retResult.LimitValue + 1E-3 ? (byte)1 : (byte)0;
        retResult.bValid = bValid != 0;
        // CheckStability_For_Axis also writes 13, so iCheckType alone does not separate the two
        // stability checks; the wrappers' iCodeItem does.
        retResult.iCheckType = 13;
        retResult.df = df;
        if (bSeismic)
        {
            retResult.dGamaRE = dGamaRE;
        }
        else
        {
            retResult.dGamaRE = -1;
        }

        return true;
    }

    /// <summary>
    /// bTwoSideBend both switches the Mz term in the core and picks clause 5.2.6 over 5.2.5. In
    /// this signature it follows retResult, whereas in the core it precedes it.
    /// </summary>
    public static bool CheckStability_STL2003_4_2_3(XmlCalModel calModel, int eleNo,
        double dEleLength, List<LoadComboGroupInfo> lstComboGroup, Dictionary<int, List<XMLSectionForce>> dicComboSectionForces,
        verfiSectionWrapper sectionWrapper, ref XMLCheckParameters checkParameters, double df, ref XMLCheckResult retResult, bool bTwoSideBend,
        VerificationCode eSeismicCode, double dReduceCoff)
    {
        var bRet = CheckStability_For_Bend(VerificationCode.Check_GB50017_2003, calModel, eleNo, dEleLength, lstComboGroup, dicComboSectionForces,
            sectionWrapper, ref checkParameters, df, bTwoSideBend, ref retResult, eSeismicCode, dReduceCoff);

        if (bRet)
        {
            if (bTwoSideBend)
                retResult.iCodeItem = (int)GBDesignCodeDef.GB02_CodeItem.CI_5_2_6;
            else
                retResult.iCodeItem = (int)GBDesignCodeDef.GB02_CodeItem.CI_5_2_5;
        }

        return bRet;
    }

    /// <summary>
    /// Same flow with the 2017 code; bTwoSideBend picks 6.2.6 or 6.2.5.
    /// </summary>
    public static bool CheckStability_STL2017_6_2_3(XmlCalModel calModel, int eleNo,
        double dEleLength, List<LoadComboGroupInfo> lstComboGroup, Dictionary<int, List<XMLSectionForce>> dicComboSectionForces,
        verfiSectionWrapper sectionWrapper, ref XMLCheckParameters checkParameters, double df, ref XMLCheckResult retResult, bool bTwoSideBend,
        VerificationCode eSeismicCode, double dReduceCoff)
    {
        var bRet = CheckStability_For_Bend(VerificationCode.Check_GB50017_2017, calModel, eleNo, dEleLength, lstComboGroup, dicComboSectionForces,
            sectionWrapper, ref checkParameters, df, bTwoSideBend, ref retResult, eSeismicCode, dReduceCoff);

        if (bRet)
        {
            if (bTwoSideBend)
                retResult.iCodeItem = (int)GBDesignCodeDef.GB03_CodeItem.CI_6_2_6;
            else
                retResult.iCodeItem = (int)GBDesignCodeDef.GB03_CodeItem.CI_6_2_5;
        }

        return bRet;
    }

    public static bool CheckStability_Atlas18R4172_5_5_2_4(XmlCalModel calModel, int eleNo,
        double dEleLength, List<LoadComboGroupInfo> lstComboGroup, Dictionary<int, List<XMLSectionForce>> dicComboSectionForces,
        verfiSectionWrapper sectionWrapper, ref XMLCheckParameters checkParameters, double df, ref XMLCheckResult retResult, 
        VerificationCode eSeismicCode, double dReduceCoff)
    {
        var bRet = CheckStability_For_Bend(VerificationCode.Check_GB50017_2017, calModel, eleNo, dEleLength, lstComboGroup, dicComboSectionForces,
            sectionWrapper, ref checkParameters, df, true, ref retResult, eSeismicCode, dReduceCoff);

        if (bRet)
        {
            retResult.iCodeItem = (int)GBDesignCodeDef.GB03_CodeItem.CI_6_2_6;
            retResult.iCodeItem = (int)GBDesignCodeDef.Atlas18R417_2_CodeItem.CI_5_5_2_4;
        }

        return bRet;
    }

    /// <summary>
    /// Stiffness check with no seismic or importance factor. The demand is the absolute maximum
    /// deflection from LoadCaseUtil.GetMaxDeflectionComboSectionDisp, and the limit is
    /// dFactor·dEleLength/dDeflectionLimit, with dFactor 2 for cantilevers. Example: L=6000 and
    /// dDeflectionLimit=250 give 24, or 48 for a cantilever. This core sets iCodeItem itself and
    /// leaves df and dGamaRE unchanged.
    /// </summary>
    public static bool CheckDeflection_For_Bend(List<LoadComboGroupInfo> lstComboGroup,
        Dictionary<int, List<XMLSectionDisp>> dicComboSectionDisps, double dEleLength, bool bCantileverBeam,
        double dDeflectionLimit, ref XMLCheckResult retResult)
    {
        int iMaxGroup = 0;
        int iMaxSectIdx = 0;
        double dMaxFxDeflection = 0;
        // Group and section indices come from the helper; a false return from it ends the check
        // before retResult is touched.
        if (!LoadCaseUtil.GetMaxDeflectionComboSectionDisp(dicComboSectionDisps, ref iMaxGroup, ref iMaxSectIdx, ref dMaxFxDeflection))
            return false;

        retResult.ResultValue = Math.Abs(dMaxFxDeflection);
        double dFactor = 1;
        if (bCantileverBeam)
        {
            dFactor = 2;
        }

        retResult.iSectIdx = iMaxSectIdx;
        retResult.iGroupIdx = iMaxGroup;

        // A dDeflectionLimit of 0 with a positive length makes the limit positive infinity under
        // double arithmetic, so the comparison passes.
        retResult.LimitValue = dFactor * dEleLength / dDeflectionLimit;

        byte bValid = retResult.ResultValue < retResult.LimitValue + 1E-3 ? (byte)1 : (byte)0;
        retResult.bValid = bValid != 0;
        retResult.iCheckType = 5;
        retResult.iCodeItem = (int)GBDesignCodeDef.GB02_CodeItem.CI_5_3;

        return true;
    }

    //  N/A <= f，轴心受力构件截面强度计算
    public static bool CheckSectionStrength_For_Axis(List<LoadComboGroupInfo> lstComboGroup,
        Dictionary<int, List<XMLSectionForce>> dicComboSectionForces, verfiSectionWrapper sectionWrapper, ref XMLCheckParameters checkParameters, double df, double dA, ref XMLCheckResult retResult,
        VerificationCode eSeismicCode, double dReduceCoff)
    {
        // Axial strength check. Per section the demand is |Fx|/dA·dGama0, with dA supplied by the
        // caller; the wrappers pass either gross or net area. Example: Fx=500e3 and dA=4000 give
        // 125. The seismic factor is looked up as ELEM_TYPE_BRACE, and iCheckType 14 may be
        // changed to 15 by the 7.1.1-2 style wrappers.
        double dMaxValue = double.MinValue;
        int iMaxGroup = -1;
        int iMaxSectIdx = -1;

        double dGama0 = checkParameters.dGama0;

        foreach (var groupSecForces in dicComboSectionForces)
        {
            var secForces = groupSecForces.Value;
            int iCount = secForces.Count;
            if (iCount == 0)
                continue;

            for (int i = 0; i < iCount; ++i)
            {
                XMLSectionForce sectForce = secForces[i];

                double dCoeff = Math.Abs(sectForce.dFx) / dA;

                dCoeff = Math.Abs(dCoeff) * dGama0;

                if (dCoeff > dMaxValue)
                {
                    dMaxValue = dCoeff;
                    iMaxSectIdx = i;
                    iMaxGroup = groupSecForces.Key;
                }
            } //  i
        }

        if (iMaxSectIdx < 0)
            return false;

        retResult.iSectIdx = iMaxSectIdx;
        retResult.iGroupIdx = iMaxGroup;

        bool bSeismic = IsSeismicComboGroup(lstComboGroup, iMaxGroup);

        double dGamaRE = CodeParameterDef.GammaRE(EnElemType.ELEM_TYPE_BRACE, EnChkType.CHK_TYPE_STREH, eSeismicCode, bSeismic, true);

        retResult.ResultValue = dMaxValue;
        retResult.LimitValue = df * dReduceCoff / dGamaRE;

        byte bValid = retResult.ResultValue < retResult.LimitValue + 1E-3 ? (byte)1 : (byte)0;
        retResult.bValid = bValid != 0;
        retResult.iCheckType = 14;
        retResult.df = df;
        if (bSeismic)
        {
            retResult.dGamaRE = dGamaRE;
        }
        else
        {
            retResult.dGamaRE = -1;
        }

        return true;
    }

    public static bool CheckSectionStrength_STL2003_5_1_1(XmlCalModel calModel, int eleNo, List<LoadComboGroupInfo> lstComboGroup, Dictionary<int, List<XMLSectionForce>> 
        dicComboSectionForces, verfiSectionWrapper sectionWrapper, ref XMLCheckParameters checkParameters, double df, ref XMLCheckResult retResult,
        VerificationCode eSeismicCode, double dReduceCoff)
    {
        // Passes net area, dNetSectCoeff·Area, to the core with full df and labels the result with
        // the GB02 5.6.7-1 item.
        bool bRet = CheckSectionStrength_For_Axis(lstComboGroup, dicComboSectionForces, sectionWrapper, ref checkParameters, df, checkParameters.effectiveSectInfo.dNetSectCoeff * checkParameters.effectiveSectInfo.Area,
            ref retResult, eSeismicCode, dReduceCoff);
        if (bRet)
        {
            retResult.iCheckType = 14;
            retResult.iCodeItem = (int)GBDesignCodeDef.GB02_CodeItem.CI_5_6_7_1;
        }

        return bRet;
    }

    public static bool CheckSectionStrength_STL2017_7_1_1_1(XmlCalModel calModel, int eleNo, List<LoadComboGroupInfo> lstComboGroup,
        Dictionary<int, List<XMLSectionForce>> dicComboSectionForces, bool bPushElem, verfiSectionWrapper sectionWrapper, ref XMLCheckParameters checkParameters, double df,
        ref XMLCheckResult retResult, VerificationCode eSeismicCode, double dReduceCoff)
    {
        // Gross Area is used unless effectiveSectInfo.bVaild is true, in which case the net
        // coefficient applies. The same flag later picks 7.1.4 over 7.1.1. Example: Area=4000 with
        // coefficient 0.85 gives 3400 when the flag is set.
        double dArea = checkParameters.effectiveSectInfo.Area;
        if (checkParameters.effectiveSectInfo.bVaild)
        {
            dArea = checkParameters.effectiveSectInfo.dNetSectCoeff * checkParameters.effectiveSectInfo.Area;
        }

        bool bRet = CheckSectionStrength_For_Axis(lstComboGroup, dicComboSectionForces, sectionWrapper, ref checkParameters, df, dArea,
            ref retResult, eSeismicCode, dReduceCoff);
        if (bRet)
        {
            retResult.iCheckType = 14;
            if(checkParameters.effectiveSectInfo.bVaild)
            {
                retResult.iCodeItem = (int)GBDesignCodeDef.GB03_CodeItem.CI_7_1_4;
            }
            else
            {
                retResult.iCodeItem = (int)GBDesignCodeDef.GB03_CodeItem.CI_7_1_1;
            }
        }

        return bRet;
    }

    public static bool CheckSectionStrength_STL2017_7_1_1_2(XmlCalModel calModel, int eleNo, List<LoadComboGroupInfo> lstComboGroup,
        Dictionary<int, List<XMLSectionForce>> dicComboSectionForces, bool bPushElem, verfiSectionWrapper sectionWrapper, ref XMLCheckParameters checkParameters, double df,
        ref XMLCheckResult retResult, VerificationCode eSeismicCode, double dReduceCoff)
    {
        // Returns false when bPushElem is set, so this variant runs only for the other elements.
        // The limit uses 0.7·df with net area; for example df=215 becomes 150.5 before dReduceCoff
        // and dGamaRE apply.
        if (bPushElem)
            return false;

        bool bRet = CheckSectionStrength_For_Axis(lstComboGroup, dicComboSectionForces, sectionWrapper, ref checkParameters, df * 0.7, 
            checkParameters.effectiveSectInfo.dNetSectCoeff * checkParameters.effectiveSectInfo.Area,
            ref retResult, eSeismicCode, dReduceCoff);
        if (bRet)
        {
            retResult.iCheckType = 15;
            retResult.iCodeItem = (int)GBDesignCodeDef.GB03_CodeItem.CI_7_1_5;
        }

        return bRet;
    }

    public static bool CheckSectionStrength_Atlas03S402_4_3_2(XmlCalModel calModel, int eleNo, List<LoadComboGroupInfo> lstComboGroup,
        Dictionary<int, List<XMLSectionForce>> dicComboSectionForces, verfiSectionWrapper sectionWrapper, ref XMLCheckParameters checkParameters, double df,
        ref XMLCheckResult retResult, VerificationCode eSeismicCode, double dReduceCoff)
    {
        // Same net-area call as the 2003 wrapper, labelled with the Atlas03S402 4.3.2 item.
        bool bRet = CheckSectionStrength_For_Axis(lstComboGroup, dicComboSectionForces, sectionWrapper, ref checkParameters, df, 
            checkParameters.effectiveSectInfo.dNetSectCoeff * checkParameters.effectiveSectInfo.Area, ref retResult, eSeismicCode, dReduceCoff);
        if (bRet)
        {
            retResult.iCheckType = 14;
            retResult.iCodeItem = (int)GBDesignCodeDef.GB02_CodeItem.CI_5_6_7_1;
            retResult.iCodeItem = (int)GBDesignCodeDef.Atlas03S402_CodeItem.CI_4_3_2;
        }

        return bRet;
    }

    public static bool CheckSectionStrength_Atlas18R4172_5_5_3_1(XmlCalModel calModel, int eleNo, List<LoadComboGroupInfo> lstComboGroup,
        Dictionary<int, List<XMLSectionForce>> dicComboSectionForces, bool bPushElem, verfiSectionWrapper sectionWrapper, ref XMLCheckParameters checkParameters, double df,
        ref XMLCheckResult retResult, VerificationCode eSeismicCode, double dReduceCoff)
    {
        bool bRet = CheckSectionStrength_STL2017_7_1_1_1(calModel, eleNo, lstComboGroup, dicComboSectionForces, bPushElem, sectionWrapper, ref checkParameters,
            df, ref retResult, eSeismicCode, dReduceCoff);
        if (bRet)
        {
            retResult.iCodeItem = (int)GBDesignCodeDef.Atlas18R417_2_CodeItem.CI_5_5_3_1;
        }

        return bRet;
    }

    public static bool CheckSectionStrength_Atlas18R4172_5_5_3_2(XmlCalModel calModel, int eleNo, List<LoadComboGroupInfo> lstComboGroup,
        Dictionary<int, List<XMLSectionForce>> dicComboSectionForces, bool bPushElem, verfiSectionWrapper sectionWrapper, ref XMLCheckParameters checkParameters, double df,
        ref XMLCheckResult retResult, VerificationCode eSeismicCode, double dReduceCoff)
    {
        // Same flow as the 7.1.1-2 wrapper: no result when bPushElem is set, and 0.7·df with net
        // area.
        if (bPushElem)
            return false;

        bool bRet = CheckSectionStrength_For_Axis(lstComboGroup, dicComboSectionForces, sectionWrapper, ref checkParameters, df * 0.7,
            checkParameters.effectiveSectInfo.dNetSectCoeff * checkParameters.effectiveSectInfo.Area,
            ref retResult, eSeismicCode, dReduceCoff);
        if (bRet)
        {
            retResult.iCheckType = 15;
            retResult.iCodeItem = (int)GBDesignCodeDef.GB03_CodeItem.CI_7_1_5;
            retResult.iCodeItem = (int)GBDesignCodeDef.Atlas18R417_2_CodeItem.CI_5_5_3_3;
        }

        return bRet;
    }

    public static bool CheckStability_For_Axis(VerificationCode eStlCode,
        XmlCalModel calModel, int eleNo, double dEleLength, bool bPushElem, List<LoadComboGroupInfo> lstComboGroup, Dictionary<int, List<XMLSectionForce>> dicComboSectionForces,
        verfiSectionWrapper sectionWrapper, ref XMLCheckParameters checkParameters, double df, ref XMLCheckResult retResult,
        VerificationCode eSeismicCode, double dReduceCoff)
    {
        // Axial stability applies only when bPushElem is true; otherwise the method returns false.
        // The demand is |Fx|/(Area·φ)·dGama0, where φ is the smaller of dPhibXAxis and dPhibYAxis
        // and Area is the gross effective area. Example: Fx=500e3, Area=4000, φx=0.8 and φy=0.7
        // give 500e3/2800 = 178.57.
        if (!bPushElem)
            return false;

        double dGama0 = checkParameters.dGama0;

        double dPhiBxSection = checkParameters.dPhibXAxis;
        double dPhiBySection = checkParameters.dPhibYAxis;

        double dPhi = Math.Min(dPhiBxSection, dPhiBySection);

        double dMaxValue = double.MinValue;
        int iMaxGroup = -1;
        int iMaxSectIdx = -1;

        foreach (var groupSecForces in dicComboSectionForces)
        {
            var secForces = groupSecForces.Value;
            int iCount = secForces.Count;
            if (iCount == 0)
                continue;

            for (int i = 0; i < iCount; ++i)
            {
                XMLSectionForce sectForce = secForces[i];

                double dValue = Math.Abs(sectForce.dFx) / (checkParameters.effectiveSectInfo.Area * dPhi) * dGama0;

                if (dValue > dMaxValue)
                {
                    dMaxValue = dValue;
                    iMaxSectIdx = i;
                    iMaxGroup = groupSecForces.Key;
                }
            } //  i
        }

        if (iMaxSectIdx < 0)
            return false;

        retResult.iSectIdx = iMaxSectIdx;
        retResult.iGroupIdx = iMaxGroup;

        bool bSeismic = IsSeismicComboGroup(lstComboGroup, iMaxGroup);

        // The factor is looked up as a brace stability check (ELEM_TYPE_BRACE with CHK_TYPE_STAB).
        double dGamaRE = CodeParameterDef.GammaRE(EnElemType.ELEM_TYPE_BRACE, EnChkType.CHK_TYPE_STAB, eSeismicCode, bSeismic, true);

        retResult.ResultValue = dMaxValue;
        retResult.LimitValue = df * dReduceCoff / dGamaRE;

        byte bValid = retResult.ResultValue < retResult.LimitValue + 1E-3 ? (byte)1 : (byte)0;
        retResult.bValid = bValid != 0;
        retResult.iCheckType = 13;
        retResult.df = df;
        if (bSeismic)
        {
            retResult.dGamaRE = dGamaRE;
        }
        else
        {
            retResult.dGamaRE = -1;
        }

        return true;
    }

    public static bool CheckStability_STL2003_5_1_2(XmlCalModel calModel, int eleNo, double dEleLength, bool bPushElem,
        List<LoadComboGroupInfo> lstComboGroup, Dictionary<int, List<XMLSectionForce>> dicComboSectionForces,
        verfiSectionWrapper sectionWrapper, ref XMLCheckParameters checkParameters, double df, ref XMLCheckResult retResult,
        VerificationCode eSeismicCode, double dReduceCoff)
    {
        // Runs the axial stability core with the 2003 code and sets the GB02 5.5.1-1 item.
        bool bRet = CheckStability_For_Axis(VerificationCode.Check_GB50017_2003, calModel, eleNo, dEleLength, bPushElem, lstComboGroup, dicComboSectionForces,
            sectionWrapper, ref checkParameters, df, ref retResult, eSeismicCode, dReduceCoff);
        if (bRet)
        {
            retResult.iCodeItem = (int)GBDesignCodeDef.GB02_CodeItem.CI_5_5_1_1;
        }

        return bRet;
    }

    public static bool CheckStability_STL2017_7_2_1(XmlCalModel calModel, int eleNo, double dEleLength, bool bPushElem,
        List<LoadComboGroupInfo> lstComboGroup, Dictionary<int, List<XMLSectionForce>> dicComboSectionForces,
        verfiSectionWrapper sectionWrapper, ref XMLCheckParameters checkParameters, double df, ref XMLCheckResult retResult,
        VerificationCode eSeismicCode, double dReduceCoff)
    {
        // Runs the axial stability core with the 2017 code. effectiveSectInfo.bVaild picks 7.2.4
        // instead of 7.2.1.
        bool bRet = CheckStability_For_Axis(VerificationCode.Check_GB50017_2017, calModel, eleNo, dEleLength, bPushElem, lstComboGroup, dicComboSectionForces,
            sectionWrapper, ref checkParameters, df, ref retResult, eSeismicCode, dReduceCoff);
        if (bRet)
        {
            if (checkParameters.effectiveSectInfo.bVaild)
            {
                retResult.iCodeItem = (int)GBDesignCodeDef.GB03_CodeItem.CI_7_2_4;
            }
            else
            {
                retResult.iCodeItem = (int)GBDesignCodeDef.GB03_CodeItem.CI_7_2_1;
            }
        }

        return bRet;
    }

    public static bool CheckStability_Atlas18R4172_5_5_3_3(XmlCalModel calModel, int eleNo, double dEleLength, bool bPushElem,
        List<LoadComboGroupInfo> lstComboGroup, Dictionary<int, List<XMLSectionForce>> dicComboSectionForces,
        verfiSectionWrapper sectionWrapper, ref XMLCheckParameters checkParameters, double df, ref XMLCheckResult retResult,
        VerificationCode eSeismicCode, double dReduceCoff)
    {
        bool bRet = CheckStability_For_Axis(VerificationCode.Check_GB50017_2017, calModel, eleNo, dEleLength, bPushElem, lstComboGroup, dicComboSectionForces,
            sectionWrapper, ref checkParameters, df, ref retResult, eSeismicCode, dReduceCoff);
        if (bRet)
        {
            if (checkParameters.effectiveSectInfo.bVaild)
            {
                retResult.iCodeItem = (int)GBDesignCodeDef.GB03_CodeItem.CI_7_2_4;
            }
            else
            {
                retResult.iCodeItem = (int)GBDesignCodeDef.GB03_CodeItem.CI_7_2_1;
            }
            retResult.iCodeItem = (int)GBDesignCodeDef.Atlas18R417_2_CodeItem.CI_5_5_3_3;
        }

        return bRet;
    }
    
    //  长细比验算，取λx、λy、λyz中的最大值
    public static bool CheckSlender_For_Axis(ref XMLCheckParameters checkParameters, bool bPushElem, double dSlenderLimit, ref XMLCheckResult retResult)
    {
        // Slenderness check for elements with bPushElem only. The demand is the largest of
        // dLamdax, dLamday and dLamdayz; no load groups are involved, so both indices are -1.
        // Example: 80, 120 and 110 against a limit of 150 pass with 120. The method sets the GB02
        // 5.1.7 item itself and leaves df and dGamaRE unchanged.
        if (!bPushElem)
            return false;

        retResult.ResultValue = Math.Max(Math.Max(checkParameters.dLamdax, checkParameters.dLamday), checkParameters.dLamdayz);
        retResult.iSectIdx = -1;
        retResult.iGroupIdx = -1;
        retResult.LimitValue = dSlenderLimit;

        byte bValid = retResult.ResultValue < retResult.LimitValue + 1E-3 ? (byte)1 : (byte)0;
        retResult.bValid = bValid != 0;
        retResult.iCheckType = 8;
        retResult.iCodeItem = (int)GBDesignCodeDef.GB02_CodeItem.CI_5_1_7;

        return true;
    }

    //  同时承受弯矩和轴心力作用的构件，其强度应满足下式
    //  N/An + Mx/γx*Wnx + My/γy*Wny <= f (实腹构件)
    public static bool CheckSectionStrength_For_Column(VerificationCode eStlCode,
        bool bPushElem, List<LoadComboGroupInfo> lstComboGroup, Dictionary<int, List<XMLSectionForce>> dicComboSectionForces,
        verfiSectionWrapper sectionWrapper, ref XMLCheckParameters checkParameters, double df, ref XMLCheckResult retResult,
        VerificationCode eSeismicCode, double dReduceCoff)
    {
        // Combined axial and bending strength. Per section the demand is |Fx|/An + My/(dGamaX·Wnx)
        // + Mz/(dGamaY·Wny), times dGama0, with An and both moduli reduced by dNetSectCoeff.
        // Example: Fx=300e3 and An=6000 give 50; My=60e6 with dGamaX=1.05 and Wnx=400e3 adds
        // 142.86; with Mz=0 the demand is 192.86. bPushElem only chooses iCheckType 12 or 11.
        double dMaxValue = double.MinValue;
        int iMaxGroup = -1;
        int iMaxSectIdx = -1;

        double dGama0 = checkParameters.dGama0;

        double dGamaX = checkParameters.dGamaX;
        double dGamaY = checkParameters.dGamaY;

        double dArea = checkParameters.effectiveSectInfo.Area * checkParameters.effectiveSectInfo.dNetSectCoeff;

        double dWnx = Math.Min(checkParameters.effectiveSectInfo.dNetSectCoeff * checkParameters.effectiveSectInfo.W1x,
            checkParameters.effectiveSectInfo.dNetSectCoeff * checkParameters.effectiveSectInfo.W2x); ;

        double dWny = Math.Min(checkParameters.effectiveSectInfo.dNetSectCoeff * checkParameters.effectiveSectInfo.W1y,
            checkParameters.effectiveSectInfo.dNetSectCoeff * checkParameters.effectiveSectInfo.W2y);

        foreach (var groupSecForces in dicComboSectionForces)
        {
            var secForces = groupSecForces.Value;
            int iCount = secForces.Count;
            if (iCount == 0)
                continue;

            double dGama_Wny1;
            double dGama_Wnx1;

            dGama_Wnx1 = dGamaX * dWnx;
            dGama_Wny1 = dGamaY * dWny;

            for (int i = 0; i < iCount; ++i)
            {
                XMLSectionForce sectForce1 = secForces[i];
                XMLSectionForce sectForce2 = secForces[i];
                XMLSectionForce sectForce3 = secForces[i];

                double dMy = Math.Abs(sectForce1.dMy);
                double dMz = Math.Abs(sectForce2.dMz);

                // When effectiveSectInfo.bVaild is set, the axial force times ex and ey is added
                // to the moments before dividing. For example, Fx=300e3 with ex=5 adds 1.5e6 to
                // |My|.
                if (checkParameters.effectiveSectInfo.bVaild)
                {
                    dMy += Math.Abs(sectForce2.dFx) * checkParameters.effectiveSectInfo.ex;
                    dMz += Math.Abs(sectForce2.dFx) * checkParameters.effectiveSectInfo.ey;
                }
                double dCoeff = Math.Abs(sectForce3.dFx) / (dArea) + dMy / dGama_Wnx1 + dMz / dGama_Wny1;

                // For circular sections the two moments, including any eccentricity additions, are
                // combined as sqrt(My²+Mz²) over the x-axis term only. For example, My=30e6 and
                // Mz=40e6 give 50e6, which is then divided by dGamaX·Wnx.
                if (eStlCode == VerificationCode.Check_GB50017_2017)
                {
                    // 6.2.1 5	根据规范执行。对于圆管截面构件，取 γy＝γx；取 Wnx＝Wny＝Wn。 对于圆管截面构件，按下式验算：
                    if (sectionWrapper.SecType == verfiSectionType.Sec_O || sectionWrapper.SecType == verfiSectionType.Sec_OT)
                    {
                        double dM = Math.Sqrt(dMz * dMz + dMy * dMy);
                        XMLSectionForce sectForce = secForces[i];
                        dCoeff = Math.Abs(sectForce.dFx) / (dArea) + dM / dGama_Wnx1;
                    }
                }

                dCoeff = Math.Abs(dCoeff) * dGama0;

                if (dCoeff > dMaxValue)
                {
                    dMaxValue = dCoeff;
                    iMaxSectIdx = i;
                    iMaxGroup = groupSecForces.Key;
                }
            } //  i
        }

        if (iMaxSectIdx < 0)
            return false;

        retResult.iSectIdx = iMaxSectIdx;
        retResult.iGroupIdx = iMaxGroup;
        bool bSeismic = IsSeismicComboGroup(lstComboGroup, iMaxGroup);

        // The factor is looked up as a column strength check (ELEM_TYPE_COLM with CHK_TYPE_STREH).
        double dGamaRE = CodeParameterDef.GammaRE(EnElemType.ELEM_TYPE_COLM, EnChkType.CHK_TYPE_STREH, eSeismicCode, bSeismic, true);
        retResult.ResultValue = dMaxValue;
        retResult.LimitValue = df * dReduceCoff / dGamaRE;

        byte bValid = retResult.ResultValue < retResult.LimitValue + 1E-3 ? (byte)1 : (byte)0;
        retResult.bValid = bValid != 0;

        if (bPushElem)
        {
            retResult.iCheckType = 12;
        }
        else
        {
            retResult.iCheckType = 11;
        }

        retResult.df = df;
        if (bSeismic)
        {
            retResult.dGamaRE = dGamaRE;
        }
        else
        {
            retResult.dGamaRE = -1;
        }

        return true;
    }

    public static bool CheckSectionStrength_STL2003_5_2_1(bool bPushElem, List<LoadComboGroupInfo> lstComboGroup, Dictionary<int, List<XMLSectionForce>> dicComboSectionForces,
        verfiSectionWrapper sectionWrapper, ref XMLCheckParameters checkParameters, double df, ref XMLCheckResult retResult,
        VerificationCode eSeismicCode, double dReduceCoff)
    {
        // Runs the column strength core with the 2003 code, so the circular-section branch never
        // applies, and sets the GB02 5.6.7-2 item.
        var bRet = CheckSectionStrength_For_Column(VerificationCode.Check_GB50017_2003, bPushElem, lstComboGroup, dicComboSectionForces, sectionWrapper,
            ref checkParameters, df, ref retResult, eSeismicCode, dReduceCoff);
        if (bRet)
        {
            retResult.iCodeItem = (int)GBDesignCodeDef.GB02_CodeItem.CI_5_6_7_2;
        }

        return bRet;
    }

    public static bool CheckSectionStrength_STL2017_8_1_1(bool bPushElem, List<LoadComboGroupInfo> lstComboGroup, Dictionary<int, List<XMLSectionForce>> dicComboSectionForces,
        verfiSectionWrapper sectionWrapper, ref XMLCheckParameters checkParameters, double df, ref XMLCheckResult retResult,
        VerificationCode eSeismicCode, double dReduceCoff)
    {
        var bRet = CheckSectionStrength_For_Column(VerificationCode.Check_GB50017_2017, bPushElem, lstComboGroup, dicComboSectionForces, sectionWrapper,
            ref checkParameters, df, ref retResult, eSeismicCode, dReduceCoff);
        if (bRet)
        {
            retResult.iCodeItem = (int)GBDesignCodeDef.GB03_CodeItem.CI_8_1_1;

            // Clause precedence: the default is 8.1.1, circular sections get 8.1.2, and bVaild
            // gives 8.1.3, which wins over both because it is assigned last.
            if (sectionWrapper.SecType == verfiSectionType.Sec_O || sectionWrapper.SecType == verfiSectionType.Sec_OT)
            {
                retResult.iCodeItem = (int)GBDesignCodeDef.GB03_CodeItem.CI_8_1_2;
            }

            if (checkParameters.effectiveSectInfo.bVaild)
            {
                retResult.iCodeItem = (int)GBDesignCodeDef.GB03_CodeItem.CI_8_1_3;
            }
        }

        return bRet;
    }

    public static bool CheckSectionStrength_Atlas03S402_4_3_3(bool bPushElem, List<LoadComboGroupInfo> lstComboGroup, Dictionary<int, List<XMLSectionForce>> dicComboSectionForces,
        verfiSectionWrapper sectionWrapper, ref XMLCheckParameters checkParameters, double df, ref XMLCheckResult retResult,
        VerificationCode eSeismicCode, double dReduceCoff)
    {
        // Runs the 2003 column strength core and labels the result with the Atlas03S402 4.3.3
        // item.
        var bRet = CheckSectionStrength_For_Column(VerificationCode.Check_GB50017_2003, bPushElem, lstComboGroup, dicComboSectionForces, sectionWrapper,
            ref checkParameters, df, ref retResult, eSeismicCode, dReduceCoff);
        if (bRet)
        {
            retResult.iCodeItem = (int)GBDesignCodeDef.GB02_CodeItem.CI_5_6_7_2;
            retResult.iCodeItem = (int)GBDesignCodeDef.Atlas03S402_CodeItem.CI_4_3_3;
        }

        return bRet;
    }

    public static bool CheckSectionStrength_Atlas18R4172_5_5_1_2(bool bPushElem, List<LoadComboGroupInfo> lstComboGroup, Dictionary<int, List<XMLSectionForce>> dicComboSectionForces,
        verfiSectionWrapper sectionWrapper, ref XMLCheckParameters checkParameters, double df, ref XMLCheckResult retResult,
        VerificationCode eSeismicCode, double dReduceCoff)
    {
        var bRet = CheckSectionStrength_STL2017_8_1_1(bPushElem, lstComboGroup, dicComboSectionForces, sectionWrapper,
            ref checkParameters, df, ref retResult, eSeismicCode, dReduceCoff);
        if (bRet)
        {
            retResult.iCodeItem = (int)GBDesignCodeDef.Atlas18R417_2_CodeItem.CI_5_5_1_2;

            if (sectionWrapper.SecType == verfiSectionType.Sec_O || sectionWrapper.SecType == verfiSectionType.Sec_OT)
            {
                retResult.iCodeItem = (int)GBDesignCodeDef.Atlas18R417_2_CodeItem.CI_5_5_1_3;
            }
        }

        return bRet;
    }

    public static bool CheckStability_For_Column(VerificationCode eStlCode, bool bPushElem, bool bInner, List<LoadComboGroupInfo> lstComboGroup, Dictionary<int, List<XMLSectionForce>> dicComboSectionForces,
        verfiSectionWrapper sectionWrapper, ref XMLCheckParameters checkParameters, double df, ref XMLCheckResult retResult,
        VerificationCode eSeismicCode, double dReduceCoff)
    {
        // Beam-column stability, for bPushElem elements only. With bInner true the demand is
        // N/(dPhibXAxis·A) + βmx·My/(γx·Wx·(1−0.8N/N'Ex)) + η·βty·Mz/(dPhibYBeam·Wy). With bInner
        // false it is N/(dPhibYAxis·A) + η·βtx·My/(dPhibXBeam·Wx) + βmy·Mz/(γy·Wy·(1−0.8N/N'Ey)).
        // Gross area and moduli are used, the sum is multiplied by dGama0, and the result is
        // compared with df·dReduceCoff/dGamaRE.
        if (!bPushElem)
            return false;

        double dMaxValue = double.MinValue;
        int iMaxGroup = -1;
        int iMaxSectIdx = -1;

        double dGama0 = checkParameters.dGama0;

        double dWx = Math.Min(checkParameters.effectiveSectInfo.W1x, checkParameters.effectiveSectInfo.W2x);
        double dWy = Math.Min(checkParameters.effectiveSectInfo.W1y, checkParameters.effectiveSectInfo.W2y);

        double dArea = checkParameters.effectiveSectInfo.Area;

        double dGamaX = checkParameters.dGamaX;
        double dGamaY = checkParameters.dGamaY;

        double dLoadx = checkParameters.dLamdax;
        double dLoady = checkParameters.dLamday;
        // 206000 is the E of the N'E formula below, so lengths and forces must use units
        // consistent with it. Example: A=6000 gives dT ≈ 1.2199e10, and with λx=80, N'Ex =
        // dT/(1.1·6400) ≈ 1.733e6.
        double dT = Math.PI * Math.PI * 206000 * dArea;

        //  N'Ex = π^2 * E * A / (1.1 * λx^2)
        double dFttx = dT / (dLoadx * 1.1 * dLoadx);
        // A slenderness of zero makes the divisor zero and the Euler force positive infinity, so
        // the matching amplification factor becomes exactly 1.
        double dFtty = dT / (dLoady * 1.1 * dLoady);


        double dBeta_mx = checkParameters.dBeta_mx;
        double dBeta_tx = checkParameters.dBeta_tx;
        double dBeta_my = checkParameters.dBeta_my;
        double dBeta_ty = checkParameters.dBeta_ty;

        double dPhibx = checkParameters.dPhibXAxis;
        double dPhiby = checkParameters.dPhibYAxis;
        double dPhibx1 = checkParameters.dPhibXBeam;
        double dPhiby1 = checkParameters.dPhibYBeam;
        double dYita = checkParameters.dYita;

        foreach (var groupSecForces in dicComboSectionForces)
        {
            var secForces = groupSecForces.Value;
            int iCount = secForces.Count;
            if (iCount == 0)
                continue;

            // dCalInner and dCalTy are the denominators for the bInner form; the bInner-false form
            // builds its own from dPhibYAxis and dPhibXBeam inline.
            double dCalInner = dPhibx * dArea;
            double dGama_Wnx = dGamaX * dWx;
            double dGama_Wny = dGamaY * dWy;
            double dCalTy = dPhiby1 * dWy;

            for (int i = 0; i < iCount; ++i)
            {
                XMLSectionForce sectForce = secForces[i];
                XMLSectionForce sectForce1 = secForces[i];
                XMLSectionForce sectForce2 = secForces[i];
                XMLSectionForce sectForce3 = secForces[i];
                XMLSectionForce sectForce4 = secForces[i];
                XMLSectionForce sectForce5 = secForces[i];
                XMLSectionForce sectForce6 = secForces[i];
                XMLSectionForce sectForce7 = secForces[i];
                XMLSectionForce sectForce8 = secForces[i];

                // β selection: bInner true applies dBeta_mx to |My| and dBeta_ty to |Mz|; bInner
                // false applies dBeta_tx to |My| and dBeta_my to |Mz|.
                double dMy = Math.Abs(sectForce1.dMy) * dBeta_mx;
                if (!bInner)
                    dMy = Math.Abs(sectForce2.dMy) * dBeta_tx;
                double dMz = Math.Abs(sectForce3.dMz) * dBeta_ty;
                if (!bInner)
                    dMz = Math.Abs(sectForce4.dMz) * dBeta_my;

                // The eccentricity moments are added after the β scaling, so no β multiplies them.
                if (checkParameters.effectiveSectInfo.bVaild)
                {
                    dMy += Math.Abs(sectForce5.dFx) * checkParameters.effectiveSectInfo.ex;
                    dMz += Math.Abs(sectForce6.dFx) * checkParameters.effectiveSectInfo.ey;
                }

                //  N/(φxA) + βmx*Mx/(γx*Wx*(1 - 0.8N/N'Ex)) + η*βty*My/(φby*Wy) <= f
                //  N/(φyA) + η*βtx*Mx/(φbx*Wx) + βmy*My/(γy*Wy*(1 - 0.8N/N'Ey)) <= f
                double dFactorX = 1.0 - Math.Abs(sectForce.dFx) * 0.8 / dFttx;
                // Both factors use the section's own |Fx|. With N=300e3 and N'Ex≈1.733e6, dFactorX
                // = 1 − 240e3/1.733e6 ≈ 0.862, which enlarges that bending term by about 16%.
                double dFactorY = 1.0 - Math.Abs(sectForce.dFx) * 0.8 / dFtty;

                double dCoeff = Math.Abs(sectForce7.dFx) / dCalInner + dMy / (dGama_Wnx * dFactorX)
                            + dMz * dYita / dCalTy;

                if (!bInner)
                {
                    dCoeff = Math.Abs(sectForce8.dFx) / (dPhiby * dArea) + dMy * dYita / (dPhibx1 * dWx)
                                + dMz / (dGama_Wny * dFactorY);
                }

                // The absolute value of the whole sum is taken before dGama0, so a negative sum
                // still counts by its magnitude.
                dCoeff = Math.Abs(dCoeff) * dGama0;

                if (dCoeff > dMaxValue)
                {
                    dMaxValue = dCoeff;
                    iMaxSectIdx = i;
                    iMaxGroup = groupSecForces.Key;
                }
            } //  i
        }

        if (iMaxSectIdx < 0)
            return false;

        retResult.iSectIdx = iMaxSectIdx;
        retResult.iGroupIdx = iMaxGroup;
        bool bSeismic = IsSeismicComboGroup(lstComboGroup, iMaxGroup);
        double dGamaRE = CodeParameterDef.GammaRE(EnElemType.ELEM_TYPE_COLM, EnChkType.CHK_TYPE_STAB, eSeismicCode, bSeismic, true);
        retResult.ResultValue = dMaxValue;
        retResult.LimitValue = df * dReduceCoff / dGamaRE;

        byte bValid = retResult.ResultValue < retResult.LimitValue + 1E-3 ? (byte)1 : (byte)0;
        retResult.bValid = bValid != 0;

        // iCheckType is 6 for the bInner form and 7 for the other.
        retResult.iCheckType = 6;
        if (!bInner)
        {
            retResult.iCheckType = 7;
        }

        retResult.df = df;
        if (bSeismic)
        {
            retResult.dGamaRE = dGamaRE;
        }
        else
        {
            retResult.dGamaRE = -1;
        }

        return true;
    }

    public static bool CheckStability_STL2003_5_2_5(bool bPushElem, bool bInner, List<LoadComboGroupInfo> lstComboGroup, Dictionary<int, List<XMLSectionForce>> dicComboSectionForces,
        verfiSectionWrapper sectionWrapper, ref XMLCheckParameters checkParameters, double df, ref XMLCheckResult retResult,
        VerificationCode eSeismicCode, double dReduceCoff)
    {
        // Runs the column stability core with the 2003 code; bInner picks clause 5.2.7-4 or
        // 5.2.7-5.
        var bRet = CheckStability_For_Column(VerificationCode.Check_GB50017_2003, bPushElem, bInner, lstComboGroup, dicComboSectionForces, sectionWrapper,
            ref checkParameters, df, ref retResult, eSeismicCode, dReduceCoff);
        if (bRet)
        {
            retResult.iCodeItem = (int)GBDesignCodeDef.GB02_CodeItem.CI_5_2_7_4;
            if (!bInner)
            {
                retResult.iCodeItem = (int)GBDesignCodeDef.GB02_CodeItem.CI_5_2_7_5;
            }
        }

        return bRet;
    }

    public static bool CheckStability_STL2017_8_2_5(bool bPushElem, bool bInner, List<LoadComboGroupInfo> lstComboGroup, Dictionary<int, List<XMLSectionForce>> dicComboSectionForces,
        verfiSectionWrapper sectionWrapper, ref XMLCheckParameters checkParameters, double df, ref XMLCheckResult retResult,
        VerificationCode eSeismicCode, double dReduceCoff)
    {
        var bRet = CheckStability_For_Column(VerificationCode.Check_GB50017_2017, bPushElem, bInner, lstComboGroup, dicComboSectionForces, sectionWrapper,
            ref checkParameters, df, ref retResult, eSeismicCode, dReduceCoff);

        // Four outcomes: with bInner, bVaild false gives 8.2.5-1 and bVaild true gives 8.2.5-4;
        // without bInner they give 8.2.5-2 and 8.2.5-5.
        if (bRet)
        {
            retResult.iCodeItem = (int)GBDesignCodeDef.GB03_CodeItem.CI_8_2_5_1;
            if (checkParameters.effectiveSectInfo.bVaild)
            {
                retResult.iCodeItem = (int)GBDesignCodeDef.GB03_CodeItem.CI_8_2_5_4;
            }

            if (!bInner)
            {
                retResult.iCodeItem = (int)GBDesignCodeDef.GB03_CodeItem.CI_8_2_5_2;
                if (checkParameters.effectiveSectInfo.bVaild)
                {
                    retResult.iCodeItem = (int)GBDesignCodeDef.GB03_CodeItem.CI_8_2_5_5;
                }
            }
        }

        return bRet;
    }

    public static bool CheckStability_Atlas18R4172_5_5_2_2(bool bPushElem, bool bInner, List<LoadComboGroupInfo> lstComboGroup, Dictionary<int, List<XMLSectionForce>> dicComboSectionForces,
        verfiSectionWrapper sectionWrapper, ref XMLCheckParameters checkParameters, double df, ref XMLCheckResult retResult,
        VerificationCode eSeismicCode, double dReduceCoff)
    {
        var bRet = CheckStability_STL2017_8_2_5(bPushElem, bInner, lstComboGroup, dicComboSectionForces, sectionWrapper, 
            ref checkParameters, df, ref retResult, eSeismicCode, dReduceCoff);
        if (bRet)
        {
            retResult.iCodeItem = (int)GBDesignCodeDef.Atlas18R417_2_CodeItem.CI_5_5_2_2;
            if (!bInner)
            {
                retResult.iCodeItem = (int)GBDesignCodeDef.Atlas18R417_2_CodeItem.CI_5_5_2_2_2;
            }
        }

        return bRet;
    }

    /// <summary>
    /// Normal stress in a weld, with one force record per group, so iSectIdx is 0 for the winner.
    /// Without bOverlapConnect the force is cos θ·max(|Fy|,|Fz|) + sin θ·|Fx|, divided by
    /// weldSectInfo.Area (or by dHe·dNLw for iWeldConstructType 2), plus max(|My|,|Mz|)/Wx. With
    /// bOverlapConnect the force is sin θ·shear + cos θ·|Fx| over dHe·dVLw, plus ey·M/(Iy+Ix).
    /// </summary>
    public static bool CheckAxisStress_For_Weld(VerificationCode eStlCode,
        List<LoadComboGroupInfo> lstComboGroup, Dictionary<int, XMLSectionForce> dicComboSectionForces,
        XMLWeldCheckParameters checkParameters, double df, ref XMLCheckResult retResult,
        VerificationCode eSeismicCode, double dReduceCoff)
    {
        double dMaxValue = double.MinValue;
        int iMaxGroup = -1;
        int iMaxSectIdx = -1;

        double dGama0 = checkParameters.dGama0;

        double dWeldAngle = checkParameters.dWeldAngle;
        // Forcing θ=π/2 makes sin θ exactly 1 and cos θ about 6e-17. In the overlap branch the
        // shear resultant therefore carries the value and |Fx| adds almost nothing.
        if (checkParameters.bOverlapConnect)
            dWeldAngle = Math.PI / 2;

        foreach (var groupSecForces in dicComboSectionForces)
        {
            var secForce = groupSecForces.Value;

            double dMaxF = Math.Max(Math.Abs(secForce.dFy), Math.Abs(secForce.dFz));
            double dCoeff = Math.Abs(secForce.dFx);

            double dMaxM = Math.Max(Math.Abs(secForce.dMy), Math.Abs(secForce.dMz));

            if (!checkParameters.bOverlapConnect)
            {
                // Example with θ=π/2: Fx=100e3 over Area=2000 gives 50, and M=5e6 over Wx=100e3
                // adds 50, so σ=100 before dGama0.
                double dCoeff1 = Math.Sin(dWeldAngle) * dCoeff;
                dCoeff = Math.Cos(dWeldAngle) * dMaxF + dCoeff1;
                dCoeff = dCoeff / checkParameters.weldSectInfo.Area;
                // Type 2 replaces the division by area with a division by dHe·dNLw, applied to the
                // same resultant.
                if (checkParameters.iWeldConstructType == 2)
                {
                    dCoeff = (Math.Cos(dWeldAngle) * dMaxF + dCoeff1) / (checkParameters.dHe * checkParameters.dNLw);
                }

                dCoeff = dMaxM / checkParameters.weldSectInfo.Wx + dCoeff;
            }
            else
            {
                double dCoeff1 = Math.Cos(dWeldAngle) * dCoeff;
                dMaxF = Math.Sin(dWeldAngle) * dMaxF + dCoeff1;

                dCoeff = dMaxF / (checkParameters.dHe * checkParameters.dVLw);
                dCoeff = checkParameters.weldSectInfo.ey * dMaxM / (checkParameters.weldSectInfo.Iy + checkParameters.weldSectInfo.Ix) + dCoeff;
            }

            dCoeff = Math.Abs(dCoeff) * dGama0;
            if (dCoeff > dMaxValue)
            {
                dMaxValue = dCoeff;
                iMaxGroup = groupSecForces.Key;
                iMaxSectIdx = 0;
            }
        } //  iGroup

        // A non-empty dictionary with finite values sets iMaxSectIdx to 0 on its first group, so
        // false here means no group produced a value.
        if (iMaxSectIdx < 0)
            return false;

        retResult.iSectIdx = iMaxSectIdx;
        retResult.iGroupIdx = iMaxGroup;
        bool bSeismic = IsSeismicComboGroup(lstComboGroup, iMaxGroup);
        double dGamaRE = CodeParameterDef.GammaRE(EnElemType.ELEM_TYPE_WELD, EnChkType.CHK_TYPE_STREH, eSeismicCode, bSeismic, true);
        retResult.ResultValue = dMaxValue;
        retResult.LimitValue = df * dReduceCoff / dGamaRE;

        byte bValid = retResult.ResultValue < retResult.LimitValue + 1E-3 ? (byte)1 : (byte)0;
        retResult.bValid = bValid != 0;
        retResult.iCheckType = 17;
        retResult.df = df;
        if (bSeismic)
        {
            retResult.dGamaRE = dGamaRE;
        }
        else
        {
            retResult.dGamaRE = -1;
        }

        return true;
    }

    public static bool CheckAxisStress_STL2017_11_2_1_1(List<LoadComboGroupInfo> lstComboGroup,
        Dictionary<int, XMLSectionForce> dicComboSectionForces, XMLWeldCheckParameters checkParameters, double df,
        ref XMLCheckResult retResult, VerificationCode eSeismicCode)
    {
        // Runs the weld normal-stress core with dReduceCoff 1 and sets the GB03 11.2.1-1 item.
        var bRet = CheckAxisStress_For_Weld(VerificationCode.Check_GB50017_2017, lstComboGroup, dicComboSectionForces,
            checkParameters, df, ref retResult, eSeismicCode, 1);
        if (bRet)
        {
            retResult.iCodeItem = (int)GBDesignCodeDef.GB03_CodeItem.CI_11_2_1_1;
        }

        return bRet;
    }

    public static bool CheckAxisStress_STL2017_11_2_2_1(List<LoadComboGroupInfo> lstComboGroup,
        Dictionary<int, XMLSectionForce> dicComboSectionForces, XMLWeldCheckParameters checkParameters, double df,
        ref XMLCheckResult retResult, VerificationCode eSeismicCode)
    {
        // dReduceCoff 1.22 raises the limit; for example df=160 becomes 195.2 before dGamaRE.
        // Overlap picks item 11.2.2-1-1, otherwise 11.2.2-1-2.
        var bRet = CheckAxisStress_For_Weld(VerificationCode.Check_GB50017_2017, lstComboGroup, dicComboSectionForces,
            checkParameters, df, ref retResult, eSeismicCode, 1.22);
        if (bRet)
        {
            if (checkParameters.bOverlapConnect)
            {
                retResult.iCodeItem = (int)GBDesignCodeDef.GB03_CodeItem.CI_11_2_2_1_1;
            }
            else
            {
                retResult.iCodeItem = (int)GBDesignCodeDef.GB03_CodeItem.CI_11_2_2_1_2;
            }
        }

        return bRet;
    }

    //  11.2.1-2式
    public static bool CheckShearStress_For_Weld(VerificationCode eStlCode,
        List<LoadComboGroupInfo> lstComboGroup, Dictionary<int, XMLSectionForce> dicComboSectionForces,
        XMLWeldCheckParameters checkParameters, double df, ref XMLCheckResult retResult,
        VerificationCode eSeismicCode, double dReduceCoff)
    {
        // Unless iWeldConstructType is 2, weldSectInfo.dTw must be at least 1E-3, because the
        // non-overlap path divides by it; type 2 divides by dHe·dVLw instead.
        if (checkParameters.iWeldConstructType != 2 && checkParameters.weldSectInfo.dTw < 1E-3)
            return false;

        double dMaxValue = double.MinValue;

        int iMaxGroup = -1;
        int iMaxSectIdx = -1;

        double dGama0 = checkParameters.dGama0;

        double dWeldAngle = checkParameters.dWeldAngle;
        if (checkParameters.bOverlapConnect)
            dWeldAngle = Math.PI / 2;

        foreach (var groupSecForces in dicComboSectionForces)
        {
            var secForce = groupSecForces.Value;
            double dMaxF = Math.Max(Math.Abs(secForce.dFy), Math.Abs(secForce.dFz));

            double dCoeff = Math.Abs(secForce.dFx);

            double dMaxM = Math.Max(Math.Abs(secForce.dMy), Math.Abs(secForce.dMz));

            // Overlap branch: the resultant (≈|Fx| at θ=π/2) is split with dK1 and dK2, half of
            // dEndN is subtracted from each part, values below 1E-3 are clamped to 0, and the
            // larger is divided by dHe·dN1Lw. Then ex·M/(Iy+Ix) is added. Example: resultant
            // 100e3, dK1=0.7, dK2=0.3 and dEndN=20e3 give 60e3 and 20e3; with dHe=5.6 and
            // dN1Lw=200 that is 60e3/1120 = 53.57.
            if (checkParameters.bOverlapConnect)
            {
                //  验算焊缝截面同时承受弯矩，轴力和剪力时，弯矩所引起的应力与截面中和轴对齐径向力的应力的代数和
                //  偏心构造连接
                double dCoeff1 = Math.Sin(dWeldAngle) * dCoeff;
                dCoeff = Math.Cos(dWeldAngle) * dMaxF + dCoeff1; //  轴心合力

                double dSigmaf = checkParameters.dK1 * dCoeff;
                double dHgg1 = dSigmaf - checkParameters.dEndN * 0.5;
                if (dHgg1 < 1E-3)
                    dHgg1 = 0;
                double dSigmaf1 = checkParameters.dK2 * dCoeff;
                double dHgg = dSigmaf1 - checkParameters.dEndN * 0.5;
                if (dHgg < 1E-3)
                    dHgg = 0;

                dCoeff = Math.Max(dHgg1 / (checkParameters.dHe * checkParameters.dN1Lw), dHgg / (checkParameters.dHe * checkParameters.dN1Lw));
                dCoeff = checkParameters.weldSectInfo.ex * dMaxM / (checkParameters.weldSectInfo.Iy + checkParameters.weldSectInfo.Ix) + dCoeff;
            }
            else
            {
                //  三级焊缝
                double dCoeff1 = Math.Cos(dWeldAngle) * dCoeff;
                dMaxF = Math.Sin(dWeldAngle) * dMaxF + dCoeff1; //  轴心合力

                // Non-overlap branch: the resultant sin θ·shear + cos θ·|Fx| becomes τ as
                // resultant/(dHe·dVLw) for type 2, or Sx·resultant/(dTw·Ix) otherwise. No moment
                // term is added here.
                if (checkParameters.iWeldConstructType == 2)
                {
                    dCoeff = dMaxF / (checkParameters.dHe * checkParameters.dVLw);
                }
                else
                {
                    dCoeff = checkParameters.weldSectInfo.Sx * dMaxF / (checkParameters.weldSectInfo.dTw * checkParameters.weldSectInfo.Ix);
                }
            }

            // Each group's τ is made positive and scaled by dGama0 before the comparison.
            dCoeff = Math.Abs(dCoeff) * dGama0;
            if (dCoeff > dMaxValue)
            {
                dMaxValue = dCoeff;
                iMaxGroup = groupSecForces.Key;
                iMaxSectIdx = 0;
            }
        } //  iGroup

        if (iMaxSectIdx < 0)
            return false;

        retResult.iSectIdx = iMaxSectIdx;
        retResult.iGroupIdx = iMaxGroup;
        bool bSeismic = IsSeismicComboGroup(lstComboGroup, iMaxGroup);
        double dGamaRE = CodeParameterDef.GammaRE(EnElemType.ELEM_TYPE_WELD, EnChkType.CHK_TYPE_STREH, eSeismicCode, bSeismic, true);
        retResult.ResultValue = dMaxValue;
        retResult.LimitValue = df * dReduceCoff / dGamaRE;

        byte bValid = retResult.ResultValue < retResult.LimitValue + 1E-3 ? (byte)1 : (byte)0;
        retResult.bValid = bValid != 0;
        retResult.iCheckType = 18;
        retResult.df = df;
        if (bSeismic)
        {
            retResult.dGamaRE = dGamaRE;
        }
        else
        {
            retResult.dGamaRE = -1;
        }

        return true;
    }

    public static bool CheckShearStress_STL2017_11_2_1_6_1_3(List<LoadComboGroupInfo> lstComboGroup,
        Dictionary<int, XMLSectionForce> dicComboSectionForces, XMLWeldCheckParameters checkParameters, double df,
        ref XMLCheckResult retResult, VerificationCode eSeismicCode)
    {
        // Runs the weld shear core with dReduceCoff 1 and sets the GB03 11.2.1-6-1-3 item.
        var bRet = CheckShearStress_For_Weld(VerificationCode.Check_GB50017_2017, lstComboGroup, dicComboSectionForces,
            checkParameters, df, ref retResult, eSeismicCode, 1);
        if (bRet)
        {
            retResult.iCodeItem = (int)GBDesignCodeDef.GB03_CodeItem.CI_11_2_1_6_1_3;
        }

        return bRet;
    }

    public static bool CheckShearStress_STL2017_11_2_2_2(List<LoadComboGroupInfo> lstComboGroup,
        Dictionary<int, XMLSectionForce> dicComboSectionForces, XMLWeldCheckParameters checkParameters, double df,
        ref XMLCheckResult retResult, VerificationCode eSeismicCode)
    {
        // Also uses dReduceCoff 1; bOverlapConnect picks item 11.2.2-2-1 or 11.2.2-2-2.
        var bRet = CheckShearStress_For_Weld(VerificationCode.Check_GB50017_2017, lstComboGroup, dicComboSectionForces,
            checkParameters, df, ref retResult, eSeismicCode, 1);
        if (bRet)
        {
            if (checkParameters.bOverlapConnect)
            {
                retResult.iCodeItem = (int)GBDesignCodeDef.GB03_CodeItem.CI_11_2_2_2_1;
            }
            else
            {
                retResult.iCodeItem = (int)GBDesignCodeDef.GB03_CodeItem.CI_11_2_2_2_2;
            }
        }

        return bRet;
    }

    /// <summary>
    /// Reduced stress in a weld. For the same group it combines σ from the normal-stress formulas
    /// and τ from the shear formulas of the two checks above, then keeps the largest combined value
    /// over all groups. dReduceCoff enters the formula for construct type 2 rather than the limit,
    /// which is df/dGamaRE.
    /// </summary>
    public static bool CheckDiscountStress_For_Weld(VerificationCode eStlCode,
        List<LoadComboGroupInfo> lstComboGroup, Dictionary<int, XMLSectionForce> dicComboSectionForces,
        XMLWeldCheckParameters checkParameters, double df, ref XMLCheckResult retResult,
        VerificationCode eSeismicCode, double dReduceCoff)
    {
        // Same guard as the shear check, because the non-overlap τ divides by weldSectInfo.dTw
        // unless the construct type is 2.
        if (checkParameters.iWeldConstructType != 2 && checkParameters.weldSectInfo.dTw < 1E-3)
            return false;

        double dGama0 = checkParameters.dGama0;

        double dWeldAngle = checkParameters.dWeldAngle;
        if (checkParameters.bOverlapConnect)
            dWeldAngle = Math.PI / 2;


        double dMaxValue = double.MinValue;
        int iMaxGroup = -1;
        int iMaxSectIdx = -1;

        foreach (var groupSecForces in dicComboSectionForces)
        {
            var secForce = groupSecForces.Value;

            double dF = Math.Max(Math.Abs(secForce.dFy), Math.Abs(secForce.dFz));
            double dNf = Math.Abs(secForce.dFx);

            double dMaxM = Math.Max(Math.Abs(secForce.dMy), Math.Abs(secForce.dMz));
            double dSigmaf1;
            double dTauf;
            // Non-overlap: σ is the resultant over Area (or over dHe·dNLw for type 2) plus M/Wx; τ
            // uses dHe·dVLw for type 2 and Sx/(dTw·Ix) otherwise.
            if (!checkParameters.bOverlapConnect)
            {
                //  验算焊缝截面同时承受弯矩，轴力和剪力时，弯矩所引起的应力与截面中和轴对齐径向力的应力的代数和
                //  三级焊缝
                double dCoeff1 = Math.Sin(dWeldAngle) * dNf;
                double dCoeff = Math.Cos(dWeldAngle) * dF + dCoeff1;

                dSigmaf1 = dCoeff / checkParameters.weldSectInfo.Area;
                if (checkParameters.iWeldConstructType == 2)
                {
                    dSigmaf1 = dCoeff / (checkParameters.dHe * checkParameters.dNLw);
                }

                dSigmaf1 = dMaxM / checkParameters.weldSectInfo.Wx + dSigmaf1;      // 正应力

                dCoeff1 = Math.Cos(dWeldAngle) * dNf;
                dCoeff = Math.Sin(dWeldAngle) * dF + dCoeff1;
                if (checkParameters.iWeldConstructType == 2)
                {
                    dTauf = dCoeff / (checkParameters.dHe * checkParameters.dVLw);   //  剪应力
                }
                else
                {
                    dTauf = checkParameters.weldSectInfo.Sx * dCoeff / (checkParameters.weldSectInfo.dTw * checkParameters.weldSectInfo.Ix);
                }
            }
            else
            {
                //  偏心构造连接
                double dCoeff1 = Math.Cos(dWeldAngle) * dNf;
                // Overlap: σ is the resultant over dHe·dVLw plus ey·M/(Iy+Ix). τ uses the dK1/dK2
                // split with half of dEndN removed, over dHe·dN1Lw, plus ex·M/(Iy+Ix).
                double dCoeff = Math.Sin(dWeldAngle) * dF + dCoeff1;

                dSigmaf1 = dCoeff / (checkParameters.dHe * checkParameters.dVLw);
                dSigmaf1 = checkParameters.weldSectInfo.ey * dMaxM / (checkParameters.weldSectInfo.Iy + checkParameters.weldSectInfo.Ix) + dSigmaf1;

                dCoeff1 = Math.Sin(dWeldAngle) * dNf;
                dCoeff = Math.Cos(dWeldAngle) * dF + dCoeff1; //  轴心合力

                double dSigmaf = checkParameters.dK1 * dCoeff;
                double dHgg1 = dSigmaf - checkParameters.dEndN * 0.5;
                if (dHgg1 < 1E-3)
                    dHgg1 = 0;
                double dSigmaf2 = checkParameters.dK2 * dCoeff;
                double dHgg = dSigmaf2 - checkParameters.dEndN * 0.5;
                if (dHgg < 1E-3)
                    dHgg = 0;

                dTauf = Math.Max(dHgg1 / (checkParameters.dHe * checkParameters.dN1Lw), dHgg / (checkParameters.dHe * checkParameters.dN1Lw));
                dTauf = checkParameters.weldSectInfo.ex * dMaxM / (checkParameters.weldSectInfo.Iy + checkParameters.weldSectInfo.Ix) + dTauf;
            }

            double dValue;
            // For type 2 the value is sqrt((σ/dReduceCoff)² + τ²); for example σ=122, τ=50 and
            // 1.22 give sqrt(12500) = 111.8. Otherwise it is sqrt(σ² + 3τ²); for example σ=100 and
            // τ=50 give 132.29.
            if (checkParameters.iWeldConstructType == 2)
            {
                dValue = Math.Sqrt(dSigmaf1 * dSigmaf1 / (dReduceCoff * dReduceCoff) + dTauf * dTauf);
            }
            else
            {
                dValue = Math.Sqrt(dTauf * 3 * dTauf + dSigmaf1 * dSigmaf1);
            }

            if (dValue > dMaxValue)
            {
                dMaxValue = dValue;
                iMaxGroup = groupSecForces.Key;
                iMaxSectIdx = 0;
            }
        } //  iGroup

        if(iMaxSectIdx < 0)
            return false;

        retResult.iSectIdx = iMaxSectIdx;
        retResult.iGroupIdx = iMaxGroup;
        bool bSeismic = IsSeismicComboGroup(lstComboGroup, iMaxGroup);
        double dGamaRE = CodeParameterDef.GammaRE(EnElemType.ELEM_TYPE_WELD, EnChkType.CHK_TYPE_STREH, eSeismicCode, bSeismic, true);
        retResult.ResultValue = dMaxValue;
        retResult.LimitValue = df / dGamaRE;

        byte bValid = retResult.ResultValue < retResult.LimitValue + 1E-3 ? (byte)1 : (byte)0;
        retResult.bValid = bValid != 0;
        retResult.iCheckType = 19;
        retResult.df = df;
        if (bSeismic)
        {
            retResult.dGamaRE = dGamaRE;
        }
        else
        {
            retResult.dGamaRE = -1;
        }

        return true;
    }
    // 式（11.2.3-3）
    public static bool CheckDiscountStress_STL2017_11_2_1_2(List<LoadComboGroupInfo> lstComboGroup,
        Dictionary<int, XMLSectionForce> dicComboSectionForces, XMLWeldCheckParameters checkParameters, double df, ref XMLCheckResult retResult, VerificationCode eSeismicCode)
    {
        // Passes 1.1 as the σ divisor for type-2 welds and sets the GB03 11.2.1-6-1-4 item.
        var bRet = CheckDiscountStress_For_Weld(VerificationCode.Check_GB50017_2017, lstComboGroup, dicComboSectionForces,
            checkParameters, df, ref retResult, eSeismicCode, 1.1);
        if (bRet)
        {
            retResult.iCodeItem = (int)GBDesignCodeDef.GB03_CodeItem.CI_11_2_1_6_1_4;
        }

        return bRet;
    }

    // 式（11.2.3-3）
    public static bool CheckDiscountStress_STL2017_11_2_2_3(List<LoadComboGroupInfo> lstComboGroup,
        Dictionary<int, XMLSectionForce> dicComboSectionForces, XMLWeldCheckParameters checkParameters, double df, ref XMLCheckResult retResult,
        VerificationCode eSeismicCode)
    {
        // Passes 1.22 as the σ divisor for type-2 welds and sets the GB03 11.2.2-3 item.
        var bRet = CheckDiscountStress_For_Weld(VerificationCode.Check_GB50017_2017, lstComboGroup, dicComboSectionForces,
            checkParameters, df, ref retResult, eSeismicCode, 1.22);
        if (bRet)
        {
            retResult.iCodeItem = (int)GBDesignCodeDef.GB03_CodeItem.CI_11_2_2_3;
        }

        return bRet;
    }

    /// <summary>
    /// Largest anchor-bolt tension over all groups. Per group, an axial resultant T and a moment M
    /// are formed: cos θ·shear + sin θ·|Fx| with max(|My|,|Mz|), or for overlap sin θ·shear + cos
    /// θ·|Fx| with |Mx|. T is shared equally over iBlotNum bolts and the moment share uses dOuterY.
    /// A small eccentricity gives T/n + M·dOuterY; a large one uses e = M/T capped at the raw outer
    /// coordinate. The governing group's eccentricity flag and |e| go to checkParameters.out_
    /// fields.
    /// </summary>
    public static bool CheckPullStress_For_ExpandBlot(VerificationCode eStlCode,
        List<LoadComboGroupInfo> lstComboGroup, Dictionary<int, XMLSectionForce> dicComboSectionForces,
        XMLBoltCheckParameters checkParameters, double df, ref XMLCheckResult retResult,
        VerificationCode eSeismicCode, double dReduceCoff)
    {

        double dMaxValue = double.MinValue;
        int iMaxGroup = -1;
        int iMaxSectIdx = -1;

        NodeLayout boltLayout = checkParameters.BoltLayout;
        // dOuterY starts as BlotUtil.GetOuterY. For LayoutType other than 0 it is divided by
        // GetOuterDisSqure(layout, 1, 0, 0) when that exceeds 1E-3, giving the moment factor used
        // below; LayoutType 0 keeps the raw coordinate.
        double dOuterY = BlotUtil.GetOuterY(ref boltLayout);
        //  计算出板最外排的距离
        double dOuterDis;
        if (checkParameters.BoltLayout.LayoutType != 0)
        {
            // boltLayout is reloaded from checkParameters before every BlotUtil call, so whatever
            // a call writes to its ref argument never reaches the next call.
            boltLayout = checkParameters.BoltLayout;
            dOuterDis = BlotUtil.GetOuterDisSqure(ref boltLayout, 1, 0, 0);
            if (dOuterDis > 1E-3)
                dOuterY = dOuterY / dOuterDis;
        }

        bool bFindOffsetPull = false;
        double dFindEy = 0;
        double dFindOffsetL = 0;

        double dGama0 = checkParameters.dGama0;

        double dConnectAngle = checkParameters.dConnectAngle;
        if (checkParameters.bOverlapConnect)
            dConnectAngle = Math.PI / 2;

        foreach (var groupSecForces in dicComboSectionForces)
        {
            var secForce = groupSecForces.Value;

            double dMaxF = Math.Max(Math.Abs(secForce.dFy), Math.Abs(secForce.dFz));

            double dCoeff = Math.Abs(secForce.dFx);

            double dCoeff2 = Math.Max(Math.Abs(secForce.dMy), Math.Abs(secForce.dMz));

            double dLn, dHn;
            if (!checkParameters.bOverlapConnect)
            {
                double dCoeff1 = Math.Sin(dConnectAngle) * dCoeff;
                dCoeff = Math.Cos(dConnectAngle) * dMaxF + dCoeff1;
                dHn = dCoeff2;
            }
            else
            {
                double dCoeff1 = Math.Cos(dConnectAngle) * dCoeff;
                dCoeff = Math.Sin(dConnectAngle) * dMaxF + dCoeff1;
                dHn = Math.Abs(secForce.dMx);
            }

            // Equal share per bolt: T=100e3 and 4 bolts give 25e3.
            dLn = dCoeff / checkParameters.BoltLayout.iBlotNum;

            bool bOffsetPull = false;
            double dMm = 0;

            boltLayout = checkParameters.BoltLayout;
            double dRawOuterY = BlotUtil.GetOuterY(ref boltLayout);

            // The sign test chooses the case. With bPullStatus, a small eccentricity means T/n −
            // M·dOuterY ≥ −1E-3; without it the difference is reversed. Example with
            // dOuterY=0.002: T/n=25e3 and M=10e6 give 25e3−20e3 = 5e3, so the case is a small
            // eccentricity and dLn = 45e3.
            double dValue1 = dLn - dHn * dOuterY;
            if (!checkParameters.bPullStatus)
            {
                dValue1 = dHn * dOuterY - dLn;
            }

            // Without bPullStatus, groups in the small-eccentricity case are skipped entirely and
            // can never govern.
            if (dValue1 > -1E-3)
            {
                //  小偏心受拉
                if (!checkParameters.bPullStatus)
                    continue;

                dLn = dHn * dOuterY + dLn;
            }
            else
            {
                //  大偏心受拉
                if (dCoeff > 1E-3)
                    dMm = dHn / dCoeff;
                // e = M/T, left at 0 when T ≤ 1E-3, is capped at the raw outer coordinate and
                // negated without bPullStatus. Example: T=100e3 and M=30e6 give e=300, and a raw
                // outer coordinate of 150 caps it at 150.
                if (Math.Abs(dMm) > dRawOuterY)
                {
                    dMm = dRawOuterY;
                }

                if (!checkParameters.bPullStatus)
                    dMm = -dMm;

                double dOffsetY = dOuterY;
                // For LayoutType other than 0 the factor is recomputed with e passed to
                // GetOuterDisSqure, as (raw outer coordinate + e) divided by that value when it
                // exceeds 1E-3. Otherwise the precomputed dOuterY is kept.
                if (checkParameters.BoltLayout.LayoutType != 0)
                {
                    boltLayout = checkParameters.BoltLayout;
                    dOuterDis = BlotUtil.GetOuterDisSqure(ref boltLayout, 1, 0, dMm);
                    if (dOuterDis > 1E-3)
                        dOffsetY = (dRawOuterY + dMm) / dOuterDis;
                }

                // Large-eccentricity tension is (|e|·T + M)·dOffsetY with bPullStatus, and (M −
                // |e|·T)·dOffsetY without it. Continuing the example: (150·100e3 + 30e6)·dOffsetY
                // = 45e6·dOffsetY.
                dLn = ((Math.Abs(dMm) * dCoeff) + dHn) * dOffsetY; //  大偏心受拉
                if (!checkParameters.bPullStatus)
                    dLn = (dHn - Math.Abs(dMm) * dCoeff) * dOffsetY;

                bOffsetPull = true;
            }

            // Groups whose bolt tension is below 1E-3, negative values included, are skipped; if
            // every group is skipped the method returns false.
            if (dLn < 1E-3)
                continue;

            dLn = Math.Abs(dLn);
            if (dLn > dMaxValue)
            {
                iMaxGroup = groupSecForces.Key;
                iMaxSectIdx = 0;
                dMaxValue = dLn;
                bFindOffsetPull = bOffsetPull;
                // Both out values receive |e| of the governing group; a small-eccentricity winner
                // records bOffsetPull false and 0.
                dFindEy = Math.Abs(dMm);
                dFindOffsetL = Math.Abs(dMm);
            }
        } //  iGroup

        if (iMaxSectIdx < 0)
            return false;

        checkParameters.out_bOffsetPull = bFindOffsetPull;
        checkParameters.out_OffsetEy = dFindEy;
        checkParameters.out_OffsetL = dFindOffsetL;

        retResult.iSectIdx = iMaxSectIdx;
        retResult.iGroupIdx = iMaxGroup;
        // For a seismic governing group dGama0 is replaced by 1 and written back into
        // checkParameters.dGama0, and the demand is dGama0 times the maximum tension. The limit
        // df·dReduceCoff has no GammaRE term, and dGamaRE is stored as 1 for seismic groups and -1
        // otherwise.
        bool bSeismic = IsSeismicComboGroup(lstComboGroup, iMaxGroup);
        if (bSeismic)
            dGama0 = 1;

        double dKSeismic = 1;
        // out_anchor_kSeismic is set to 1 whenever this method returns true.
        checkParameters.out_anchor_kSeismic = dKSeismic;
        checkParameters.dGama0 = dGama0;
        retResult.ResultValue = dGama0 * dMaxValue;

        retResult.LimitValue = df * dReduceCoff;

        byte bValid = retResult.ResultValue < retResult.LimitValue + 1E-3 ? (byte)1 : (byte)0;
        retResult.bValid = bValid != 0;
        retResult.iCheckType = 20;
        retResult.df = df;
        if (bSeismic)
        {
            retResult.dGamaRE = 1;
        }
        else
        {
            retResult.dGamaRE = -1;
        }
        return true;
    }
    /// <summary>
    /// JGJ145_2013 5.2.2 验算锚栓所受的最大拉力：
    /// 小偏心受拉时取轴拉力与弯矩引起的拉力之和，大偏心受拉时按偏心距及锚栓布置计算。
    /// </summary>
    /// <param name="checkParameters"></param>
    /// <param name="df"></param>
    /// <param name="retResult"></param>
    /// <param name="eSeismicCode"></param>
    /// <returns></returns>
    public static bool CheckPullStress_JGJ145_2013_5_2_2(
        List<LoadComboGroupInfo> lstComboGroup, Dictionary<int, XMLSectionForce> dicComboSectionForces,
        XMLBoltCheckParameters checkParameters, double df, ref XMLCheckResult retResult,
        VerificationCode eSeismicCode)
    {
        var bRet = CheckPullStress_For_ExpandBlot(VerificationCode.Check_GB50017_2017, lstComboGroup, dicComboSectionForces,
            checkParameters, df, ref retResult, eSeismicCode, 1);
        if (bRet)
        {
            // The core's out_bOffsetPull chooses the large-eccentricity pair 5.2.2-3/-4 or the
            // pair 5.2.2-1/-2, and bOverlapConnect chooses within the pair.
            if (checkParameters.out_bOffsetPull)
            {
                retResult.iCodeItem = (int)GBDesignCodeDef.GB05_CodeItem.CI_5_2_2_3;
                if (checkParameters.bOverlapConnect)
                {
                    retResult.iCodeItem = (int)GBDesignCodeDef.GB05_CodeItem.CI_5_2_2_4;
                }
            }
            else
            {
                retResult.iCodeItem = (int)GBDesignCodeDef.GB05_CodeItem.CI_5_2_2_1;
                if (checkParameters.bOverlapConnect)
                {
                    retResult.iCodeItem = (int)GBDesignCodeDef.GB05_CodeItem.CI_5_2_2_2;
                }
            }
        }

        return bRet;
    }

    /// <summary>
    /// Largest resultant bolt shear per group, with x = cos θ·shear + sin θ·|Fx| and y = sin
    /// θ·shear + cos θ·|Fx|. Without overlap only y/n counts. With overlap, x/n + M·dOuterY and y/n
    /// + M·dOuterX are combined as a square root of the sum of squares, M being max(|My|,|Mz|).
    /// Example at θ=π/2: Fx=40e3, shear 30e3, 4 bolts, M=2e6 and factors 0.003 and 0.004 give 16e3
    /// and 15.5e3, about 22.28e3.
    /// </summary>
    public static bool CheckShearStress_For_ExpandBlot(VerificationCode eStlCode,
        List<LoadComboGroupInfo> lstComboGroup, Dictionary<int, XMLSectionForce> dicComboSectionForces,
        XMLBoltCheckParameters checkParameters, double df, ref XMLCheckResult retResult,
        VerificationCode eSeismicCode, double dReduceCoff)
    {
        double dMaxValue = double.MinValue;
        int iMaxGroup = -1;
        int iMaxSectIdx = -1;

        double dConnectAngle = checkParameters.dConnectAngle;
        if (checkParameters.bOverlapConnect)
        {
            dConnectAngle = Math.PI / 2;
        }

        NodeLayout boltLayout = checkParameters.BoltLayout;
        double dOuterY = BlotUtil.GetOuterY(ref boltLayout);
        boltLayout = checkParameters.BoltLayout;
        double dOuterX = BlotUtil.GetOuterX(ref boltLayout);
        if (checkParameters.BoltLayout.LayoutType != 0)
        {
            boltLayout = checkParameters.BoltLayout;
            // GetOuterDisSqure is called with 2 here, unlike 1 in the tension check, and one value
            // normalises both outer coordinates.
            double dOuterDis = BlotUtil.GetOuterDisSqure(ref boltLayout, 2, 0, 0);
            if (dOuterDis > 1E-3)
            {
                dOuterY = dOuterY / dOuterDis;
                dOuterX = dOuterX / dOuterDis;
            }
        }

        double dGama0 = checkParameters.dGama0;

        foreach (var groupSecForces in dicComboSectionForces)
        {
            var secForce = groupSecForces.Value;
            double dMaxF = Math.Max(Math.Abs(secForce.dFy), Math.Abs(secForce.dFz));

            double dCoeff = Math.Abs(secForce.dFx);

            double dCoeff2 = Math.Max(Math.Abs(secForce.dMy), Math.Abs(secForce.dMz));

            double dHnx = Math.Sin(dConnectAngle) * dCoeff;
            double dHnx1 = Math.Cos(dConnectAngle) * dMaxF + dHnx;

            double dHny = Math.Cos(dConnectAngle) * dCoeff;
            double dHny1 = Math.Sin(dConnectAngle) * dMaxF + dHny;

            double dCoeff3 = 0;
            if (checkParameters.bOverlapConnect)
            {
                dCoeff3 = dHnx1 / checkParameters.BoltLayout.iBlotNum + dCoeff2 * dOuterY;
            }

            double dCoeff21 = dHny1 / checkParameters.BoltLayout.iBlotNum;
            if (checkParameters.bOverlapConnect)
                dCoeff21 = dCoeff2 * dOuterX + dCoeff21;

            double dCoeff31 = Math.Sqrt(dCoeff21 * dCoeff21 + dCoeff3 * dCoeff3);
            dCoeff31 = Math.Abs(dCoeff31);
            if (dCoeff31 > dMaxValue)
            {
                dMaxValue = dCoeff31;
                iMaxGroup = groupSecForces.Key;
                iMaxSectIdx = 0;
            }
        }

        if(iMaxSectIdx < 0)
            return false;

        retResult.iSectIdx = iMaxSectIdx;
        retResult.iGroupIdx = iMaxGroup;

        bool bSeismic = IsSeismicComboGroup(lstComboGroup, iMaxGroup);

        // For a seismic governing group the factor becomes 1 and is written back to
        // checkParameters.dGama0; the limit is df·dReduceCoff with no GammaRE term.
        double dStableP = dGama0;
        if (bSeismic)
            dStableP = 1;

        checkParameters.out_anchor_kSeismic = 1;
        checkParameters.dGama0 = dStableP;
        retResult.ResultValue = dStableP * dMaxValue;
        retResult.LimitValue = df * dReduceCoff;

        byte bValid = retResult.ResultValue < retResult.LimitValue + 1E-3 ? (byte)1 : (byte)0;
        retResult.bValid = bValid != 0;
        retResult.iCheckType = 21;
        retResult.df = df;
        if (bSeismic)
        {
            retResult.dGamaRE = 1;
        }
        else
        {
            retResult.dGamaRE = -1;
        }
        return true;
    }
    //  5.3.3	每个螺栓所承受的剪力按下列式验算
    public static bool CheckShearStress_JGJ145_2013_5_3_3(List<LoadComboGroupInfo> lstComboGroup, Dictionary<int, XMLSectionForce> dicComboSectionForces, XMLBoltCheckParameters
        checkParameters, double df, ref XMLCheckResult retResult, VerificationCode eSeismicCode)
    {
        var bRet = CheckShearStress_For_ExpandBlot(VerificationCode.Check_GB50017_2017, lstComboGroup, dicComboSectionForces,
         checkParameters, df, ref retResult, eSeismicCode, 1);
        if (bRet)
        {
            // bOverlapConnect picks item 5.3.3-2, otherwise 5.3.3-1.
            if (checkParameters.bOverlapConnect)
            {
                retResult.iCodeItem = (int)GBDesignCodeDef.GB05_CodeItem.CI_5_3_3_2;
            }
            else
            {
                retResult.iCodeItem = (int)GBDesignCodeDef.GB05_CodeItem.CI_5_3_3_1;
            }
        }

        return bRet;
    }

    /// <summary>
    /// Interaction of bolt tension and shear per group. Tension is computed as in
    /// CheckPullStress_For_ExpandBlot and divided by dft; shear is computed as in
    /// CheckShearStress_For_ExpandBlot and divided by dfv. The demand is the squared shear ratio
    /// plus the squared tension ratio; for example ratios 0.6 and 0.5 give 0.61. The limit is
    /// dReduceCoff itself and df is stored as 1, because the demand is a sum of squared ratios.
    /// </summary>
    public static bool CheckDiscountStress_For_ExpandBlot(VerificationCode eStlCode,
        List<LoadComboGroupInfo> lstComboGroup, Dictionary<int, XMLSectionForce> dicComboSectionForces,
        XMLBoltCheckParameters checkParameters, double dfv, double dft, ref XMLCheckResult retResult,
        VerificationCode eSeismicCode, double dReduceCoff)
    {
        double dMaxValue = double.MinValue;
        int iMaxGroup = -1;
        int iMaxSectIdx = -1;

        double dConnectAngle = checkParameters.dConnectAngle;
        if (checkParameters.bOverlapConnect)
        {
            dConnectAngle = Math.PI / 2;
        }

        NodeLayout boltLayout = checkParameters.BoltLayout;
        double dOuterY = BlotUtil.GetOuterY(ref boltLayout);
        boltLayout = checkParameters.BoltLayout;
        double dOuterX = BlotUtil.GetOuterX(ref boltLayout);
        if (checkParameters.BoltLayout.LayoutType != 0)
        {
            boltLayout = checkParameters.BoltLayout;
            double dOuterDis = BlotUtil.GetOuterDisSqure(ref boltLayout, 2, 0, 0);
            if (dOuterDis > 1E-3)
            {
                dOuterY = dOuterY / dOuterDis;
                dOuterX = dOuterX / dOuterDis;
            }
        }

        double dGama0 = checkParameters.dGama0;

        foreach (var groupSecForces in dicComboSectionForces)
        {
            var secForce = groupSecForces.Value;
            double dMaxF = Math.Max(Math.Abs(secForce.dFy), Math.Abs(secForce.dFz));

            double dCoeff = Math.Abs(secForce.dFx);

            double dCoeff2 = Math.Max(Math.Abs(secForce.dMy), Math.Abs(secForce.dMz));

            //  拉力
            double dHnx = Math.Sin(dConnectAngle) * dCoeff;
            double dPull = Math.Cos(dConnectAngle) * dMaxF + dHnx;
            double dHn = dCoeff2;
            if (checkParameters.bOverlapConnect)
            {
                dHnx = Math.Abs(secForce.dFx) * Math.Cos(dConnectAngle);
                dPull = Math.Sin(dConnectAngle) * dMaxF + dHnx;
                dHn = Math.Abs(secForce.dMx);
            }

            double dLn = dPull / checkParameters.BoltLayout.iBlotNum;
            double dMm = 0;

            boltLayout = checkParameters.BoltLayout;
            double dRawOuterY = BlotUtil.GetOuterY(ref boltLayout);

            double dValue2 = dLn - dHn * dOuterY;
            if (!checkParameters.bPullStatus)
            {
                dValue2 = dHn * dOuterY - dLn;
            }

            // Groups in the small-eccentricity case without bPullStatus, and groups with tension
            // under 1E-3, are skipped before any shear is computed. A group with shear but no bolt
            // tension therefore never contributes to this check.
            if (dValue2 > -1E-3)
            {
                //  小偏心受拉或压情况下受力状态
                if (!checkParameters.bPullStatus)
                    continue;

                //  小偏心受拉
                dLn = dHn * dOuterY + dLn;
            }
            else
            {
                //  大偏心受拉
                if (dPull > 1E-3)
                    dMm = dHn / dPull;
                if (Math.Abs(dMm) > dRawOuterY)
                {
                    dMm = dRawOuterY;
                }

                if (!checkParameters.bPullStatus)
                    dMm = -dMm;

                double dOffsetY = dOuterY;
                if (checkParameters.BoltLayout.LayoutType != 0)
                {
                    boltLayout = checkParameters.BoltLayout;
                    double dOuterDis = BlotUtil.GetOuterDisSqure(ref boltLayout, 1, 0, dMm);
                    if (dOuterDis > 1E-3)
                        dOffsetY = (dRawOuterY + dMm) / dOuterDis;
                }

                dLn = (Math.Abs(dMm) * dPull + dHn) * dOffsetY;
                if (!checkParameters.bPullStatus)
                    dLn = (dHn - Math.Abs(dMm) * dPull) * dOffsetY;
            }

            if (dLn < 1E-3)
                continue;

            // dLn becomes the tension ratio here; for example a tension of 45e3 with dft=90e3
            // gives 0.5.
            dLn = Math.Abs(dLn) / dft;

            //  剪力
            dHnx = Math.Sin(dConnectAngle) * dCoeff;
            double dHnx1 = Math.Cos(dConnectAngle) * dMaxF + dHnx;

            double dHny = Math.Cos(dConnectAngle) * dCoeff;
            double dHny1 = Math.Sin(dConnectAngle) * dMaxF + dHny;

            double dCoeff3 = 0;
            if (checkParameters.bOverlapConnect)
            {
                dCoeff3 = dHnx1 / checkParameters.BoltLayout.iBlotNum + dCoeff2 * dOuterY;
            }

            double dCoeff21 = dHny1 / checkParameters.BoltLayout.iBlotNum;
            if (checkParameters.bOverlapConnect)
                dCoeff21 = dCoeff2 * dOuterX + dCoeff21;

            double dCoeff31 = Math.Sqrt(dCoeff21 * dCoeff21 + dCoeff3 * dCoeff3) / dfv;

            double dValue = dCoeff31 * dCoeff31 + dLn * dLn;

            if (dValue > dMaxValue)
            {
                dMaxValue = dValue;
                iMaxGroup = groupSecForces.Key;
                iMaxSectIdx = 0;
            }
        }

        if (iMaxSectIdx < 0)
            return false;

        retResult.iSectIdx = iMaxSectIdx;
        retResult.iGroupIdx = iMaxGroup;

        bool bSeismic = IsSeismicComboGroup(lstComboGroup, iMaxGroup);

        // A seismic governing group replaces the factor with 1, and that value is written back to
        // checkParameters.dGama0.
        double dStableP = dGama0;
        if (bSeismic)
            dStableP = 1;

        checkParameters.out_anchor_kSeismic = 1;
        checkParameters.dGama0 = dStableP;
        retResult.ResultValue = dStableP * dMaxValue;

        // The limit is dReduceCoff alone, so with the wrapper's 1 the interaction value must stay
        // below 1 + 1E-3.
        retResult.LimitValue = dReduceCoff;

        byte bValid = retResult.ResultValue < retResult.LimitValue + 1E-3 ? (byte)1 : (byte)0;
        retResult.bValid = bValid != 0;
        retResult.iCheckType = 22;
        retResult.df = 1;
        if (bSeismic)
        {
            retResult.dGamaRE = 1;
        }
        else
        {
            retResult.dGamaRE = -1;
        }

        return true;
    }

    public static bool CheckDiscountStress_SDL_2004_4_30_ExpandBlot(List<LoadComboGroupInfo> lstComboGroup, Dictionary<int, XMLSectionForce> 
        dicComboSectionForces, XMLBoltCheckParameters checkParameters, double dfv, double dft, ref XMLCheckResult retResult,
        VerificationCode eSeismicCode)
    {
        // Runs the interaction core with dReduceCoff 1 and sets the Atlas02SG704 5.13.1 item.
        var bRet = CheckDiscountStress_For_ExpandBlot(VerificationCode.Check_GB50017_2017, lstComboGroup, dicComboSectionForces, checkParameters, dfv, dft, ref retResult,
        eSeismicCode, 1);
        if (bRet)
        {
            retResult.iCodeItem = (int)GBDesignCodeDef.Atlas02SG704_CodeItem.CI_5_13_1;
        }

        return bRet;
    }

    /// <summary>
    /// 7.1.1-1 7.1.4 7.1.1-2 7.1.5
    /// </summary>
    public static bool CheckPullStrength_For_Board(VerificationCode eStlCode,
        List<LoadComboGroupInfo> lstComboGroup, Dictionary<int, XMLSectionForce> dicComboSectionForces,
        XMLBoardCheckParameters checkParameters, double df, double dA, ref XMLCheckResult retResult,
        VerificationCode eSeismicCode, double dReduceCoff)
    {
        // Plate tension. Per group the force is cos θ·max(|Fy|,|Fz|) + sin θ·|Fx|, or for overlap
        // sin θ·shear + cos θ·|Fx| with θ=π/2. It is divided by the caller's dA and scaled by
        // dGama0. Example at θ=π/2 without overlap: Fx=200e3 and dA=2000 give 100.
        double dMaxValue = double.MinValue;
        int iMaxGroup = -1;
        int iMaxSectIdx = -1;

        double dGama0 = checkParameters.dGama0;

        double dConnectAngle = checkParameters.dConnectAngle;

        if (checkParameters.bOverlapConnect)
            dConnectAngle = Math.PI / 2;

        foreach (var groupSecForces in dicComboSectionForces)
        {
            var secForce = groupSecForces.Value;

            double dCoeff = Math.Max(Math.Abs(secForce.dFy), Math.Abs(secForce.dFz));

            double dCoeff2;

            double dValue;
            if (!checkParameters.bOverlapConnect)
            {
                dCoeff2 = Math.Abs(secForce.dFx) * Math.Sin(dConnectAngle);
                dValue = Math.Cos(dConnectAngle) * dCoeff + dCoeff2;
            }
            else
            {
                dCoeff2 = Math.Abs(secForce.dFx) * Math.Cos(dConnectAngle);
                dValue = Math.Sin(dConnectAngle) * dCoeff + dCoeff2;
            }

            double dCoeff1 = Math.Abs(dValue / dA) * dGama0;
            // Only values above 1E-3 can govern, so a dictionary whose groups all give near-zero
            // force returns false.
            if (dCoeff1 > dMaxValue && dCoeff1 > 1E-3)
            {
                dMaxValue = dCoeff1;
                iMaxGroup = groupSecForces.Key;
                iMaxSectIdx = 0;
            }
        } //  iGroup

        if (iMaxSectIdx < 0)
            return false;

        retResult.iSectIdx = iMaxSectIdx;
        retResult.iGroupIdx = iMaxGroup;

        bool bSeismic = IsSeismicComboGroup(lstComboGroup, iMaxGroup);
        double dGamaRE = CodeParameterDef.GammaRE(EnElemType.ELEM_TYPE_JPANEL, EnChkType.CHK_TYPE_STREH, eSeismicCode, bSeismic, true);
        retResult.ResultValue = dMaxValue;
        retResult.LimitValue = df * dReduceCoff / dGamaRE;

        byte bValid = retResult.ResultValue < retResult.LimitValue + 1E-3 ? (byte)1 : (byte)0;
        retResult.bValid = bValid != 0;
        retResult.iCheckType = 14;
        retResult.df = df;
        if (bSeismic)
        {
            retResult.dGamaRE = dGamaRE;
        }
        else
        {
            retResult.dGamaRE = -1;
        }

        return true;
    }

    public static bool CheckBoardPullStrength_STL2017_7_1_1_1(List<LoadComboGroupInfo> lstComboGroup, Dictionary<int, XMLSectionForce> dicComboSectionForces,
       XMLBoardCheckParameters checkParameters, double df, ref XMLCheckResult retResult, VerificationCode eSeismicCode)
    {
        // Uses gross area dA and full df; overlap switches the clause to 7.1.1-4.
        double dA = checkParameters.dA;
        bool bRet = CheckPullStrength_For_Board(VerificationCode.Check_GB50017_2017, lstComboGroup, dicComboSectionForces, checkParameters, df, dA,
            ref retResult, eSeismicCode, 1);
        if (bRet)
        {
            retResult.iCheckType = 14;
            retResult.iCodeItem = (int)GBDesignCodeDef.GB03_CodeItem.CI_7_1_1;

            if (checkParameters.bOverlapConnect)
            {
                retResult.iCodeItem = (int)GBDesignCodeDef.GB03_CodeItem.CI_7_1_1_4;
            }
        }

        return bRet;
    }

    public static bool CheckBoardPullStrength_STL2017_7_1_1_2(List<LoadComboGroupInfo> lstComboGroup, Dictionary<int, XMLSectionForce> dicComboSectionForces,
       XMLBoardCheckParameters checkParameters, double df, ref XMLCheckResult retResult, VerificationCode eSeismicCode)
    {
        // Runs only when bPullStatus is set. It uses net area dAn and 0.7·df (for example df=205
        // gives 143.5) and marks the result with iCheckType 15.
        if (!checkParameters.bPullStatus)
            return false;

        double dAn = checkParameters.dAn;
        bool bRet = CheckPullStrength_For_Board(VerificationCode.Check_GB50017_2017, lstComboGroup, dicComboSectionForces, checkParameters,
            df * 0.7, dAn, ref retResult, eSeismicCode, 1);
        if (bRet)
        {
            retResult.iCheckType = 15;
            retResult.iCodeItem = (int)GBDesignCodeDef.GB03_CodeItem.CI_7_1_5;
            if (checkParameters.bOverlapConnect)
            {
                retResult.iCodeItem = (int)GBDesignCodeDef.GB03_CodeItem.CI_7_1_1_5;
            }
        }

        return bRet;
    }

    //  验算柱脚抗弯曲强度
    public static bool CheckMomentStrength_For_Board(VerificationCode eStlCode,
        List<LoadComboGroupInfo> lstComboGroup, Dictionary<int, XMLSectionForce> dicComboSectionForces,
        XMLBoardCheckParameters checkParameters, double df, ref XMLCheckResult retResult,
        VerificationCode eSeismicCode, double dReduceCoff)
    {
        // Required base-plate thickness. Per group the bearing pressure q = axial/dA +
        // 6M/(Length·Width·Length) acts on a cantilever of length dPd, giving a moment q·dPd²/2
        // and a thickness sqrt(6·moment·dGama0/df). Example: q=10 and dPd=100 give 50000 and
        // sqrt(6·50000/205) ≈ 38.25. The largest thickness is then raised to at least two minimums
        // and compared with Height.
        double dMaxValue = double.MinValue;

        int iMaxGroup = -1;
        int iMaxSectIdx = -1;
        double dGama0 = checkParameters.dGama0;

        // dPd is LeftDisB unless Width exceeds Length, in which case it is DownDisD; equal sizes
        // keep LeftDisB.
        double dPd = checkParameters.LeftDisB;
        if (checkParameters.Width > checkParameters.Length)
        {
            dPd = checkParameters.DownDisD;
        }

        double dConnectAngle = checkParameters.dConnectAngle;

        if (checkParameters.bOverlapConnect)
            dConnectAngle = Math.PI / 2;

        double dM = 0;

        foreach (var groupSecForces in dicComboSectionForces)
        {
            var secForce = groupSecForces.Value;

            double dF = Math.Max(Math.Abs(secForce.dFy), Math.Abs(secForce.dFz));

            double dCoeff;

            double dCoeff2 = Math.Max(Math.Abs(secForce.dMy), Math.Abs(secForce.dMz));

            double dCoeff1 = Math.Abs(secForce.dFx) * Math.Sin(dConnectAngle);
            double dAxisF = Math.Cos(dConnectAngle) * dF + dCoeff1;
            // For overlap θ is π/2, the axial part becomes sin θ·shear + cos θ·|Fx|, and |Mx|
            // replaces max(|My|,|Mz|).
            if (checkParameters.bOverlapConnect)
            {
                dCoeff1 = Math.Abs(secForce.dFx) * Math.Cos(dConnectAngle);
                dAxisF = Math.Sin(dConnectAngle) * dF + dCoeff1;
                dCoeff2 = Math.Abs(secForce.dMx);
            }

            dCoeff = dAxisF / checkParameters.dA + dCoeff2 * 6 / (checkParameters.Length * (checkParameters.Width * checkParameters.Length));


            double dT;
            dT = Math.Abs(dCoeff) * dPd * dPd * 0.5;
            // dMoment keeps the group's cantilever moment before the square root, so
            // out_FromConcreteM receives the moment of the group with the largest thickness.
            double dMoment = dT;

            dT = Math.Sqrt(dT * 6 * dGama0 / df);

            if (dT > dMaxValue)
            {
                dMaxValue = dT;
                dM = dMoment;
                iMaxGroup = groupSecForces.Key;
                iMaxSectIdx = 0;
            }
        } //  iGroup

        if (iMaxSectIdx < 0)
            return false;

        checkParameters.out_FromConcreteM = dM;

        retResult.iSectIdx = iMaxSectIdx;
        retResult.iGroupIdx = iMaxGroup;

        bool bSeismic = IsSeismicComboGroup(lstComboGroup, iMaxGroup);
        // dGamaRE is looked up only to be stored for seismic groups; the thickness formula and the
        // Height limit do not use it.
        double dGamaRE = CodeParameterDef.GammaRE(EnElemType.ELEM_TYPE_JPANEL, EnChkType.CHK_TYPE_STREH, eSeismicCode, bSeismic, true);
        double dBoltD;

        dBoltD = checkParameters.dBoltDn * 0.6;

        // 0.6·dBoltDn acts as a lower bound: Dn=24 gives 14.4, which leaves 38.25 unchanged.
        dMaxValue = Math.Max(dMaxValue, dBoltD);
        checkParameters.out_t0 = dBoltD;

        double dBoltD1;
        // Second lower bound: with bPullStatus it is 0.125·max(ColDisA, RowDisC), so 200 and 160
        // give 25; otherwise it is 10. Both bounds are stored in out_t0 and out_t1 even when the
        // load-based thickness is larger.
        if (checkParameters.bPullStatus)
        {
            dBoltD1 = Math.Max(checkParameters.ColDisA, checkParameters.RowDisC) * 0.125;
        }
        else
        {
            dBoltD1 = 10;
        }
        dMaxValue = Math.Max(dMaxValue, dBoltD1);
        checkParameters.out_t1 = dBoltD1;

        retResult.ResultValue = dMaxValue;
        // The limit is the plate Height, so the check passes while the governing thickness stays
        // below Height + 1E-3; for example 38.25 against 40 passes.
        retResult.LimitValue = checkParameters.Height;

        byte bValid = retResult.ResultValue < retResult.LimitValue + 1E-3 ? (byte)1 : (byte)0;
        retResult.bValid = bValid != 0;

        retResult.iCheckType = 24;
        retResult.df = df;
        if (bSeismic)
        {
            retResult.dGamaRE = dGamaRE;
        }
        else
        {
            retResult.dGamaRE = -1;
        }

        return true;
    }
    public static bool CheckBoardMomentStrength_SDL3_2004_10_52(List<LoadComboGroupInfo> lstComboGroup,
        Dictionary<int, XMLSectionForce> dicComboSectionForces, XMLBoardCheckParameters checkParameters, double df, ref XMLCheckResult retResult,
        VerificationCode eSeismicCode)
    {
        // Runs the plate-thickness core with dReduceCoff 1 and sets the Atlas02SG704 4.6 item.
        var bRet = CheckMomentStrength_For_Board(VerificationCode.Check_GB50017_2017, lstComboGroup, dicComboSectionForces,
           checkParameters, df, ref retResult, eSeismicCode, 1);
        if (bRet)
        {
            retResult.iCodeItem = (int)GBDesignCodeDef.Atlas02SG704_CodeItem.CI_4_6;
        }

        return bRet;
    }

    //  验算柱脚底板下混凝土受压强度
    public static bool CheckConcretePushStrength_For_Board(VerificationCode eStlCode,
        List<LoadComboGroupInfo> lstComboGroup, Dictionary<int, XMLSectionForce> dicComboSectionForces,
        XMLBoardCheckParameters checkParameters, double df, ref XMLCheckResult retResult,
        VerificationCode eSeismicCode, double dReduceCoff)
    {
        // Concrete bearing under the plate. Per group σ = axial/dA + 6M/(Length·(Width·Length)),
        // made positive and scaled by dGama0, with the same axial and moment choices as the
        // plate-thickness check. Example: axial 600e3 and dA=200000 give 3; M=20e6 with Length=500
        // and Width=400 gives 1.2e8/1e8 = 1.2; σ = 4.2. Only values above 1E-3 can govern, and the
        // limit is df·dReduceCoff/dGamaRE.
        double dMaxValue = double.MinValue;

        int iMaxGroup = -1;
        int iMaxSectIdx = -1;

        double dGama0 = checkParameters.dGama0;

        double dConnectAngle = checkParameters.dConnectAngle;

        if (checkParameters.bOverlapConnect)
            dConnectAngle = Math.PI / 2;

        foreach (var groupSecForces in dicComboSectionForces)
        {
            var secForce = groupSecForces.Value;

            double dF = Math.Max(Math.Abs(secForce.dFy), Math.Abs(secForce.dFz));
            double dMaxM = Math.Max(Math.Abs(secForce.dMy), Math.Abs(secForce.dMz));

            double dNf = Math.Abs(secForce.dFx) * Math.Sin(dConnectAngle);
            double dPushF = Math.Cos(dConnectAngle) * dF + dNf;
            if (checkParameters.bOverlapConnect)
            {
                dNf = Math.Abs(secForce.dFx) * Math.Cos(dConnectAngle);
                dPushF = Math.Sin(dConnectAngle) * dF + dNf;
                dMaxM = Math.Abs(secForce.dMx);
            }

            double dSigmaf = dPushF / checkParameters.dA;

            double dSigmaf1 = checkParameters.Width * checkParameters.Length;
            double dCoeff = dSigmaf + dMaxM * 6 / (checkParameters.Length * dSigmaf1);

            double dValue = Math.Abs(dCoeff) * dGama0;
            if (dValue > dMaxValue && dValue > 1E-3)
            {
                dMaxValue = dValue;
                iMaxGroup = groupSecForces.Key;
                iMaxSectIdx = 0;
            }
        } //  iGroup

        if (iMaxSectIdx < 0)
            return false;

        retResult.iSectIdx = iMaxSectIdx;
        retResult.iGroupIdx = iMaxGroup;

        bool bSeismic = IsSeismicComboGroup(lstComboGroup, iMaxGroup);
        double dGamaRE = CodeParameterDef.GammaRE(EnElemType.ELEM_TYPE_JPANEL, EnChkType.CHK_TYPE_STREH, eSeismicCode, bSeismic, true);
        retResult.ResultValue = dMaxValue;
        retResult.LimitValue = df * dReduceCoff / dGamaRE;

        byte bValid = retResult.ResultValue < retResult.LimitValue + 1E-3 ? (byte)1 : (byte)0;
        retResult.bValid = bValid != 0;
        retResult.iCheckType = 23;
        retResult.df = df;
        if (bSeismic)
        {
            retResult.dGamaRE = dGamaRE;
        }
        else
        {
            retResult.dGamaRE = -1;
        }

        return true;
    }

    public static bool CheckConcretePushStrength_SDL3_2004_10_50(List<LoadComboGroupInfo> lstComboGroup,
        Dictionary<int, XMLSectionForce> dicComboSectionForces, XMLBoardCheckParameters checkParameters,
        ref XMLCheckResult retResult, VerificationCode eSeismicCode)
    {
        // Skipped when bPullStatus is set. Otherwise the core receives dConcreteFc as strength and
        // dConcreteBetaC as factor; for example 14.3 and 1.2 give a limit of 17.16 before dGamaRE.
        if (checkParameters.bPullStatus)
            return false;

        var bRet = CheckConcretePushStrength_For_Board(VerificationCode.Check_GB50017_2017, lstComboGroup, dicComboSectionForces,
            checkParameters, checkParameters.dConcreteFc, ref retResult, eSeismicCode, checkParameters.dConcreteBetaC);
        if (bRet)
        {
            retResult.iCheckType = 23;
            retResult.iCodeItem = (int)GBDesignCodeDef.Atlas02SG704_CodeItem.CI_4_6_1;

            if (checkParameters.bOverlapConnect)
            {
                retResult.iCodeItem = (int)GBDesignCodeDef.Atlas02SG704_CodeItem.CI_4_6_2;
            }
        }

        return bRet;
    }
}
} // namespace Verification
