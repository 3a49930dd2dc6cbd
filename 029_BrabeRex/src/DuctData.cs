/*
 * Describes rectangular duct, cable tray/conduit and general rectangular elements as subclasses of
 * MEPModelData, each constructor fixing the system type and shape after the base constructor has
 * run. The two fitting subclasses override the base virtuals so that normal, length, install
 * point, route direction and connector points come from stored fields rather than from StartPoint
 * and EndPoint, and FittingData returns true for them. The stored values must be assigned before
 * they are read through the overrides; until then connectorList is null and FittingLength is 0.
 */
using System.Collections.Generic;

namespace BrabeRex
{
    /// <summary>
    /// Ventilation duct of rectangular section; the base constructor runs first and sets Shape to
    /// Unknown, which this constructor then replaces with Rectangle.
    /// </summary>
    public class DuctData : MEPModelData
    {
        public DuctData()
        {
            SystemType = MEPSystem.Ventilation;
            Shape = MEPSystemShape.Rectangle;
        }
        /// <summary>
        /// Width and Height each pair a scalar size with a direction vector; the setters store both
        /// as given, without normalizing the vector or checking it against the size.
        /// </summary>
        private double m_width;
        private Vector3D m_widthVec;

        private double m_height;
        private Vector3D m_heightVec;
        private double m_thickness;

        public double Width
        {
            get { return m_width; }
            set { m_width = value; }
        }

        public Vector3D WidthVec
        {
            get { return m_widthVec; }
            set { m_widthVec = value; }
        }

        public double Height
        {
            get { return m_height; }
            set { m_height = value; }
        }

        public Vector3D HeightVec
        {
            get { return m_heightVec; }
            set { m_heightVec = value; }
        }

        public double Thickness
        {
            get { return m_thickness; }
            set { m_thickness = value; }
        }
    }

    /// <summary>
    /// Duct fitting whose geometry is set directly: its overrides return stored fields instead of
    /// values derived from the start and end points.
    /// </summary>
    public class DuctFittingData : DuctData
    {
        /// <summary>
        /// Returned as is by GetFittingRouteDirection; it is not initialized here, so it holds the
        /// enum default until assigned.
        /// </summary>
        public MEPFittingRouteDirection fittingDirection;
        private List<Point3D> m_connectorList;
        /// <summary>
        /// GetConnectorPtList returns this same list reference, so changes made through either one
        /// are seen by the other.
        /// </summary>
        public List<Point3D> connectorList
        {
            get { return m_connectorList; }
            set { m_connectorList = value; }
        }

        private Point3D m_installPoint;
        public Point3D InstallPoint
        {
            get { return m_installPoint; }
            set { m_installPoint = value; }
        }

        private Vector3D m_installNormal;
        public Vector3D InstallNormal
        {
            get { return m_installNormal; }
            set { m_installNormal = value; }
        }

        /// <summary>
        /// Starting at 0 means MepLength reports 0 for a fitting until FittingLength is assigned,
        /// instead of the base class's distance between the endpoints.
        /// </summary>
        private double m_fittingLength = 0;
        public double FittingLength
        {
            get { return m_fittingLength; }
            set { m_fittingLength = value; }
        }
        /// <summary>
        /// The install normal is returned as stored, so unlike the base version it is not derived
        /// from EndPoint minus StartPoint; InstallNormal and SetInstallNormal write the same field.
        /// </summary>
        public override Vector3D GetMEPNormal()
        {
            return m_installNormal;
        }
        public override bool FittingData()
        {
            return true;
        }
        public override double MepLength()
        {
            return m_fittingLength;
        }

        public override Point3D GetInstallPoint()
        {
            return m_installPoint;
        }
        /// <summary>
        /// Writes the same field as the InstallPoint setter; the base version of this method does
        /// nothing.
        /// </summary>
        public override void SetInstallPoint(Point3D pt)
        {
            m_installPoint = pt;
        }
        public override void SetInstallNormal(Vector3D normal)
        {
            m_installNormal = normal;
        }
        /// <summary>
        /// Reads the flag through the base bVertical property and gives the same result as the base
        /// implementation: Vertical when the flag is set, otherwise Horizontal.
        /// </summary>
        public override MEPSystemDirection DirectionType()
        {
            MEPSystemDirection dirType = MEPSystemDirection.Horizontal;
            if (base.bVertical == true)
            {
                dirType = MEPSystemDirection.Vertical;
            }
            return dirType;
        }
        public override MEPFittingRouteDirection GetFittingRouteDirection()
        {
            return fittingDirection;
        }
        public override List<Point3D> GetConnectorPtList()
        {
            return m_connectorList;
        }
    }

	/// <summary>
	/// Electrical cable tray or conduit record with a rectangular shape; besides the outer size it
	/// stores Dn, inner width and height, an inner center point and a current value, none of which
	/// are validated or derived from one another.
	/// </summary>
	public class CableTrayConduitBaseData : MEPModelData
    {
		public CableTrayConduitBaseData()
        {
			SystemType = MEPSystem.Electrical;
            Shape = MEPSystemShape.Rectangle;
        }

		private double m_width;
		private Vector3D m_widthVec;

		private double m_dn;

		private double m_height;
		private Vector3D m_heightVec;
		private double m_widthIn;
		private double m_heightIn;
		private Point3D m_center;
		private double m_current;

		public double Width
        {
            get { return m_width; }
            set { m_width = value; }
        }

        public Vector3D WidthVec
        {
            get { return m_widthVec; }
            set { m_widthVec = value; }
        }

		public double Dn
        {
            get { return m_dn; }
            set { m_dn = value; }
        }
		
        public double Height
        {
            get { return m_height; }
            set { m_height = value; }
        }

        public Vector3D HeightVec
        {
            get { return m_heightVec; }
            set { m_heightVec = value; }
        }

		public double WidthIn
        {
            get { return m_widthIn; }
            set { m_widthIn = value; }
        }
		public double HeightIn
        {
            get { return m_heightIn; }
            set { m_heightIn = value; }
        }
		public Point3D CenterPtInner
        {
            get { return m_center; }
            set { m_center = value; }
        }
		public double Current
        {
            get { return m_current; }
            set { m_current = value; }
        }
	
    }

    /// <summary>
    /// Cable tray or conduit fitting; its members and overrides are the same as those of
    /// DuctFittingData, only built on the electrical base class.
    /// </summary>
    public class CableTrayConduitFittingData : CableTrayConduitBaseData
    {
        public MEPFittingRouteDirection fittingDirection;
        private List<Point3D> m_connectorList;
        public List<Point3D> connectorList
        {
            get { return m_connectorList; }
            set { m_connectorList = value; }
        }

        private Point3D m_installPoint;
        public Point3D InstallPoint
        {
            get { return m_installPoint; }
            set { m_installPoint = value; }
        }

        private Vector3D m_installNormal;
        public Vector3D InstallNormal
        {
            get { return m_installNormal; }
            set { m_installNormal = value; }
        }

        /// <summary>
        /// Defaults to 0, so MepLength returns 0 until a length is assigned.
        /// </summary>
        private double m_fittingLength = 0;
        public double FittingLength
        {
            get { return m_fittingLength; }
            set { m_fittingLength = value; }
        }
        public override Vector3D GetMEPNormal()
        {
            return m_installNormal;
        }
        public override bool FittingData()
        {
            return true;
        }
        public override double MepLength()
        {
            return m_fittingLength;
        }
        public override Point3D GetInstallPoint()
        {
            return m_installPoint;
        }
        public override void SetInstallPoint(Point3D pt)
        {
            m_installPoint = pt;
        }
        public override void SetInstallNormal(Vector3D normal)
        {
            m_installNormal = normal;
        }
        /// <summary>
        /// Vertical when the inherited bVertical flag is set, otherwise Horizontal.
        /// </summary>
        public override MEPSystemDirection DirectionType()
        {
            MEPSystemDirection dirType = MEPSystemDirection.Horizontal;
            if (base.bVertical == true)
            {
                dirType = MEPSystemDirection.Vertical;
            }
            return dirType;
        }
        public override MEPFittingRouteDirection GetFittingRouteDirection()
        {
            return fittingDirection;
        }
        public override List<Point3D> GetConnectorPtList()
        {
            return m_connectorList;
        }
    }

    /// <summary>
    /// Rectangular element that is not tied to one system: SystemType is set to All instead of a
    /// specific system.
    /// </summary>
    public class GeneralRectData : MEPModelData
    {
        public GeneralRectData()
        {
            SystemType = MEPSystem.All;
            Shape = MEPSystemShape.Rectangle;
        }
        private double m_width;
        private Vector3D m_widthVec;

        private double m_height;
        private Vector3D m_heightVec;
        private double m_thickness;

        public double Width
        {
            get { return m_width; }
            set { m_width = value; }
        }

        public Vector3D WidthVec
        {
            get { return m_widthVec; }
            set { m_widthVec = value; }
        }

        public double Height
        {
            get { return m_height; }
            set { m_height = value; }
        }

        public Vector3D HeightVec
        {
            get { return m_heightVec; }
            set { m_heightVec = value; }
        }

        public double Thickness
        {
            get { return m_thickness; }
            set { m_thickness = value; }
        }
    }
}
