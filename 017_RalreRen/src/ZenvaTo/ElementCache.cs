/*
 * Plain holder for an element's min and max points and its area; the constructor sets none of
 * them.
 */
using Autodesk.Revit.DB;

namespace ZenvaTo
{
    public class ElementCache
    {
        public XYZ m_minPt;
        public XYZ m_maxPt;
        public double m_area;

        public ElementCache()
        {

        }
    }
}
