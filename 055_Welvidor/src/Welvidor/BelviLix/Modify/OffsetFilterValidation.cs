/*
 * Decides which elements an offset operation accepts. OffsetFilterValidation first requires one of
 * twelve MEP categories: segments, insulations, fittings and accessories. It then checks the exact
 * runtime type. A pipe, duct, conduit, cable tray, or pipe or duct insulation passes outright, and
 * a family instance passes unless it is a tap fitting. HorizontalOffsetFilterValidation keeps that
 * rule and adds a vertical-segment check.
 */
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix.Modify
{
    /// <summary>
    /// 管道选择验证器
    /// </summary>
    public class OffsetFilterValidation : IElementValidation
    {
        /// <summary>
        /// 验证方法
        /// </summary>
        /// <param name="element">要验证的元素</param>
        /// <returns>如果满足选择条件则返回true</returns>
        public virtual bool IsValid(Element element)
        {
            // Elements without a category are rejected before the category id is read.
            if (null == element.Category)
            {
                return false;
            }
            BuiltInCategory bic = ElemId.GetCategoryValue(element.Category.Id);
            if (BuiltInCategory.OST_PipeCurves == bic || BuiltInCategory.OST_DuctCurves == bic || BuiltInCategory.OST_Conduit == bic || BuiltInCategory.OST_CableTray == bic
                || BuiltInCategory.OST_PipeInsulations == bic || BuiltInCategory.OST_DuctInsulations == bic || BuiltInCategory.OST_PipeFitting == bic || BuiltInCategory.OST_DuctFitting == bic
                || BuiltInCategory.OST_CableTrayFitting == bic || BuiltInCategory.OST_ConduitFitting == bic || BuiltInCategory.OST_PipeAccessory == bic || BuiltInCategory.OST_DuctAccessory == bic)
            {
                // Types are compared exactly with typeof, so subclasses do not match. An element
                // in a listed category whose type is none of these and not FamilyInstance falls
                // through to false.
                if (element.GetType() == typeof(Autodesk.Revit.DB.Plumbing.Pipe) 
                    || element.GetType() == typeof(Autodesk.Revit.DB.Plumbing.PipeInsulation)
                    || element.GetType() == typeof(Autodesk.Revit.DB.Mechanical.Duct)
                    || element.GetType() == typeof(Autodesk.Revit.DB.Mechanical.DuctInsulation)
                    || element.GetType() == typeof(Autodesk.Revit.DB.Electrical.Conduit) 
                    || element.GetType() == typeof(Autodesk.Revit.DB.Electrical.CableTray))
                {
                    return true;
                }
                else if (element.GetType() == typeof(FamilyInstance))
                {
                    // Fitting and accessory instances pass only when OffSetCrossUtils does not
                    // classify them as tap fittings.
                    return !OffSetCrossUtils.IsTapFitting(element as FamilyInstance);
                }
            }

            return false;
        }
    }

    /// <summary>
    /// 管道选择水平偏移验证器
    /// </summary>
    public class HorizontalOffsetFilterValidation : OffsetFilterValidation
    {
        /// <summary>
        /// 是否为竖直的管道
        /// </summary>
        /// <param name="mepCurve">检测的管道</param>
        /// <returns>如果是竖直的管道则返回true, 否则返回false</returns>
        public bool IsVerticalPipeSegment(MEPCurve mepCurve)
        {
            // The using block disposes the wrapper once the vertical flag has been read.
            using (CRevCurveElement cCurve = new CRevCurveElement(mepCurve))
            {
                return cCurve.isVertical();
            }
        }
    }
}
