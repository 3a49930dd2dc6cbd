/*
 * Prepares the inputs for checking the welds that join a member to a node, collecting them in an
 * XMLWeldCheckParameters record that code-specific subclasses read. The constructor stores the
 * manager, node data, section forces and section wrappers. InitCheckParameters then derives the
 * steel type, γ0, weld sizes and strengths, and a weld section (area, inertias, moduli, first
 * moments, offsets). That section depends on whether the weld is a fillet and whether the
 * connection is an overlap. ExecChecking runs the axial and shear checks, and the combined check
 * only if both pass. The base checks do nothing and return false, so subclasses override them and
 * record results through AddToCheckResultList.
 */
namespace Verification
{
    using System;
    using System.Collections.Generic;
    public class SHWeldCheck
    {
        protected verfiSHCheckManager m_checkManager;

        protected XMLCalElementResult m_eleResult;

        protected double m_NetWCoeff;

        protected VerificationCode m_eStlCode;

        protected VerificationCode m_eSeismicCode;

        protected Dictionary<int, XMLSectionForce> m_combSectionForces;

        protected Dictionary<verfiCheckType, XMLCheckResult> m_CheckResultList;

        protected XMLSingleNodeInfo m_pNodeInfo;

        protected verfiSectionWrapper m_mainSectionWrapper;

        protected Dictionary<int, verfiSectionWrapper> m_dictEleSectionWrapper;

        protected double m_dGama0;

        protected EnStlType m_eStlType;

        protected double m_dSectmaxT;

        /// <summary>
        /// Connected plate thickness, read by GetHfMax and GetHfMin.
        /// </summary>
        protected double m_t2;

        /// <summary>
        /// Filled once in the constructor and returned by GetCheckParameters.
        /// </summary>
        protected XMLWeldCheckParameters m_checkParameters;

        /// <summary>
        /// Both flags are set true at the start of InitCheckParameters, before the weld length and
        /// section formulas read them.
        /// </summary>
        protected bool m_bTwoSideWeld;

        /// <summary>
        /// Selects the all-around overlap formulas for weld length, side-weld length and section
        /// properties.
        /// </summary>
        protected bool m_bAroundWeld;

        public SHWeldCheck(verfiSHCheckManager checkManager, XMLSingleNodeInfo nodeinfo, XMLCalElementResult mainElementResult,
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
            this.m_checkParameters = new XMLWeldCheckParameters();
            // The connection angle becomes the initial weld angle; for non-fillet welds
            // InitCheckParameters replaces it with the node's own weld angle.
            this.m_checkParameters.dWeldAngle = dConnectAngle;
            this.InitCheckParameters();
        }

        public verfiSHCheckManager GetCheckManager()
        {
            return this.m_checkManager;
        }

        public void AddToCheckResultList(verfiCheckType checkType, XMLCheckResult result)
        {
            if (this.m_CheckResultList == null)
            {
                this.m_CheckResultList = new Dictionary<verfiCheckType, XMLCheckResult>();
            }

            // Adds a new check type or overwrites an existing one, so only the latest result per
            // type is kept.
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
            bool ashear;
            XMLCheckResult result = new XMLCheckResult();
            bool bAxisCheck = this.AxisStressStrength(ref result);
            ashear = this.ShearStressStrength(ref result);
            // The combined check runs only when both earlier checks returned true; the method
            // reports true in every case.
            if (bAxisCheck && ashear)
            {
                this.DiscountStressStrength(ref result);
            }
            return true;
        }

        public virtual bool AxisStressStrength(ref XMLCheckResult retResult)
        {
            return false;
        }

        public virtual bool ShearStressStrength(ref XMLCheckResult retResult)
        {
            return false;
        }

        public virtual bool DiscountStressStrength(ref XMLCheckResult retResult)
        {
            return false;
        }

        public XMLWeldCheckParameters GetCheckParameters()
        { 
            return this.m_checkParameters;
        }

        /// <summary>
        /// Maximum fillet leg size from the thinner of web and flange of the main section and the
        /// plate thickness t2. Returns zero when the weld is missing or not a fillet, and needs
        /// m_t2 set first.
        /// </summary>
        protected double GetHfMax()
        {
            double hfMax = 0.0;
            if (this.m_pNodeInfo.Weld != null 
                && this.m_pNodeInfo.Weld.WeldConstructType == (int)(EnWeldConstructType.WELD_FILLET))
            {
                double tmpt1 = Math.Min(this.m_mainSectionWrapper.SectionData.Tw, this.m_mainSectionWrapper.SectionData.Tf);
                hfMax = WeldUtil.GetHfMax(tmpt1, this.m_t2);
            }
            return hfMax;
        }

        /// <summary>
        /// Minimum fillet leg size from the thicker of web and flange together with t2; zero unless
        /// the weld is a fillet.
        /// </summary>
        protected double GetHfMin()
        {
            double hfMin = 0.0;
            if (this.m_pNodeInfo.Weld != null
                && this.m_pNodeInfo.Weld.WeldConstructType == (int)(EnWeldConstructType.WELD_FILLET))
            {
                double tmpt1 = Math.Max(this.m_mainSectionWrapper.SectionData.Tw, this.m_mainSectionWrapper.SectionData.Tf);
                hfMin = WeldUtil.GetHfMin(tmpt1, this.m_t2);
            }
            return hfMin;
        }

        /// <summary>
        /// Order matters: GetConnectionBoardThick runs before GetHfMax and GetHfMin because both
        /// read m_t2, and dHf is set before the throat, lengths and section properties derived from
        /// it.
        /// </summary>
        protected void InitCheckParameters()
        {
            this.m_bTwoSideWeld = true;
            this.m_bAroundWeld = true;
            // The steel type comes from the main section's yield strength, not from a plate
            // setting.
            this.m_eStlType = CodeParameterDef.GetSteelType(this.m_mainSectionWrapper.MechanicalData.YieldStrength);
            this.m_dGama0 = CodeParameterDef.Gamma0(EnSafetyClass.SAFETY_CLASS_2, true);
            // Strength lookups use the thicker of flange and web.
            this.m_dSectmaxT = Math.Max(this.m_mainSectionWrapper.SectionData.Tf, this.m_mainSectionWrapper.SectionData.Tw);
            this.GetConnectionBoardThick();

            this.m_checkParameters.dGama0 = m_dGama0;
            // βf is fixed at 1.22; in this method it only enters the overlap end-force area.
            this.m_checkParameters.dBetaf = 1.22;
            this.m_checkParameters.dHfMax = this.GetHfMax();
            this.m_checkParameters.dHfMin = this.GetHfMin();
            // WeldUtil.GetHf picks the working leg size from the two limits; both are zero for
            // non-fillet welds.
            this.m_checkParameters.dHf = WeldUtil.GetHf(this.m_checkParameters.dHfMax, this.m_checkParameters.dHfMin);
            EnWeldRodType eWeldRodType = WeldUtil.GetWeldRodType(this.m_eStlType);
            this.m_checkParameters.iWeldRodType = (int)eWeldRodType;
            this.m_checkParameters.strWeldRodType = WeldUtil.GetWeldRodTypeStr(eWeldRodType);
            this.m_checkParameters.iSideWeld = 2;
            EnWeldQualityType eWeldQualityType = (EnWeldQualityType)this.m_pNodeInfo.Weld.WeldQualityType;
            this.m_checkParameters.iWeldQualityType = (int)eWeldQualityType;
            this.m_checkParameters.iWeldConstructType = this.m_pNodeInfo.Weld.WeldConstructType;
            double weldWx = 0.0, weldW1x = 0.0, weldIx = 0.0, weldSx = 0.0, weldSx1 = 0.0, weldSx2 = 0.0, weldAy = 0.0, CToMin, CToMax, CToMax_1;
            double weldIy = 0.0, weldSy = 0.0, weldSy1 = 0.0, weldAx = 0.0, weldHw;
            double weldW2x = 0.0, eyC = 0.0, excZeroY = 0.0;
            double dK1;
            double wlen, wlen1, dHf;
            double len, t1, t2;
            double area;
            double multiple;
            // Starts as the main section's properties with axes renamed: section y becomes weld x
            // and section z becomes weld y. The smaller of each pair of moduli is used, and J = Ix
            // + Iy. These stay when the section type is Sec_Unkown; otherwise the weld geometry
            // below overwrites them.
            XMLWeldSectInfo tmpSecInfo = new XMLWeldSectInfo();
            tmpSecInfo.Area = this.m_mainSectionWrapper.SectionData.Area;
            tmpSecInfo.dTw = this.m_mainSectionWrapper.SectionData.Tw;
            tmpSecInfo.dTf = this.m_mainSectionWrapper.SectionData.Tf;

            tmpSecInfo.Ix = this.m_mainSectionWrapper.SectionData.Iy;
            tmpSecInfo.Wx = Math.Min(this.m_mainSectionWrapper.SectionData.W1y, this.m_mainSectionWrapper.SectionData.W2y);
            tmpSecInfo.Sx = this.m_mainSectionWrapper.SectionData.Sy;
            tmpSecInfo.ey = this.m_mainSectionWrapper.SectionData.CToB;

            tmpSecInfo.Iy = this.m_mainSectionWrapper.SectionData.Iz;
            tmpSecInfo.Wy = Math.Min(this.m_mainSectionWrapper.SectionData.W1z, this.m_mainSectionWrapper.SectionData.W2z);
            tmpSecInfo.Sy = this.m_mainSectionWrapper.SectionData.Sz;
            tmpSecInfo.ex = this.m_mainSectionWrapper.SectionData.CToL;
            tmpSecInfo.J = tmpSecInfo.Ix + tmpSecInfo.Iy;
            this.m_checkParameters.dOverlapLen = this.m_pNodeInfo.Weld.WeldOverlapLength;
            // Overlap-only values start at zero, so non-overlap welds report zero for them.
            this.m_checkParameters.dN1Lw = 0.0;
            this.m_checkParameters.dK1 = 0.0;
            this.m_checkParameters.dK2 = 0.0;
            this.m_checkParameters.dEndN = 0.0;
            this.m_checkParameters.bOverlapConnect = false;
            if (this.m_pNodeInfo.connectionType == 2)
            {
                this.m_checkParameters.bOverlapConnect = true;
            }
            if (this.m_pNodeInfo.Weld.WeldConstructType == (int)(EnWeldConstructType.WELD_FILLET))
            {
                // Fillet branch: the throat he comes from leg size and weld angle, and the fillet
                // strength ffw from rod type, quality, steel type and thickness.
                this.m_checkParameters.dHe = WeldUtil.GetAngleWeldHe(this.m_checkParameters.dHf, this.m_checkParameters.dWeldAngle);
                this.m_checkParameters.ffw = WeldUtil.MatWeldStrengthfGB2017
                    (eWeldRodType, eWeldQualityType, this.m_eStlType,
                     EnStrehType.STREH_TYPE_ffw, this.m_dSectmaxT);
                if (this.m_checkParameters.bOverlapConnect)
                {
                    // Overlap: axial and shear weld lengths are the same value from
                    // GetOverlapAngleWeldLw.
                    this.m_checkParameters.dNLw = WeldUtil.GetOverlapAngleWeldLw
                        (this.m_mainSectionWrapper.SectionData.SH,this.m_checkParameters.dOverlapLen, 
                          this.m_checkParameters.dHf, this.m_bAroundWeld);
                    this.m_checkParameters.dVLw = this.m_checkParameters.dNLw;
                    // Length of one side weld is the overlap length less one leg size at each end,
                    // or only one when the weld wraps around; e.g. overlap 200 and hf 8 give 184,
                    // or 192 all-around.
                    this.m_checkParameters.dN1Lw = this.m_checkParameters.dOverlapLen - this.m_checkParameters.dHf * 2.0;
                    if (this.m_bAroundWeld)
                    {
                        this.m_checkParameters.dN1Lw = this.m_checkParameters.dOverlapLen - this.m_checkParameters.dHf;
                    }
                    // Force shares between the two side welds are equal for most sections, but 0.7
                    // and 0.3 for Sec_L and Sec_EL.
                    this.m_checkParameters.dK1 = 0.5;
                    this.m_checkParameters.dK2 = 0.5;

                    if (this.m_mainSectionWrapper.SecType == verfiSectionType.Sec_L
                        ||this.m_mainSectionWrapper.SecType == verfiSectionType.Sec_EL)
                    {
                        this.m_checkParameters.dK1 = 0.7;
                        this.m_checkParameters.dK2 = 0.3;
                    }
                    // End force = ffw × SH × he × βf; e.g. SH 100, he 5.6 and βf 1.22 give an area
                    // of 683.2, and with ffw 160 an end force of 109312.
                    area = this.m_mainSectionWrapper.SectionData.SH * this.m_checkParameters.dHe * this.m_checkParameters.dBetaf;
                    this.m_checkParameters.dEndN = this.m_checkParameters.ffw * area;
                }
                else
                {
                    // Both lengths come from GetAngleWeldLw with the same geometry and differ only
                    // in the last flag; the first result goes to dNLw, the second to dVLw.
                    this.m_checkParameters.dNLw = WeldUtil.GetAngleWeldLw
                        (this.m_mainSectionWrapper.SecType,
                         this.m_mainSectionWrapper.SectionData.SH, this.m_mainSectionWrapper.SectionData.SW,
                         this.m_mainSectionWrapper.SectionData.Tw, this.m_mainSectionWrapper.SectionData.Tf,
                         this.m_checkParameters.dHf, this.m_bTwoSideWeld, true);
                    this.m_checkParameters.dVLw = WeldUtil.GetAngleWeldLw
                        (this.m_mainSectionWrapper.SecType,
                         this.m_mainSectionWrapper.SectionData.SH, this.m_mainSectionWrapper.SectionData.SW,
                         this.m_mainSectionWrapper.SectionData.Tw, this.m_mainSectionWrapper.SectionData.Tf,
                         this.m_checkParameters.dHf, this.m_bTwoSideWeld, false);
                }
                // Effective areas are length × throat, one for axial force and one for shear.
                this.m_checkParameters.dAN = this.m_checkParameters.dNLw * this.m_checkParameters.dHe;
                this.m_checkParameters.dAV = this.m_checkParameters.dVLw * this.m_checkParameters.dHe;
                // For Sec_Unkown, tmpSecInfo keeps the main section defaults.
                if (this.m_mainSectionWrapper.SecType != verfiSectionType.Sec_Unkown)
                {
                    if (this.m_checkParameters.bOverlapConnect)
                    {
                        if (this.m_bAroundWeld)
                        {
                            // All-around overlap is modelled as a Sec_C butt weld. Its depth is SH
                            // plus a throat on each side, its flange length is overlap + he − hf,
                            // and he serves as both thicknesses.
                            wlen = this.m_checkParameters.dOverlapLen + this.m_checkParameters.dHe;
                            // Outputs are assigned by position, whatever the local names: inertia,
                            // section modulus, first moment, area, then the offset stored as ey.
                            WeldUtil.Get_ButtWeld_WxIxSx
                                (verfiSectionType.Sec_C,
                                 this.m_mainSectionWrapper.SectionData.SH + this.m_checkParameters.dHe * 2.0,
                                 wlen - this.m_checkParameters.dHf, this.m_checkParameters.dHe, this.m_checkParameters.dHe,
                                 ref weldIx, ref weldSx, ref weldSx1, ref weldAx, ref eyC);
                            weldW2x = 0.0;
                            // Outputs by position are inertia, section modulus and first moment
                            // about the other axis, then an unused fourth value and the offset
                            // stored as ex.
                            WeldUtil.Get_ButtWeld_WyIySy
                                (verfiSectionType.Sec_C,
                                 this.m_mainSectionWrapper.SectionData.SH + this.m_checkParameters.dHe * 2.0,
                                 wlen - this.m_checkParameters.dHf, this.m_checkParameters.dHe, this.m_checkParameters.dHe,
                                 ref weldIy, ref weldSy, ref weldSy1, ref weldW2x, ref excZeroY);
                        }
                        else
                        {
                            // Side welds only: two strips of length overlap − 2hf and thickness
                            // he, one on each side at lever SH/2 + he/2 from the member axis. E.g.
                            // SH 100, overlap 200, hf 8 and he 5.6 give length 184, strip area
                            // 1030.4, lever 52.8 and total area 2060.8.
                            wlen1 = this.m_checkParameters.dOverlapLen - this.m_checkParameters.dHf * 2.0;
                            t2 = this.m_checkParameters.dHe;
                            t1 = this.m_mainSectionWrapper.SectionData.SH * 0.5;
                            CToMin = this.m_checkParameters.dHe * 0.5 + t1;
                            CToMax = t2 * wlen1;
                            len = CToMax;
                            CToMax_1 = len * CToMin;
                            // Ix is twice the sum of a strip's own inertia (area × he²/12) and
                            // area × lever². Wx divides by the extreme fibre distance he + SH/2,
                            // and Sx is one strip's first moment, area × lever.
                            weldIx = (CToMax * t2 * t2 / 12.0 + CToMax_1 * CToMin) * 2.0;
                            weldSx = weldIx / (this.m_checkParameters.dHe + t1);
                            weldSx1 = CToMax_1;
                            weldW2x = this.m_mainSectionWrapper.SectionData.SH * 0.5;
                            eyC = this.m_checkParameters.dHe + weldW2x;
                            weldHw = len * wlen1;
                            // About the other axis each strip has he × length³/12, so both
                            // together give area × length²/6. Wy divides by half the length, and
                            // area × length/4 is the first moment of the halves of both strips on
                            // one side.
                            weldIy = weldHw * wlen1 / 6.0;
                            weldSy = weldIy * 2.0 / wlen1;
                            weldSy1 = weldHw * 0.25;
                            excZeroY = wlen1 * 0.5;
                            weldAx = len * 2.0;
                        }
                    }
                    else
                    {
                        // Fillet welds without overlap: WeldUtil gives the weld-group properties
                        // around the member profile, and they are assigned by output position
                        // below.
                        WeldUtil.Get_AngleWeld_WxIxSx
                            (this.m_mainSectionWrapper.SecType,
                             this.m_mainSectionWrapper.SectionData.SH, this.m_mainSectionWrapper.SectionData.SW,
                             this.m_mainSectionWrapper.SectionData.Tw, this.m_mainSectionWrapper.SectionData.Tf,
                             this.m_checkParameters.dHf, this.m_checkParameters.dHe, this.m_bTwoSideWeld, 
                             ref weldIx, ref weldSx, ref weldSx1, ref weldAx, ref eyC);
                        weldAy = 0.0;
                        WeldUtil.Get_AngleWeld_WyIySy
                            (this.m_mainSectionWrapper.SecType,
                             this.m_mainSectionWrapper.SectionData.SH, this.m_mainSectionWrapper.SectionData.SW,
                             this.m_mainSectionWrapper.SectionData.Tw, this.m_mainSectionWrapper.SectionData.Tf,
                             this.m_checkParameters.dHf, this.m_checkParameters.dHe, this.m_bTwoSideWeld,
                             ref weldIy, ref weldSy, ref weldSy1, ref weldAy, ref excZeroY);

                    }
                    tmpSecInfo.Ix = weldIx;
                    tmpSecInfo.Wx = weldSx;
                    tmpSecInfo.Sx = weldSx1;
                    tmpSecInfo.ey = eyC;

                    tmpSecInfo.Iy = weldIy;
                    tmpSecInfo.Wy = weldSy;
                    tmpSecInfo.Sy = weldSy1;
                    tmpSecInfo.ex = excZeroY;

                    tmpSecInfo.Area = weldAx;
                    tmpSecInfo.J = weldIy + weldIx;
                }
            }
            else
            {
                // Non-fillet branch: the node's own weld angle replaces the connection angle, and
                // the throat is the thinner of web and flange.
                this.m_checkParameters.dWeldAngle = this.m_pNodeInfo.Weld.WeldAngle;
                this.m_checkParameters.dHe = Math.Min(this.m_mainSectionWrapper.SectionData.Tw, this.m_mainSectionWrapper.SectionData.Tf);
                // Compression, tension and shear weld strengths, used by the subclass checks for
                // non-fillet welds.
                this.m_checkParameters.fcw = WeldUtil.MatWeldStrengthfGB2017
                    (eWeldRodType, eWeldQualityType, this.m_eStlType,
                     EnStrehType.STREH_TYPE_fcw, this.m_dSectmaxT);
                this.m_checkParameters.ftw = WeldUtil.MatWeldStrengthfGB2017
                    (eWeldRodType, eWeldQualityType, this.m_eStlType,
                     EnStrehType.STREH_TYPE_ftw, this.m_dSectmaxT);

                this.m_checkParameters.fvw = WeldUtil.MatWeldStrengthfGB2017
                    (eWeldRodType, eWeldQualityType, this.m_eStlType,
                     EnStrehType.STREH_TYPE_fvw, this.m_dSectmaxT);

                // Local variables are reused: dHf holds the web thickness and dK1 the flange
                // thickness.
                len = this.m_mainSectionWrapper.SectionData.SH;
                wlen = this.m_mainSectionWrapper.SectionData.SW;
                dHf = this.m_mainSectionWrapper.SectionData.Tw;
                dK1 = this.m_mainSectionWrapper.SectionData.Tf;
                // Above 10° (π/18 rad), depth, width and flange thickness are divided by
                // sin|angle| to give lengths along the inclined weld; e.g. at 30°, sin is 0.5 and
                // a depth of 100 becomes 200. The web thickness is not scaled. Smaller angles skip
                // scaling, which also avoids dividing by a sine near zero.
                if (Math.Abs(this.m_checkParameters.dWeldAngle) > 0.174532925199433)
                {
                    multiple = Math.Sin(Math.Abs(this.m_checkParameters.dWeldAngle));
                    len = len / multiple;
                    wlen = wlen / multiple;
                    dK1 = dK1 / multiple;
                    tmpSecInfo.dTf = dK1;
                }
                if(this.m_mainSectionWrapper.SecType != verfiSectionType.Sec_Unkown)
                {
                    // Outputs are assigned by position: inertia, section modulus, first moment,
                    // area, then the offset stored as ey.
                    WeldUtil.Get_ButtWeld_WxIxSx
                        (this.m_mainSectionWrapper.SecType,
                         len, wlen, dHf, dK1,
                         ref weldIx, ref weldWx, ref weldSx, ref weldSx1, ref weldSx2);
                    WeldUtil.Get_ButtWeld_WyIySy
                        (this.m_mainSectionWrapper.SecType,
                         len, wlen, dHf, dK1,
                         ref weldIy, ref weldW1x, ref weldSy, ref weldAy, ref weldW2x);
                    tmpSecInfo.Ix = weldIx;
                    tmpSecInfo.Wx = weldWx;
                    tmpSecInfo.Sx = weldSx;
                    tmpSecInfo.ey = weldSx2;

                    tmpSecInfo.Iy = weldIy;
                    tmpSecInfo.Wy = weldW1x;
                    tmpSecInfo.Sy = weldSy;
                    tmpSecInfo.ex = weldW2x;

                    tmpSecInfo.Area = weldSx1;
                    tmpSecInfo.J = weldIy + weldIx;
                }
            }
            // The weld section is stored even when it still holds the main section defaults.
            this.m_checkParameters.weldSectInfo = tmpSecInfo;
        }

        /// <summary>
        /// Sets t2 from the plate Height when there is a plate, otherwise from the flange thickness
        /// of the first connected section enumerated. An empty dictionary leaves it zero.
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
                foreach (KeyValuePair<int, verfiSectionWrapper> current in this.m_dictEleSectionWrapper)
                {
                    this.m_t2 = current.Value.SectionData.Tf;
                    break;
                }
            }
        }
    }
}
