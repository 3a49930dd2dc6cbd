/*
 * Holds one candidate group of up to three elbows, filled in order by AddBend, together with its
 * own CRevOperationResult. IsValid uses the group's size to pick the check: a single elbow is
 * accepted as it is, and two or three elbows go through BendChangerUtils.IsValidBends, whose
 * messages collect in result.
 */
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix.Utils
{
    public class ChangedBendData
    {
        public ChangedBendData(CRevProductElement bend1, CRevProductElement bend2, CRevProductElement bend3)
        {
            elbow1 = bend1;
            elbow2 = bend2;
            elbow3 = bend3;
            result = new CRevOperationResult();
        }
        public ChangedBendData()
        {
            elbow1 = null;
            elbow2 = null;
            elbow3 = null;
            result = new CRevOperationResult();
        }
        public CRevOperationResult result;
        /// <summary>
        /// Fills the first empty slot. A fourth elbow is silently ignored.
        /// </summary>
        public void AddBend(CRevProductElement bendElem)
        {
            if (elbow1 == null)
            {
                elbow1 = bendElem;
            }
            else if (elbow2 == null)
            {
                elbow2 = bendElem;
            }
            else if (elbow3 == null)
            {
                elbow3 = bendElem;
            }
        }

        public bool IsValid()
        {
            // A lone elbow needs no geometry check. This is the one-elbow group that SolvePairs
            // builds for the 90-degree scenarios.
            if (elbow1 != null && elbow2 == null && elbow3 == null)
            {
                return true;
            }
            else if (elbow1 != null && elbow2 != null && elbow3 == null)
            {
                return BendChangerUtils.IsValidBends(elbow1, elbow2, null, result);
            }
            else if (elbow1 != null && elbow2 != null && elbow3 != null)
            {
                return BendChangerUtils.IsValidBends(elbow1, elbow2, elbow3, result);
            }

            // Reached when elbow1 is empty or the slots are not filled in order, which AddBend
            // does not produce.
            return false;
        }
        public CRevProductElement elbow1 { get; private set; }
        public CRevProductElement elbow2 { get; private set; }
        public CRevProductElement elbow3 { get; private set; }
    }

}
