/*
 * Plain data holders and small geometry helpers shared by the converter. RevitIdMap keeps
 * name-to-int tables, some nested by duct shape or by category. IFCFileSingeGroup collects ids,
 * type names, insulation names and one TreeDictionary per category, and IFCFileGroup nests those
 * groups under two string keys for each of three disciplines. Every constructor creates only the
 * outer collections, empty, so callers can add entries at once but must create any inner
 * dictionary themselves. Point3D uses Vector3D.Dot to project itself onto a segment.
 */
using System;
using System.Collections.Generic;

namespace ObriLia
{
    //专门存储revit映射表的结构
    public class RevitIdMap
    {
        public Dictionary<String, int> PipeSystemTypeMap;    // 管道系统类型
        public Dictionary<String, int> PipeTypeMap;          // 管道类型

        public Dictionary<String, int> DuctSystemTypeMap;    // 风管系统类型
        /// <summary>
        /// Two-level lookup, shape first and then type name; a shape's inner dictionary has to be
        /// added before any names can be stored under it.
        /// </summary>
        public Dictionary<RevitMEPShape, Dictionary<String, int>>  DuctTypeMap;    // 风管类型
		
	    public Dictionary<String, int> CableTrayTypeMap;     // 电缆桥架类型
        public Dictionary<String, int> ConduitTypeMap;       // 线管类型
		
		public Dictionary<EnumRevitCategory, Dictionary<String, int>> FamilyMap;    //族类型 <族名，符号>

		public RevitIdMap() {
			PipeSystemTypeMap = new Dictionary<String, int>();
            PipeTypeMap = new Dictionary<String, int>();
			DuctSystemTypeMap = new Dictionary<String, int>();
            DuctTypeMap = new Dictionary<RevitMEPShape, Dictionary<string, int>>();
            CableTrayTypeMap = new Dictionary<String, int>();
            ConduitTypeMap = new Dictionary<string, int>();
			FamilyMap = new Dictionary<EnumRevitCategory, Dictionary<string, int>>();
		}
    }

    // 获取 计算出的数据
    public class IFCFileSingeGroup
    {
        public List<int> IdList;    //revit id的存储值
        public Dictionary<RevitMEPShape, List<String>> ElementTypes;   // 构件的类型   
        public List<String> InsulationTypes;    // 保温类型
        /// <summary>
        /// Each TreeDictionary fixes its key depth when it is built, so whoever adds one here
        /// decides how many keys later lookups must supply.
        /// </summary>
        public Dictionary<EnumRevitCategory, TreeDictionary> RevitCatToCollections;

        public IFCFileSingeGroup()
        {
            IdList = new List<int>();
            ElementTypes = new Dictionary<RevitMEPShape, List<string>>();
            InsulationTypes = new List<string>();
            RevitCatToCollections = new Dictionary<EnumRevitCategory, TreeDictionary>();
        }
    }
    /// <summary>
    /// Each of the three maps is keyed by an outer string, then an inner string, giving one
    /// IFCFileSingeGroup per pair; the inner dictionaries start absent.
    /// </summary>
    public class IFCFileGroup
    {
        public Dictionary<String, Dictionary<String, IFCFileSingeGroup>> PipeDataGroups;
        public Dictionary<String, Dictionary<String, IFCFileSingeGroup>> HVACDataGroups;
        public Dictionary<String, Dictionary<String, IFCFileSingeGroup>> EletricalDataGroups;

        public IFCFileGroup()
        {
            PipeDataGroups = new Dictionary<string, Dictionary<string, IFCFileSingeGroup>>();
            HVACDataGroups = new Dictionary<string, Dictionary<string, IFCFileSingeGroup>>();
            EletricalDataGroups = new Dictionary<string, Dictionary<string, IFCFileSingeGroup>>();
        }
    }
    
    
	//3维点
	public struct Point3D {
		//成员
		public Double X;
		public Double Y;
		public Double Z;
		//构造
		public Point3D(Double x, Double y, Double z)
	{
			this.X=x;
			this.Y=y;
			this.Z=z;
		}
		//设定点的值
		public void Set(Double x,Double y, Double z) {
			// Point3D is a struct, so Set changes only the variable it is called on, not copies
			// already stored in lists or other fields.
			this.X=x;
			this.Y=y;
			this.Z=z;
		}
		//点到线段的最近点
        // 0  : 垂点在线段上
        // 1  : 起点在线段上
        // 2  : 终点在线段上

        // -1 : 起点位置错误
        // -2 : 终点位置错误
        public int ClosestPtOnSegment(Point3D sp, Point3D ep, ref double t, ref Point3D retp)
                {
                    Vector3D v1,v2;
                    v1.X=ep.X-sp.X;
                    v1.Y=ep.Y-sp.Y;
                    v1.Z=ep.Z-sp.Z;
		
                    v2.X=this.X-sp.X;
                    v2.Y=this.Y-sp.Y;
                    v2.Z=this.Z-sp.Z;
		
                    // t2 is the dot product of the segment direction with the vector from sp to
                    // this point; it is not normalised, so it is scaled by the squared segment
                    // length.
                    Double t2=v1.Dot(v2);

                    t=t2;
		
                    // The projection falls at or before sp. The 1e-05 tolerance applies to the raw
                    // dot product, so it is small relative to long segments. A zero-length segment
                    // makes v1 zero and t2 zero, so it always ends here with 1 and no division is
                    // reached.
                    if(t2<=1e-05)
                    {
                        int pp=0;
                        if(System.Math.Abs(t2)<1e-05)
                        {
                            pp=1;
                        }
                        else
                        {
                            pp=-1; // 起点位置错误
                        }			
    
                        t=0.0;
			
                        retp=sp;
			
			            return pp;
                    }
		
                    // len is the squared segment length, so comparing the dot product with it is
                    // the same as comparing the later ratio with 1.
                    Double len = v1.Dot(v1);
                    Double t3=t;
                    if(t3>len-1e-05)
                    {
                        int pp=0;
                        if(System.Math.Abs(t3-len)<1e-05)
                        {
                            pp=2;
                        }
                        else
                        {
                            pp=-2; // 终点位置错误
                        }

                        t=1.0;
			
                        retp=ep;
			
			            return pp;
                    }

                    // Example: sp (0,0,0), ep (10,0,0) and point (4,3,0) give t2 = 40, len = 100,
                    // ratio 0.4, retp (4,0,0) and return 0; point (12,0,0) gives 120 > 100 and
                    // returns -2 with retp = ep; point (10,5,0) gives exactly 100 and returns 2.
                    Double ratio = t3 / len;

                    t=ratio;

                    Double az = v1.Z * ratio + sp.Z;
                    Double ay = v1.Y * ratio + sp.Y;
                    Double ax = v1.X * ratio + sp.X;

			        retp.X=ax;
			        retp.Y=ay;
			        retp.Z=az;

			        return 0;
                }
	    //计算该点到目标点的长度
	    public Double DistanceTo(Point3D pt) {
				Double xlen,ylen,zlen;
				ylen=Y-pt.Y;
				xlen=X-pt.X;
				zlen=Z-pt.Z;
				return System.Math.Sqrt(xlen*xlen+ylen*ylen+zlen*zlen);
			}
	}

	//3维向量
	public struct Vector3D {
		public Double X;
		public Double Y;
		public Double Z;
		//点积
		public Double Dot(Vector3D v) {
			return X*v.X+Y*v.Y+Z*v.Z;
		}
	}

	//IFC文件配置的错误类型
	public enum IfcErrorCode
	{
		ErrorCode_None,          // 没有错误
		ErrorCode_Deserialize,   // 指定的.xml文件反序列化错误
	}



}
