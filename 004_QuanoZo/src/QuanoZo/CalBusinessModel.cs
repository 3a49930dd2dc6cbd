/*
 * Turns a list of SH instances into calculation element data. GetBusinessModel walks the instances
 * and skips the non-pipe install modes and one pattern-A case. For every other instance it runs a
 * CalShInstanceModel and collects the elements that model yields. CalShInstanceModel creates three
 * native model objects when it is constructed and releases them through Dispose, which nulls each
 * pointer after freeing it. Its three static dictionaries are shared by every CalShInstanceModel
 * in the process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using BelviLixPluginsBelviLixUtil;
using BrabeRex;
using System.Windows.Forms;

namespace QuanoZo
{
    /// <summary>
    /// Holds the caller's instance list by reference, so changes made to that list before
    /// GetBusinessModel runs are seen by it.
    /// </summary>
    public class CalBusinessModel
    {
        private List<SHInstance> m_shList;

        public CalBusinessModel(List<SHInstance> shList)
        {
            m_shList = shList;
        }

        /// <summary>
        /// Appends to ElementDataList rather than replacing it, so the caller must pass a non-null
        /// list and any entries already in it stay in front. The bool is marshalled as a single
        /// byte for native callers, and the method returns true even when every instance is skipped
        /// or fails.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetBusinessModel(ref List<ElementData> ElementDataList)
        {
            foreach (SHInstance shinstance in m_shList)
            {
                // Total, virtual and hanging non-pipe install modes produce no elements at all.
                if (shinstance.FamilyData.InstallMode == SHInstallMode.TotalNon_Pipe
                    || shinstance.FamilyData.InstallMode == SHInstallMode.VirtualNon_Pipe
                    || shinstance.FamilyData.InstallMode == SHInstallMode.HangNon_Pipe
                    )//管部件根部件独自
                {
                    continue;
                }
                // The clamp and steel-beam test applies only to pattern A with exactly one rod and
                // exactly one root plane; every other layout goes straight to model building.
                if (SHInstallMode.PatternA == shinstance.FamilyData.InstallMode
                    && 1 == shinstance.FamilyData.RodNum && 1 == shinstance.InstanceData.RootPlanes.Count)
                {
                    bool bsubpartHasClamp = false;
                    bool brootIsSteel = false;
                    // Stops at the first sub part with a positive ClampNo, since one such part is
                    // enough to set the flag.
                    foreach (var subPart in shinstance.FamilyData.SubPartList)
                    {
                        if (subPart.Value.ClampNo > 0)
                        {
                            bsubpartHasClamp = true;
                            break;
                        }
                    }
                    foreach (var rootPart in shinstance.InstanceData.RootPlanes)
                    {
                        if (RootPartType.SteelBeam == rootPart.Value.RootType)
                        {
                            brootIsSteel = true;
                            break;
                        }
                    }
            
                    //在存在顶管并且根部件是钢梁时，认为不存在实际的支吊架。
                    if (bsubpartHasClamp && brootIsSteel)
                    {
                        continue;
                    }
                }

                // Each instance gets a fresh model, and a false from GetBusiModel drops only that
                // instance while the loop continues with the next.
                CalShInstanceModel m_cShModel = new CalShInstanceModel(shinstance);
                List<ElementData> eles = new List<ElementData>();
                if (!m_cShModel.GetBusiModel(ref eles))
                {
                    continue;
                }
                ElementDataList.AddRange(eles); 
            }
            return true;
        }

    }

    public partial class CalShInstanceModel : IDisposable
    {
        private SHInstance m_sh;
        //SH调整后模型
        private unsafe CQmodelRfa* m_cQmodelRfa = ZalveZo.Module1.NewQmodelRfa();
        /// <summary>
        /// The native models are allocated as soon as the object is constructed, so every
        /// CalShInstanceModel has to be disposed to release them.
        /// </summary>
        private unsafe CQmodelRfa* m_cQmodelRfaOriginal = ZalveZo.Module1.NewQmodelRfa();
        private unsafe CQmodel* m_cQmodel = ZalveZo.Module1.NewQmodel();
        //SH原始模型

        //生成计算模型所用到的管部件信息，减少循环查找
        private Dictionary<string, SHSteel> m_ShSteelList = new Dictionary<string, SHSteel>(); //梁数据
        private Dictionary<string,List<int>> m_ShSteelCodeToPartNo = new Dictionary<string, List<int>>();//梁编码对应部件No
        private Dictionary<string, SHSteel> m_qstlSteelList = new Dictionary<string, SHSteel>();
        private Dictionary<string, List<SHSteelSymbolProperty>> m_FamilyCodeToSymbol = new Dictionary<string, List<SHSteelSymbolProperty>>();//梁的三维点信息
        private List<RootPoint> m_allRootPts = new List<RootPoint>();
        private InsertPoint m_insertPt;


        //同类部件， 是否从钢材生成的相关信息
        private static Dictionary<string, bool> m_productIsFromSteel = new Dictionary<string, bool>();
        /// <summary>
        /// These string-keyed caches are static and shared by all instances, so entries written
        /// while modelling one SH stay visible when the next one is modelled.
        /// </summary>
        private static Dictionary<string, string> m_productSteelManuCode = new Dictionary<string, string>();
        private static Dictionary<string, string> m_productSteelFamily = new Dictionary<string, string>();

        private Dictionary<int, IFCExchangerData.Box3D> m_dicSolidIdTiltBox;
        private Dictionary<int, IFCExchangerData.Box3D> m_dicSolidIdTiltBoxOriginal;
        private List<IFCExchangerData.Box3D> m_SolidsTiltBoxList = new List<IFCExchangerData.Box3D>();

		#region "IDisposable Support"
		// 此代码添加的目的是正确实现可处置模式。
		protected virtual void Dispose(bool disposing)
		{
            // Both Dispose(true) and the finalizer path free the native models.
            if (disposing)
            {
                DisposeMagiSharpCpp();
                DestructMagiSharpCpp();
            }
            else
            {
                //释放非托管内存
                DestructMagiSharpCpp();
            }
        }

        // 添加此代码的目的是正确实现可处置模式。
        public void Dispose()
        {
            // 不要更改此代码。请将清理代码放入上面的 Dispose(bool disposing) 中。
            Dispose(true);
            // Tells the runtime this object needs no finalization after an explicit Dispose,
            // because its native models are already released.
            GC.SuppressFinalize(this);
        }

        #endregion

        private void DisposeMagiSharpCpp()
        {

        }
        /// <summary>
        /// Frees each native model at most once: each pointer is checked against null, destroyed
        /// and then set to null, so a second Dispose does nothing.
        /// </summary>
        private unsafe void DestructMagiSharpCpp()
        {
            if (null != m_cQmodel)
            {
                Module1.qmodel_destruct_destroy(m_cQmodel, 1);
                m_cQmodel = null;
            }
            if (null != m_cQmodelRfa)
            {
                Module1.qmodel_rfa_destruct_destroy(m_cQmodelRfa, 1);
                m_cQmodelRfa = null;
            }
            if (null != m_cQmodelRfaOriginal)
            {
                Module1.qmodel_rfa_destruct_destroy(m_cQmodelRfaOriginal, 1);
                m_cQmodelRfaOriginal = null;
            }
        }

    }
}
