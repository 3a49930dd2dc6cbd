/*
 * Applies GB 50017-2017 checks to a connection plate by overriding the three SHBoardCheck checks.
 * Each calls one ElementCheckDef routine with the shared parameters, section forces and seismic
 * code, and stores a result only when that routine returns true.
 */
namespace Verification
{
    using System.Collections.Generic;
    public class SHBoardCheck_STL2017 : SHBoardCheck
    {
        /// <summary>
        /// The steel code handed to the base is always Check_GB50017_2017; the eStlCode argument is
        /// not forwarded.
        /// </summary>
        public SHBoardCheck_STL2017(verfiSHCheckManager checkManager, XMLSingleNodeInfo nodeinfo, XMLCalElementResult mainElementResult,
            double netWCoeff, Dictionary<int, XMLSectionForce> combSectionForces, 
            verfiSectionWrapper mainSectionWrapper, Dictionary<int, verfiSectionWrapper> dictEleSectionWrapper,
            double dConnectAngle,
            VerificationCode eStlCode, VerificationCode eSeismicCode)
            : base(checkManager, nodeinfo, mainElementResult, netWCoeff, combSectionForces, mainSectionWrapper, dictEleSectionWrapper, dConnectAngle,
                VerificationCode.Check_GB50017_2017, eSeismicCode)
        { 
        }

        public override bool PullStressStrength(ref XMLCheckResult retResult)
        {
            // First tension check, using design strength f.
            bool bRet = ElementCheckDef.CheckBoardPullStrength_STL2017_7_1_1_1
                (this.m_checkManager.GetLoadComboGroupInfo(), this.m_combSectionForces, 
                this.m_checkParameters, this.m_checkParameters.df, ref retResult, this.m_eSeismicCode);
            if (bRet)
            {
                this.AddToCheckResultList((verfiCheckType)retResult.iCheckType, retResult);
            }
            // Second tension check, with ultimate strength fu, runs only when InitPullStatus found
            // a pulling combination. It writes into the same retResult, and its entry is stored
            // under whatever check type the routine sets.
            if (this.m_checkParameters.bPullStatus 
                && ElementCheckDef.CheckBoardPullStrength_STL2017_7_1_1_2
                (this.m_checkManager.GetLoadComboGroupInfo(), this.m_combSectionForces, 
                this.m_checkParameters, this.m_checkParameters.dfu, ref retResult, this.m_eSeismicCode))
            {
                this.AddToCheckResultList((verfiCheckType)retResult.iCheckType, retResult);
            }
            // Only the outcome of the first tension check is returned.
            return bRet;
        }

        public override bool MomentStressStrength_ForBoradThickness(ref XMLCheckResult retResult)
        {
            bool bRet = false;
            // The thickness moment check applies only to bolted nodes; without a bolt it returns
            // false and records nothing.
            if (this.m_pNodeInfo.Bolt != null)
            {
                bRet = ElementCheckDef.CheckBoardMomentStrength_SDL3_2004_10_52
                    (this.m_checkManager.GetLoadComboGroupInfo(), this.m_combSectionForces, 
                    this.m_checkParameters, this.m_checkParameters.df, ref retResult, this.m_eSeismicCode);
                if (bRet)
                {
                    this.AddToCheckResultList((verfiCheckType)retResult.iCheckType, retResult);
                }
            }
            return bRet;
        }

        public override bool PushStressStrength(ref XMLCheckResult retResult)
        {
            // The concrete push check needs a positive concrete number; zero or less skips it.
            if (this.m_pNodeInfo.Board.iConcreteNo <= 0)
            {
                return false;
            }
            bool bRet = ElementCheckDef.CheckConcretePushStrength_SDL3_2004_10_50
                (this.m_checkManager.GetLoadComboGroupInfo(), this.m_combSectionForces, 
                this.m_checkParameters, ref retResult, this.m_eSeismicCode);
            if (bRet)
            {
                this.AddToCheckResultList((verfiCheckType)retResult.iCheckType, retResult);
            }
            return bRet;
        }
    }
}
