using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;

namespace RalreRen
{
    /// <summary>
    /// The grids of one clearance grid analysis: a square cell size from a corner, and a value per grid.
    /// The grid's position says whether its corners lie inside the room made from the exterior walls.
    /// </summary>
    public class GridClearHeightAnalysisContainer
    {
        public XYZ m_origin;
        public double m_gridSize;
        public Dictionary<Grid, GridValue> m_grids = new Dictionary<Grid, GridValue>(new GridComparer());

        public GridClearHeightAnalysisContainer(XYZ origin, double gridSize)
        {
            m_origin = origin;
            m_gridSize = gridSize;
        }

        /// <summary>
        /// Marks each corner of each grid as inside or outside the room, tested at the given height; a grid
        /// with all corners inside is inner, one with none inside outer.
        /// </summary>
        public void UpdateGridPosition(Room room, double height)
        {
            foreach (KeyValuePair<Grid, GridValue> pair in m_grids)
            {
                double x = m_origin.X + pair.Key.m_columnIndex * m_gridSize, y = m_origin.Y + pair.Key.m_rowIndex * m_gridSize;
                GridValue v = pair.Value;
                v.m_isLeftBottomPointInner = room.IsPointInRoom(new XYZ(x, y, height));
                v.m_isRightBottomPointInner = room.IsPointInRoom(new XYZ(x + m_gridSize, y, height));
                v.m_isRightTopPointInner = room.IsPointInRoom(new XYZ(x + m_gridSize, y + m_gridSize, height));
                v.m_isLeftTopPointInner = room.IsPointInRoom(new XYZ(x, y + m_gridSize, height));
                bool any = v.m_isLeftBottomPointInner || v.m_isRightBottomPointInner || v.m_isRightTopPointInner || v.m_isLeftTopPointInner;
                v.m_gridPosition = any ? GridPosition.InnerPosition : GridPosition.OuterPosition;
            }
        }

        /// <summary>
        /// Marks every grid as inside, when no room could be made to test against.
        /// </summary>
        public void SetAllGridsInnerPosition()
        {
            foreach (GridValue v in m_grids.Values)
            {
                v.m_isLeftBottomPointInner = v.m_isRightBottomPointInner = v.m_isRightTopPointInner = v.m_isLeftTopPointInner = true;
                v.m_gridPosition = GridPosition.InnerPosition;
            }
        }
    }
}
