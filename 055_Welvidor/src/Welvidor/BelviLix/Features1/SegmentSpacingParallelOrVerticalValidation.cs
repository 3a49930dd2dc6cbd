/*
 * Validates a curve element by its direction. It passes when it is parallel to a fixed direction
 * or, if the validator was built to allow it, when the curve is vertical.
 */
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Features1
{
    /// <summary>
    /// 方向验证器
    /// </summary>
    public sealed class SegmentSpacingParallelOrVerticalValidation : Welvidor.BelviLix.Modify.IElementValidation
    {
        /// <summary>
        /// 方向向量
        /// </summary>
        private XYZ _dir;
        /// <summary>
        /// 是否能垂直方向
        /// </summary>
        private bool _canVertical = false;

        public SegmentSpacingParallelOrVerticalValidation(XYZ dir, bool canVertical)
        {
            _dir = dir;
            _canVertical = canVertical;
        }

        /// <summary>
        /// isValid方法
        /// </summary>
        /// <param name="elem">要验证的元素</param>
        /// <returns>满足返回true， 否则返回false</returns>
        public bool IsValid(Element elem)
        {
            using (CRevCurveElement curve = new CRevCurveElement(elem))
            {
                // Parallelism is tested with a 0.01 tolerance. A curve that is not parallel fails
                // unless _canVertical is true and the curve is vertical.
                if (!(CRevGeomUtils.isParallel(curve.direction, _dir, 0.01)))
                {
                    if (!_canVertical || !curve.isVertical())
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
