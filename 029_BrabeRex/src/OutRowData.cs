/*
 * Holds one output row: a row number kept as text, a map from parameter key to OutCellData, and a
 * list of string lists. The getters return the stored collections themselves, so callers share
 * them and may change them. Nothing is created by default, so RowParas and groupSHIDList start out
 * null.
 */
using System.Collections.Generic;

namespace BrabeRex
{
    public class OutRowData
    {
		/// <summary>
		/// The number of the row
		/// </summary>
		private string m_rowNum;
		private Dictionary<string, OutCellData> m_rowParas;
		private List<List<string>> m_groupSHIDList;

        public string RowNum
        {
            get
            {
                return this.m_rowNum;
            }
            set
            {
                this.m_rowNum = value;
            }
        }

        /// <summary>
        /// The parameter data of the row
        /// </summary>
        public Dictionary<string, OutCellData> RowParas
        {
            get
            {
                return this.m_rowParas;
            }
            set
            {
                this.m_rowParas = value;
            }
        }

         public List<List<string>> groupSHIDList
        {
            get
            {
                return this.m_groupSHIDList;
            }
            set
            {
                this.m_groupSHIDList = value;
            }
        }

    
    }
}
