// BelviLix element and calculation layer (Welvidor.BelviLix): managed code over the Revit API, written from its callers.
using Welvidor.RevitAPI.Common;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The routing tool's reference level and justifications, kept between runs of the tool in the
    /// session: the last reference level (-1 before any) is offered again while it exists.
    /// </summary>
    public partial class CRevReferenceLevelData
    {
        public static long m_referenceLevelId = -1;
        public static HorizontalJustification m_horizontalJustification = HorizontalJustification.Center;
        public static VerticalJustification m_verticalJustification = VerticalJustification.Center;

        public CRevReferenceLevelData(long referenceLevelId)
        {
            m_referenceLevelId = referenceLevelId;
        }
    }
}
