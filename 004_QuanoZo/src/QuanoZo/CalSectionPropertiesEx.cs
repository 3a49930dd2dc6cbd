using System;
using System.Collections.Generic;
using BrabeRex;
using BelviLixPluginsBelviLixUtil;
using AlveVia;




namespace QuanoZo
{
    public partial class CalSectionPropertiesEx : IDisposable
    {        
        /// <summary>
        /// 初始化另外生成的solidIds
        /// </summary>
        private List<int> m_solidIds = null;
        /// <summary>
        /// 初始化m_qmdRfa
        /// </summary>
        private unsafe CQmodelRfa* m_qmdRfa = null;
        /// <summary>
        /// 初始化GenSectionProperties
        /// </summary>
        private List<GenSectionProperties> m_solidGenProfileList = null;
        /// <summary>
        /// 计算获得的截面面积属性
        /// </summary>
        private double m_Area = 0;
        /// <summary>
        /// 计算获得的截面面矩属性
        /// </summary>
        private double m_Sx = 0;
        /// <summary>
        /// 计算获得的截面面矩属性
        /// </summary>
        private double m_Sy = 0;
        /// <summary>
        /// 截面质心
        /// </summary>
        private Point3D m_Centroid;
        /// <summary>
        /// 计算获得的截面惯性矩属性
        /// </summary>
        private double m_Ix = 0;
        /// <summary>
        /// 计算获得的截面惯性矩属性
        /// </summary>
        private double m_Iy = 0;
        /// <summary>
        /// 计算获得的截面惯性矩属性
        /// </summary>
        private double m_Ixy = 0;
        /// <summary>
        /// 计算获得的截面面矩属性
        /// </summary>
        private double m_I1 = 0;
        /// <summary>
        /// 计算获得的截面面矩属性
        /// </summary>
        private double m_I2 = 0;
        /// <summary>
        /// H本身id
        /// </summary>
        private string m_HashCode;

        /// <summary>
        /// CalSectionPropertiesEx构造函数
        /// </summary>
        /// <param name="solidIds">解析R文件获得solidIds</param>
        /// <param name="qmdRfa">获得并指定的同等截面的CQmodelRfa</param>
        public unsafe CalSectionPropertiesEx(List<int> solidIds, CQmodelRfa* qmdRfa)
        {
            // Ownership of qmdRfa passes to this instance. Dispose releases it.
            this.InitCalSectionPro(solidIds, qmdRfa);
        }

        private unsafe void ReleaseQmodelRfa()
        {
            // The pointer is cleared after release, so a second Dispose does not pass the same
            // pointer to Module1.bqz again.
            if (m_qmdRfa != null)
            {
                CQmodelRfa* ptr = m_qmdRfa;
                m_qmdRfa = null;
                if (ptr != null)
                {
                    Module1.bqz(ptr, 1u);
                }
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // The native release happens only on an explicit Dispose. With no finalizer, an object
            // that is never disposed keeps the CQmodelRfa.
            if (disposing)
            {
                ReleaseQmodelRfa();
            }
        }
        
        public void Dispose()
        {
            Dispose(true);
            // There is no finalizer in this part, so this call only matters if one is defined
            // elsewhere.
            GC.SuppressFinalize(this);
        }
    }
}
