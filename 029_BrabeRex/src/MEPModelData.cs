/*
 * Base record for an MEP element. It holds an identity (element id plus an optional link instance
 * id), start and end points, system type and shape, insulation thickness and flags. Its virtual
 * methods give straight-segment defaults: normal and length from the endpoints, an origin install
 * point, no connectors and an Unknown route direction. Fitting subclasses override these defaults.
 * Static helpers order two points along the first axis on which they differ by more than 0.01 and
 * produce a unit direction. MEPDataList and SplittingMEPData are containers: a typed list of
 * records, and three string-keyed line dictionaries.
 */
using System;
using System.Collections.Generic;

namespace BrabeRex
{
    public class MEPModelData
    {
        /// <summary>
        /// The link id starts empty, so IsLinkedMEP is false until a non-empty id is assigned.
        /// </summary>
        public MEPModelData()
        {
            Shape = MEPSystemShape.Unknown;
            Insualthickness = 0;
            LinkInstanceID = "";
            bIgoreInsulation = false;
            bIFCObject = false;
        }
        public string Id
        {
            get { return ElementId; }
            set { ElementId = value; }
        }
        private string ElementId;
        private string m_linkInstanceID;

        public string LinkInstanceID { get { return m_linkInstanceID; } set { m_linkInstanceID = value; } }

        /// <summary>
        /// A linked element's key is the element id followed directly by the link instance id, with
        /// no separator; for example Id "12" and link id "7" give "127". An unlinked element's key
        /// is just the element id.
        /// </summary>
        public string UniqueIdentify()
        {
            if (IsLinkedMEP())
            {
                string LinkInstanceId = m_linkInstanceID;
                return ElementId + LinkInstanceId;
            }
            return ElementId;
        }

        public Point3D StartPoint
        {
            get { return begintPoint; }
            set { begintPoint = value; }
        }

        Point3D begintPoint;
        public Point3D EndPoint
        {
            get { return EdPoint; }
            set { EdPoint = value; }
        }

        Point3D EdPoint;

        public MEPSystem SystemType
        {
            get; set;
        }
        public MEPSystemShape Shape
        {
            get; set;
        }

        private double m_insualThickness;

        public double Insualthickness
        {
            get { return m_insualThickness; }
            set { m_insualThickness = value; }
        }

        /// <summary>
        /// Thicknesses of 0.01 or less count as no insulation; for example 0.005 gives false and
        /// 0.02 gives true.
        /// </summary>
        public bool HasInsualthick()
        {
            bool hasInsu = false;
            if (m_insualThickness > 0.01)
            {
                hasInsu = true;
            }

            return hasInsu;
        }

        public bool IsLinkedMEP()
        {
            bool bLinked = false;
            if (!String.IsNullOrEmpty(m_linkInstanceID))
            {
                bLinked = true;
            }
            return bLinked;
        }

        bool m_bVertical = false;
        public bool bVertical
        {
            get { return m_bVertical; }
            set { m_bVertical = value; }
        }
        public virtual MEPSystemDirection DirectionType()
        {
            MEPSystemDirection dirType = MEPSystemDirection.Horizontal;
            if (m_bVertical)
            {
                dirType = MEPSystemDirection.Vertical;
            }
            return dirType;
        }
        /// <summary>
        /// Applies the static ordering helper to this record's own StartPoint and EndPoint.
        /// </summary>
        public virtual bool GetInternalNormal(ref Vector3D interNormal, ref Point3D interStartPt, ref Point3D interEndPt)
        {
            return GetInternalNormalS(StartPoint, EndPoint, ref interNormal, ref interStartPt, ref interEndPt);
        }
        /// <summary>
        /// Checks X first, then Y, then Z, and uses the first axis on which the points differ by
        /// more than 0.01. The points are swapped when needed so that the start has the smaller
        /// coordinate on that axis. For example, (5,0,0) and (1,2,0) differ on X, so start becomes
        /// (1,2,0) and end (5,0,0), and the vector (4,-2,0) of length about 4.472 normalizes to
        /// about (0.894,-0.447,0). If the points are within 0.01 on every axis, the method returns
        /// false with the points unswapped and interNormal unchanged.
        /// </summary>
        public static bool GetInternalNormalS(Point3D point1, Point3D point2, ref Vector3D interNormal, ref Point3D interStartPt, ref Point3D interEndPt)
        {
            interStartPt = point1;
            interEndPt = point2;
            if (Math.Abs(point1.X - point2.X) > 0.01)
            {
                if (point1.X > point2.X)
                {
                    interStartPt = point2;
                    interEndPt = point1;
                }
            }
            else if (Math.Abs(point1.Y - point2.Y) > 0.01)
            {
                if (point1.Y > point2.Y)
                {
                    interStartPt = point2;
                    interEndPt = point1;
                }
            }
            else if (Math.Abs(point1.Z - point2.Z) > 0.01)
            {
                if (point1.Z > point2.Z)
                {
                    interStartPt = point2;
                    interEndPt = point1;
                }
            }
            else
            {
                return false;
            }

            // At least one axis differs by more than 0.01 on this path, so the length used as
            // divisor below is never zero.
            interNormal = new Vector3D(interEndPt.X - interStartPt.X, interEndPt.Y - interStartPt.Y, interEndPt.Z - interStartPt.Z);

            double sqr = interNormal.Y * interNormal.Y + interNormal.X * interNormal.X + interNormal.Z * interNormal.Z;
            double vecLength = Math.Sqrt(sqr);

            interNormal.X = interNormal.X / vecLength;
            interNormal.Y = interNormal.Y / vecLength;
            interNormal.Z = interNormal.Z / vecLength;

            return true;
        }

        /// <summary>
        /// Returns true only when point1 already comes first under the same axis rule as
        /// GetInternalNormalS, that is, when that method would not swap. It returns false when the
        /// points are reversed or when they lie within 0.01 on every axis.
        /// </summary>
        public static bool IsInternalNormalS(Point3D point1, Point3D point2)
        {
            if (Math.Abs(point1.X - point2.X) > 0.01)
            {
                if (point1.X < point2.X)
                {
                    return true;
                }
            }
            else if (Math.Abs(point1.Y - point2.Y) > 0.01)
            {
                if (point1.Y < point2.Y)
                {
                    return true;
                }
            }
            else if (Math.Abs(point1.Z - point2.Z) > 0.01)
            {
                if (point1.Z < point2.Z)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Not normalized: the vector's length equals MepLength, and a fitting returns its stored
        /// install normal instead.
        /// </summary>
        public virtual Vector3D GetMEPNormal()
        {
            Vector3D normal = new Vector3D(EdPoint.X - begintPoint.X, EdPoint.Y - begintPoint.Y, EdPoint.Z - begintPoint.Z);
            return normal;
        }

        public virtual bool FittingData()
        {
            return false;
        }

        public virtual double MepLength()
        {
            Vector3D normal = new Vector3D(EdPoint.X - begintPoint.X, EdPoint.Y - begintPoint.Y, EdPoint.Z - begintPoint.Z);

            double length = Math.Sqrt(normal.X * normal.X + normal.Y * normal.Y + normal.Z * normal.Z);

            return length;
        }
        /// <summary>
        /// Returns a new origin point on each call; together with the empty setters below, this
        /// means only subclasses actually keep an install point.
        /// </summary>
        public virtual Point3D GetInstallPoint()
        {
            Point3D point = new Point3D(0, 0, 0);
            return point;
        }

        public virtual bool UseFixInstallPos()
        {
            return false;
        }

        public virtual void SetInstallPoint(Point3D pt)
        {

        }

        public virtual void SetInstallNormal(Vector3D normal)
        {

        }
        public virtual MEPFittingRouteDirection GetFittingRouteDirection()
        {
            return MEPFittingRouteDirection.Unknown;
        }

        /// <summary>
        /// Returns null rather than an empty list, so callers must handle null when the element is
        /// not a fitting.
        /// </summary>
        public virtual List<Point3D> GetConnectorPtList()
        {
            return null;
        }

        //是否扣除保温
        bool m_bIgoreInsulation = false;
        public bool bIgoreInsulation
        {
            get { return m_bIgoreInsulation; }
            set { m_bIgoreInsulation = value; }
        }

        bool m_bIFCObject = false;
        public bool bIFCObject
        {
            get { return m_bIFCObject; }
            set { m_bIFCObject = value; }
        }
    }

    /// <summary>
    /// Typed list of MEP records, so any subclass such as pipe, duct or fitting data can be held
    /// together.
    /// </summary>
    [System.Reflection.DefaultMember("Item")]
    public class MEPDataList : List<MEPModelData>
    { }

    /// <summary>
    /// Groups line geometry under string keys into added, modified and deleted sets; the
    /// constructor creates all three dictionaries empty.
    /// </summary>
    public class SplittingMEPData
    {
        public Dictionary<String, Line3D> AddedMEPDatas;
        public Dictionary<String, Line3D> ModifiedMEPDatas;
        public Dictionary<String, Line3D> DeletedMEPDatas;

        public SplittingMEPData()
        {
            AddedMEPDatas = new Dictionary<string, Line3D>();
            ModifiedMEPDatas = new Dictionary<string, Line3D>();
            DeletedMEPDatas = new Dictionary<string, Line3D>();
        }
    }
}
