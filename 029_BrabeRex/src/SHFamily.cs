using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace BrabeRex
{
    /// <summary>
    /// One family as loaded from the database: family data plus its symbols and instances, each
    /// keyed by code. Sorts by mounting kind, then by code.
    /// </summary>
    public class SHFamily : IComparable
    {
        //以下字段是数据库中一个族对应的数据
        private SHFamilyProperty familyData;
        private Dictionary<string, SHSymbolProperty> symbolDataList;
        private Dictionary<string, SHInstanceProperty> instanceDataList;

        public SHFamily()
        {
            familyData = new SHFamilyProperty();
            symbolDataList = new Dictionary<string, SHSymbolProperty>();
            instanceDataList = new Dictionary<string, SHInstanceProperty>();
        }

        public SHFamilyProperty FamilyData
        {
            get { return this.familyData; }
            set { this.familyData = value; }
        }

        public Dictionary<string, SHSymbolProperty> SymbolDataList
        {
            get { return this.symbolDataList; }
            set { this.symbolDataList = value; }
        }

        public Dictionary<string, SHInstanceProperty> InstanceDataList
        {
            get { return this.instanceDataList; }
            set { this.instanceDataList = value; }
        }

        /// <summary>
        /// Each name is tried as a type parameter of symbol strCode first, then as an instance
        /// parameter of instance strCode. It only overwrites existing keys and never adds new ones.
        /// A name found in neither asserts in debug builds and is silently skipped in release
        /// builds.
        /// </summary>
        public void resetParameters(string strCode, Dictionary<string, double> @params)
        {
            string paramName;
            foreach (var param in @params)
            {
                paramName = param.Key;
                if (symbolDataList.ContainsKey(strCode) && symbolDataList[strCode].TypeParameters.ContainsKey(paramName))
                {
                    symbolDataList[strCode].TypeParameters[paramName] = param.Value;
                }
                else if (instanceDataList.ContainsKey(strCode) && instanceDataList[strCode].InstanceParameters.ContainsKey(paramName))
                {
                    instanceDataList[strCode].InstanceParameters[paramName] = param.Value;
                }
                else
                {
                    Debug.Assert(false, strCode + ":" + paramName);
                }
            }
        }
        /// <summary>
        /// Compares this instance with an older instance of the same type and indicates whether this instance precedes, follows or occurs  in the same position in the sort order as the older instance.
        /// </summary>
        /// <param name="obj">An older instance to compare with this instance. </param>
        /// <returns>
        ///   <list >假若 older不存在，则返回1。
        ///    <item>
        ///     Value
        ///     
        ///     Condition
        ///     
        ///     Less than zero
        ///     
        ///     This instance precedes <paramref name="obj"/> in the sort order.
        /// 
        /// </item>
        ///    <item>
        ///     Zero
        ///     
        ///     This instance occurs in the same position in the sort order as <paramref name="obj"/>.
        /// </item>
        ///    <item>
        ///     Greater than zero
        ///     
        ///     This instance follows <paramref name="obj"/> in the sort order.
        /// </item>
        ///   </list>
        /// </returns>
        /// <exception cref="T:System.ArgumentException">
        ///   <paramref name="obj"/> is not the same type as this instance. </exception>
        public virtual int CompareTo(Object obj)
        {
            // The cast runs before the null check. A null cast succeeds, so null still returns 1,
            // but an object of the wrong type throws InvalidCastException here and never reaches
            // the ArgumentException below.
            SHFamily newer = (SHFamily)obj;
            if (obj == null) return 1;
            if (obj.GetType() == typeof(SHFamily))
            {
                SHFamilyProperty newProperty = newer.familyData;
                SHFamilyProperty olderProperty = this.familyData;
                if (olderProperty.InstallMode == newProperty.InstallMode)
                    return olderProperty.Code.CompareTo(newProperty.Code);
                Dictionary<SHInstallMode, int> orderDic = new Dictionary<SHInstallMode, int>();
                orderDic.Add(SHInstallMode.Hanger, 1);
                orderDic.Add(SHInstallMode.Support, 2);
                orderDic.Add(SHInstallMode.AccessorySH, 3);
                orderDic.Add(SHInstallMode.ClampPart, 4);
                orderDic.Add(SHInstallMode.AntiSeismic, 5);
                orderDic.Add(SHInstallMode.RootPart, 6);
                orderDic.Add(SHInstallMode.ConnectPart, 7);
                orderDic.Add(SHInstallMode.Accessory, 8);
                // Order: Hanger 1, Support 2, AccessorySH 3, ClampPart 4, AntiSeismic 5, RootPart
                // 6, ConnectPart 7, Accessory 8. Any mode not in this table always compares as
                // greater, so for such a pair a.CompareTo(b) and b.CompareTo(a) both return 1.
                if (orderDic.ContainsKey(olderProperty.InstallMode) && orderDic.ContainsKey(newProperty.InstallMode) && orderDic[olderProperty.InstallMode] < orderDic[newProperty.InstallMode])
                {
                    return -1;
                }
                return 1;
            }
            else
                throw new ArgumentException("object is not a SHFamily");
        }
    }
    /// <summary>
    /// Represents a collection of SHFamily  the accessing type with each node.
    /// </summary>
    public class SHFamilyList : System.Collections.Generic.List<SHFamily>
    {
        public SHFamilyList() : base()
        {
        }
    }
}

namespace BrabeRex
{
    /// <summary>
    /// Root-point data for one mounting point: the root point, its candidate planes, the reference
    /// point and the level.
    /// </summary>
    public class SHRootInfo
    {
        public SHRootInfo(RootPoint connectPt)
        {
            // NaN marks the level as not yet set. IsRefLevelInit checks for this, because 0 is a
            // valid level.
            RefLevel = double.NaN;
            RootPt = connectPt;
        }
        /// <summary>
        /// Root relevant planes. This is returned from BelviLix
        /// </summary>
        public Dictionary<RootPartType, PlaneReference> AvRootPlanes;
        /// <summary>
        /// Root field shape of the connects the root point
        /// </summary>
        public RootPartType CurRootType;
        /// <summary>
        /// Current Moved reference point
        /// </summary>
        public Point3D RefPoint;
        /// <summary>
        /// The root point returned from BelviLix
        /// </summary>
        public RootPoint RootPt;
        /// <summary>
        /// Direction Type 
        /// </summary>
        public MEPSystemDirection MEPDirctionType;
        public double RefLevel;
        public MEPDataList PipeDatas;

        public bool IsRefLevelInit()
        {
            return !double.IsNaN(RefLevel) ? true : false;
        }
    }
}
