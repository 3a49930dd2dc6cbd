/*
 * Holds the inputs for checking a node's connection plate and turns them into an
 * XMLBoardCheckParameters record that code-specific subclasses read. The constructor stores the
 * manager, node info, element results and per-combination section forces. It then runs
 * InitCheckParameters, which derives the steel type, γ0, plate areas, bolt layout, concrete
 * properties and design strengths, and last sets the pull flag from the load combinations.
 * ExecChecking calls the pull, moment and push checks in that order on one shared result object.
 * The base versions do nothing and return false, so a subclass overrides them and records each
 * passing check through AddToCheckResultList.
 */
namespace Verification
{
    using System.Collections.Generic;

    public class SHBoardCheck
    {
        protected verfiSHCheckManager m_checkManager;

        protected XMLCalElementResult m_eleResult;

        protected double m_NetWCoeff;

        protected VerificationCode m_eStlCode;

        protected VerificationCode m_eSeismicCode;

        /// <summary>
        /// Section forces per combination number, handed unchanged to the ElementCheckDef routines
        /// in subclasses.
        /// </summary>
        protected Dictionary<int, XMLSectionForce> m_combSectionForces;

        /// <summary>
        /// At most one result per check type; a later result of the same type replaces the earlier
        /// one.
        /// </summary>
        protected Dictionary<verfiCheckType, XMLCheckResult> m_CheckResultList;

        protected XMLSingleNodeInfo m_pNodeInfo;

        protected verfiSectionWrapper m_mainSectionWrapper;

        protected Dictionary<int, verfiSectionWrapper> m_dictEleSectionWrapper;

        protected double m_dGama0;

        protected EnStlType m_eStlType;

        /// <summary>
        /// Thickness passed to the material strength lookup; it is set from the plate Height, so f
        /// and fu depend on plate thickness.
        /// </summary>
        protected double m_dSectmaxT;

        /// <summary>
        /// Thickness of the connected plate: the plate Height, or the main section web thickness
        /// when the node has no plate.
        /// </summary>
        protected double m_t2;

        /// <summary>
        /// Built once in the constructor, returned by GetCheckParameters and read by every subclass
        /// check.
        /// </summary>
        protected XMLBoardCheckParameters m_checkParameters;

        public SHBoardCheck(verfiSHCheckManager checkManager, XMLSingleNodeInfo nodeinfo, XMLCalElementResult mainElementResult,
            double netWCoeff, Dictionary<int, XMLSectionForce> combSectionForces, 
            verfiSectionWrapper mainSectionWrapper, Dictionary<int, verfiSectionWrapper> dictEleSectionWrapper,
            double dConnectAngle,
            VerificationCode eStlCode, VerificationCode eSeismicCode)
        {
            this.m_checkManager = checkManager;
            this.m_pNodeInfo = nodeinfo;
            this.m_eleResult = mainElementResult;
            this.m_eStlCode = eStlCode;
            this.m_eSeismicCode = eSeismicCode;

            this.m_NetWCoeff = netWCoeff;

            this.m_combSectionForces = combSectionForces;
            this.m_mainSectionWrapper = mainSectionWrapper;
            this.m_dictEleSectionWrapper = dictEleSectionWrapper;

            this.m_CheckResultList = new Dictionary<verfiCheckType, XMLCheckResult>();

            // Created before InitCheckParameters, which fills this same object in place.
            this.m_checkParameters = new XMLBoardCheckParameters();
            this.m_checkParameters.dConnectAngle = dConnectAngle;
            this.InitCheckParameters();
        }

        public verfiSHCheckManager GetCheckManager()
        {
            return this.m_checkManager;
        }

        public void AddToCheckResultList(verfiCheckType checkType, XMLCheckResult result)
        {
            // Recreated if the list has been set to null, so adding never fails on a missing list.
            if (this.m_CheckResultList == null)
            {
                this.m_CheckResultList = new Dictionary<verfiCheckType, XMLCheckResult>();
            }

            // Adds a new check type or overwrites an existing one, so repeated checks keep only
            // their latest result.
            if (!this.m_CheckResultList.ContainsKey(checkType))
            {
                this.m_CheckResultList.Add(checkType, result);
            }
            else
            {
                this.m_CheckResultList[checkType] = result;
            }
            return;
        }

        public Dictionary<verfiCheckType, XMLCheckResult> GetCheckResultList()
        {
            return this.m_CheckResultList;
        }

        public virtual bool ExecChecking()
        {
            // One result object is passed to all three checks in turn; their return values are not
            // used and the method always reports true.
            XMLCheckResult result = new XMLCheckResult();
            this.PullStressStrength(ref result);
            this.MomentStressStrength_ForBoradThickness(ref result);
            this.PushStressStrength(ref result);
            return true;
        }

        public virtual bool PullStressStrength(ref XMLCheckResult retResult)
        {
            return false;
        }

        public virtual bool MomentStressStrength_ForBoradThickness(ref XMLCheckResult retResult)
        {
            return false;
        }

        public virtual bool PushStressStrength(ref XMLCheckResult retResult)
        {
            return false;
        }

        public XMLBoardCheckParameters GetCheckParameters()
        { 
            return this.m_checkParameters;
        }

        /// <summary>
        /// Order matters: m_eStlType and m_dSectmaxT must be set before the strength lookups near
        /// the end, and bPullStatus is reset to false before InitPullStatus may set it.
        /// </summary>
        protected void InitCheckParameters()
        {
            this.m_eStlType = (EnStlType)this.m_pNodeInfo.Board.iStlType;
            // γ0 is always taken for safety class 2.
            this.m_dGama0 = CodeParameterDef.Gamma0(EnSafetyClass.SAFETY_CLASS_2, true);
            this.m_dSectmaxT = this.m_pNodeInfo.Board.Height;
            this.GetConnectionBoardThick();

            this.m_checkParameters.dGama0 = m_dGama0;
            this.m_checkParameters.bPullStatus = false;
            this.m_checkParameters.Length = this.m_pNodeInfo.Board.Length;
            this.m_checkParameters.Width = this.m_pNodeInfo.Board.Width;
            this.m_checkParameters.Height = this.m_pNodeInfo.Board.Height;
            // Gross area = Length × Width, and the default net area scales it by the net-width
            // coefficient, e.g. 300 × 200 = 60000 and 60000 × 0.85 = 51000.
            this.m_checkParameters.dA = m_checkParameters.Length * m_checkParameters.Width;
            this.m_checkParameters.dAn = m_checkParameters.dA * m_NetWCoeff;
            // With bolts, the coefficient-based net area is replaced by the gross area minus all
            // holes: count × π × d0² / 4, with d0 from BlotUtil for the bolt diameter; e.g. 4
            // holes with d0 = 22 remove about 1520.5.
            if (this.m_pNodeInfo.Bolt != null)
            {
                this.m_checkParameters.dBoltDn = this.m_pNodeInfo.Bolt.dD;
                double holeDiameter = BlotUtil.GetD0(this.m_pNodeInfo.Bolt.dD);
                double holeArea = ((double)this.m_pNodeInfo.Bolt.BoltLayout.iBlotNum) * ((holeDiameter * System.Math.PI) * holeDiameter) * 0.25;
                this.m_checkParameters.dAn = this.m_checkParameters.dA - holeArea;
                this.m_checkParameters.ColDisA = this.m_pNodeInfo.Bolt.BoltLayout.ColDisA;
                this.m_checkParameters.RowDisC = this.m_pNodeInfo.Bolt.BoltLayout.RowDisC;
                this.m_checkParameters.LeftDisB = this.m_pNodeInfo.Bolt.BoltLayout.LeftDisB;
                this.m_checkParameters.DownDisD = this.m_pNodeInfo.Bolt.BoltLayout.DownDisD;
            }
            this.m_checkParameters.iStlType = m_pNodeInfo.Board.iStlType;
            this.m_checkParameters.bOverlapConnect = false;
            // Connection type 2 marks an overlap connection.
            if (this.m_pNodeInfo.connectionType == 2)
            {
                this.m_checkParameters.bOverlapConnect = true;
            }
            // A positive concrete number turns on fc and βc for the push check; otherwise both are
            // zero and iConcreteNo is left as it was.
            if (this.m_pNodeInfo.Board.iConcreteNo > 0)
            {
                this.m_checkParameters.iConcreteNo = m_pNodeInfo.Board.iConcreteNo;
                this.m_checkParameters.dConcreteFc = BoardUtil.GetConcreteFc(m_pNodeInfo.Board.iConcreteNo);
                this.m_checkParameters.dConcreteBetaC = BoardUtil.GetConcreteBetac(m_pNodeInfo.Board.iConcreteNo);
            }
            else
            {
                this.m_checkParameters.dConcreteFc = 0.0;
                this.m_checkParameters.dConcreteBetaC = 0.0;
            }
            // Design strength f and ultimate strength fu come from the 2017 steel table for the
            // plate steel type and thickness.
            this.m_checkParameters.df = CodeParameterDef.MatStrengthfGB2017(EnMatType.MAT_TYPE_STLBOARD, m_eStlType, EnStrehType.STREH_TYPE_f, m_dSectmaxT);
            this.m_checkParameters.dfu = CodeParameterDef.MatStrengthfGB2017(EnMatType.MAT_TYPE_STLBOARD, m_eStlType, EnStrehType.STREH_TYPE_fu, m_dSectmaxT);
            this.InitPullStatus();
        }

        /// <summary>
        /// Sets t2 from the plate Height when a plate is present, otherwise from the main section
        /// web thickness.
        /// </summary>
        protected void GetConnectionBoardThick()
        {
            this.m_t2 = 0.0;
            if (this.m_pNodeInfo.Board != null)
            {
                this.m_t2 = this.m_pNodeInfo.Board.Height;
            }
            else
            {
                this.m_t2 = this.m_mainSectionWrapper.SectionData.Tw;
            }
        }

        /// <summary>
        /// Builds section forces per combination group from the element's load-case results and
        /// asks LoadCaseUtil for the governing axial-force combination. With no group info the flag
        /// stays false.
        /// </summary>
        protected void InitPullStatus()
        {
            List<LoadComboGroupInfo> loadComboGroupInfo = this.m_checkManager.GetLoadComboGroupInfo();
            if (loadComboGroupInfo != null)
            {
                Dictionary<int, List<XMLSectionForce>> sectionForceList
                    = LoadCaseUtil.GenerateCombSectionForceList(loadComboGroupInfo, this.m_eleResult.CalLoadCaseResults);
                int maxComboGroupNo = -1;
                int maxIndex = -1;
                double minPullMomentGama0 = 0.0;
                bool result = LoadCaseUtil.GetMaxAxisForceComboSectionForce(sectionForceList, ref maxComboGroupNo, ref maxIndex, ref minPullMomentGama0);
                // Only a successful lookup whose returned value exceeds 1e-7 sets the pull flag;
                // zero, negative or a failed lookup leaves it false.
                if (result && minPullMomentGama0 > 0.0000001)
                {
                    this.m_checkParameters.bPullStatus = true;
                }
            }
        }
    }
}
