using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace RalreRen
{
    partial class RevitRubberPick
    {
        /// <summary>
        /// The model point under a window point, moved along the view direction onto the sketch plane;
        /// null without a plane.
        /// </summary>
        protected static XYZ GetProjectPointOnSketchPlane(UIDocument uidoc, SketchPlane sketchPlane, System.Drawing.Point windowPt)
        {
            return GetProjectPointOnSketchPlane(uidoc, sketchPlane, GetModelPosFromWindowPos(uidoc, windowPt));
        }

        protected static XYZ GetProjectPointOnSketchPlane(UIDocument uidoc, SketchPlane sketchPlane, XYZ modelPt)
        {
            if (sketchPlane == null || modelPt == null)
            {
                return null;
            }
            Plane plane = sketchPlane.GetPlane();
            XYZ viewDirection = uidoc.Document.ActiveView.ViewDirection;
            double along = viewDirection.DotProduct(plane.Normal);
            // A view looking along the plane gives the point's foot on the plane instead.
            XYZ direction = System.Math.Abs(along) < 1e-9 ? plane.Normal : viewDirection;
            double t = (plane.Origin - modelPt).DotProduct(plane.Normal) / direction.DotProduct(plane.Normal);
            return modelPt + direction * t;
        }
    }

    /// <summary>
    /// Helpers of the rubber-band picking.
    /// </summary>
    static class Utils
    {
        /// <summary>The open view window of the active view.</summary>
        public static UIView getPickedUIView(UIDocument uidoc)
        {
            ElementId activeId = uidoc.Document.ActiveView.Id;
            foreach (UIView uiView in uidoc.GetOpenUIViews())
            {
                if (uiView.ViewId == activeId)
                {
                    return uiView;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Something drawn while a rubber-band pick follows the mouse.
    /// </summary>
    interface IRubberDraw
    {
        void UpdatePosition(XYZ position);

        void Stop();
    }

    /// <summary>
    /// Picks a point with rubber-band drawings following the mouse.
    /// </summary>
    class MagiRubberInterface : RevitRubberPick
    {
        public static XYZ PickPoint(UIDocument uidoc, string statusPrompt, XYZ startPoint, SketchPlane sketchPlane, List<IRubberDraw> datas)
        {
            return PickPoint(uidoc, statusPrompt, sketchPlane,
                position => { foreach (IRubberDraw d in datas) d.UpdatePosition(position); },
                () => { foreach (IRubberDraw d in datas) d.Stop(); });
        }
    }

    /// <summary>
    /// The rectangle from the first picked corner to the mouse, as model lines on the sketch plane.
    /// </summary>
    class RubbleDrawRectangle : IRubberDraw
    {
        private readonly Document m_doc;
        private readonly SketchPlane m_sketchPlane;
        private readonly XYZ m_firstCorner;
        private readonly List<ElementId> m_lines = new List<ElementId>();

        public RubbleDrawRectangle(Document doc, SketchPlane sketchPlane, XYZ firstCorner)
        {
            m_doc = doc;
            m_sketchPlane = sketchPlane;
            m_firstCorner = firstCorner;
        }

        public void UpdatePosition(XYZ position)
        {
            Stop();
            if (position == null) return;
            Plane plane = m_sketchPlane.GetPlane();
            XYZ d = position - m_firstCorner;
            XYZ a = m_firstCorner + plane.XVec * d.DotProduct(plane.XVec);
            XYZ b = m_firstCorner + plane.YVec * d.DotProduct(plane.YVec);
            XYZ[] corners = { m_firstCorner, a, position, b };
            for (int i = 0; i < 4; i++)
            {
                XYZ p = corners[i], q = corners[(i + 1) % 4];
                if (p.DistanceTo(q) < 1e-6) continue;
                m_lines.Add(m_doc.Create.NewModelCurve(Line.CreateBound(p, q), m_sketchPlane).Id);
            }
        }

        public void Stop()
        {
            foreach (ElementId id in m_lines) m_doc.Delete(id);
            m_lines.Clear();
        }
    }
}
