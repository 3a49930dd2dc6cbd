using System.Collections.Generic;

namespace QuanoZo
{
    /// <summary>
    /// Corner of a section outline with a height value; as a struct it is copied on assignment, so
    /// set changes only the copy it is called on.
    /// </summary>
    public struct CornerPoint
    {
        public CornerPoint(double x, double y, double z, double hight)
        {
            X = x;
            Y = y;
            Z = z;
            Hight = hight;
        }
        public void set(double x, double y, double z, double h)
        {
            X = x;
            Y = y;
            Z = z;
            Hight = h;
        }
        public double X;
        public double Y;
        public double Z;
        public double Hight;
    }
    /// <summary>
    /// Section outline, either a circle given by centre, radius and normal, or a polygon given by
    /// corner points and normal. Radius and centre are unset for polygons, and points are unset for
    /// circles.
    /// </summary>
    public class CSectionProfile
    {
        public CSectionProfile(BrabeRex.Point3D centerPoint, double radius, BrabeRex.Vector3D planeNormal)
        {
            m_centerPoint = centerPoint;
            m_radius = radius;
            m_planeNormal = planeNormal;
            m_isCircle = true;
            m_isCutProfile = false;
        }

        public CSectionProfile(List<CornerPoint> pointList, BrabeRex.Vector3D planeNormal)
        {
            m_pointList = pointList;
            m_planeNormal = planeNormal;
            m_isCircle = false;
            m_isCutProfile = false;
        }
        public void SetPointList(List<CornerPoint> pointList)
        {
            m_pointList = pointList;
        }
        public List<CornerPoint> GetPointList()
        {
            return m_pointList;
        }
        public BrabeRex.Vector3D GetPlaneNormal()
        {
            return m_planeNormal;
        }
        public double GetCirleRadius()
        {
            return m_radius;
        }
        public BrabeRex.Point3D GetCenterPoint()
        {
            return m_centerPoint;
        }
        public bool IsCircle()
        {
            return m_isCircle;
        }
        public bool m_isCutProfile;

        private List<CornerPoint> m_pointList;
        private BrabeRex.Vector3D m_planeNormal;

        private bool m_isCircle;
        private double m_radius;
        private BrabeRex.Point3D m_centerPoint;
    }
    public partial class GenSectionProperties
    {
        /// <summary>
        /// A null curve leaves the profile null; a curve that is not a line, circle or rectangle
        /// leaves it unassigned as well. Section values always start at zero.
        /// </summary>
        public unsafe GenSectionProperties(CQmrProfileCurve* curve)
        {
            if (curve == null)
            {
                m_pSectionProfile = null;
            }
            else if (ProfileCurveInterop.GetCurveType(curve) == CurveType2D.Line)
            {
                GetPointListFromCurve(curve);
            }
            else if (ProfileCurveInterop.IsCircle(curve))
            {
                GetPointListFromCircle(curve);
            }
            else if (ProfileCurveInterop.IsRectangle(curve)) //矩形
            {
                GetPointListFromRecAngle(curve);
            }
            m_Area = 0;
            m_Ax = 0;
            m_Ay = 0; //dist to local y axis, can be pos or negative
            m_Ix = 0; //local x axis
            m_Iy = 0; //local y axis
            m_Ixy = 0; //centroidal product of inertia, only used for Angles and Z section
        }

        /// <summary>
        /// Takes the profile as given; section values start at zero and are filled in by later
        /// calculation.
        /// </summary>
        public GenSectionProperties(CSectionProfile sectionProfile)
        {
            m_pSectionProfile = sectionProfile;
            m_Area = 0;
            m_Ax = 0;
            m_Ay = 0; //dist to local y axis, can be pos or negative
            m_Ix = 0; //local x axis
            m_Iy = 0; //local y axis
            m_Ixy = 0; //centroidal product of inertia, only used for Angles and Z section
        }
        CSectionProfile m_pSectionProfile;
        double m_Area;
        double m_Ax;
        double m_Ay; //dist to local y axis, can be pos or negative
        BrabeRex.Point3D m_Centroid;
        double m_Ix; //local x axis
        double m_Iy; //local y axis
        double m_Ixy; //centroidal product of inertia, only used for Angles and Z section
    }
}
