using System;
using System.Collections;
using System.Collections.Generic;


namespace RalreRen {

    /// <summary>
    /// The store grid value for check clearance height
    /// </summary>
    public class Grid {

        /// <summary>
        /// The row index for grid value
        /// </summary>
        public int m_rowIndex;

        /// <summary>
        /// The Column index for grid value
        /// </summary>
        public int m_columnIndex;

        /// <summary>
        /// Identifies a grid cell by its row and column indexes.
        /// </summary>
        public Grid(int rowIndex, int columnIndex) {
            m_rowIndex = rowIndex;
            m_columnIndex = columnIndex;
        }

        /// <summary>
        /// Two grids are equal when both row and column indexes match.
        /// </summary>
        public override bool Equals(object obj) {
            Grid grid = obj as Grid;

            if (null == grid) {
                return false;
            }

            if (this.m_rowIndex == grid.m_rowIndex && this.m_columnIndex == grid.m_columnIndex) {
                return true;
            }

            return false;
        }

        public override string ToString() {
            // This text is also the hash source in GridComparer; for example, row 2 and column 3
            // give "2 + 3".
            return this.m_rowIndex + " + " + this.m_columnIndex;
        }
    }

    /// <summary>
    /// Custom comparer for grid, override the method Equals and GetHashCode
    /// </summary>
    public class GridComparer : IEqualityComparer<Grid> {

        /// <summary>
        /// Two nulls are equal; null and a non-null grid are not.
        /// </summary>
        public bool Equals(Grid grid1, Grid grid2) {
            if (null == grid1) {
                if (null == grid2) {
                    return true;
                }
                return false;
            }

            if (null != grid2) {
                return grid1.Equals(grid2);
            }

            return false;
        }

        /// <summary>
        /// Hashes the row and column text, so equal grids always get equal hashes in hashed
        /// collections using this comparer.
        /// </summary>
        public int GetHashCode(Grid grid) {
            if (null == grid) {
                return string.Empty.GetHashCode();
            }
            return grid.ToString().GetHashCode();
        }
    }

    /// <summary>
    /// The value info for the grid for check clearance height
    /// </summary>
    public class GridValue {

        /// <summary>
        /// Clearance height
        /// </summary>
        public double m_clearHeight;

        /// <summary>
        /// Offset for region's bottom
        /// </summary>
        public double m_bottomOffset;

        /// <summary>
        /// Offset for region's top
        /// </summary>
        public double m_topOffset;

        /// <summary>
        /// Whether the grid is initialized
        /// </summary>
        public bool m_isInitialized;

        /// <summary>
        /// The grid position
        /// </summary>
        public GridPosition m_gridPosition;

        /// <summary>
        /// Whether the left bottom point is inner of a region
        /// </summary>
        public bool m_isLeftBottomPointInner;

        /// <summary>
        /// Whether the right bottom point is inner of a region
        /// </summary>
        public bool m_isRightBottomPointInner;

        /// <summary>
        /// Whether the right top point is inner of a region
        /// </summary>
        public bool m_isRightTopPointInner;

        /// <summary>
        /// Whether the left top point is inner of a region
        /// </summary>
        public bool m_isLeftTopPointInner;

        /// <summary>
        /// Whether need to update the bottom offset by floor
        /// </summary>
        public bool m_isUpdateBottomByFloor;

        /// <summary>
        /// Whether need to update the top offset by roof and floor
        /// </summary>
        public bool m_isUpdateTopByRoofAndFloor;

        /// <summary>
        /// Starts uninitialized at an undefined position with no corner inside a region and no
        /// updates pending.
        /// </summary>
        public GridValue(double clearHeight, double bottomOffset, double topOffset) {
            this.m_clearHeight = clearHeight;
            this.m_bottomOffset = bottomOffset;
            this.m_topOffset = topOffset;
            this.m_isInitialized = false;
            this.m_gridPosition = GridPosition.UndefinedPosition;
            this.m_isLeftBottomPointInner = false;
            this.m_isRightBottomPointInner = false;
            this.m_isRightTopPointInner = false;
            this.m_isLeftTopPointInner = false;
            this.m_isUpdateBottomByFloor = false;
            this.m_isUpdateTopByRoofAndFloor = false;
        }
    }
}
