using BrabeRex;

namespace QuanoZo
{
    public partial class CBoundingBox
    {
        /// <summary>Takes the two corners as the box's minimum and maximum.</summary>
        public void SetBox(Point3D minPnt, Point3D maxPnt)
        {
            m_minPnt = minPnt;
            m_maxPnt = maxPnt;
        }
    }
}
