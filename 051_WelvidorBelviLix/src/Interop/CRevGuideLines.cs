// BelviLix element and calculation layer (Welvidor.BelviLix): guide lines: detail lines drawn in the active view from a point, one every angle step, to pick directions against; each drawing and deletion is its own transaction.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevGuideLines
    {
        private readonly Document m_document;
        private readonly List<ElementId> m_lines = new List<ElementId>();
        private bool m_bothWays;
        private bool m_inViewPlane = true;
        private double m_length = 4.0;
        private double m_gap;
        private double m_angleStep = 90.0;

        public CRevGuideLines(Document document)
        {
            m_document = document;
        }

        /// <summary>
        /// bothWays: each line runs both ways from the point; inViewPlane: the lines lie in the
        /// active view's plane (else the XY plane); length and gap (from the point) in feet; the
        /// angle step in degrees.
        /// </summary>
        public void init(bool bothWays, bool inViewPlane, double length, double gap, double angleStep)
        {
            m_bothWays = bothWays;
            m_inViewPlane = inViewPlane;
            m_length = length;
            m_gap = gap;
            m_angleStep = angleStep;
        }

        public void drawGuideLines(XYZ origin)
        {
            View view = m_document.ActiveView;
            XYZ x = m_inViewPlane ? view.RightDirection : XYZ.BasisX;
            XYZ y = m_inViewPlane ? view.UpDirection : XYZ.BasisY;
            using (var transaction = new Transaction(m_document, "Guide lines"))
            {
                transaction.Start();
                for (double angle = 0; angle < 360 - 1e-9; angle += Math.Max(m_angleStep, 1))
                {
                    double radians = angle * Math.PI / 180;
                    XYZ direction = x.Multiply(Math.Cos(radians)).Add(y.Multiply(Math.Sin(radians)));
                    XYZ start = m_bothWays ? origin.Subtract(direction.Multiply(m_length)) : origin.Add(direction.Multiply(m_gap));
                    m_lines.Add(m_document.Create.NewDetailCurve(view, Line.CreateBound(start, origin.Add(direction.Multiply(m_length)))).Id);
                }
                transaction.Commit();
            }
        }

        public void deleteGuideLines()
        {
            if (m_lines.Count == 0) return;
            using (var transaction = new Transaction(m_document, "Guide lines"))
            {
                transaction.Start();
                m_document.Delete(m_lines.Where(id => m_document.GetElement(id) != null).ToList());
                transaction.Commit();
            }
            m_lines.Clear();
        }
    }
}
