using Autodesk.Revit.DB;
using Qdraw;

namespace SelvaLin
{
    public partial class GAHUDrawing
    {
        /// <summary>
        /// Draws each enabled air stream's connection as a short duct leaving its side of the box, at the side position
        /// that GetGenericAHUSidePosition gives, one colour a stream.
        /// </summary>
        private void CreateSystemConnectModel(Qdraw.C3dGmodel gmMain)
        {
            CreateConnectionModel(gmMain, m_genericAHUData.IfOutdoorAir, m_genericAHUData.OutdoorAirConnection, System.Drawing.Color.Green);
            CreateConnectionModel(gmMain, m_genericAHUData.IfSupplyAir, m_genericAHUData.SupplyAirConnection, System.Drawing.Color.Blue);
            CreateConnectionModel(gmMain, m_genericAHUData.IfExtractAir, m_genericAHUData.ExtractAirConnection, System.Drawing.Color.Yellow);
            CreateConnectionModel(gmMain, m_genericAHUData.IfExhaustAir, m_genericAHUData.ExhaustAirConnection, System.Drawing.Color.Brown);
        }

        /// <summary>
        /// A connection with no side, no grid cell or no size is not drawn. The duct is as long as the dimension text
        /// is high (a fifth of the unit width).
        /// </summary>
        private void CreateConnectionModel(Qdraw.C3dGmodel gmMain, bool enabled, GenericAHUConnectionData connection, System.Drawing.Color color)
        {
            if (!enabled || connection == null || connection.AHUSide == AHUSideEnum.Unknow || connection.AHUSide == AHUSideEnum.None
                || connection.AHUSideRow < 0 || connection.AHUSideColumn < 0)
            {
                return;
            }

            XYZ ductStartPt = null, ductHeightDir = null, ductLengthDir = null, sideCenterPt = null;
            GAHUUtility.GetGenericAHUSidePosition(connection.AHUSide, connection.AHUSideRow, connection.AHUSideColumn,
                m_genericAHUData.Length, m_genericAHUData.Width, m_genericAHUData.Height,
                ref ductStartPt, ref ductHeightDir, ref ductLengthDir, ref sideCenterPt);
            double ductLength = m_genericAHUData.Width / 5;

            C3dVector vecLength = new C3dVector();
            vecLength.set(ductLengthDir.X, ductLengthDir.Y, ductLengthDir.Z);
            if (connection.IsRectangular && connection.Width > 0 && connection.Height > 0)
            {
                gmMain.addSurfaceColor(color.R, color.G, color.B, 80);
                XYZ centre = ductStartPt + ductLengthDir * (ductLength / 2);
                C3dPoint origin = new C3dPoint();
                origin.set(centre.X, centre.Y, centre.Z);
                C3dVector vecHeight = new C3dVector();
                vecHeight.set(ductHeightDir.X, ductHeightDir.Y, ductHeightDir.Z);
                gmMain.addBox(origin, vecLength, vecHeight, ductLength, connection.Width, connection.Height, (short)1, 0);
            }
            else if (!connection.IsRectangular && connection.Diameter > 0)
            {
                gmMain.addSurfaceColor(color.R, color.G, color.B, 80);
                C3dPoint basePoint = new C3dPoint();
                basePoint.set(ductStartPt.X, ductStartPt.Y, ductStartPt.Z);
                gmMain.addCylinder(basePoint, vecLength, connection.Diameter / 2, ductLength, (short)1, 0);
            }
        }
    }
}
