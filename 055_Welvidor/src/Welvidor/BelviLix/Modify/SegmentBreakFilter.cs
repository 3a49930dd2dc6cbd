/*
 * Gathers selection filters and a validator that limit picks to MEP elements. SegmentBreakFilter
 * and PipeFilter share one rule: the category must be a pipe, duct, conduit or cable tray curve,
 * or pipe or duct insulation, and the runtime type must be exactly one of the six matching Revit
 * classes. PipeFilterValidation checks only the type and accepts pipes and pipe insulation.
 * PipeSegmentFilter accepts pipe curves by category alone. MepSegmentFilter accepts pipe curves,
 * duct curves and cable trays by category. Every filter accepts any reference, so rejection
 * happens only at the element level.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using Welvidor.RevitAPI.Element;
using Autodesk.Revit.DB.Plumbing;

namespace Welvidor.BelviLix.Modify
{
    /// <summary>
    /// 选择过滤器相应动作.
    /// </summary>
    public class SegmentBreakFilter : ISelectionFilter
    {
        /// <summary>
        /// 允许元素判断（接口）.
        /// </summary>
        /// <param name="element">要判断的element</param>
        /// <returns>结果</returns>
        public virtual bool AllowElement(Element element)
        {
            // A category-less element is rejected here, because the category id is needed below.
            if (null == element.Category)
            {
                return false;
            }
            BuiltInCategory bic = ElemId.GetCategoryValue(element.Category.Id);
            // Category and type are tested separately and both must match. For example, an element
            // in OST_PipeCurves whose runtime type is not Pipe is rejected, and so is a Pipe-typed
            // check on an element whose category is a fitting.
            if (!((BuiltInCategory.OST_PipeCurves == bic) || (BuiltInCategory.OST_PipeInsulations == bic) ||
                (BuiltInCategory.OST_DuctCurves == bic) || (BuiltInCategory.OST_DuctInsulations == bic) ||
                (BuiltInCategory.OST_Conduit == bic) || (BuiltInCategory.OST_CableTray == bic)) ||
                !((element.GetType() == typeof(Pipe)) || (element.GetType() == typeof(PipeInsulation)) ||
                (element.GetType() == typeof(Autodesk.Revit.DB.Mechanical.Duct)) || (element.GetType() == typeof(Autodesk.Revit.DB.Mechanical.DuctInsulation)) ||
                (element.GetType() == typeof(Autodesk.Revit.DB.Electrical.Conduit)) || (element.GetType() == typeof(Autodesk.Revit.DB.Electrical.CableTray))))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 允许参照判断（接口）.
        /// </summary>
        /// <param name="refer">要判断的参照</param>
        /// <param name="point">refr中选择的点</param>
        /// <returns>结果</returns>
        public virtual bool AllowReference(Reference refer, XYZ point)
        {
            // Reference picks are never filtered here, so only AllowElement narrows what can be
            // picked.
            return true;
        }
    }

    /// <summary>
    /// 管道选择过滤器
    /// </summary>
    public class PipeFilter : ISelectionFilter
    {
        /// <summary>
        /// 允许元素判断（接口）.
        /// </summary>
        /// <param name="element">要判断的element</param>
        /// <returns>结果</returns>
        public virtual bool AllowElement(Element element)
        {
            if (null == element.Category)
            {
                return false;
            }
            BuiltInCategory bic = ElemId.GetCategoryValue(element.Category.Id);
            // Same category-and-type rule as SegmentBreakFilter.AllowElement. The two are written
            // separately, so a change to one does not reach the other.
            if(!((BuiltInCategory.OST_PipeCurves == bic)      ||  (BuiltInCategory.OST_PipeInsulations == bic)  ||
                (BuiltInCategory.OST_DuctCurves == bic)       ||  (BuiltInCategory.OST_DuctInsulations == bic)  ||
                (BuiltInCategory.OST_Conduit == bic)          ||  (BuiltInCategory.OST_CableTray == bic))       ||
                !((element.GetType() == typeof(Pipe)) || (element.GetType() == typeof(PipeInsulation))            ||
                (element.GetType() == typeof(Autodesk.Revit.DB.Mechanical.Duct)) || (element.GetType() == typeof(Autodesk.Revit.DB.Mechanical.DuctInsulation)) ||
                (element.GetType() == typeof(Autodesk.Revit.DB.Electrical.Conduit)) || (element.GetType() == typeof(Autodesk.Revit.DB.Electrical.CableTray))))
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// 允许参照判断（接口）.
        /// </summary>
        /// <param name="refer">要判断的参照</param>
        /// <param name="point">refr中选择的点</param>
        /// <returns>结果</returns>
        public virtual bool AllowReference(Reference refer, XYZ point)
        {
            // As in the other filters, references are accepted unconditionally.
            return true;
        }
    }

    /// <summary>
    /// 管道选择器验证器
    /// </summary>
    public sealed class PipeFilterValidation : IElementValidation
    {
        /// <summary>
        /// isValid方法
        /// </summary>
        /// <param name="elem">要验证的元素</param>
        /// <returns>满足返回true， 否则返回false</returns>
        public bool IsValid(Element elem)
        {
            // Exact type match only, with no category test. A Pipe or PipeInsulation passes;
            // anything else, such as a Duct, fails.
            if (elem.GetType() != typeof(Autodesk.Revit.DB.Plumbing.Pipe) && elem.GetType() != typeof(Autodesk.Revit.DB.Plumbing.PipeInsulation))
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// 段落选择器
    /// </summary>
    public class PipeSegmentFilter : ISelectionFilter
    {
        /// <summary>
        /// 允许元素判断（接口）.
        /// </summary>
        /// <param name="element">要判断的element</param>
        /// <returns>结果</returns>
        public virtual bool AllowElement(Element element)
        {
            // Unlike the two filters above, this one also handles a null element by returning
            // false.
            if (null != element && null != element.Category)
            {
                // Only the pipe curve category is tested, so pipe insulations and fittings are
                // excluded.
                return (BuiltInCategory.OST_PipeCurves == ElemId.GetCategoryValue(element.Category.Id));
            }

            return false;
        }

        /// <summary>
        /// 允许参照判断（接口）.
        /// </summary>
        /// <param name="refer">要判断的参照</param>
        /// <param name="point">refr中选择的点</param>
        /// <returns>结果</returns>
        public virtual bool AllowReference(Reference refer, XYZ point)
        {
            return true;
        }
    }

    /// <summary>
    /// Mep选择器段落
    /// </summary>
    public class MepSegmentFilter : ISelectionFilter
    {
        /// <summary>
        /// 允许元素判断（接口）.
        /// </summary>
        /// <param name="element">要判断的element</param>
        /// <returns>结果</returns>
        public virtual bool AllowElement(Element element)
        {
            if (null != element && null != element.Category)
            {
                BuiltInCategory bic = ElemId.GetCategoryValue(element.Category.Id);
                
                // Category alone decides. Pipe curves, duct curves and cable trays pass; conduits
                // and insulations, which SegmentBreakFilter accepts, fail here.
                if (!(bic == BuiltInCategory.OST_PipeCurves || bic == BuiltInCategory.OST_DuctCurves || bic == BuiltInCategory.OST_CableTray))
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// 允许参照判断（接口）.
        /// </summary>
        /// <param name="refer">要判断的参照</param>
        /// <param name="point">refr中选择的点</param>
        /// <returns>结果</returns>
        public virtual bool AllowReference(Reference refer, XYZ point)
        {
            return true;
        }
    }
}
