using System.Collections.Generic;
using System.Xml.Serialization;

namespace BrabeRex
{
    /// <summary>
    /// Content of one output cell in any of three forms; each field may be null.
    /// </summary>
    public class OutCellData
    {
        /// <summary>
		/// The single data value of the cell
		/// </summary>
        public string SingleData;
        /// <summary>
        /// The multi-row data values of the cell
        /// </summary>
        public List<string> MultiRowData;
        /// <summary>
        /// The image data values of the cell
        /// </summary>
        public List<byte> ImageData;
    }
}
