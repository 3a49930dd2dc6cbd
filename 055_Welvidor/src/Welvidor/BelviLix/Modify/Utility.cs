/*
 * Extension helpers on Revit elements. GetPipeAndFittingByElevation walks the connectors of a
 * starting MEP curve with a horizontal pipe-and-fitting traversal and turns the collected ids back
 * into elements of the same document. isSupportedMEPSegment forwards to OffsetElementsGroupOp.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Modify.ConnectorMgr;

namespace Welvidor.BelviLix.Modify
{
    /// <summary>
    /// 工具类
    /// </summary>
    static class Utility
    {
        /// <summary>
        /// 同一高度的管道和管件查询
        /// </summary>
        /// <param name="pipe">起始管道</param>
        /// <returns>相连的相同高度管道和管件</returns>
        public static List<Element> GetPipeAndFittingByElevation(this Element pipe)
        {
            List<Element> elementArray = new List<Element>();

            MEPCurve mepCurve = pipe as MEPCurve;
            // A start element that is not an MEPCurve yields an empty list rather than null.
            if (null != mepCurve)
            {
                ConnectorMgr.TravelConnectorByHorizontalPipeAndFitting travel = new ConnectorMgr.TravelConnectorByHorizontalPipeAndFitting();
                ConnectorMgr.ConnectorMgrUtility.TraversalConnectorMgr<ConnectorMgr.TravelConnectorByHorizontalPipeAndFitting>(pipe.Document, mepCurve.ConnectorManager, travel);
                foreach (var item in travel.ResultElementIdArray)
                {
                    // Ids are resolved in the starting element's document, in the order the
                    // traversal recorded them.
                    elementArray.Add(pipe.Document.GetElement(item));
                }
            }

            return elementArray;
        }
        /// <summary>Whether the element is a plain duct, pipe, cable tray or conduit segment.</summary>
        public static bool isSupportedMEPSegment(this Element ele) => CalleRia.OffsetElementsGroupOp.isSupportedMEPSegment(ele);
    }

}
