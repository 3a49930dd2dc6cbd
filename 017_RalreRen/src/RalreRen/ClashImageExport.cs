/*
 * Prepares clash elements for image export by drawing their Revit geometry into a native model.
 * The constructor indexes the host document and every Revit link instance, storing each document
 * and its transform under the same key so that linked geometry can be mapped into host
 * coordinates. DrawElementByC3dGeometry sends an element's solids and meshes into the model,
 * clipping the solids by an optional cut solid. GetNearbyElements collects MEP elements within two
 * connection hops of a given element.
 */
using System;
using System.Collections.Generic;
using Welvidor.RevitAPI.Element;
using Autodesk.Revit;
using Autodesk.Revit.DB;

namespace RalreRen
{
    partial class ClashImageExport
    {
        private Document m_doc;
        /// <summary>
        /// Keyed by the link instance's UniqueId. The host document has its own entry.
        /// </summary>
        private Dictionary<string, Document> m_documentList;
        /// <summary>
        /// Uses the same keys as m_documentList, so a document and its transform are looked up
        /// together.
        /// </summary>
        private Dictionary<string, Transform> m_transList;
        private double ScaleValue;
        public ClashImageExport(Document _doc)
        {
            ScaleValue = 30.0;
            m_doc = _doc;

            IList<Element> outerDocE = new FilteredElementCollector(_doc).WherePasses(new ElementClassFilter(typeof(RevitLinkInstance))).ToElements();
            // The null entry stands for the host document. The loop gives it the host Document and
            // the identity transform instead of link data.
            outerDocE.Add(null);
            m_documentList = new Dictionary<string, Document>();
            m_transList = new Dictionary<string, Transform>();
            foreach (Element linkE in outerDocE)
            {
                //几何体在不同的坐标下需要Transform进行坐标转换。
                Transform trans = Transform.Identity;
                string linkDocTitle = "";
                Document linkDoc = _doc;
                if (linkE != null)
                {
                    RevitLinkInstance link = linkE as RevitLinkInstance;
                    linkDocTitle = linkE.UniqueId;
                    linkDoc = link.GetLinkDocument();
                    trans = link.GetTransform();
                }
                // Dictionary.Add throws on a repeated key, so each key may appear only once.
                m_documentList.Add(linkDocTitle, linkDoc);
                m_transList.Add(linkDocTitle, trans);
            }
        }

        /// <summary>
        /// 直接导出几何体
        /// </summary>
        /// <param name="ele"></param>
        /// <param name="gmMain"></param>
        private unsafe void DrawElementByC3dGeometry(Element ele, Transform linkTransform, CGmModel* gmMain, Solid cutSolid)
        {
            // MEP elements are handled entirely by DrawMEPByC3dGeometry. When it returns true, the
            // generic solid and mesh path is skipped.
            if (DrawMEPByC3dGeometry(ele, linkTransform, gmMain))
            {
                return;
            }

            List<Solid> eleSolids = new List<Solid>();
            List<Mesh> eleMesh = new List<Mesh>();
            RevitCommon.GetElementGeometrysByRevit(ele, eleSolids, eleMesh);
            if (eleSolids == null && eleMesh == null)
            {
                return;
            }

            foreach (Solid solid in eleSolids)
            {
                Solid modifySolid = null;

                // When a cut solid is given, each solid is reduced to its intersection with it. If
                // the Boolean operation throws or returns null, the uncut solid is drawn instead,
                // so a failed clip never drops geometry.
                if (cutSolid != null)
                {
                    try
                    {
                        modifySolid = BooleanOperationsUtils.ExecuteBooleanOperation(solid, cutSolid, BooleanOperationsType.Intersect);
                    }
                    catch (Exception)
                    {
                    }
                }

                if (modifySolid == null)
                {
                    modifySolid = solid;
                }

                DrawSolidByC3dGeometry(modifySolid, linkTransform, gmMain);
            }

            // Meshes are drawn unchanged. Only solids are clipped by cutSolid.
            foreach (Mesh mesh in eleMesh)
            {
                DrawMeshByC3dGeometry(mesh, linkTransform, gmMain);
            }
        }

        /// <summary>
        /// Returns the elements reachable from ele through at most two connection hops, keyed by
        /// element id and without ele itself. Only the pipe, duct, cable tray and conduit
        /// categories, with their fittings and insulation, are searched. Any other category, or no
        /// category at all, gives an empty dictionary. Example: pipe A joins fitting B, which joins
        /// pipe C. The result is {B, C}, and A is skipped when it is reached again from B.
        /// </summary>
        private Dictionary<long, Element> GetNearbyElements(Document _doc, Element ele)
        {
            Dictionary<long, Element> nearEleList = new Dictionary<long, Element>();
            Category eleCategory = ele.Category;
            if (eleCategory != null)
            {
                BuiltInCategory builtInCategory = ElemId.GetCategoryValue(eleCategory.Id);
                if (builtInCategory == BuiltInCategory.OST_PipeCurves || builtInCategory == BuiltInCategory.OST_PipeInsulations
                                                                 || builtInCategory == BuiltInCategory.OST_PipeFitting
                                                                 || builtInCategory == BuiltInCategory.OST_DuctCurves
                                                                 || builtInCategory == BuiltInCategory.OST_DuctInsulations
                                                                 || builtInCategory == BuiltInCategory.OST_DuctFitting
                                                                 || builtInCategory == BuiltInCategory.OST_CableTray
                                                                 || builtInCategory == BuiltInCategory.OST_CableTrayFitting
                                                                 || builtInCategory == BuiltInCategory.OST_Conduit
                                                                 || builtInCategory == BuiltInCategory.OST_ConduitFitting)
                {
                    Dictionary<long, Element> connEles = RevitCommon.GetConnectElements(ele);
                    if (connEles != null)
                    {
                        foreach (var connEle in connEles)
                        {
                            if (connEle.Key == ele.Id.IntegerValue)
                            {
                                continue;
                            }

                            // The ContainsKey check removes duplicates when an element is reached
                            // by more than one path.
                            if (!nearEleList.ContainsKey(connEle.Key))
                            {
                                nearEleList.Add(connEle.Key, connEle.Value);
                            }

                            //再次遍历周边
                            foreach (var twiceEle in RevitCommon.GetConnectElements(connEle.Value))
                            {
                                // The second hop often leads back to ele through its neighbour, so
                                // ele is filtered out here as well.
                                if (twiceEle.Key == ele.Id.IntegerValue)
                                {
                                    continue;
                                }

                                if (!nearEleList.ContainsKey(twiceEle.Key))
                                {
                                    nearEleList.Add(twiceEle.Key, twiceEle.Value);
                                }
                            }
                        }
                    }
                }
            }

            // Empty when ele is not in a searched category or has no connections.
            return nearEleList;
        }
    }
}
