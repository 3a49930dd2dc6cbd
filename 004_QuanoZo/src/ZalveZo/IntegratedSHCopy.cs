/*
 * Copies an SH to a new insertion point. execute finds the source SH in the instance database for
 * the current document and builds the MEP data the copy will follow. It then takes a fresh copy of
 * the SH from the interaction layer, clears its instance data and moves it to the insertion point.
 * Finally it creates the instance and adds it to the database. Any failed step returns false and
 * leaves CopiedSHId unchanged.
 */
using BrabeRex;
using AlveVia;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ZalveZo
{
    class IntegratedSHCopy
    {
        public string CopiedSHId { get; set; }    //复制后的支吊架ID
        public string RootId { get; set; }

        //原始MEP数据信息和复制到的目标信息 修正 --- 对齐的实管、ModelThinLine
        private Dictionary<int, MEPModelData> m_srcMepsPattern;
        private Dictionary<int, MEPModelData> m_targetMepsPattern;
        private Dictionary<string, int> m_srcMepId2No;

        /// <summary>
        /// 复制一个SH
        /// </summary>
        /// <param name="shId">SH ID</param>
        /// <param name="insertPt">插入点</param>
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool execute(string shId, Point3D insertPt)
        {
            SHInstanceDB shInstanceDB = null;
            SHInstance srcSH = null;
            ISHInteraction csInteraction = null;
            MEPDataList meps = null;
            SHInstance tarSH = null;
            shInstanceDB = SHInstanceDB.GetDB();
            csInteraction = SHInteractionManager.GetInstance().SHInteraction;

            int documentCode = csInteraction.GetDocumentHashCode();
            srcSH = shInstanceDB.GetSHInstanceById(shId, documentCode); //找到要复制的SH标准信息，不是实例化插入的东西
            if (null == srcSH)
            {
                return false;
            }

            //实管和ModelThinline对齐0度或者180度需要特殊处理 找到一个对齐于实管或者ModelThinline的一个节点作为起点，使用MEPdatalist保存按照实管走向的数据
            meps = Prerequsites.createMEP4SHS(srcSH, m_srcMepId2No, m_targetMepsPattern);

            tarSH = null;
            // tarSH is filled through the ref parameter and is used only when the call reports
            // success.
            if (!csInteraction.getSHInstance(shId, ref tarSH, true))
            {
                return false;
            }
            //根节点也要复制支吊架
            if (this.RootId != null)
            {
                tarSH.RootSHID = RootId;
            }
            tarSH.ClearInstanceData(SHCommonSettings.IsOriginalRootInfo, null); // 清除瞬时数据
            // Placement is read, changed and assigned back so the new location reaches the
            // instance whether Placement is a class or a struct.
            Placement plc = tarSH.InstancePlacement;
            plc.Location = insertPt;
            tarSH.InstancePlacement = plc; // 设置插入位置

            //创建实例化SH
            if (!csInteraction.createInstance(tarSH, meps, true))
            {
                return false;
            }
            // CopiedSHId is set only once createInstance has succeeded, and before the copy is
            // added to the database.
            this.CopiedSHId = tarSH.InstanceID;
            csInteraction.addSHInDB(tarSH, false);
            return true;
        }
    }
}
