using System;

namespace Welvidor.BelviLix.ViewModels
{

    /// <summary>
    /// Array Layout Data
    /// </summary>
    public class ArrayLayoutData
    {
        /// <summary>
        /// All four sizes are whole millimetres and never negative; the setters below reject
        /// anything under zero.
        /// </summary>
        private int cellHeight;
        private int cellWidth;
        private int boundaryHeight;
        private int boundaryWidth;


        /// <summary>
        /// Constucts Array Layout Data with default values
        /// </summary>
        public ArrayLayoutData()
        {
            // Zero is the one value allowed by every setter, so a default instance is already
            // valid.
            cellHeight = 0;
            cellWidth = 0;
            boundaryHeight = 0;
            boundaryWidth = 0;
        }

        /// <summary>
        /// Constucts Array Layout Data with given values
        /// </summary>
        /// <param name="cellHeight"></param>
        /// <param name="cellWidth"></param>
        /// <param name="boundaryHeight"></param>
        /// <param name="boundaryWidth"></param>
        public ArrayLayoutData(int cellHeight, int cellWidth, int boundaryHeight, int boundaryWidth)
        {
            // Assigns through the properties, not the fields, so a negative argument throws here
            // just as it would on a later set.
            CellHeight = cellHeight;
            CellWidth = cellWidth;
            BoundaryHeight = boundaryHeight;
            BoundaryWidth = boundaryWidth;
        }

        /// <summary>
        /// Cell height in mm
        /// </summary>
        public int CellHeight
        {
            get { return cellHeight; }
            set
            {
                // Zero passes this check, so an empty cell or boundary is accepted and callers
                // must handle it.
                if (value < 0)
                {
                    // Checks run one property at a time in constructor order, so a bad boundary
                    // value throws after the cell sizes are already set.
                    throw new ArgumentException("value is invalid");
                }
                cellHeight = value;
            }
        }
        /// <summary>
        /// Cell width in mm
        /// </summary>
        public int CellWidth
        {
            get { return cellWidth; }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentException("value is invalid");
                }
                cellWidth = value;
            }
        }
        /// <summary>
        /// Boundary height in mm
        /// </summary>
        public int BoundaryHeight
        {
            get { return boundaryHeight; }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentException("value is invalid");
                }
                boundaryHeight = value;
            }
        }
        /// <summary>
        /// Boundary width in mm
        /// </summary>
        public int BoundaryWidth
        {
            get { return boundaryWidth; }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentException("value is invalid");
                }
                boundaryWidth = value;
            }
        }
    }


    /// <summary>
    /// Request Array Layout Data
    /// </summary>
    public class RequestArrayLayoutData
    {
        /// <summary>
        /// Holds the chosen layout option for a request; there is no validation, so any enum value,
        /// defined or not, is kept.
        /// </summary>
        private ArrayLayoutOption arrayLayout;

        /// <summary>
        /// Construct Reqiuest Array Layout Data
        /// </summary>
        /// <param name="arrayLayout"></param>
        public RequestArrayLayoutData(ArrayLayoutOption arrayLayout)
        {
            ArrayLayout = arrayLayout;
        }

        /// <summary>
        /// Array Layout <seealso cref="ArrayLayoutOption"/>
        /// </summary>
        public ArrayLayoutOption ArrayLayout
        {
            get { return arrayLayout; }
            set { arrayLayout = value; }
        }
    }
}
