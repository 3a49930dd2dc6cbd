/*
 * Static helpers shared by the checkers and the manager. They cover a joint classification by
 * rigid value, two bisection solvers over the residual FFF, a column length factor built from end
 * stiffness ratios, and a test for beams with a free end. CalcElementLengthCoef calls
 * GetColumn_K1_K2 for the two end ratios and then bisects the -32 form of FFF with them.
 * IsCatntileverBeamMember scans all elements for neighbours that share an end node.
 */
using System;
using System.Runtime.InteropServices;

namespace Verification
{
    public partial class verfiSHStressCommon
    {
        public static verfiJointType GetJointType(double rigidValue)
        {
            // Values below 0.5 are rigid, 0.5 to 1 inclusive is a hinge, and anything larger is
            // Other. NaN also lands in Other, because both comparisons fail.
            if (rigidValue < 0.5)
            {
                return verfiJointType.Rigid;
            }
            else if (rigidValue >= 0.5 && rigidValue <= 1.0)
            {
                return verfiJointType.Hinge;
            }
            return verfiJointType.Other;
        }

        public static double GetSolutionofTranscendEquation(int nD_Type, double AA, double BB, double K1, double K2, double Eta1, double Eta2)
        {
            const double dTol = 0.001;
            double X1;
            double Y1;

            do
            {
                // Bisection that assumes the residual is positive left of the root, so a positive
                // value moves the lower bound up. It stops when the bracket is narrower than 0.001
                // or the residual is exactly zero.
                X1 = (AA + BB) / 2;
                Y1 = FFF(X1, K1, K2, Eta1, Eta2, nD_Type);
                if (Y1 > 0)
                {
                    AA = X1;
                }
                else
                {
                    BB = X1;
                }

                if ((Y1 == 0) || (Math.Abs(AA - BB) < dTol))
                {
                    break;
                }
            } while (true);
            // For a type other than -31 or -32 the residual is 0, so the loop stops at once. With
            // AA 1 and BB 3, X1 is 2, BB becomes 2, and 1.5 is returned.
            return (AA + BB) / 2;
        }

        private static double FFF(double X1, double K1, double K2, double D1, double D2, int nD_Type)
        {
            double xtemp, ytemp;
            double tF1, tF2;
            const double pi = Math.PI;
            if (nD_Type == -32)
            {
                // Type -32 residual, with x = pi / X1: sin(x)(36 K1 K2 - x^2) + cos(x) * 6 (K1 +
                // K2) x.
                xtemp = pi / X1;
                tF1 = K1 * 36 * K2 - xtemp * xtemp;
                tF2 = (K1 + K2) * 6 * xtemp;
                ytemp = Math.Sin(xtemp) * tF1 + Math.Cos(xtemp) * tF2;
            }
            else if (nD_Type == -31)
            {
                double Temp, TempK;
                // Type -31 residual: sin(x) * x * (2(K1 + K2) + x^2 - 4 K1 K2) - 2 cos(x) * ((K1 +
                // K2) x^2 + 4 K1 K2) + 8 K1 K2.
                xtemp = pi / X1;
                TempK = K1 + K2;
                Temp = K1 * 4D * K2;

                tF1 = Math.Sin(xtemp) * ((TempK * 2D + xtemp * xtemp - Temp) * xtemp);
                tF2 = Math.Cos(xtemp) * ((TempK * xtemp * xtemp + Temp) * 2D);
                ytemp = tF1 - tF2 + K1 * 8D * K2;
            }
            else
            {
                // Any other type returns zero, which both solvers treat as an exact root.
                ytemp = 0.0;
            }

            return ytemp;
        }

        /// <summary>
        /// Beams always get 1; columns get a factor from bisection over [1.03, 6.02], or stay at 1
        /// when both end stiffness ratios are below 0.001.
        /// </summary>
        public static double CalcElementLengthCoef(XmlCalModel calModel, XMLCalModelResult calResult, System.Collections.Generic.List<LoadComboGroupInfo> partFactorGroup, int eleNo, int iDir)
        {
            double ux = 1;
            if (IsBeamMember(calModel.m_calElements[eleNo]))
            {
                return ux;
            }

            double Index_K_A;
            double Index_K_B;

            GetColumn_K1_K2(calModel, calResult, partFactorGroup, eleNo, iDir, out Index_K_A, out Index_K_B);

            // A near-zero ratio at both ends is treated as pinned ends with no bracket, so the
            // default 1 is kept.
            if ((Index_K_A >= 0.001) || (Index_K_B >= 0.001))
            {
                double Start = 1.03;
                double End = 6.02;
                double tmpVal;
                double tmpK;

                do
                {
                    // The bracket direction is the reverse of GetSolutionofTranscendEquation: a
                    // positive residual lowers End. Halving the 4.99-wide bracket until it is
                    // below 0.001 takes 13 steps, unless the residual hits zero first.
                    tmpK = (Start + End) / 2;
                    tmpVal = FFF(tmpK, Index_K_A, Index_K_B, 0, 0, -32);
                    if (tmpVal > 0)
                        End = tmpK;
                    else
                        Start = tmpK;

                    if ((tmpVal == 0) || (Math.Abs(End - Start) < 0.001))
                        break;
                } while (true);
                ux = (Start + End) / 2;
            }

            return ux;
        }

        /** 判断悬臂梁 */
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool IsCatntileverBeamMember(XmlCalModel calModel, int eleNo)
        {
            bool tmpValue = false;
            XmlCalModelElement element = calModel.m_calElements[eleNo];
            if (!IsBeamMember(element))
            {
                return tmpValue;
            }

            bool bStartFind = false;
            if (element.StartNodeData.bFix)
            {
                bStartFind = true;
            }
            else
            {
                foreach (XmlCalModelElement element2 in calModel.m_calElements)
                {
                    if (element2 == element)
                    {
                        continue;
                    }

                    // An end counts as supported when any other element starts or ends at the same
                    // node; the scan stops at the first match.
                    if (element2.StartNode == element.StartNode || element2.EndNode == element.StartNode)
                    {
                        bStartFind = true;
                        break;
                    }
                }
            }

            bool bEndFind = false;
            if (element.EndNodeData.bFix)
            {
                bEndFind = true;
            }
            else
            {
                foreach (XmlCalModelElement element2 in calModel.m_calElements)
                {
                    if (element2 == element)
                    {
                        continue;
                    }

                    if (element2.StartNode == element.EndNode || element2.EndNode == element.EndNode)
                    {
                        bEndFind = true;
                        break;
                    }
                }
            }

            // A beam is a cantilever when either end is neither fixed nor shared, for example a
            // beam whose end node touches no other element.
            if (!(bStartFind && bEndFind))
            {
                tmpValue = true;
            }

            return tmpValue;
        }

        private static void GetColumn_K1_K2(XmlCalModel calModel, XMLCalModelResult calResult, System.Collections.Generic.List<LoadComboGroupInfo> partFactorGroup, int eleNo, int iDir, out double fK1, out double fK2)
        {
            XmlCalModelElement element = calModel.m_calElements[eleNo];
            double fLen = CalcElementLength(calModel, eleNo);
            double dI;
            if (iDir == 0)
            {
                dI = element.CalSteel.SectionData.Iy;
            }
            else
            {
                dI = element.CalSteel.SectionData.Iz;
            }

            double i_Value = dI / fLen;

            double tmpValue1;
            double tmpValue2;

            XmlCalNode startNode = element.StartNodeData;
            XmlCalNode endNode = element.EndNodeData;
            if (startNode.bFix)
            {
                // A fixed end is given the ratio 10 instead of a stiffness sum.
                tmpValue1 = 10;
            }
            else
            {
                tmpValue1 = (Find_AllBeamK_In_Frame(calModel, calResult, partFactorGroup, eleNo, iDir, element.StartNode) + 0);
                // A free end's ratio is the value Find_AllBeamK_In_Frame returns for that node,
                // divided by the column's stiffness. For example, I 2e8 over length 4000 gives
                // 5e4, and a returned 1e5 then gives a ratio of 2.
                tmpValue1 /= i_Value;
            }

            if (endNode.bFix)
            {
                tmpValue2 = 10;
            }
            else
            {
                tmpValue2 = (Find_AllBeamK_In_Frame(calModel, calResult, partFactorGroup, eleNo, iDir, element.EndNode) + 0);
                tmpValue2 /= i_Value;
            }

            fK1 = tmpValue1;
            fK2 = tmpValue2;
        }
    }
}
