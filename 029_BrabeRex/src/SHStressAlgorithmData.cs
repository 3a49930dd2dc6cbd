/*
 * Plain data types for the structural calculation of supports: nodal loads, joint boards and
 * bolts, nodes, elements and their results. ElementData holds its end NodeData objects and the
 * business data, and a null HostSH marks it as virtual. CalModelElement refers to its end nodes by
 * integer index and wraps an ElementData. CalculationModel gathers nodes, MEP loads and
 * calculation elements in int-keyed dictionaries. CalculationResult maps an element key to an
 * ElementCalResult, which holds section positions and per-load-case displacement and force lists.
 */
using System.Collections.Generic;

namespace BrabeRex
{
    /* 各类载荷。节点载荷 */
    public class NodeLoad
    {
        public Point3D LoadPos;		// 荷载位置
        /// <summary>
        /// Force components of the load applied at LoadPos; this class does not fix their units.
        /// </summary>
        public double Fx;
        public double Fy;
        public double Fz;

        public NodeLoad()
        {

        }
    };

    public class JointBoard
    {
        public double dLength;		            // 长度, 单位(米)
        public double dWidth;			        // 宽度, 单位(米)
        public double dHeight;			        // 厚度, 单位(米)
        public Vector3D boardDir;					    // 在其坐标系下的方向
        public int boardPartId;

        /// <summary>
        /// Stores the three dimensions and the direction as given; boardPartId keeps its default.
        /// </summary>
        public JointBoard(double dL, double dW, double dH, Vector3D vDir)
        {
            this.dLength = dL;
            this.dWidth = dW;
            this.dHeight = dH;
            this.boardDir = vDir;
        }

        /// <summary>
        /// Leaves every field at its default, so callers must set the dimensions and direction
        /// themselves.
        /// </summary>
        public JointBoard()
        {

        }
 };

   public class JointBolt
    {
        public int iBoltNum;			        // 钉个数
        public string strBoltSpec; 	            // 钉尺寸
        public int iLayoutType;		            // 钉布置方式(1: 一字；2: 田字).
        public JointLayout jointLayout;         // 钉布置相对坐标

        public int BoltPartId;

        public JointBolt()
        {

        }
    };

    public class JointData
    {
        public string instanceId;
        public JointBoard jointBoard;			// 节点板
        public JointBolt jointBolt;			    // 钉
        public RootPoint rootPoint;             // 节端部根点

        /// <summary>
        /// All four references start null, so code reading a JointData must null-check each part
        /// before use.
        /// </summary>
        public JointData()
        {
            jointBoard = null;
            jointBolt = null;
            rootPoint = null;
            instanceId = null;
        }
    }; 


    // 节点数据
    public class NodeData
    {
        public Point3D NodePos;                    // 位置
        public bool bFix;	                        // 是否是支座点
        public JointData jointPoint;         // 连接构件

        public NodeData(Point3D nodePos, bool bfix, JointData jointDatas)
        {
            NodePos = nodePos;
            bFix = bfix;
            this.jointPoint = jointDatas;
        }

        /// <summary>
        /// NodePos keeps its default; only the fixity flag and the joint are set explicitly.
        /// </summary>
        public NodeData()
        {
            bFix = false;
            jointPoint = null;
        }
    };

    // 单元数据
    public class ElementData
    {
        public NodeData StartNode;                              // 起始端点
        public NodeData EndNode;                                // 结束端点
        public SHSteel SteelData;                                     // 钢型
        public Vector3D IyDirection;                           // 构件强轴方向
        public Vector3D IzDirection;                           // 构件弱轴方向
        public SHInstance HostSH;                              // 支吊架实例
        public List<int> PartNoList;                            // 构件所包含模型片号的索引
        public List<int> QmdSolidIds;                                // 角钢和槽钢需要的对应位置的QmdSolidId


        // 是否为虚拟单元
        public bool IsVirtualEle()
        {
            // Whether an element is virtual depends only on HostSH; no other field is checked.
            if (HostSH == null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Both index lists start empty so callers can append without null checks; the nodes, steel
        /// and axis directions stay unset.
        /// </summary>
        public ElementData()
        {
            PartNoList = new List<int>();
            QmdSolidIds = new List<int>();
        }

    };    

    // 计算模型中的单元
    public class CalModelElement
    {
        /// <summary>
        /// -1 marks an end node that has not been assigned yet.
        /// </summary>
        public int StartNode;                                   // 起始端点索引
        public int EndNode;                                     // 结束端点索引
        public List<int> LoadIndexs;                            // 作用在该构件上的载荷索引
        public ElementData BusiEle;                             // 单元对应的业务数据,其构件
        public double ux;
        public double uy;
        /// <summary>
        /// Both rigid-connection values start at 0.0 in the constructor.
        /// </summary>
        public double StartRigidValue;                           // 单元到起始端点存在的刚性连接
        public double EndRigidValue;                             // 单元到结束端点存在的刚性连接
        public int eleType;                                      // 单元类型 0-正常
        public CalModelElement()
        {
            LoadIndexs = new List<int>();

            StartNode = -1;
            EndNode = -1;

            ux = 1.0;
            uy = 1.0;

            StartRigidValue = 0.0;
            EndRigidValue = 0.0;

            eleType = 0;
        }

        // 是否是虚拟的单元
        public bool IsVirtualEle()
        {
            // Delegates to the business element, so BusiEle must be assigned first; the
            // constructor leaves it null, and calling this before then throws
            // NullReferenceException.
            return BusiEle.IsVirtualEle();
        }
    };

    // 计算模型(节点与计算单元)
    public class CalculationModel
    {
        public Dictionary<int, NodeData> m_nodeList;                         // 节点列表
        public Dictionary<int, MEPLoad> m_mepLoadList;                       // MEP模型载荷列表
        public Dictionary<int, CalModelElement> m_calElements;               // 计算单元 sWinSHApi命令处理时，真实构件作为计算单元构件时，真实构件的索引号，当前版本使用真实构件作为计算单元  

        public CalculationModel()
        {
            m_nodeList = new Dictionary<int, NodeData>();
            m_mepLoadList = new Dictionary<int, MEPLoad>();
            m_calElements = new Dictionary<int, CalModelElement>();
        }
    }

    // 计算单元的结果 
    // 结果将构件作为一个整体，并需要支持荷载组合的内力
    // 该设计用于梁设计等
    public class ElementCalResult
    {
        /// <summary>
        /// Both dictionaries map a load-case key to a list of values taken at section positions.
        /// </summary>
        public List<double> SecPosList;                                                      // 取内力结果的位置
        public Dictionary<int, List<Vector3D>> LoadCaseToSecOffset;                                  // 不同荷载工况的位移
        public Dictionary<int, List<SectionForce>> LoadCaseToSecForce;                               // 不同荷载工况的内力

        public ElementCalResult()
        {  
            SecPosList = new List<double>();
            LoadCaseToSecOffset = new Dictionary<int, List<Vector3D>>();
            LoadCaseToSecForce = new Dictionary<int, List<SectionForce>>();
        }
    }

    // 计算结果
    public class CalculationResult
    {
        /// <summary>
        /// A single element can carry results for several analysed segments.
        /// </summary>
        public Dictionary<int, ElementCalResult> EleCalResults;                     // 单元的计算结果 一个构件有多段分析的内力

        public CalculationResult()
        {
            EleCalResults = new Dictionary<int, ElementCalResult>();
        }
    }
}
