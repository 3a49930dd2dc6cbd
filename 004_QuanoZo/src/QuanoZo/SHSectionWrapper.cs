/*
 * Exposes an SHSteel section's mechanical and geometric data through one object. The net bending
 * moduli and the net area are the gross values multiplied by the net-section coefficient passed
 * in. Every getter reads through the stored steel data when it is called.
 */
using BrabeRex;
using SectionType = Verification.verfiSectionType;

namespace QuanoZo
{
    public partial class SHSectionWrapper
    {
        private SHSteel m_steelData;
        /// <summary>
        /// Multiplier applied to the gross moduli and area to give the net values below; 1 makes
        /// the net values equal the gross ones.
        /// </summary>
        private double m_NetWCoeff;
        private SectionType m_secType;
        
        public SHSectionWrapper(SHSteel steelData, double fNetWCoeff)
        {
            m_steelData = steelData;
            m_NetWCoeff = fNetWCoeff;
            InitSecType();
        }

        public SectionType SecType
        {
            get { SectionType ret = m_secType; return ret; }
        }
        public MechanicalProperty MechanicalData
        {
            get { MechanicalProperty ret = m_steelData.SymbolData.MechanicalData; return ret; }
        }
        public SectionProperty SectionData
        {
            get { SectionProperty ret = m_steelData.SymbolData.SectionData; return ret; }
        }
        /// <summary>
        /// The x-named moduli read the section's y-suffixed fields and the y-named moduli read the
        /// z-suffixed fields, so x here pairs with the section data's y axis and y with its z axis.
        /// </summary>
        public double Wx1      //截面最外纤维1(y方向)模量(mm3)
        { 
            get { double ret = m_steelData.SymbolData.SectionData.W1y; return ret; }
        }
        public double Wx2      //截面最外纤维2(y方向)模量(mm3)
        {
            get { double ret = m_steelData.SymbolData.SectionData.W2y; return ret; }
        }
        public double Wy1 //截面最外纤维1(z方向)模量(mm3)
        {
            get { double ret = m_steelData.SymbolData.SectionData.W1z; return ret; }
        }
        public double Wy2 //截面最外纤维2(z方向)模量(mm3)
        {
            get { double ret = m_steelData.SymbolData.SectionData.W2z; return ret; }
        }
        /// <summary>
        /// The gross W1y is scaled by m_NetWCoeff: a W1y of 120000 mm3 with a coefficient of 0.85
        /// gives 102000 mm3.
        /// </summary>
        public double Wnx1 //除去受剪面积的抗弯模量
        {
            get { double ret = m_steelData.SymbolData.SectionData.W1y * m_NetWCoeff; return ret; }
        }
        public double Wnx2 //除去受剪面积的抗弯模量
        {
            get { double ret = m_steelData.SymbolData.SectionData.W2y * m_NetWCoeff; return ret; }
        }
        public double Wny1 //除去受剪面积的抗弯模量
        {
            get { double ret = m_steelData.SymbolData.SectionData.W1z * m_NetWCoeff; return ret; }
        }
        public double Wny2 //除去受剪面积的抗弯模量
        {
            get { double ret = m_steelData.SymbolData.SectionData.W2z * m_NetWCoeff; return ret; }
        }
        /// <summary>
        /// The gross area takes the same scaling: 2000 mm2 with 0.85 gives 1700 mm2.
        /// </summary>
        public double An       //除去受剪面积的抗压面积
        {
            get { double ret = m_steelData.SymbolData.SectionData.Area * m_NetWCoeff; return ret; }
        }
        public double Sx     //S1最外纤维z向面积矩(mm3) Az*(yc-h1/2)
        {
            get { double ret = m_steelData.SymbolData.SectionData.Sy; return ret; }
        }
        public double Sy    //S1最外纤维y向面积矩(mm3) Ay*(zc-b1/2)
        {
            get { double ret = m_steelData.SymbolData.SectionData.Sz; return ret; }
        }
       
        /// <summary>
        /// The axes are shifted as for the moduli: Ix returns Iy, Iy returns Iz, and Rx and Ry
        /// likewise return Ry and Rz.
        /// </summary>
        public double Ix      //沿y-y轴惯性矩(mm4)
        {
            get { double ret = m_steelData.SymbolData.SectionData.Iy; return ret; }
        }
        public double Iy      //沿z-z轴惯性矩(mm4)
        {
            get { double ret = m_steelData.SymbolData.SectionData.Iz; return ret; }
        }
        
        public double Rx      //沿轴x轴惯性回转半径(mm)
        {
            get { double ret = m_steelData.SymbolData.SectionData.Ry; return ret; }
        }
        public double Ry      //沿轴y轴惯性回转半径(mm)
        {
            get { double ret = m_steelData.SymbolData.SectionData.Rz; return ret; }
        }
    }
}
