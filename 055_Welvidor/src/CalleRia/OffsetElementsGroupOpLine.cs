using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.BelviLix;

namespace CalleRia
{
    public partial class OffsetElementsGroupOp
    {
        /// <summary>
        /// Line mode: collects the connector's element, then walks on through the joined element while it continues the
        /// run straight on (an end of it points the same way as the connector it was entered by, within 0.1°); the walk
        /// stops at a bend or branch, whose element is not taken.
        /// </summary>
        private void traverseElementsInLineByConnector(CRevConnector conn, CRevConnector from, Dictionary<long, Element> elements)
        {
            while (conn != null)
            {
                if (!elements.ContainsKey(conn.ownerId64))
                    elements.Add(conn.ownerId64, conn.owner);
                CRevConnector next = conn.neighbour();
                if (next == null || (from != null && next.ownerId64 == from.ownerId64) || elements.ContainsKey(next.ownerId64))
                    return;
                CRevConnector exit = null;
                foreach (CRevConnector c in new CRevElement(next.owner).endConnectors)
                {
                    if (c.id != next.id && CRevGeomUtils.isParallel(c.direction, conn.direction, 0.1) && !c.isOppositeDirection(conn.direction))
                    {
                        exit = c;
                        break;
                    }
                }
                if (exit == null)
                    return;
                from = conn;
                conn = exit;
            }
        }
    }
}
