/*
 * Describes circular piping elements as MEPModelData subclasses. PipeFittingData overrides the
 * base virtuals so that normal, length, install point, route direction and connectors come from
 * fields the caller assigns. Unlike the duct and cable tray fittings, it also overrides
 * UseFixInstallPos through its own flag.
 */
using System.Collections.Generic;

namespace BrabeRex
{
    /// <summary>
    /// Piping system with a circular section, which replaces the Unknown shape set by the base
    /// constructor.
    /// </summary>
    public class PipeData : MEPModelData
    {
        public PipeData()
        {
            SystemType = MEPSystem.Piping;
            Shape = MEPSystemShape.Circle;
        }

        private double m_dn;
        private double m_outDiameter;
        private double m_thickness;

        public double Dn
        {
            get { return m_dn; }
            set { m_dn = value; }
        }

        public double OutDiameter
        {
            get { return m_outDiameter; }
            set { m_outDiameter = value; }
        }

        public double Thickness
        {
            get { return m_thickness; }
            set { m_thickness = value; }
        }
    }

    /// <summary>
    /// Pipe fitting whose geometry comes from assigned fields; connectorList stays null and
    /// FittingLength stays 0 until they are set.
    /// </summary>
    public class PipeFittingData : PipeData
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
        /// Exposed through UseFixInstallPos, which returns false in the base class. It starts false
        /// here as well, so a fixed install position applies only after this flag is set.
        /// </summary>
        private bool m_bUseInstallPos = false;
        public bool bUseInstallPos
        {
            get { return m_bUseInstallPos; }
            set { m_bUseInstallPos = value; }
        }

        private double m_fittingLength = 0;
        public double FittingLength
        {
            get { return m_fittingLength; }
            set { m_fittingLength = value; }
        }
        /// <summary>
        /// Returns the stored install normal instead of EndPoint minus StartPoint.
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
        public override bool UseFixInstallPos()
		{
	        return m_bUseInstallPos;
        }
    }
}
