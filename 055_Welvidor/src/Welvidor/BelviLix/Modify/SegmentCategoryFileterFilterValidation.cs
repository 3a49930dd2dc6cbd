/*
 * Accepts an element only if it is a pipe, duct, conduit or cable tray segment whose kind was
 * switched on by one of four constructor flags. Insulations and fittings are always rejected.
 */
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix.Modify
{
    /// <summary>
    /// 分段水管管道选择验证器
    /// </summary>
    public sealed class SegmentCategoryFileterFilterValidation : IElementValidation
    {
        /// <summary>
        /// All four flags default to false, but the constructor overwrites each one, so every
        /// instance carries explicit choices.
        /// </summary>
        private bool _isCheckDucts = false;
        private bool _isCheckPipes = false;
        private bool _isCheckCableTrays = false;
        private bool _isCheckConduits = false;
        public SegmentCategoryFileterFilterValidation(bool isCheckDucts, bool isCheckPipes, bool isCheckCableTrays, bool isCheckConduits)
        {
            _isCheckDucts = isCheckDucts;
            _isCheckPipes = isCheckPipes;
            _isCheckCableTrays = isCheckCableTrays;
            _isCheckConduits = isCheckConduits;
        }

        /// <summary>
        /// 验证方法
        /// </summary>
        /// <param name="element">要验证的元素</param>
        /// <returns>如果满足选择条件则返回true</returns>
        public bool IsValid(Element element)
        {
            if (null == element.Category)
            {
                return false;
            }
            BuiltInCategory bic = ElemId.GetCategoryValue(element.Category.Id);
            // The category test comes first; the flags are read only for these four categories.
            if (BuiltInCategory.OST_PipeCurves == bic || BuiltInCategory.OST_Conduit == bic
                        || BuiltInCategory.OST_DuctCurves == bic || BuiltInCategory.OST_CableTray == bic)
            {
                // Each type is paired with its own flag. For example, with isCheckPipes true and
                // the rest false, a Pipe passes while a Duct in OST_DuctCurves returns false.
                if ((element.GetType() == typeof(Autodesk.Revit.DB.Plumbing.Pipe) && _isCheckPipes)
                     || (element.GetType() == typeof(Autodesk.Revit.DB.Mechanical.Duct) && _isCheckDucts)
                     || (element.GetType() == typeof(Autodesk.Revit.DB.Electrical.Conduit) && _isCheckConduits)
                     || (element.GetType() == typeof(Autodesk.Revit.DB.Electrical.CableTray) && _isCheckCableTrays))
                {
                    return true;
                }
            }
          
            return false;
        }
    }
}
