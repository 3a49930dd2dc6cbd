/*
 * Runs GB 50017-2017 weld checks on the parameters prepared by SHWeldCheck. Each of the three
 * overrides picks a design strength and passes it, with the section forces, parameters and seismic
 * code, to one ElementCheckDef routine. A result is recorded only when that routine returns true.
 * Fillet welds use ffw for all three checks; other welds use fcw or ftw for axial stress, fvw for
 * shear and 1.1 × ftw for the combined check.
 */
namespace Verification
{
    using System;
    using System.Collections.Generic;
    public class SHWeldCheck_STL2017 : SHWeldCheck
    {
        /// <summary>
        /// eStlCode is ignored; the base always gets Check_GB50017_2017.
        /// </summary>
        public SHWeldCheck_STL2017(verfiSHCheckManager checkManager, XMLSingleNodeInfo nodeinfo, XMLCalElementResult mainElementResult,
            double netWCoeff, Dictionary<int, XMLSectionForce> combSectionForces, 
            verfiSectionWrapper mainSectionWrapper, Dictionary<int, verfiSectionWrapper> dictEleSectionWrapper,
            double dConnectAngle,
            VerificationCode eStlCode, VerificationCode eSeismicCode)
            : base(checkManager, nodeinfo, mainElementResult, netWCoeff, combSectionForces, mainSectionWrapper, dictEleSectionWrapper, dConnectAngle,
                VerificationCode.Check_GB50017_2017, eSeismicCode)
        { 
        }

        public override bool AxisStressStrength(ref XMLCheckResult retResult)
        {
            double axialForce;
            bool bRet;
            double fw;
            if (this.m_checkParameters.iWeldConstructType == (int)(EnWeldConstructType.WELD_FILLET))
            {
                double fw2 = this.m_checkParameters.ffw;
                bRet = ElementCheckDef.CheckAxisStress_STL2017_11_2_2_1
                    (this.m_checkManager.GetLoadComboGroupInfo(), this.m_combSectionForces,
                    this.m_checkParameters, fw2, ref retResult, this.m_eSeismicCode);
            }
            else
            {
                // Non-fillet welds take the axial force with the largest magnitude over all
                // combinations and keep its sign; e.g. Fx of −300 and 120 gives −300.
                fw = this.m_checkParameters.fcw;
                axialForce = 0.0;
                foreach (KeyValuePair<int, XMLSectionForce> current in this.m_combSectionForces)
                {
                    if (Math.Abs(current.Value.dFx) > Math.Abs(axialForce))
                    {
                        axialForce = current.Value.dFx;
                    }
                }
                // Only a value above 1e-7 counts as tension and switches to ftw; compression, zero
                // or an empty force set keeps fcw.
                if (axialForce > 0.0000001)
                {
                    fw = this.m_checkParameters.ftw;
                }
                bRet = ElementCheckDef.CheckAxisStress_STL2017_11_2_1_1
                    (this.m_checkManager.GetLoadComboGroupInfo(), this.m_combSectionForces,
                    this.m_checkParameters, fw, ref retResult, this.m_eSeismicCode);
            }
            if (bRet)
            {
                this.AddToCheckResultList((verfiCheckType)retResult.iCheckType, retResult);
            }
            // ExecChecking uses this return value to decide whether the combined check runs.
            return bRet;
        }

        public override bool ShearStressStrength(ref XMLCheckResult retResult)
        {
            bool bRet;
            double fw;
            if (this.m_checkParameters.iWeldConstructType == (int)(EnWeldConstructType.WELD_FILLET))
            {
                double fw2 = this.m_checkParameters.ffw;
                bRet = ElementCheckDef.CheckShearStress_STL2017_11_2_2_2
                    (this.m_checkManager.GetLoadComboGroupInfo(), this.m_combSectionForces,
                    this.m_checkParameters, fw2, ref retResult, this.m_eSeismicCode);
            }
            else
            {
                // Non-fillet welds use the shear strength fvw.
                fw = this.m_checkParameters.fvw;
                bRet = ElementCheckDef.CheckShearStress_STL2017_11_2_1_6_1_3
                    (this.m_checkManager.GetLoadComboGroupInfo(), this.m_combSectionForces,
                    this.m_checkParameters, fw, ref retResult, this.m_eSeismicCode);
            }
            if (bRet)
            {
                this.AddToCheckResultList((verfiCheckType)retResult.iCheckType, retResult);
            }
            return bRet;
        }

        public override bool DiscountStressStrength(ref XMLCheckResult retResult)
        {
            bool bRet;
            double fw;
            if (this.m_checkParameters.iWeldConstructType == (int)(EnWeldConstructType.WELD_FILLET))
            {
                double fw2 = this.m_checkParameters.ffw;
                bRet = ElementCheckDef.CheckDiscountStress_STL2017_11_2_2_3
                    (this.m_checkManager.GetLoadComboGroupInfo(), this.m_combSectionForces,
                    this.m_checkParameters, fw2, ref retResult, this.m_eSeismicCode);
                
            }
            else
            {
                // The combined check for non-fillet welds uses 1.1 times the tension strength;
                // e.g. ftw 215 gives 236.5.
                fw = 1.1 * this.m_checkParameters.ftw;
                bRet = ElementCheckDef.CheckDiscountStress_STL2017_11_2_1_2
                    (this.m_checkManager.GetLoadComboGroupInfo(), this.m_combSectionForces,
                    this.m_checkParameters, fw, ref retResult, this.m_eSeismicCode);
            }
            if (bRet)
            {
                this.AddToCheckResultList((verfiCheckType)retResult.iCheckType, retResult);
            }
            return bRet;
        }

    }
}
