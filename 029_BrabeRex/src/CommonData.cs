/*
 * Holds the plain data carriers for connection work: 3D points and lines, root, insert, joint,
 * assembly and connect points, building levels, and beam and column section parameters. A
 * serializable bolt layout hierarchy reports bolt counts and plate sizes, and RootInstallInfo
 * picks and builds a concrete layout from a connection mode plus either an existing layout or a
 * layout mode. ShRootInstallInfo wraps one RootInstallInfo with root position data. Most types are
 * field holders whose properties pass values straight through with no validation. Fields marked
 * OptionalField with a version number may be absent from older serialized streams and then
 * deserialize to their default values.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace BrabeRex
{
    /// <summary>
    /// Value type, so every assignment, property read or argument pass yields a copy of the three
    /// coordinates.
    /// </summary>
    [Serializable]
    public struct Point3D
    {
        public double X, Y, Z;
        public Point3D(double x, double y, double z)
        {
            this.X = x;
            this.Y = y;
            this.Z = z;
        }
        /// <summary>
        /// Overwrites all three coordinates in place; called on a copy, such as one returned by a
        /// property getter, it changes only that temporary copy.
        /// </summary>
        public void set(double x, double y, double z)
        {
            this.X = x;
            this.Y = y;
            this.Z = z;
        }
    }

    /// <summary>
    /// Stores its two endpoints by value, so later edits to the source points do not move the line.
    /// </summary>
    public class Line3D
    {
        public Point3D StartPt;
        public Point3D EndPt;
        public Line3D(Point3D pt1, Point3D pt2)
        {
            this.StartPt = pt1;
            this.EndPt = pt2;
        }
    }

    /// <summary>
    /// 基准点
    /// </summary>
    public class RootPoint
    {
        /// <summary>
        /// Backing fields for the properties below; m_op backs PickDiameter, and m_roottypes starts
        /// as an empty list so RootPartTypes is not null unless a caller sets it to null.
        /// </summary>
        private Point3D m_pt = new Point3D();
        private Vector3D m_dir = new Vector3D();
        private string m_code;
        private string m_subCode;
        private int m_partno;
        private ConnectTypeCode m_roottype;
        private List<RootPartType> m_roottypes = new List<RootPartType>();
        private ConnectOrientType m_orientType;
        private DirectionRelation m_direction;
        private bool m_bsame;
        private bool m_bproj;
        private double m_op;
        private bool m_bcalcLTRT;
        private bool m_bRealRoot;
        private bool m_bAnyDir = false;

        /// <summary>
        /// Sets the position, outward direction and real-root flag, and resets the diameter to 0
        /// and the same-plane, projection, recalculation and any-direction flags to false.
        /// </summary>
        public RootPoint(Point3D pt, Vector3D dir, bool isReal)
        {
            this.m_pt = pt;
            this.m_dir = dir;
            this.m_op = 0;
            this.m_bsame = false;
            this.m_bproj = false;
            this.m_bRealRoot = isReal;
            this.m_bcalcLTRT = false;
            this.m_bAnyDir = false;
        }

        /// <summary>
        /// Leaves the codes null, the part number 0 and the enum fields at their default values.
        /// </summary>
        public RootPoint()
        {
            this.m_bcalcLTRT = false;
            this.m_bAnyDir = false;
        }
        /// <summary>
        /// 构件的连接位置点
        /// </summary>
        public Point3D Basepoint
        {
            get { return m_pt; }
            set { this.m_pt = value; }
        }
        /// <summary>
        /// 连接位置的外法线方向
        /// </summary>
        public Vector3D Direction
        {
            get { return m_dir; }
            set { this.m_dir = value; }
        }
        /// <summary>
        /// 构件的编码
        /// </summary>
        public string Code
        {
            get { return m_code; }
            set { this.m_code = value; }
        }
        /// <summary>
        /// 位置点的构件编码
        /// </summary>
        public string SubpartCode
        {
            get { return m_subCode; }
            set { this.m_subCode = value; }
        }
        /// <summary>
        /// 构件的号段
        /// </summary>
        public int PartNo
        {
            get { return m_partno; }
            set { this.m_partno = value; }
        }
        /// <summary>
        /// 对应位置上的连接构件类型
        /// </summary>
        public ConnectTypeCode RootType
        {
            get { return m_roottype; }
            set { this.m_roottype = value; }
        }
        /// <summary>
        /// 对应于RootType,可接受的构件类型
        /// </summary>
        public List<RootPartType> RootPartTypes
        {
            // The getter returns the live list, so callers that add or remove items change this
            // root point's list directly.
            get { return m_roottypes; }
            set { this.m_roottypes = value; }
        }
        /// <summary>
        /// 连接构件方向设置的类型
        /// </summary>
        public ConnectOrientType OrientType
        {
            get { return m_orientType; }
            set { this.m_orientType = value; }
        }
        // direction relation with old Insert(opposite/across/same)
        /// <summary>
        /// 构件基准点的外向矢量方向相对于当前连接构件的方向关系
        /// </summary>
        public DirectionRelation WithInsertDirection
        {
            get { return m_direction; }
            set { this.m_direction = value; }
        }
        /// <summary>
        /// 构件和连接构件面平面是否共面
        /// </summary>
        public bool IsSamePlaneWithInsert
        {
            get { return m_bsame; }
            set { this.m_bsame = value; }
        }
        /// <summary>
        /// 构件和连接构件面平面是否平行
        /// </summary>
        public bool IsProjectToFaceCenter
        {
            get { return m_bproj; }
            set { this.m_bproj = value; }
        }
        /// <summary>
        /// 长度回弯重新计算的标志
        /// </summary>
        public bool IsCalculateLTRT
        {
            get { return m_bcalcLTRT; }
            set { this.m_bcalcLTRT = value; }
        }
        /// <summary>
        /// 基准点在设置时拾取的直径（若有直径刺点时才有用）
        /// </summary>
        public double PickDiameter
        {
            // Stays 0 unless a caller sets it; both constructors leave it at 0.
            get { return m_op; }
            set { this.m_op = value; }
        }
        /// <summary>
        /// 基准点是屋面压人式圆形开孔
        /// </summary>
        public bool IsRealRoot
        {
            get { return m_bRealRoot; }
            set { m_bRealRoot = value; }
        }
        /// <summary>
        /// 基准点是没有方向的
        /// </summary>
        public bool IsAnyDirection
        {
            get { return m_bAnyDir; }
            set { m_bAnyDir = value; }
        }

    }
    /// <summary>
    /// 应用点
    /// </summary>
    public class InsertPoint
    {
        private Point3D m_pt = new Point3D();
        private Vector3D m_dir = new Vector3D();
        /// <summary>
        /// Defaults to true, but the only constructor always overwrites it with its argument.
        /// </summary>
        private bool m_inCenter = true;
        public InsertPoint(Point3D pt, Vector3D dir, bool bInCenter)
        {
            this.m_pt = pt;
            this.m_dir = dir;
            this.m_inCenter = bInCenter;
        }
        /// <summary>
        /// 构件的应用点位置
        /// </summary>
        public Point3D Basepoint
        {
            get { return m_pt; }
            set { this.m_pt = value; }
        }
        /// <summary>
        /// 构件的应用点的外向矢量方向
        /// </summary>
        public Vector3D Direction
        {
            get { return m_dir; }
            set { this.m_dir = value; }
        }
        /// <summary>
        /// 构件的应用点是否在截面中心
        /// </summary>
        public bool bCenter
        {
            get { return m_inCenter; }
            set { this.m_inCenter = value; }
        }
    }

    /// <summary>
    /// 连接点
    /// </summary>
    public class JointPoint
    {
        private Point3D m_pt = new Point3D();
        private Vector3D m_dir = new Vector3D();
        private JointTypeCode m_jointType = new JointTypeCode();
        /// <summary>
        /// Starts at 1, which IsSinglePoint treats as a single point.
        /// </summary>
        private int m_index = 1;
        public JointPoint(Point3D pt, Vector3D dir)
        {
            this.m_pt = pt;
            this.m_dir = dir;
            this.m_index = 1;
        }
        /// <summary>
        /// 构件的连接位置点
        /// </summary>
        public Point3D Basepoint
        {
            get { return m_pt; }
            set { this.m_pt = value; }
        }
        /// <summary>
        /// 连接位置的外法线方向
        /// </summary>
        public Vector3D Direction
        {
            get { return m_dir; }
            set { this.m_dir = value; }
        }
        /// <summary>
        /// 连接点数据是点
        /// </summary>
        public JointTypeCode JointType
        {
            get { return m_jointType; }
            set { m_jointType = value; }
        }
        /// <summary>
        /// 连接点数据表示点或线索引
        /// </summary>
        public int PointIndex
        {
            get { return m_index; }
            set { m_index = value; }
        }

        /// <summary>
        /// True for index 1 or 10 to 99; since &amp;&amp; binds tighter than ||, 50 gives true and
        /// 5 gives false.
        /// </summary>
        public bool IsSinglePoint
        {
            get 
            {
                return m_index == 1 || 10 <= m_index && 100 > m_index;
            }
        }

        /// <summary>
        /// True for index 2 to 9 or 100 to 199, so 5 and 150 give true; 1 and 10 to 99 give false
        /// here, and 0, negatives and 200 or more match neither property.
        /// </summary>
        public bool IsBelongToLine
        {
            get
            {
                return 1 < m_index && 10 > m_index || 100 <= m_index &&
                    200 > m_index;
            }
        }
    }

    /// <summary>
    /// 装配点
    /// </summary>
    public class AssemblyPoint
    {
        private Point3D m_pt = new Point3D();
        private Vector3D m_dir = new Vector3D();
        private JointTypeCode m_jointType = new JointTypeCode();
        /// <summary>
        /// Same fields and defaults as JointPoint, but with no classification of the index into
        /// point or line ranges.
        /// </summary>
        private int m_index = 1;
        public AssemblyPoint(Point3D pt, Vector3D dir)
        {
            this.m_pt = pt;
            this.m_dir = dir;
            this.m_index = 1;
        }
        /// <summary>
        /// 构件的连接位置点
        /// </summary>
        public Point3D Basepoint
        {
            get { return m_pt; }
            set { this.m_pt = value; }
        }
        /// <summary>
        /// 连接位置的外法线方向
        /// </summary>
        public Vector3D Direction
        {
            get { return m_dir; }
            set { this.m_dir = value; }
        }
        /// <summary>
        /// 连接点数据中点的类型
        /// </summary>
        public JointTypeCode JointType
        {
            get { return m_jointType; }
            set { m_jointType = value; }
        }
        /// <summary>
        /// 连接点数据中点的类型
        /// </summary>
        public int PointIndex
        {
            get { return m_index; }
            set { m_index = value; }
        }
    }

    /// <summary>
    /// 连接点
    /// </summary>
    public struct ConnectPoint
    {
        /// <summary>
        /// All fields are set only through the full constructor or the setters;
        /// default(ConnectPoint) leaves the ids and offsets at zero.
        /// </summary>
        private Point3D m_pt;
        private Vector3D m_dir;
        private Vector3D m_normal;
        private Int16 m_connId;
        private Int16 m_typeId;

        private double m_cx;
        private double m_cy;
        private double m_cz;
        /// <summary>
        /// Copies every argument into its field with no checks on ranges or vector lengths.
        /// </summary>
        public ConnectPoint(Point3D pt, Vector3D dir, Vector3D normal,
                            Int16 connId, Int16 typeId, double cx, double cy, double cz)
        {
            this.m_pt = pt;
            this.m_dir = dir;
            this.m_normal = normal;
            this.m_connId = connId;
            this.m_typeId = typeId;
            this.m_cx = cx;
            this.m_cy = cy;
            this.m_cz = cz;
        }
        /// <summary>
        /// 连接位置点
        /// </summary>
        public Point3D Basepoint
        {
            get { return m_pt; }
            set { this.m_pt = value; }
        }
        /// <summary>
        /// 构件的方向
        /// </summary>
        public Vector3D Direction
        {
            get { return m_dir; }
            set { this.m_dir = value; }
        }
        /// <summary>
        /// 构件的法线方向
        /// </summary>
        public Vector3D Normal
        {
            get { return m_normal; }
            set { this.m_normal = value; }
        }
        /// <summary>
        /// 连接构件的编码
        /// </summary>
        public Int16 ConnectId
        {
            get { return m_connId; }
            set { this.m_connId = value; }
        }
        /// <summary>
        /// 连接构件的类型
        /// </summary>
        public Int16 TypeId
        {
            get { return m_typeId; }
            set { this.m_typeId = value; }
        }
        /// <summary>
        /// 连接构件x偏移量
        /// </summary>
        public double CXValue
        {
            get { return m_cx; }
            set { this.m_cx = value; }
        }
        /// <summary>
        /// CY
        /// </summary>
        public double CYValue
        {
            get { return m_cy; }
            set { this.m_cy = value; }
        }
        /// <summary>
        /// cz
        /// </summary>
        public double CZValue
        {
            get { return m_cz; }
            set { this.m_cz = value; }
        }

    }

    /// <summary>
    /// 图层结构
    /// </summary>
    public struct BuildingLevel
    {
        /// <summary>
        /// Nothing here checks that top is at least bottom; the values are stored as given.
        /// </summary>
        string m_name;
        double m_top;
        double m_bottom;
        public BuildingLevel(string name, double top, double bottom)
        {
            m_name = name;
            m_top = top;
            m_bottom = bottom;
        }
        /// <summary>
        /// 图层名称
        /// </summary>
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }
        /// <summary>
        /// 图层上限
        /// </summary>
        public double Top
        {
            get { return m_top; }
            set { m_top = value; }
        }
        /// <summary>
        /// 图层下限
        /// </summary>
        public double Bottom
        {
            get { return m_bottom; }
            set { m_bottom = value; }
        }
    }

    /// <summary>
    /// 板上螺栓布局的抽象类
    /// </summary>
    [Serializable]
    public abstract class BoltLayout
    {
        /// <summary>
        /// Tells RootInstallInfo which concrete layout type to expect; the subclasses shown here
        /// never set it themselves.
        /// </summary>
        public BoltLayoutMode LayoutMode;
        /// <summary>
        /// Added in serialization version 2, so streams written before that leave both part ids at
        /// 0 on deserialization.
        /// </summary>
        [OptionalField(VersionAdded = 2)]
        public Int32 SteelPlatePartId;
        [OptionalField(VersionAdded = 2)]
        public Int32 BoltPartId;

        /// <summary>
        /// 获得螺栓数量
        /// </summary>
        /// <returns>螺栓数量</returns>
        public abstract int GetBoltNumber();

        /// <summary>
        /// 布置螺栓所需板的长宽(无间隙)
        /// </summary>
        /// <param name="length">板长</param>
        /// <param name="width">板宽</param>
        public abstract void GetPlateSize(ref double length, ref double width);

        /// <summary>
        /// Stores the layout mode and the two part ids; subclasses pass these through from their
        /// own constructors.
        /// </summary>
        public BoltLayout(BoltLayoutMode layoutMode, Int32 steelPlatePartId, Int32 boltPartId)
        {
            this.LayoutMode = layoutMode;
            this.SteelPlatePartId = steelPlatePartId;
            this.BoltPartId = boltPartId;
        }
    }

    /// <summary>
    /// 圆形布置的螺栓布局
    /// </summary>
    [Serializable]
    public partial class BoltCircleLayout : BoltLayout
    {
        /// <summary>
        /// Radius of the circle of bolt centres, which GetPlateSize turns into the plate size.
        /// </summary>
        public double Radius;
        public int Count;
        public Vector3D LayOutDir;
        public double LayoutAngle;
        /// <summary>
        /// Kept next to Radius so the expression that produced it can be stored; it is not
        /// evaluated here.
        /// </summary>
        [OptionalField(VersionAdded = 2)]
        public string RadiusPara;   //如果Radius是用式子确定的，该值不为空
        [OptionalField(VersionAdded = 3)]
        public double Margin;   //钢板边距


        /// <summary>
        /// Copies only the circle geometry, expression and margin; LayoutMode, SteelPlatePartId and
        /// BoltPartId keep their current values.
        /// </summary>
        public void CopyFrom(BoltCircleLayout other)
        {
            this.Radius = other.Radius;
            this.Count = other.Count;
            this.LayOutDir = other.LayOutDir;
            this.LayoutAngle = other.LayoutAngle;
            this.RadiusPara = other.RadiusPara;
            this.Margin = other.Margin;
        }

        /// <summary>
        /// Count is returned as stored, so zero or negative counts pass straight through.
        /// </summary>
        public override int GetBoltNumber()
        {
            return Count;
        }

        /// <summary>
        /// Gives a square whose side is the bolt circle diameter plus a margin on each side; Radius
        /// 50 and Margin 20 give 140 by 140.
        /// </summary>
        public override void GetPlateSize(ref double length, ref double width)
        {
            double d = Margin * 2 + Radius * 2;
            length = d;
            width = d;
        }
    }

    /// <summary>
    /// 矩形布置的螺栓布局
    /// </summary>
    [Serializable]
    public partial class BoltRectangleLayout : BoltLayout
    {
        /// <summary>
        /// HorNum and VerNum count bolts along each direction, and HorSpace and VerSpace are the
        /// gaps between neighbouring bolts.
        /// </summary>
        public int HorNum;
        public int VerNum;
        public double HorSpace;
        public Vector3D LayOutDir;
        public double VerSpace;
        public double LayoutAngle;
        [OptionalField(VersionAdded = 2)]
        public string HorSpacePara;     //如果HorSpace是用表达式确定的，则不为空
        [OptionalField(VersionAdded = 2)]
        public string VerSpacePara;     //如果VerSpace是用表达式确定的，则不为空
        [OptionalField(VersionAdded = 3)]
        public double HorMargin;       //水平边距
        [OptionalField(VersionAdded = 3)]
        public double VerMargin;       //垂直边距


        /// <summary>
        /// Copies the grid counts, spacings, direction, angle, expressions and margins; like the
        /// circular copy, it leaves the mode and part ids unchanged.
        /// </summary>
        public void CopyFrom(BoltRectangleLayout other)
        {
            this.HorNum = other.HorNum;
            this.VerNum = other.VerNum;
            this.HorSpace = other.HorSpace;
            this.VerSpace = other.VerSpace;
            this.LayOutDir = other.LayOutDir;
            this.LayoutAngle = other.LayoutAngle; 
            this.HorSpacePara = other.HorSpacePara;  
            this.VerSpacePara = other.VerSpacePara;  
            this.HorMargin = other.HorMargin;
            this.VerMargin = other.VerMargin; 
        }

        /// <summary>
        /// With two or more bolts in each direction, only the perimeter of the grid is counted:
        /// HorNum 3 and VerNum 4 give (3+4-2)*2 = 10 rather than 12.
        /// </summary>
        public override int GetBoltNumber()
        {
            if (HorNum >= 2 && VerNum >= 2)
            {
                return (HorNum + VerNum - 2) * 2;
            }
            else
            {
                // A single row or column counts every bolt, so 1 by 5 gives 5, and a zero count in
                // either direction gives 0.
                return HorNum * VerNum;
            }
        }

        /// <summary>
        /// Length follows the vertical count and width the horizontal count, each as the span
        /// between end bolts plus a margin at both ends.
        /// </summary>
        public override void GetPlateSize(ref double length, ref double width)
        {
            // VerNum 4, VerSpace 80 and VerMargin 40 give 3*80 + 80 = 320; a count of 1 leaves
            // only the two margins.
            length = (VerNum - 1) * VerSpace + VerMargin * 2;
            width = (HorNum - 1) * HorSpace + HorMargin * 2;
        }
    }

    /// <summary>
    /// 螺栓中心点布局
    /// </summary>
    [Serializable]
    public partial class BoltCenterPointLayout : BoltLayout
    {
        /// <summary>
        /// A single bolt at the centre that needs no plate area, so both sizes are zero.
        /// </summary>
        public override int GetBoltNumber()
        {
            return 1;
        }

        public override void GetPlateSize(ref double length, ref double width)
        {
            length = 0;
            width = 0;
        }
    }

    /// <summary>
    /// Pairs a connection mode with the bolt layout used for it; CurBoltLayout is null whenever no
    /// layout is built, and IsEditablePro is set by none of the constructors.
    /// </summary>
    [Serializable]
    public class RootInstallInfo
    {
        public InstallConnectionMode CurConnectionMode;
        public BoltLayout CurBoltLayout;
        [OptionalField(VersionAdded = 3)]
        public Boolean IsEditablePro;  //是否显示可编辑属性

        /// <summary>
        /// Stores only the mode and leaves CurBoltLayout null, even for a bolt connection.
        /// </summary>
        public RootInstallInfo(InstallConnectionMode connectionMode)
        {
            this.CurConnectionMode = connectionMode;
        }

        /// <summary>
        /// Builds a fresh layout from the given one instead of keeping a reference to it, so the
        /// caller's layout object is not shared; any mode other than BoltConnection leaves
        /// CurBoltLayout null.
        /// </summary>
        public RootInstallInfo(InstallConnectionMode connectionMode, BoltLayout layout)
        {
            this.CurConnectionMode = connectionMode;
            if (connectionMode == InstallConnectionMode.BoltConnection)
            {
                // Part ids fall back to 0 when no layout is supplied, so a null layout still
                // yields a centre-point layout with ids 0 and 0.
                int plateId = 0, boltId = 0;
                if (layout != null)
                {
                    plateId = layout.SteelPlatePartId;
                    boltId = layout.BoltPartId;
                }
                // A null layout is handled here first, so the two branches below only ever see a
                // non-null layout; a non-null layout with any other mode, such as None, leaves
                // CurBoltLayout null.
                if (layout == null || layout.LayoutMode == BoltLayoutMode.CenterPoint)
                {
                    CurBoltLayout = new BoltCenterPointLayout(plateId, boltId);
                }
                if (layout != null && layout.LayoutMode == BoltLayoutMode.Circular)
                {
                    double radius = 0, sLayoutAngle = 0, sMargin = 0;
                    int icount = 0;
                    Vector3D vDir = new Vector3D();
                    String sRadiusPara = "";

                    // If the mode says Circular but the object is not a BoltCircleLayout, the cast
                    // gives null and the new layout gets zero radius, count and margin, an empty
                    // expression and a new Vector3D.
                    BoltCircleLayout circular = layout as BoltCircleLayout;
                    if (circular != null)
                    {
                        radius = circular.Radius; icount = circular.Count;
                        sLayoutAngle = circular.LayoutAngle;
                        vDir = circular.LayOutDir;
                        sRadiusPara = circular.RadiusPara;
                        sMargin = circular.Margin;
                    }
                    CurBoltLayout = new BoltCircleLayout(radius, icount, vDir, sLayoutAngle, sRadiusPara, sMargin, plateId, boltId);
                }
                if (layout != null && layout.LayoutMode == BoltLayoutMode.Rectangle)
                {
                    int iHorNum = 0, iVerNum = 0;
                    double dHorSpace = 0.0;
                    double dVerSpace = 0.0;
                    Vector3D vDir = new Vector3D();
                    double sLayoutAngle = 0.0;
                    String sHorSpacePara = "";
                    String sVerSpacePara = "";
                    double sHorMargin = 0.0;
                    double sVerMargin = 0.0;

                    // Same fallback as the circular case: a mismatched object yields a rectangle
                    // with zero counts, spacings and margins and empty expressions.
                    BoltRectangleLayout rectangle = layout as BoltRectangleLayout;
                    if (rectangle != null)
                    {
                        iHorNum = rectangle.HorNum; dHorSpace = rectangle.HorSpace;
                        iVerNum = rectangle.VerNum; dVerSpace = rectangle.VerSpace;
                        vDir = rectangle.LayOutDir;
                        sLayoutAngle = rectangle.LayoutAngle;
                        sHorSpacePara = rectangle.HorSpacePara;
                        sVerSpacePara = rectangle.VerSpacePara;
                        sHorMargin = rectangle.HorMargin;
                        sVerMargin = rectangle.VerMargin;

                    }
                    CurBoltLayout = new BoltRectangleLayout(iHorNum, iVerNum, dHorSpace, dVerSpace, vDir, sLayoutAngle, sHorSpacePara, sVerSpacePara, sHorMargin, sVerMargin, plateId, boltId);
                }
            }
        }

        /// <summary>
        /// Builds an empty layout of the requested kind; no part ids are passed here.
        /// </summary>
        public RootInstallInfo(InstallConnectionMode connectionMode, BoltLayoutMode layoutMode)
        {
            this.CurConnectionMode = connectionMode;
            // A mode of None downgrades the connection to Unknown, so the bolt branch below is
            // skipped and CurBoltLayout stays null.
            if (layoutMode == BoltLayoutMode.None)
            {
                this.CurConnectionMode = InstallConnectionMode.Unknown;
            }
            // For a bolt connection whose layout mode matches none of the three branches,
            // CurBoltLayout also stays null.
            if (this.CurConnectionMode == InstallConnectionMode.BoltConnection)
            {
                if (layoutMode == BoltLayoutMode.CenterPoint)
                    this.CurBoltLayout = new BoltCenterPointLayout();
                else if (layoutMode == BoltLayoutMode.Circular)
                    this.CurBoltLayout = new BoltCircleLayout();
                else if (layoutMode == BoltLayoutMode.Rectangle)
                    this.CurBoltLayout = new BoltRectangleLayout();
            }
        }
    }

    /// <summary>
    /// Carries a RootInstallInfo together with root position, code and drill points; only the
    /// install info is set by the constructor, and the rest stay at their defaults, so
    /// DrillPointsList is null until assigned.
    /// </summary>
    public class ShRootInstallInfo
    {
        public RootInstallInfo m_RootInstallInfo;
        public InstallConnectionMode OriConnectionMode;
        public String RootCode;
        public Point3D Basepoint;
        public Vector3D Direction;
        public List<Point3D> DrillPointsList;

        public ShRootInstallInfo(RootInstallInfo installInfo)
        {
            // Keeps a reference to the caller's object, so later changes made through either
            // reference are seen by both.
            m_RootInstallInfo = installInfo;
        }
    }

    /// <summary>
    /// Describes a beam cross-section at a point with its axis, width and height directions, plus
    /// overall sizes and upper and lower board sizes; it holds values only and computes nothing.
    /// </summary>
    public class BeamSectionPara
    {
        public Point3D CenterPoint;
        public Vector3D AxisVector;
        public Vector3D WidthVector;
        public Vector3D HeightVector;

        public double SteelHeight;
        public double SteelWidth;

        public double UpBoardWidth;
        public double DownBoardWidth;
        public double UpBoardHeight;
        public double DownBoardHeight;
    }

    /// <summary>
    /// Describes a column cross-section by centre point, width and height directions and overall
    /// width and height; like the beam type, it only holds values.
    /// </summary>
    public class ColumnSectionPara
    {
        public Point3D CenterPoint;
        public Vector3D WidthVector;
        public Vector3D HeightVector;

        public double Width;
        public double Height;
    }
}
