using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ZenvaTo;

namespace RalreRen
{
    /// <summary>
    /// Drawing the clash results: the solids of clashing elements painted in the chosen views, hard and soft
    /// in their colours.
    /// </summary>
    public partial class RevitClashManager
    {
        private readonly Dictionary<int, List<View>> m_realTimeViews = new Dictionary<int, List<View>>();

        /// <summary>
        /// The views the clashes are drawn in: the document's view range, else the active view.
        /// </summary>
        public void SetRealTimeViews(UIDocument uidoc)
        {
            Document doc = uidoc.Document;
            List<long> ids = m_clashSettingData.GetViewRange(doc.GetHashCode());
            List<View> views = ids == null ? new List<View>() : ids.Select(id => doc.GetElement(new ElementId(id)) as View).Where(v => v != null).ToList();
            if (views.Count == 0 && doc.ActiveView != null)
            {
                views.Add(doc.ActiveView);
            }
            m_realTimeViews[doc.GetHashCode()] = views;
        }

        private List<View> GetDrawViews(Document doc)
        {
            List<View> views;
            if (!m_realTimeViews.TryGetValue(doc.GetHashCode(), out views))
            {
                views = doc.ActiveView == null ? new List<View>() : new List<View> { doc.ActiveView };
            }
            return views;
        }

        public void ClearAllClashDraw(Document doc)
        {
            ClashDrawInterface.RemoveAllClashDraw(doc);
        }

        public void RemoveClashCacheDraw(Document doc)
        {
            ClashDrawInterface.RemoveAllClashDraw(doc);
        }

        public void DrawAllClashDraw(Document doc)
        {
            DrawClashes(doc, GetClashes(doc));
        }

        /// <summary>
        /// Draws the clashes that involve the changed elements (link id to unique ids).
        /// </summary>
        public void DrawClashDrawInRange(Document doc, List<string> relatedLinks, Dictionary<string, List<string>> relatedElements)
        {
            Dictionary<string, HashSet<string>> objects = relatedElements.ToDictionary(p => p.Key, p => new HashSet<string>(p.Value));
            DrawClashes(doc, GetClashDataBySelectedObjects(doc, objects));
        }

        /// <summary>
        /// Draws only the clashes of the given elements.
        /// </summary>
        public void ShowClashResults(Document doc, Dictionary<string, HashSet<string>> linkToObjectIds)
        {
            ClearAllClashDraw(doc);
            DrawClashes(doc, GetClashDataBySelectedObjects(doc, linkToObjectIds));
        }

        private void DrawClashes(Document doc, List<SingleClash> clashes)
        {
            ConfigureData config = m_clashSettingData.GetConfigureData(doc.GetHashCode());
            if (config == null)
            {
                config = new ConfigureData();
                m_clashSettingData.SetConfigureData(doc.GetHashCode(), config);
            }
            ClashDrawInterface.InitClashResultDrawStyleInTransaction(doc, config);
            foreach (View view in GetDrawViews(doc))
            {
                foreach (SingleClash clash in clashes)
                {
                    foreach (Solid solid in GetSolids(doc, clash.m_linkId1, clash.m_objectId1).Concat(GetSolids(doc, clash.m_linkId2, clash.m_objectId2)))
                    {
                        ClashDrawInterface.DrawElementSolid(doc, view, solid, clash.m_bHardClash, m_clashSettingData);
                    }
                }
            }
        }

        /// <summary>
        /// The solids of an element in host coordinates.
        /// </summary>
        private static List<Solid> GetSolids(Document doc, string linkId, string objectId)
        {
            Dictionary<string, Document> documents = GetDocuments(doc);
            Document source;
            Element element = documents.TryGetValue(linkId, out source) ? source.GetElement(objectId) : null;
            List<Solid> solids = new List<Solid>();
            if (element == null)
            {
                return solids;
            }
            RevitCommon.GetElementGeometrysByRevit(element, solids, new List<Mesh>());
            Transform transform = GetLinkTransform(doc, linkId);
            return transform.IsIdentity ? solids : solids.Select(s => SolidUtils.CreateTransformed(s, transform)).ToList();
        }

        private static BoundingBoxXYZ GetBox(Document doc, string linkId, string objectId)
        {
            BoundingBoxXYZ box = null;
            foreach (Solid solid in GetSolids(doc, linkId, objectId))
            {
                BoundingBoxXYZ b = new SolidBoundingBox(solid).m_boundingBox;
                box = box == null ? b : new BoundingBoxXYZ
                {
                    Min = new XYZ(Math.Min(box.Min.X, b.Min.X), Math.Min(box.Min.Y, b.Min.Y), Math.Min(box.Min.Z, b.Min.Z)),
                    Max = new XYZ(Math.Max(box.Max.X, b.Max.X), Math.Max(box.Max.Y, b.Max.Y), Math.Max(box.Max.Z, b.Max.Z)),
                };
            }
            return box;
        }

        /// <summary>
        /// The centre of where the two elements' boxes meet (of the gap between them for a soft clash).
        /// </summary>
        public XYZ GetClashCenterPoint(Document doc, string linkId1, string objectId1, string linkId2, string objectId2)
        {
            BoundingBoxXYZ a = GetBox(doc, linkId1, objectId1), b = GetBox(doc, linkId2, objectId2);
            if (a == null || b == null)
            {
                return null;
            }
            double Mid(double aMin, double aMax, double bMin, double bMax) => (Math.Max(aMin, bMin) + Math.Min(aMax, bMax)) / 2;
            return new XYZ(Mid(a.Min.X, a.Max.X, b.Min.X, b.Max.X), Mid(a.Min.Y, a.Max.Y, b.Min.Y, b.Max.Y), Mid(a.Min.Z, a.Max.Z, b.Min.Z, b.Max.Z));
        }

        /// <summary>
        /// Paints the element's oriented boxes, its solids' own boxes, in the active view.
        /// </summary>
        public void ShowOBB(Document doc, string linkId, string objectId)
        {
            foreach (Solid solid in GetSolids(doc, linkId, objectId))
            {
                ClashDrawInterface.DrawElementSolid(doc, doc.ActiveView, BoxSolid(new SolidBoundingBox(solid).m_boundingBox), true, m_clashSettingData);
            }
        }

        /// <summary>
        /// Paints the element's box along the model axes in the active view.
        /// </summary>
        public void ShowAABB(Document doc, string linkId, string objectId)
        {
            BoundingBoxXYZ box = GetBox(doc, linkId, objectId);
            if (box != null)
            {
                ClashDrawInterface.DrawElementSolid(doc, doc.ActiveView, BoxSolid(box), true, m_clashSettingData);
            }
        }

        private static Solid BoxSolid(BoundingBoxXYZ box)
        {
            XYZ a = box.Min, b = new XYZ(box.Max.X, box.Min.Y, box.Min.Z), c = new XYZ(box.Max.X, box.Max.Y, box.Min.Z), d = new XYZ(box.Min.X, box.Max.Y, box.Min.Z);
            CurveLoop loop = CurveLoop.Create(new List<Curve> { Line.CreateBound(a, b), Line.CreateBound(b, c), Line.CreateBound(c, d), Line.CreateBound(d, a) });
            return GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop> { loop }, XYZ.BasisZ, Math.Max(box.Max.Z - box.Min.Z, 1e-3));
        }

        /// <summary>
        /// Runs the clash test on the document's settings and draws the result.
        /// </summary>
        public void TestClashElements(Document doc)
        {
            UpdateDatabaseWithoutSetting(doc, false);
            DrawAllClashDraw(doc);
        }

        /// <summary>
        /// Takes the categories and families that the dialog's trees chose for the document.
        /// </summary>
        public void UpdateCategoryAndFamilyInDoc(Document doc, TreeFilterCollector treeFilterCollector)
        {
            m_clashSettingData.SetTreeFilterCollector(treeFilterCollector, doc.GetHashCode());
        }

        /// <summary>
        /// Tests the pairs again after the setting on builders-work openings changed.
        /// </summary>
        public void ResetClashPairOfBuildersworkOpenings(Document doc)
        {
            DocumentClashes clashes;
            if (m_documents.TryGetValue(doc.GetHashCode(), out clashes))
            {
                RunClashTest(doc, clashes);
            }
        }

        /// <summary>
        /// Takes the builders-work openings out of the document's clash database.
        /// </summary>
        public void RemoveClashDBForBuildersworkOpenings(Document doc)
        {
            DocumentClashes clashes;
            if (!m_documents.TryGetValue(doc.GetHashCode(), out clashes))
            {
                return;
            }
            Dictionary<string, Document> documents = GetDocuments(doc);
            foreach (ClashItem item in clashes.m_items.ToList())
            {
                Document source;
                Element element = documents.TryGetValue(item.m_linkId, out source) ? source.GetElement(item.m_objectId) : null;
                if (element != null && RevitCommon.IsMagiBuildersworkOpenings(element))
                {
                    RemoveElement(clashes, item.m_linkId, item.m_objectId);
                }
            }
            RunClashTest(doc, clashes);
        }
    }
}
