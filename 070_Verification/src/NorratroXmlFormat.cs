/*
 * Defines the data contracts for a structural check model and its joint details. Each class or
 * struct keeps private fields and exposes them through properties marked DataMember. A
 * data-contract serializer reads and writes the DataMember Name strings, not the property names.
 * XmlCalModel is the root and holds lists of calculation nodes, loads, elements and grouped joint
 * records. Each element carries its end node numbers, full XmlCalNode objects, an XMLCalSteel with
 * mechanical and section properties, and a list of load indexes. Joint records nest per-connection
 * XMLSingleNodeInfo entries, each of which may carry a board, a bolt group and a weld.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Verification
{
    /// <summary>
    /// A value type holding three double components. Because it is a struct, every read of a
    /// property of this type returns a copy. Writing NodeBoard.BoardNormal.dX = 1 does not compile,
    /// so build a new vector and assign the whole vector back.
    /// </summary>
    [DataContract]
    public struct NodeVector
    {
        double dx, dy, dz;

        [DataMember(Name = "dX")]
        public double dX { get => dx; set => dx = value; }

        [DataMember(Name = "dY")]
        public double dY { get => dy; set => dy = value; }

        [DataMember(Name = "dZ")]
        public double dZ { get => dz; set => dz = value; }
    }

    /// <summary>
    /// Board data for one joint, referenced from XMLSingleNodeInfo.Board. Its normal vector is
    /// embedded by value, so each board owns a separate copy.
    /// </summary>
    [DataContract]
    public class NodeBoard
    {
        // 板壁长度
        double length;
        // 板壁宽度
        double width;
        // 板壁高度
        double height;
        // 螺栓板厚
        int stlType;
        // 板壁法向量
        NodeVector boardNormal;
        // 混凝土板编号
        int concreteNo;

        /// <summary>
        /// Sets iStlType to 6 only for boards created in code. The data-contract serializer builds
        /// objects without running constructors, so a deserialized board whose input lacks iStlType
        /// keeps 0 instead.
        /// </summary>
        public NodeBoard()
        {
            stlType = 6;
        }

        /// <summary>
        /// The Name string is the wire name. Renaming a property is harmless, but changing a Name
        /// stops existing files from reading back. Members without an explicit Order are written
        /// alphabetically by Name, so a changed Name can also move the element.
        /// </summary>
        [DataMember(Name = "Length")]
        public double Length { get => length; set => length = value; }
        [DataMember(Name = "Width")]
        public double Width { get => width; set => width = value; }
        [DataMember(Name = "Height")]
        public double Height { get => height; set => height = value; }
        [DataMember(Name = "iStlType")]
        public int iStlType { get => stlType; set => stlType = value; }
        [DataMember(Name = "BoardNormal")]
        public NodeVector BoardNormal { get => boardNormal; set => boardNormal = value; }
        [DataMember(Name = "iConcreteNo")]
        public int iConcreteNo { get => concreteNo; set => concreteNo = value; }
    }

    /// <summary>
    /// Weld data for one joint. It reuses the wire name BoardIdx that NodeBolt also uses, which
    /// works because member names are scoped to each contract.
    /// </summary>
    [DataContract]
    public class NodeWeld
    {
        // 焊接类型
        int weldConstructType;
        // 焊接等级
        int weldQualityType;
        // 焊材
        int weldRodType;
        // 焊脚尺寸
        double weldAngle;
        // 单焊缝长
        double weldOverlapLength;
        // 属于哪块板
        int iBoardIdx;

        /// <summary>
        /// Leaves every field at zero. A weld read from input also gets zero for any member the
        /// input omits.
        /// </summary>
        public NodeWeld()
        { }

        [DataMember(Name = "WeldConstructType")]
        public int WeldConstructType { get => weldConstructType; set => weldConstructType = value; }
        [DataMember(Name = "WeldQualityType")]
        public int WeldQualityType { get => weldQualityType; set => weldQualityType = value; }
        [DataMember(Name = "WeldRodType")]
        public int WeldRodType { get => weldRodType; set => weldRodType = value; }
        [DataMember(Name = "WeldAngle")]
        public double WeldAngle { get => weldAngle; set => weldAngle = value; }
        [DataMember(Name = "WeldOverlapLength")]
        public double WeldOverlapLength { get => weldOverlapLength; set => weldOverlapLength = value; }
        [DataMember(Name = "BoardIdx")]
        public int BoardIdx { get => iBoardIdx; set => iBoardIdx = value; }
    }

    /// <summary>
    /// Bolt arrangement embedded by value inside NodeBolt. Reading NodeBolt.BoltLayout returns a
    /// copy, so edit that copy and assign it back for the change to stick.
    /// </summary>
    [DataContract]
    public struct NodeLayout
    {
        // 布置类型
        int iLayoutType;
        // 螺栓单元中的螺栓数
        int blotNum;
        // 圆螺栓布置圆半径
        double dRadius;
        // 矩形布栓的行数
        int dRows;
        // 矩形布栓的列数
        int dCols;
        // 列间距
        double dColDis;
        // 边距左
        double dLeftDis;
        // 行间距
        double dRowDis;
        // 边距下
        double dDownDis;

        [DataMember(Name = "LayoutType")]
        public int LayoutType { get => iLayoutType; set => iLayoutType = value; }
        [DataMember(Name = "iBlotNum")]
        public int iBlotNum { get => blotNum; set => blotNum = value; }
        [DataMember(Name = "LayoutRadius")]
        public double LayoutRadius { get => dRadius; set => dRadius = value; }
        /// <summary>
        /// The wire names LayoutRow and LayoutCol are singular while the properties are plural.
        /// Keep the Name strings unchanged when renaming these properties.
        /// </summary>
        [DataMember(Name = "LayoutRow")]
        public int LayoutRows { get => dRows; set => dRows = value; }
        [DataMember(Name = "LayoutCol")]
        public int LayoutCols { get => dCols; set => dCols = value; }
        [DataMember(Name = "ColDisA")]
        public double ColDisA { get => dColDis; set => dColDis = value; }
        [DataMember(Name = "LeftDisB")]
        public double LeftDisB { get => dLeftDis; set => dLeftDis = value; }
        [DataMember(Name = "RowDisC")]
        public double RowDisC { get => dRowDis; set => dRowDis = value; }
        [DataMember(Name = "DownDisD")]
        public double DownDisD { get => dDownDis; set => dDownDis = value; }
    }

    /// <summary>
    /// Bolt group for one joint. It embeds its layout by value and links to a board only through
    /// the integer BoardIdx.
    /// </summary>
    [DataContract]
    public class NodeBolt
    {
        // 螺栓规格
        string strBoltSpec;
        // 螺栓长度
        double dBoltD;
        // 螺栓类型
        int iType;
        // 螺栓等级
        int iBoltGrade;
        // 螺栓布置
        NodeLayout boltLayout;
        // 属于哪块板
        int iBoardIdx;

        /// <summary>
        /// These assignments restate the field defaults. BoltSpec starts null, so readers must
        /// allow for a bolt that has no specification string.
        /// </summary>
        public NodeBolt()
        {
            strBoltSpec = null;
            iBoardIdx = 0;
        }

        [DataMember(Name = "BoltSpec")]
        public string BoltSpec { get => strBoltSpec; set => strBoltSpec = value; }
        [DataMember(Name = "dD")]
        public double dD { get => dBoltD; set => dBoltD = value; }
        [DataMember(Name = "BoltType")]
        public int BoltType { get => iType; set => iType = value; }
        [DataMember(Name = "BoltGrade")]
        public int BoltGrade { get => iBoltGrade; set => iBoltGrade = value; }
        [DataMember(Name = "BoltLayout")]
        public NodeLayout BoltLayout { get => boltLayout; set => boltLayout = value; }
        [DataMember(Name = "BoardIdx")]
        public int BoardIdx { get => iBoardIdx; set => iBoardIdx = value; }
    }

    /// <summary>
    /// Joint data for one member connection. Board, Bolt and Weld are each optional and stay null
    /// until assigned.
    /// </summary>
    [DataContract]
    public class XMLSingleNodeInfo
    {
        // 单个节点的id信息
        int iItemNo;
        // 被连结杆件的id
        int iMainElemNo;
        // 被连结杆件的规格
        string mainElemSpec;
        // 相关杆件的id数组
        List<int> relatedElemNos;
        // 连接类型：0-三向刚接、1-各向刚接、2-各向铰接、3-固结
        int iConnectionType;
        // 板节点目前只保存了螺栓板件和加肋板
        NodeBoard board;
        NodeBolt pBolt;
        NodeWeld pWeld;

        /// <summary>
        /// For objects built in code, RelatedElemNos starts as an empty list and ConnectionType as
        /// 1. A deserialized instance skips this constructor, so an omitted RelatedElemNos is null
        /// and an omitted ConnectionType is 0, not 1.
        /// </summary>
        public XMLSingleNodeInfo()
        {
            relatedElemNos = new List<int>();
            board = null;
            pBolt = null;
            pWeld = null;
            iConnectionType = 1;
        }

        [DataMember(Name = "iItemNo")]
        public int itemNo { get => iItemNo; set => iItemNo = value; }
        [DataMember(Name = "iMainElemNo")]
        public int mainElemNo { get => iMainElemNo; set => iMainElemNo = value; }
        [DataMember(Name = "strMainElemSpec")]
        public string strMainElemSpec { get => mainElemSpec; set => mainElemSpec = value; }
        /// <summary>
        /// The setter replaces the list reference. After that, a caller still holding the old list
        /// no longer sees this object's contents.
        /// </summary>
        [DataMember(Name = "RelatedElemNos")]
        public List<int> relateElemNos { get => relatedElemNos; set => relatedElemNos = value; }
        [DataMember(Name = "ConnectionType")]
        public int connectionType { get => iConnectionType; set => iConnectionType = value; }
        /// <summary>
        /// These three references are independent. Nothing here keeps Bolt.BoardIdx or
        /// Weld.BoardIdx pointing at this Board.
        /// </summary>
        [DataMember(Name = "Board")]
        public NodeBoard Board { get => board; set => board = value; }
        [DataMember(Name = "Bolt")]
        public NodeBolt Bolt { get => pBolt; set => pBolt = value; }
        [DataMember(Name = "Weld")]
        public NodeWeld Weld { get => pWeld; set => pWeld = value; }

    };

    // 改编后的结点信息类，以结点区域为统计对象
    [DataContract]
    public class XMLGroupNodeInfo
    {
        // 节点的id信息，多个结点取其中iItemNo最小为此节点id
        int iNodeNo;
        // 该节点所附属的所有杆件之间的结点信息，这些信息是从每个杆件的结点信息中提取出来的
        List<XMLSingleNodeInfo> groupNodeInfos;

        /// <summary>
        /// The list starts empty only for objects built in code. When read from input without a
        /// NodeInfos element, it stays null.
        /// </summary>
        public XMLGroupNodeInfo()
        {
            groupNodeInfos = new List<XMLSingleNodeInfo>();
        }

        /// <summary>
        /// The setter stores any value. Nothing in this class computes the number from the entries
        /// in nodeInfos.
        /// </summary>
        [DataMember(Name = "iNodeNo")]
        public int nodeNo { get => iNodeNo; set => iNodeNo = value; }
        [DataMember(Name = "NodeInfos")]
        public List<XMLSingleNodeInfo> nodeInfos { get => groupNodeInfos; set => groupNodeInfos = value; }
    };

    // 材料力学性质类（从工具型钢文本数据库中提取出的和材料计算相关的力学性质数据）
    [DataContract]
    public class XMLMechanicalProperty
    {
        double pEM;
        double pSM;
        double pYS;
        double pTS;
        double pSS;
        double pAAS;
        double pASS;
        double pABM;

        /// <summary>
        /// The zero assignments match what the runtime already gives double fields. A fresh object
        /// and a deserialized one with missing members therefore both read 0.
        /// </summary>
        public XMLMechanicalProperty()
        {
            pEM = 0;
            pSM = 0;
            pYS = 0;
            pTS = 0;
            pSS = 0;
            pAAS = 0;
            pASS = 0;
            pABM = 0;
        }

        [DataMember(Name = "dEM")]
        public double ElasticityModulus { get => pEM; set => pEM = value; }
        [DataMember(Name = "dSM")]
        public double ShearModulus { get => pSM; set => pSM = value; }
        [DataMember(Name = "dYS")]
        public double YieldStrength { get => pYS; set => pYS = value; }
        [DataMember(Name = "dTS")]
        public double TensionStrength { get => pTS; set => pTS = value; }
        [DataMember(Name = "dSS")]
        public double ShearStrength { get => pSS; set => pSS = value; }
        [DataMember(Name = "dAAS")]
        public double AllowableAxisStress { get => pAAS; set => pAAS = value; }
        [DataMember(Name = "dASS")]
        public double AllowableShearStress { get => pASS; set => pASS = value; }
        [DataMember(Name = "dABM")]
        public double AllowableBendMoment { get => pABM; set => pABM = value; }
    };

    // 截面上的几何性质类（从工具型钢文本数据库中提取出的和材料计算相关的截面性质数据）
    [DataContract]
    public class XmlSectionProperty
    {
        double dA;
        double dIy;
        double dIz;
        double dSW;
        double dSH;
        double dCToL;
        double dCToB;
        double dW1y;
        double dW2y;
        double dW1z;
        double dW2z;
        double dRy;
        double dRz;
        double dSy;
        double dSz;
        double dTw;
        double dTf;
        double r;

        /// <summary>
        /// Zeroes all eighteen values, which matches the field defaults. The wire names below drop
        /// the d prefix, except that Area travels as dA.
        /// </summary>
        public XmlSectionProperty()
        {
            dA = 0; dIy = 0; dIz = 0;
            dSW = 0; dSH = 0; dCToL = 0;
            dCToB = 0; dW1y = 0; dW2y = 0;
            dW1z = 0; dW2z = 0; dRy = 0;
            dRz = 0; dSy = 0; dSz = 0;
            dTw = 0; dTf = 0; r = 0;
        }

        [DataMember(Name = "dA")]
        public double Area { get => dA; set => dA = value; }

        [DataMember(Name = "Iy")]
        public double Iy { get => dIy; set => dIy = value; }
        [DataMember(Name = "Iz")]
        public double Iz { get => dIz; set => dIz = value; }
        [DataMember(Name = "SW")]
        public double SW { get => dSW; set => dSW = value; }
        [DataMember(Name = "SH")]
        public double SH { get => dSH; set => dSH = value; }
        [DataMember(Name = "CToL")]
        public double CToL { get => dCToL; set => dCToL = value; }
        [DataMember(Name = "CToB")]
        public double CToB { get => dCToB; set => dCToB = value; }
        [DataMember(Name = "W1y")]
        public double W1y { get => dW1y; set => dW1y = value; }
        [DataMember(Name = "W2y")]
        public double W2y { get => dW2y; set => dW2y = value; }
        [DataMember(Name = "W1z")]
        public double W1z { get => dW1z; set => dW1z = value; }
        [DataMember(Name = "W2z")]
        public double W2z { get => dW2z; set => dW2z = value; }
        [DataMember(Name = "Ry")]
        public double Ry { get => dRy; set => dRy = value; }
        [DataMember(Name = "Rz")]
        public double Rz { get => dRz; set => dRz = value; }
        [DataMember(Name = "Sy")]
        public double Sy { get => dSy; set => dSy = value; }
        [DataMember(Name = "Sz")]
        public double Sz { get => dSz; set => dSz = value; }
        [DataMember(Name = "Tw")]
        public double Tw { get => dTw; set => dTw = value; }
        [DataMember(Name = "Tf")]
        public double Tf { get => dTf; set => dTf = value; }
        [DataMember(Name = "R")]
        public double R { get => r; set => r = value; }
    };

    // 型钢类（从型钢科学类别中提取的相关计算数据，XmlSectionTable类转化而来）
    [DataContract]
    public class XMLCalSteel
    {
        string pCode;
        string pName;
        XMLMechanicalProperty pMechanicalData;
        XmlSectionProperty pSectionData;

        /// <summary>
        /// Both property objects start null. A steel created here has no mechanical or section data
        /// until MechanicalData and SectionData are assigned.
        /// </summary>
        public XMLCalSteel()
        {
            pCode = null;
            pName = null;
            pMechanicalData = null;
            pSectionData = null;
        }

        [DataMember(Name = "code")]
        public string Code { get => pCode; set => pCode = value; }
        /// <summary>
        /// Specification is written under the wire name name, not Specification.
        /// </summary>
        [DataMember(Name = "name")]
        public string Specification { get => pName; set => pName = value; }
        [DataMember(Name = "MecProp")]
        public XMLMechanicalProperty MechanicalData { get => pMechanicalData; set => pMechanicalData = value; }
        [DataMember(Name = "SecProp")]
        public XmlSectionProperty SectionData { get => pSectionData; set => pSectionData = value; }
    };

    // 荷载工况组合系数类
    [DataContract]
    public class XMLLoadCase
    {
        double fSHFactor;
        double fEarthFactor;
        double fEarthFactorY;

        public XMLLoadCase()
        {
            fSHFactor = 0;
            fEarthFactor = 0;
            fEarthFactorY = 0;
        }

        /// <summary>
        /// The wire names differ from the property names: SHloadFactor travels as DLFactor, and the
        /// two earth factors as EarFactor and EarFactorY.
        /// </summary>
        [DataMember(Name = "DLFactor")]
        public double SHloadFactor { get => fSHFactor; set => fSHFactor = value; }
        [DataMember(Name = "EarFactor")]
        public double EarthloadFactor { get => fEarthFactor; set => fEarthFactor = value; }
        [DataMember(Name = "EarFactorY")]
        public double EarthloadFactorY { get => fEarthFactorY; set => fEarthFactorY = value; }
    };

    // 校核规范设置类
    [DataContract]
    public class XmlCodeSetting
    {
        /// <summary>
        /// Check settings. The starting values set in the constructor apply only to instances built
        /// in code, because deserialization does not call it.
        /// </summary>
        int iCheckCode;
        string strManufacCode;
        // 刚度限值
        double dRigidValue;
        // 拉压容许长细比值
        double dSlenderValuePull;
        double dSlenderValuePush;
        // 挠度限值
        double dDeflectionValue;
        // 强度验算容许值系数
        double dStrengthValueCoeff;
        // 强度验算抗力分项系数
        double dStrengthLimitCoeff;
        // 拉压压稳定净截面系数
        double dNetSectCoeff;
        /// <summary>
        /// Load case combination factors, serialized under Cases with one XMLLoadCase per entry.
        /// </summary>
        List<XMLLoadCase> wkConditions;
        // 自动计算容许长细比系数（工具中）
        double m_bAutoLenCoeff;

        public XmlCodeSetting()
        {
            iCheckCode = 0;
            strManufacCode = null;
            // The chained assignment sets five limits to -1 in one statement. StrengthValueCoeff
            // and StrengthLimitCoeff are not part of the chain, so they start at 0.
            dRigidValue = dSlenderValuePull = dSlenderValuePush = dDeflectionValue
                = dNetSectCoeff = -1;
            wkConditions = new List<XMLLoadCase>();
            m_bAutoLenCoeff = 0;
        }

        [DataMember(Name = "Code")]
        public int CheckCode { get => iCheckCode; set => iCheckCode = value; }
        [DataMember(Name = "Manufacturer")]
        public string ManufacturerCode { get => strManufacCode; set => strManufacCode = value; }
        [DataMember(Name = "RigidValue")]
        public double RigidValue { get => dRigidValue; set => dRigidValue = value; }
        [DataMember(Name = "SlenderValuePull")]
        public double SlenderValuePull { get => dSlenderValuePull; set => dSlenderValuePull = value; }
        [DataMember(Name = "SlenderValuePush")]
        public double SlenderValuePush { get => dSlenderValuePush; set => dSlenderValuePush = value; }
        [DataMember(Name = "DeflectionValue")]
        public double DeflectionValue { get => dDeflectionValue; set => dDeflectionValue = value; }
        [DataMember(Name = "StrengthValueCoeff")]
        public double StrengthValueCoeff { get => dStrengthValueCoeff; set => dStrengthValueCoeff = value; }
        [DataMember(Name = "StrengthLimitCoeff")]
        public double StrengthLimitCoeff { get => dStrengthLimitCoeff; set => dStrengthLimitCoeff = value; }
        [DataMember(Name = "NetSectCoeff")]
        public double NetSectCoeff { get => dNetSectCoeff; set => dNetSectCoeff = value; }
        [DataMember(Name = "Cases")]
        public List<XMLLoadCase> WorkingConditions { get => wkConditions; set => wkConditions = value; }
        /// <summary>
        /// Stored and serialized as a double under AutoLenCoeff, starting at 0.
        /// </summary>
        [DataMember(Name = "AutoLenCoeff")]
        public double bAutoLenCoeff { get => m_bAutoLenCoeff; set => m_bAutoLenCoeff = value; }
    }

    // 校核程序中的单个荷载类
    [DataContract]
    public class XmlCalLoad
    {
        long iNo;
        double dLoad;
        double dRange;
        int iType;
        double dx, dy, dz;
        double ddx, ddy, ddz;
        double ddRangex, ddRangey, ddRangez;

        /// <summary>
        /// Only the number, value and range get starting values here (-1, 0 and 0). Type, position,
        /// direction and range direction stay at their zero defaults.
        /// </summary>
        public XmlCalLoad()
        {
            iNo = -1;
            dLoad = 0;
            dRange = 0;
        }

        [DataMember(Name = "iNo")]
        public long iLoadNo { get => iNo; set => iNo = value; }
        [DataMember(Name = "Load")]
        public double LoadValue { get => dLoad; set => dLoad = value; }
        [DataMember(Name = "Range")]
        public double LoadRange { get => dRange; set => dRange = value; }
        /// <summary>
        /// IsRequired = false is already the DataMember default, so these members, like the
        /// unflagged ones, may be absent from input. A missing one leaves its field at 0.
        /// </summary>
        [DataMember(IsRequired = false, Name = "Type")]
        public int iLoadType { get => iType; set => iType = value; }
        [DataMember(IsRequired = false, Name = "dX")]
        public double dX { get => dx; set => dx = value; }
        [DataMember(IsRequired = false, Name = "dY")]
        public double dY { get => dy; set => dy = value; }
        [DataMember(IsRequired = false, Name = "dZ")]
        public double dZ { get => dz; set => dz = value; }
        [DataMember(IsRequired = false, Name = "DirX")]
        public double dDirX { get => ddx; set => ddx = value; }
        [DataMember(IsRequired = false, Name = "DirY")]
        public double dDirY { get => ddy; set => ddy = value; }
        [DataMember(IsRequired = false, Name = "DirZ")]
        public double dDirZ { get => ddz; set => ddz = value; }
        [DataMember(IsRequired = false, Name = "RangeDirX")]
        public double dRangeDirX { get => ddRangex; set => ddRangex = value; }
        [DataMember(IsRequired = false, Name = "RangeDirY")]
        public double dRangeDirY { get => ddRangey; set => ddRangey = value; }
        [DataMember(IsRequired = false, Name = "RangeDirZ")]
        public double dRangeDirZ { get => ddRangez; set => ddRangez = value; }
    }

    // 校核程序中的单个节点类，主要存储含3个方向自由度与一个选择器（是否固定）的节点信息
    [DataContract]
    public class XmlCalNode
    {
        // 节点号：从0起
        long iNo;
        // 节点坐标
        double dx, dy, dz;
        // 节点方向约束信息：即三个方向是否被假定为固定
        bool isFixed;

        /// <summary>
        /// The starting number -1 differs from every number counted from 0, so an unassigned node
        /// built in code cannot be mistaken for node 0. The coordinates start at the origin.
        /// </summary>
        public XmlCalNode()
        {
            iNo = -1;
            dx = dy = dz = 0;
            isFixed = false;
        }

        [DataMember(Name = "iNo")]
        public long iNodeNo { get => iNo; set => iNo = value; }
        [DataMember(Name = "dX")]
        public double dX { get => dx; set => dx = value; }
        [DataMember(Name = "dY")]
        public double dY { get => dy; set => dy = value; }
        [DataMember(Name = "dZ")]
        public double dZ { get => dz; set => dz = value; }
        [DataMember(Name = "bFix")]
        public bool bFix { get => isFixed; set => isFixed = value; }
    }

    // 校核程序中的单个杆件类（可以是线性单元、建模附加杆件、节点部分杆件）
    [DataContract]
    public class XmlCalModelElement
    {
        // 杆身信息
        int iNo;
        int StartN;
        int EndN;
        double dUx;
        double dUy;
        double StartRigidV;
        double EndRigidV;
        bool bVirtual;
        double dirSectYX;
        double dirSectYY;
        double dirSectYZ;
        // 节点信息
        XmlCalNode pStartNode;
        XmlCalNode pEndNode;
        // 材料信息
        XMLCalSteel Steel;
        // 工况信息
        List<int> iLoadIdx;

        /// <summary>
        /// Starts with numbers -1, rigidity values of 1 at both ends, not virtual, no node or steel
        /// objects and an empty load index list. A deserialized element gets none of these values:
        /// omitted members become 0, false or null, and an omitted dStaRigid reads 0 rather than 1.
        /// </summary>
        public XmlCalModelElement()
        {
            iNo = -1;
            StartN = -1;
            EndN = -1;
            dUx = 0;
            dUy = 0;
            StartRigidV = 1;
            EndRigidV = 1;
            bVirtual = false;
            pStartNode = null;
            pEndNode = null;
            Steel = null;
            iLoadIdx = new List<int>();
        }

        [DataMember(Name = "iNo")]
        public int iElemNo { get => iNo; set => iNo = value; }
        [DataMember(Name = "iStart")]
        public int StartNode { get => StartN; set => StartN = value; }
        [DataMember(Name = "iEnd")]
        public int EndNode { get => EndN; set => EndN = value; }
        [DataMember(Name = "ux")]
        public double ux { get => dUx; set => dUx = value; }
        [DataMember(Name = "uy")]
        public double uy { get => dUy; set => dUy = value; }
        [DataMember(Name = "dStaRigid")]
        public double StartRigidValue { get => StartRigidV; set => StartRigidV = value; }
        [DataMember(Name = "dEndRigid")]
        public double EndRigidValue { get => EndRigidV; set => EndRigidV = value; }
        [DataMember(Name = "bVirtual")]
        public bool bVirtualEle { get => bVirtual; set => bVirtual = value; }
        /// <summary>
        /// Optional section direction components. When absent from input they stay 0, giving a zero
        /// vector.
        /// </summary>
        [DataMember(IsRequired = false, Name = "DirYX")]
        public double dDirSectYX { get => dirSectYX; set => dirSectYX = value; }
        [DataMember(IsRequired = false, Name = "DirYY")]
        public double dDirSectYY { get => dirSectYY; set => dirSectYY = value; }
        [DataMember(IsRequired = false, Name = "DirYZ")]
        public double dDirSectYZ { get => dirSectYZ; set => dirSectYZ = value; }
        /// <summary>
        /// The node objects are stored separately from the StartNode and EndNode numbers, and both
        /// are written to the output. Nothing here keeps a number equal to its node object's
        /// iNodeNo.
        /// </summary>
        [DataMember(Name = "StartNode")]
        public XmlCalNode StartNodeData { get => pStartNode; set => pStartNode = value; }
        [DataMember(Name = "EndNode")]
        public XmlCalNode EndNodeData { get => pEndNode; set => pEndNode = value; }
        [DataMember(Name = "CalSteel")]
        public XMLCalSteel CalSteel { get => Steel; set => Steel = value; }
        [DataMember(Name = "LoadIdxs")]
        public List<int> LoadIndexs { get => iLoadIdx; set => iLoadIdx = value; }
    }

    // 校核程序所用的Xml类（相当于把杆件的几个数据先整合起来，一遍存储于文件中）
    [DataContract]
    public class XmlCalModel
    {
        private List<XmlCalNode> Nodes;
        private List<XmlCalLoad> Loads;
        private List<XmlCalModelElement> Elements;
        private List<XMLGroupNodeInfo> m_calJoints;

        /// <summary>
        /// All four lists start empty for a model built in code. When a model is read back, any
        /// list whose element is absent stays null, so check it before iterating.
        /// </summary>
        public XmlCalModel()
        {
            Nodes = new List<XmlCalNode>();
            Loads = new List<XmlCalLoad>();
            Elements = new List<XmlCalModelElement>();
            m_calJoints = new List<XMLGroupNodeInfo>();
        }

        /// <summary>
        /// The properties keep an m_ prefix, while the wire names are NodeDatas, LoadDatas,
        /// EleDatas and JointInfos.
        /// </summary>
        [DataMember(Name = "NodeDatas")]
        public List<XmlCalNode> m_nodeList { get => Nodes; set => Nodes = value; }
        [DataMember(Name = "LoadDatas")]
        public List<XmlCalLoad> m_mepLoadList { get => Loads; set => Loads = value; }
        [DataMember(Name = "EleDatas")]
        public List<XmlCalModelElement> m_calElements { get => Elements; set => Elements = value; }
        [DataMember(Name = "JointInfos")]
        public List<XMLGroupNodeInfo> m_calJointDatas { get => m_calJoints; set => m_calJoints = value; }
    }

    // XML辅助类
    // XMLSectionDisp、XmlSectionForce
    // 节点位移信息类
    [DataContract]
    public struct XMLSectionDisp
    {
        /// <summary>
        /// Three displacement components held in a struct. A default instance is all zeros, and
        /// each copy is independent of the others.
        /// </summary>
        double x;
        double y;
        double z;

        [DataMember(Name = "dUx")]
        public double dUx { get => x; set => x = value; }

        [DataMember(Name = "dUy")]
        public double dUy { get => y; set => y = value; }

        [DataMember(Name = "dUz")]
        public double dUz { get => z; set => z = value; }
    };
    // 节点内力信息类
    [DataContract]
    public struct XMLSectionForce
    {
        /// <summary>
        /// Three force and three moment components, serialized as dFx through dMz. The struct
        /// declares no constructor, so every component of a default instance is 0.
        /// </summary>
        double fx;
        double fy;
        double fz;
        double mx;
        double my;
        double mz;

        [DataMember(Name = "dFx")]
        public double dFx { get => fx; set => fx = value; }
        [DataMember(Name = "dFy")]
        public double dFy { get => fy; set => fy = value; }
        [DataMember(Name = "dFz")]
        public double dFz { get => fz; set => fz = value; }
        [DataMember(Name = "dMx")]
        public double dMx { get => mx; set => mx = value; }
        [DataMember(Name = "dMy")]
        public double dMy { get => my; set => my = value; }
        [DataMember(Name = "dMz")]
        public double dMz { get => mz; set => mz = value; }
    };
}
