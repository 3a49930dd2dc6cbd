/*
 * Plain data holders for support recommendations. SHSupportSpacing links a support Guid to the
 * diameter, material and system it fits, with horizontal and vertical spacings for bare and
 * insulated cases. SupportMaterial and SupportSystem each pair an integer id with a LocalName
 * string.
 */
using System;

namespace BrabeRex
{
    // 支吊架推荐的配置
    public class SHSupportSpacing
    {
        public string Guid;                 // 支吊架的Guid
        public string Diameter;				// 适合公称直径
        public string Material;				// 适合材料名称
        /// <summary>
        /// Inside this class the simple name System binds to this field, so framework types
        /// referenced here need global::System qualification.
        /// </summary>
        public string System;				// 生成支吊架的类型，悬臂式、吊杆式或其他
        public double HorSpacing;			// 支吊架水平间距
        public double HorInsSpacing;		// 适合保温层的水平间距
        public double VerSpacing;			// 支吊架垂直间距
        public double VerInsSpacing;		// 适合保温层的垂直间距
    }

    public class SupportMaterial
    {
        private int materialId;
        private string localName;
        public int MaterialId
        {
            get { return materialId; }
            set { materialId = value; }
        }

        public string LocalName
        {
            get { return localName; }
            set { localName = value; }
        }
    }

    public class SupportSystem
    {
        private int systemId;
        private string localName;
        public int SystemId
        {
            get { return systemId; }
            set { systemId = value; }
        }

        public string LocalName
        {
            get { return localName; }
            set { localName = value; }
        }
    }
}
