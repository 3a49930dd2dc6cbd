using System.Collections.Generic;
using BrabeRex;
using QuanoZo;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
	/// <summary>
	/// 属性索引与名称
	/// </summary>
	public class UniqueIDNameItem
	{
		/// <summary>
		/// 属性索引与名称
		/// </summary>
		/// <param name="uniqueID">属性索引</param>
		/// <param name="name">属性名称</param>
		public UniqueIDNameItem(string uniqueID, string name)
		{
			UniqueID = uniqueID;
			Name = name;
		}

		/// <summary>
		/// 属性索引
		/// </summary>
		public string UniqueID { get; set; }

		/// <summary>
		/// 属性名称
		/// </summary>
		public string Name { get; set; }
	}

    /// <summary>
    /// 属性索引与名称
    /// </summary>
    public class SystemUniqueIDNameItem
    {
        /// <summary>
        /// 属性索引与名称
        /// </summary>
        /// <param name="uniqueID">属性索引</param>
        /// <param name="name">属性名称</param>
        public SystemUniqueIDNameItem(string uniqueID,string materialID, string name)
        {
            UniqueID = uniqueID;
            MaterialID = materialID;
            Name = name;
            // A new system starts as circular with an empty table list. The insulation dialog then
            // opens on the circle tab with both grids empty and can loop over DefaultDatas without
            // a null check.
            Shape = (int)SH_ENUM_SHAPE.SH_CIRCLE;
            // Saving from the insulation dialog replaces this list with one circle entry and one
            // rectangle entry.
            DefaultDatas = new List<XMLDefaultData>();
        }

        /// <summary>
        /// 属性索引
        /// </summary>
        public string UniqueID { get; set; }

        /// <summary>
        /// 属性Material属性
        /// </summary>
        public string MaterialID { get; set; }

        /// <summary>
        /// 管系名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 管系类型：0 圆形 1 方形
        /// </summary>
        public int Shape { get; set; }

        public string OtherId { get; set; }

        /// <summary>
        /// 管枝与保温厚度的映射数据
        /// </summary>
        public List<XMLDefaultData> DefaultDatas { get; set; }
    }
}
