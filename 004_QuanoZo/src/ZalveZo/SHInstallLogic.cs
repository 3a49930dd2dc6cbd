/*
 * Holds the flags for swapping left and right roots when seismic reinforcement is needed.
 * ForDraritraChange starts with all four flags false. SHInstallLogic keeps two static string-keyed
 * caches of boolean results that all of its callers share.
 */
using BrabeRex;
using System.Collections.Generic;

namespace ZalveZo
{
    public class ForDraritraChange
    {
        public ForDraritraChange()
        {
            bUseOriRootLt = false;
            bUseOriRootRt = false;
            bModifyRootLt = false;
            bModifyRootRt = false;
        }
        // 需要做地震支架加固的时候，有些族左右root需要进行替换
        public bool bUseOriRootLt; //使用库中原本的左侧root
        public bool bUseOriRootRt; //使用库中原本的右侧root
        public bool bModifyRootLt; //库中原本的左侧root需要修改
        public bool bModifyRootRt; //库中原本的右侧root需要修改
    }
    public partial class SHInstallLogic
    {
        static Dictionary<string, bool> _QMDSHFamilySupportSeismicCache;
        static Dictionary<string, bool> _QMDSHFamilySteelStructureCache;
        public static bool JudgeRootPartNeededChange(BrabeRex.SHInstance sh, int iKey)
        {
            var bNeedChange = false;

            return bNeedChange;
        }
    }
}
