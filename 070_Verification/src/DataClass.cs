/*
 * Holds the inputs to steel member checks: a load-combination group with its per-case factors, and
 * a wrapper over one XMLCalSteel section. The wrapper turns the steel's Code string into a
 * verfiSectionType once, in its constructor, and each later property reads m_steelData.SectionData
 * at the moment it is called. Its x and y properties read the section's y and z values. Net values
 * scale gross ones by the coefficient given at construction, and h0, hw and b0 choose their
 * formula from the stored section type.
 */
using System;
using System.Collections.Generic;

namespace Verification
{
    /// <summary>
    /// Groups load factors for one combination; the constructor sets only the number, so
    /// dictLoadFactorInfo and name stay null and bSeismic stays false until a caller assigns them.
    /// </summary>
    public class LoadComboGroupInfo
    {
        public Dictionary<int, double> dictLoadFactorInfo; // <初始工况key,Factor>
        public bool bSeismic;
        public String name;
        protected int m_iNo;
        public LoadComboGroupInfo(int iNo)
        {
            m_iNo = iNo;
            dictLoadFactorInfo = null;
            bSeismic = false;
            name = null;
        }
    }

    /// <summary>
    /// Adapter that renames section axes and derives net and clear dimensions from one XMLCalSteel;
    /// nothing is cached except the section type, so each read reflects the section data current at
    /// that time.
    /// </summary>
    public class verfiSectionWrapper
    {
        private XMLCalSteel m_steelData;
        /// <summary>
        /// Factor applied to both section moduli and area; with 0.85 a W1y of 1000 reads back as
        /// Wnx1 850, and with 1.0 the net values equal the gross ones.
        /// </summary>
        private double m_NetWCoeff;
        /// <summary>
        /// Set once by InitSecType and never recomputed, so a later change to the steel's Code does
        /// not change SecType or the h0, hw and b0 formulas.
        /// </summary>
        private verfiSectionType m_secType;

        public verfiSectionWrapper(XMLCalSteel steelData, double fNetWCoeff)
        {
            m_steelData = steelData;
            m_NetWCoeff = fNetWCoeff;
            // Must run in the constructor because h0, hw and b0 switch on m_secType; a null
            // steelData makes this call throw NullReferenceException when it reads Code.
            InitSecType();
        }

        public verfiSectionType SecType
        {
            get
            {
                return m_secType;
            }
        }

        public XMLMechanicalProperty MechanicalData
        {
            get
            {
                return m_steelData.MechanicalData;
            }
        }

        public XmlSectionProperty SectionData
        {
            get
            {
                return m_steelData.SectionData;
            }
        }

        public double NetCoeff
        {
            get
            {
                return m_NetWCoeff;
            }
        }

        public double Wx1
        {
            get
            {
                return m_steelData.SectionData.W1y;
            }
        }

        public double Wx2
        {
            get
            {
                return m_steelData.SectionData.W2y;
            }
        }

        public double Wy1
        {
            get
            {
                return m_steelData.SectionData.W1z;
            }
        }

        public double Wy2
        {
            get
            {
                return m_steelData.SectionData.W2z;
            }
        }

        /// <summary>
        /// Net modulus is recomputed on each read as the gross value times m_NetWCoeff.
        /// </summary>
        public double Wnx1
        {
            get
            {
                return m_steelData.SectionData.W1y * m_NetWCoeff;
            }
        }

        public double Wnx2
        {
            get
            {
                return m_steelData.SectionData.W2y * m_NetWCoeff;
            }
        }

        public double Wny1
        {
            get
            {
                return m_steelData.SectionData.W1z * m_NetWCoeff;
            }
        }

        public double Wny2
        {
            get
            {
                return m_steelData.SectionData.W2z * m_NetWCoeff;
            }
        }

        public double An
        {
            get
            {
                return m_steelData.SectionData.Area * m_NetWCoeff;
            }
        }

        public double Sx
        {
            get
            {
                return m_steelData.SectionData.Sy;
            }
        }

        public double Sy
        {
            get
            {
                return m_steelData.SectionData.Sz;
            }
        }

        public double Ix
        {
            get
            {
                return m_steelData.SectionData.Iy;
            }
        }

        public double Iy
        {
            get
            {
                return m_steelData.SectionData.Iz;
            }
        }

        public double Rx
        {
            get
            {
                return m_steelData.SectionData.Ry;
            }
        }

        public double Ry
        {
            get
            {
                return m_steelData.SectionData.Rz;
            }
        }

        /// <summary>
        /// Two-flange shapes remove two flanges and two radii from SH, the angle and tee-angle
        /// group removes one of each, and any other type returns SH unchanged.
        /// </summary>
        public double h0
        {
            get
            {
                switch (m_secType)
                {
                    case verfiSectionType.Sec_H:
                    case verfiSectionType.Sec_I:
                    case verfiSectionType.Sec_C:
                    case verfiSectionType.Sec_TC:
                    case verfiSectionType.Sec_Box:
                        {
                            double dTemp = m_steelData.SectionData.SH - m_steelData.SectionData.Tf * 2;
                            // Example for an H section with SH 300, Tf 10 and R 8: 300 - 20 = 280,
                            // then 280 - 16 = 264.
                            return dTemp - m_steelData.SectionData.R * 2;
                        }
                    case verfiSectionType.Sec_L:
                    case verfiSectionType.Sec_EL:
                    case verfiSectionType.Sec_TLL:
                    case verfiSectionType.Sec_TSL:
                    case verfiSectionType.Sec_TEL:
                        {
                            double dTemp = m_steelData.SectionData.SH - m_steelData.SectionData.Tf;
                            // Example for an L section with SH 300, Tf 10 and R 8: 300 - 10 - 8 =
                            // 282.
                            return dTemp - m_steelData.SectionData.R;
                        }
                    // Sec_O, Sec_OT and Sec_Unkown land here and get the full SH.
                    default:
                        return m_steelData.SectionData.SH;
                }
            }
        }

        /// <summary>
        /// Same grouping as h0 but without the radius; with SH 300 and Tf 10, an H gives 280 and an
        /// L gives 290.
        /// </summary>
        public double hw
        {
            get
            {
                switch (m_secType)
                {
                    case verfiSectionType.Sec_H:
                    case verfiSectionType.Sec_I:
                    case verfiSectionType.Sec_C:
                    case verfiSectionType.Sec_TC:
                    case verfiSectionType.Sec_Box:
                        {
                            return m_steelData.SectionData.SH - m_steelData.SectionData.Tf * 2;
                        }
                    case verfiSectionType.Sec_L:
                    case verfiSectionType.Sec_EL:
                    case verfiSectionType.Sec_TLL:
                    case verfiSectionType.Sec_TSL:
                    case verfiSectionType.Sec_TEL:
                        {
                            return m_steelData.SectionData.SH - m_steelData.SectionData.Tf;
                        }
                    default:
                        return m_steelData.SectionData.SH;
                }
            }
        }

        /// <summary>
        /// Grouping differs from h0: C is measured across its full width like the angles, while the
        /// tee types use half the width like H and I; Box, O, OT and unknown return SW.
        /// </summary>
        public double b0
        {
            get
            {
                switch (m_secType)
                {
                    case verfiSectionType.Sec_H:
                    case verfiSectionType.Sec_I:
                    case verfiSectionType.Sec_TC:
                    case verfiSectionType.Sec_TLL:
                    case verfiSectionType.Sec_TSL:
                    case verfiSectionType.Sec_TEL:
                        {
                            // Example for an H section with SW 200, Tw 8 and R 8: 100 - 4 = 96,
                            // then 96 - 8 = 88.
                            double dTemp = m_steelData.SectionData.SW * 0.5 - m_steelData.SectionData.Tw * 0.5;
                            return dTemp - m_steelData.SectionData.R;
                        }
                    case verfiSectionType.Sec_C:
                    case verfiSectionType.Sec_L:
                    case verfiSectionType.Sec_EL:
                        {
                            double dTemp = m_steelData.SectionData.SW - m_steelData.SectionData.Tw;
                            // Example for a C section with SW 200, Tw 8 and R 8: 200 - 8 - 8 =
                            // 184.
                            return dTemp - m_steelData.SectionData.R;
                        }
                    default:
                        return m_steelData.SectionData.SW;
                }
            }
        }

        /// <summary>
        /// Matches Code by exact, case-sensitive string equality; both F and J give Sec_Box, and
        /// any other value, null included, gives Sec_Unkown.
        /// </summary>
        private void InitSecType()
        {
            if (m_steelData.Code == "H")
                m_secType = verfiSectionType.Sec_H;
            else if (m_steelData.Code == "C")
                m_secType = verfiSectionType.Sec_C;
            else if (m_steelData.Code == "I")
                m_secType = verfiSectionType.Sec_I;
            else if (m_steelData.Code == "L")
                m_secType = verfiSectionType.Sec_L;
            else if (m_steelData.Code == "EL")
                m_secType = verfiSectionType.Sec_EL;
            else if (m_steelData.Code == "O")
                m_secType = verfiSectionType.Sec_O;
            else if (m_steelData.Code == "C2")
                m_secType = verfiSectionType.Sec_TC;
            else if (m_steelData.Code == "EL2")
                m_secType = verfiSectionType.Sec_TEL;
            else if (m_steelData.Code == "Y")
                m_secType = verfiSectionType.Sec_OT;
            else if (m_steelData.Code == "F")
                m_secType = verfiSectionType.Sec_Box;
            else if (m_steelData.Code == "J")
                m_secType = verfiSectionType.Sec_Box;
            else
                m_secType = verfiSectionType.Sec_Unkown;
        }
    }
}
