/*
 * Data-contract types that carry steel verification results and the parameters behind them, and
 * write the whole result tree to a JSON file. XMLCheckOutputFile is the root: it holds element
 * results and node groups, each node group holds per-item results, and each item can carry
 * separate weld, bolt and plate result objects, each with its own list of XMLCheckResult rows.
 * Only properties marked DataMember are written, under the Name given, so those names form the
 * file's key set. Constructors create the collections, but the data-contract serializer does not
 * run constructors when reading, so members missing from a file come back null. XMLCheckResults
 * and XMLSelectionResults are in-memory containers with no data contract.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Collections.Generic;

namespace Verification
{
    /// <summary>
    /// 栓钉验算所需参数
    /// </summary>
    [DataContractAttribute]
    public class XMLBoltCheckParameters
    {
        /// <summary>
        /// Plain get/set bag: no setter validates or converts, so whatever the caller assigns is
        /// what gets serialized.
        /// </summary>
        private double m_dGama0;             //结构重要性系数
        private bool m_bOverlapConnect;    //双排螺栓时上下孔排间距是否大于等于2倍螺栓直径，true：大于等于2倍直径   false：小于2倍直径
        private double m_dD0;                //上孔排间距d或螺栓孔直径较大者
        private double m_dDe;                //下孔排间距d或者单独一颗螺栓时螺钉孔直径
        private double m_dD;                 //孔间距d或下孔间距？
        private double m_dA;                 //左右孔间距d
        private double m_dAe;                //下孔距离左边列距离
        private double m_dConnectAngle;      //栓钉连接角度
        private NodeLayout m_BoltLayout;   //螺栓布置类型  

        //Q235钢栓钉抗剪承载力设计值
        private double m_ftb;
        private double m_fvb;
        private double m_fcb;
        private double m_fub;

        //Q390鋼ftb
        private double m_ftb_yk;
        private double m_Ntb_yk;
        private double m_dGamaNFactor_yk;

        //Q390鋼fvb
        private double m_fvb_yk;
        private double m_dGamaVFactor_yk;
        private double m_Nvb_yk;

        //Q390鋼fub
        private double m_fub_stk;

        /// <summary>
        /// The four integer codes below are stored as given; a value outside the codes listed in
        /// these comments is neither rejected nor clamped.
        /// </summary>
        private int m_iBoltType;              //螺栓类型：   0普通螺栓      1高强螺栓
        private int m_iBoltGrade;             //普通螺栓等级：0 =C级螺栓     1 =A或B级螺栓
        private int m_iStlType;               //连接钢板：   0Q235      1Q390
        private int m_iCommonBoltGrade;       //普通螺栓强度等级：   0 4.6    1 5.6    2 6.8   3 8.8

        private bool m_bPullStatus;
        private double m_fOut_anchor_kSeismic;
        private bool m_bOffsetPull;
        private double m_fOut_OffsetEy;
        private double m_fOut_OffsetL;

        /// <summary>
        /// Each property maps one field to one JSON key taken from Name; renaming the C# property
        /// leaves the file format unchanged, while changing Name changes the key readers must look
        /// for.
        /// </summary>
        [DataMemberAttribute(Name = "dGama0")]
        public double dGama0
        {
            get { return m_dGama0; }
            set { m_dGama0 = value; }
        }
        [DataMemberAttribute(Name = "bOverlapConnect")]
        public bool bOverlapConnect
        {
            // Getter and setter marshal the bool as a single byte (U1) instead of the default
            // four-byte Win32 BOOL when called across a native boundary; bPullStatus and
            // out_bOffsetPull do the same.
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_bOverlapConnect; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { m_bOverlapConnect = value; }
        }
        [DataMemberAttribute(Name = "dD0")]
        public double dD0
        {
            get { return m_dD0; }
            set { m_dD0 = value; }
        }
        [DataMemberAttribute(Name = "dDe")]
        public double dDe
        {
            get { return m_dDe; }
            set { m_dDe = value; }
        }
        [DataMemberAttribute(Name = "dD")]
        public double dD
        {
            get { return m_dD; }
            set { m_dD = value; }
        }
        [DataMemberAttribute(Name = "dA")]
        public double dA
        {
            get { return m_dA; }
            set { m_dA = value; }
        }
        [DataMemberAttribute(Name = "dAe")]
        public double dAe
        {
            get { return m_dAe; }
            set { m_dAe = value; }
        }
        [DataMemberAttribute(Name = "dConnectAngle")]
        public double dConnectAngle
        {
            get { return m_dConnectAngle; }
            set { m_dConnectAngle = value; }
        }
        /// <summary>
        /// NodeLayout is written as part of this contract, so it must be serializable by the same
        /// serializer; if it is not, Serialize on the root file fails and returns false.
        /// </summary>
        [DataMemberAttribute(Name = "BoltLayout")]
        public NodeLayout BoltLayout
        {
            get { return m_BoltLayout; }
            set { m_BoltLayout = value; }
        }



        [DataMemberAttribute(Name = "ftb")]
        public double ftb
        {
            get { return m_ftb; }
            set { m_ftb = value; }
        }
        [DataMemberAttribute(Name = "fvb")]
        public double fvb
        {
            get { return m_fvb; }
            set { m_fvb = value; }
        }
        [DataMemberAttribute(Name = "fcb")]
        public double fcb
        {
            get { return m_fcb; }
            set { m_fcb = value; }
        }
        [DataMemberAttribute(Name = "fub")]
        public double fub
        {
            get { return m_fub; }
            set { m_fub = value; }
        }



        [DataMemberAttribute(Name = "ftb_yk")]
        public double ftb_yk
        {
            get { return m_ftb_yk; }
            set { m_ftb_yk = value; }
        }
        [DataMemberAttribute(Name = "Ntb_yk")]
        public double Ntb_yk
        {
            get { return m_Ntb_yk; }
            set { m_Ntb_yk = value; }
        }
        [DataMemberAttribute(Name = "dGamaNFactor_yk")]
        public double dGamaNFactor_yk
        {
            get { return m_dGamaNFactor_yk; }
            set { m_dGamaNFactor_yk = value; }
        }



        [DataMemberAttribute(Name = "fvb_yk")]
        public double fvb_yk
        {
            get { return m_fvb_yk; }
            set { m_fvb_yk = value; }
        }
        [DataMemberAttribute(Name = "dGamaVFactor_yk")]
        public double dGamaVFactor_yk
        {
            get { return m_dGamaVFactor_yk; }
            set { m_dGamaVFactor_yk = value; }
        }
        [DataMemberAttribute(Name = "Nvb_yk")]
        public double   Nvb_yk 
        {
            get { return m_Nvb_yk; }
            set { m_Nvb_yk = value; }
        }



        [DataMemberAttribute(Name = "fub_stk")]
        public double fub_stk
        {
            get { return m_fub_stk; }
            set { m_fub_stk = value; }
        }



        [DataMemberAttribute(Name = "iBoltType")]
        public int iBoltType
        {
            get { return m_iBoltType; }
            set { m_iBoltType = value; }
        }
        [DataMemberAttribute(Name = "iBoltGrade")]
        public int iBoltGrade
        {
            get { return m_iBoltGrade; }
            set { m_iBoltGrade = value; }
        }
        [DataMemberAttribute(Name = "iStlType")]
        public int iStlType
        {
            get { return m_iStlType; }
            set { m_iStlType = value; }
        }
        [DataMemberAttribute(Name = "iCommonBoltGrade")]
        public int iCommonBoltGrade
        {
            get { return m_iCommonBoltGrade; }
            set { m_iCommonBoltGrade = value; }
        }
        [DataMemberAttribute(Name = "bPullStatus")]
        public bool bPullStatus
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_bPullStatus; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { m_bPullStatus = value; }
        }
        /// <summary>
        /// The JSON key drops the f of the backing field name: m_fOut_anchor_kSeismic is written as
        /// out_anchor_kSeismic, and the three out_ members below follow the same pattern.
        /// </summary>
        [DataMemberAttribute(Name = "out_anchor_kSeismic")]
        public double out_anchor_kSeismic
        {
            get { return m_fOut_anchor_kSeismic; }
            set { m_fOut_anchor_kSeismic = value; }
        }
        [DataMemberAttribute(Name = "out_bOffsetPull")]
        public bool out_bOffsetPull
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_bOffsetPull; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { m_bOffsetPull = value; }
        }
        [DataMemberAttribute(Name = "out_OffsetEy")]
        public double out_OffsetEy
        {
            get { return m_fOut_OffsetEy; }
            set { m_fOut_OffsetEy = value; }
        }
        [DataMemberAttribute(Name = "out_OffsetL")]
        public double out_OffsetL
        {
            get { return m_fOut_OffsetL; }
            set { m_fOut_OffsetL = value; }
        }
    }

    /// <summary>
    /// Pairs the bolt check rows with the parameters they were computed from; the constructor
    /// creates both, so a fresh instance has no null members until a setter assigns null.
    /// </summary>
    [DataContractAttribute]
    public class XMLBoltCheckResult
    {
        private List<XMLCheckResult> m_checkDatas;
        /// <summary>
        /// No access modifier, so this field is private; it is written only through the
        /// chkParameters property.
        /// </summary>
        XMLBoltCheckParameters m_Aklap0StateCheckParameters;
        public XMLBoltCheckResult()
        {
            m_checkDatas = new List<XMLCheckResult>();
            m_Aklap0StateCheckParameters = new XMLBoltCheckParameters();
        }

        /// <summary>
        /// The setter stores the caller's list object itself, so later changes the caller makes to
        /// that list show up in this result.
        /// </summary>
        [DataMemberAttribute(Name = "CheckDatas")]
        public List<XMLCheckResult> CheckDatas
        {
            get
            {
                return m_checkDatas;
            }
            set
            {
                m_checkDatas = value;
            }
        }

        /// <summary>
        /// The key is CheckParameters even though the property is chkParameters; the plate and
        /// element result classes use the same key for their own parameter types.
        /// </summary>
        [DataMemberAttribute(Name = "CheckParameters")]
        public XMLBoltCheckParameters chkParameters
        {
            get
            {
                return m_Aklap0StateCheckParameters;
            }
            set
            {
                m_Aklap0StateCheckParameters = value;
            }
        }
    }

    /// <summary>
    /// 钢板验算所需参数
    /// </summary>
    [DataContractAttribute]
    public class XMLBoardCheckParameters
    {
        /// <summary>
        /// Plate-check counterpart of the bolt parameters, again a plain bag whose setters accept
        /// any value.
        /// </summary>
        private double m_dGama0;             //结构重要性系数
        private double m_Length;             //板长
        private double m_Width;             //板宽
        private double m_Height;             //板厚度
        private double m_dA;                 //孔边距d左侧
        private double m_dAn;                //孔边距d右侧
        /// <summary>
        /// Uses the same 0 and 1 codes as iStlType in the bolt parameters, and is likewise not
        /// range-checked.
        /// </summary>
        private int m_iStlType;               //连接钢板：    0Q235      1Q390

        private double m_df;
        private double m_dfu;
        private bool m_bPullStatus;
        private bool m_bOverlapConnect;    //双排螺栓时上下孔排间距是否大于等于2倍螺栓直径，true：大于等于2倍直径   false：小于2倍直径
        private double m_dConnectAngle;      //栓钉连接角度

        /// <summary>
        /// Any integer is accepted; nothing here links this number to the two concrete strengths
        /// that follow, so callers must set all three consistently.
        /// </summary>
        private int m_iConcreteNo;           //混凝土型号
        private double m_dConcreteFc;        //轴心抗压强度设计值
        private double m_dConcreteBetaC;     //混凝土强度影响系数

        private double m_ColDisA;             //柱左侧距离锚栓中心线的最近距离
        private double m_out_FromConcreteM;

        /// <summary>
        /// These four fields have no access modifier and are therefore private.
        /// </summary>
        double m_dBoltDn;                     //栓钉直径
        double m_RowDisC;                     //栓钉的列距
        double m_LeftDisB;                    //左侧端距
        double m_DownDisD;                    //下方栓钉距板的端部距离

        private double m_fOut_t0;           //栓钉排列限制
        private double m_fOut_t1;           //栓钉布置间距2.5d0

        /// <summary>
        /// Only BoltDn is set explicitly; every other numeric field starts at zero and every bool
        /// at false by default.
        /// </summary>
        public XMLBoardCheckParameters()
        {
            m_dBoltDn = 0;
        }
        [DataMemberAttribute(Name = "dGama0")]
        public double dGama0
        {
            get { return m_dGama0; }
            set { m_dGama0 = value; }
        }
        [DataMemberAttribute(Name = "Length")]
        public double Length
        {
            get { return m_Length; }
            set { m_Length = value; }
        }
        [DataMemberAttribute(Name = "Width")]
        public double Width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }
        [DataMemberAttribute(Name = "Height")]
        public double Height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }
        [DataMemberAttribute(Name = "dA")]
        public double dA
        {
            get { return m_dA; }
            set { m_dA = value; }
        }
        [DataMemberAttribute(Name = "dAn")]
        public double dAn
        {
            get { return m_dAn; }
            set { m_dAn = value; }
        }
        [DataMemberAttribute(Name = "iStlType")]
        public int iStlType
        {
            get { return m_iStlType; }
            set { m_iStlType = value; }
        }
        [DataMemberAttribute(Name = "df")]
        public double df
        {
            get { return m_df; }
            set { m_df = value; }
        }
        [DataMemberAttribute(Name = "dfu")]
        public double dfu
        {
            get { return m_dfu; }
            set { m_dfu = value; }
        }
        [DataMemberAttribute(Name = "bPullStatus")]
        public bool bPullStatus
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_bPullStatus; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { m_bPullStatus = value; }
        }
        [DataMemberAttribute(Name = "bOverlapConnect")]
        public bool bOverlapConnect
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_bOverlapConnect; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { m_bOverlapConnect = value; }
        }
        [DataMemberAttribute(Name = "dConnectAngle")]
        public double dConnectAngle
        {
            get { return m_dConnectAngle; }
            set { m_dConnectAngle = value; }
        }




        [DataMemberAttribute(Name = "iConcreteNo")]
        public int iConcreteNo
        {
            get { return m_iConcreteNo; }
            set { m_iConcreteNo = value; }
        }
        [DataMemberAttribute(Name = "dConcreteFc")]
        public double dConcreteFc
        {
            get { return m_dConcreteFc; }
            set { m_dConcreteFc = value; }
        }
        [DataMemberAttribute(Name = "dConcreteBetaC")]
        public double dConcreteBetaC
        {
            get { return m_dConcreteBetaC; }
            set { m_dConcreteBetaC = value; }
        }



        [DataMemberAttribute(Name = "ColDisA")]
        public double ColDisA
        {
            get { return m_ColDisA; }
            set { m_ColDisA = value; }
        }
        [DataMemberAttribute(Name = "out_FromConcreteM")]
        public double out_FromConcreteM
        {
            get { return m_out_FromConcreteM; }
            set { m_out_FromConcreteM = value; }
        }
        /// <summary>
        /// Property dBoltDn is written under the key BoltDn, without the d prefix.
        /// </summary>
        [DataMemberAttribute(Name = "BoltDn")]
        public double dBoltDn
        {
            get { return m_dBoltDn; }
            set { m_dBoltDn = value; }
        }
        [DataMemberAttribute(Name = "RowDisC")]
        public double RowDisC
        {
            get { return m_RowDisC; }
            set { m_RowDisC = value; }
        }
        [DataMemberAttribute(Name = "LeftDisB")]
        public double LeftDisB
        {
            get { return m_LeftDisB; }
            set { m_LeftDisB = value; }
        }
        [DataMemberAttribute(Name = "DownDisD")]
        public double DownDisD
        {
            get { return m_DownDisD; }
            set { m_DownDisD = value; }
        }
        /// <summary>
        /// Keys out_t0 and out_t1 drop the f of the backing fields m_fOut_t0 and m_fOut_t1.
        /// </summary>
        [DataMemberAttribute(Name = "out_t0")]
        public double out_t0
        {
            get { return m_fOut_t0; }
            set { m_fOut_t0 = value; }
        }
        [DataMemberAttribute(Name = "out_t1")]
        public double out_t1
        {
            get { return m_fOut_t1; }
            set { m_fOut_t1 = value; }
        }
    }

    /// <summary>
    /// Same shape as the bolt result: a row list plus a parameter bag, both created in the
    /// constructor.
    /// </summary>
    [DataContractAttribute]
    public class XMLBoardCheckResult
    {
        private List<XMLCheckResult> m_checkDatas;
        XMLBoardCheckParameters m_Aklap0StateCheckParameters;
        public XMLBoardCheckResult()
        {
            m_checkDatas = new List<XMLCheckResult>();
            m_Aklap0StateCheckParameters = new XMLBoardCheckParameters();
        }

        [DataMemberAttribute(Name = "CheckDatas")]
        public List<XMLCheckResult> CheckDatas
        {
            get
            {
                return m_checkDatas;
            }
            set
            {
                m_checkDatas = value;
            }
        }

        [DataMemberAttribute(Name = "CheckParameters")]
        public XMLBoardCheckParameters chkParameters
        {
            get
            {
                return m_Aklap0StateCheckParameters;
            }
            set
            {
                m_Aklap0StateCheckParameters = value;
            }
        }
    }

    //验算构件结果
    [DataContractAttribute]
    public class XMLElemCheckResult
    {
        /// <summary>
        /// Element number held as Int64 and written under iElemNo.
        /// </summary>
        private Int64 m_iElemNo;
        private int m_iEleType;
        private int m_iSectType;
        private List<XMLCheckResult> m_checkDatas;
        private XMLOutSectInfo m_SectInfo;              //构件Section数据
        private XMLCheckParameters m_chkParameters;     //验算参数
        private XMLOutSteelInfo m_SteelInfo;            //计算验算参数
        private double m_dEleLength;                    //杆件计算长度
        private double m_dUx;
        private double m_dUy;
        private List<double> m_CalSecPositions;//计算截面位置
        private List<XMLCalLoadCaseResult> m_CalLoadCaseResults;
        private List<XMLCalLoadCaseResult> m_ComboCaseResults;

        /// <summary>
        /// Only CheckDatas is created; SectInfo, chkParameters, SteelInfo, CalSecPositions and both
        /// load-case lists stay null until assigned, and with default DataMember settings a null
        /// member is still written, as a JSON null.
        /// </summary>
        public XMLElemCheckResult()
        {
            m_checkDatas = new List<XMLCheckResult>();
        }

        [DataMemberAttribute(Name = "iElemNo")]
        public Int64 iElemNo
        {
            get { return m_iElemNo; }
            set { m_iElemNo = value; }
        }

        //杆件类别  0构件   1支撑
        [DataMemberAttribute(Name = "iElemType")]
        public int iElemType
        {
            get { return m_iEleType; }
            set { m_iEleType = value; }
        }

        [DataMemberAttribute(Name = "iSectType")]
        public int iSectType
        {
            get { return m_iSectType; }
            set { m_iSectType = value; }
        }

        [DataMemberAttribute(Name = "CheckDatas")]
        public List<XMLCheckResult> CheckDatas
        {
            get
            {
                return m_checkDatas;
            }
            set
            {
                m_checkDatas = value;
            }
        }

        [DataMemberAttribute(Name = "SectInfo")]
        public XMLOutSectInfo SectInfo
        {
            get
            {
                return m_SectInfo;
            }
            set
            {
                m_SectInfo = value;
            }
        }

        [DataMemberAttribute(Name = "CheckParameters")]
        public XMLCheckParameters chkParameters
        {
            get
            {
                return m_chkParameters;
            }
            set
            {
                m_chkParameters = value;
            }
        }

        [DataMemberAttribute(Name = "SteelInfo")]
        public XMLOutSteelInfo SteelInfo
        {
            get
            {
                return m_SteelInfo;
            }
            set
            {
                m_SteelInfo = value;
            }
        }

        /// <summary>
        /// Property dEleLength is written under the key ElementLength, so readers must use that
        /// key.
        /// </summary>
        [DataMemberAttribute(Name = "ElementLength")]
        public double dEleLength
        {
            get { return m_dEleLength; }
            set { m_dEleLength = value; }
        }

        [DataMemberAttribute(Name = "dUx")]
        public double dUx
        {
            get { return m_dUx; }
            set { m_dUx = value; }
        }

        [DataMemberAttribute(Name = "dUy")]
        public double dUy
        {
            get { return m_dUy; }
            set { m_dUy = value; }
        }

        /// <summary>
        /// Written under SecPositions; the list can be null, since no constructor here creates it.
        /// </summary>
        [DataMemberAttribute(Name = "SecPositions")]
        public List<Double> CalSecPositions
        {
            get { return m_CalSecPositions; }
            set { m_CalSecPositions = value; }
        }

        /// <summary>
        /// Load-case results and combination results share the type XMLCalLoadCaseResult and differ
        /// only in their key.
        /// </summary>
        [DataMemberAttribute(Name = "LoadCaseResults")]
        public List<XMLCalLoadCaseResult> CalLoadCaseResults
        {
            get { return m_CalLoadCaseResults; }
            set { m_CalLoadCaseResults = value; }
        }

        [DataMemberAttribute(Name = "ComboCaseResults")]
        public List<XMLCalLoadCaseResult> ComboCaseResults
        {
            get { return m_ComboCaseResults; }
            set { m_ComboCaseResults = value; }
        }
    }

    //验算节点结果
    [DataContractAttribute]
    public class XMLNodeSingleCheckResult
    {
        private Int64 m_iItemNo;                //被验算节点编号    或     被验算杆件编号
        private string m_sectSpec;                 //验算桿件截面规格/節點形式
        private XMLWeldCheckResult m_WeldCheckData;       //节点焊缝验算结果
        private XMLBoltCheckResult m_BoltCheckData;      //节点栓钉验算结果
        private XMLBoardCheckResult m_BoardCheckData;     //节点板验算结果
        private List<XMLSectionForce> m_CalComboCaseResults;

        /// <summary>
        /// The three result objects start null and only the combo list is created; callers assign
        /// the results they have, and readers must null-check them as GetCheckDatas does.
        /// </summary>
        public XMLNodeSingleCheckResult()
        {
            m_WeldCheckData = null;
            m_BoltCheckData = null;
            m_BoardCheckData = null;
            m_CalComboCaseResults = new List<XMLSectionForce>();
        }

        [DataMemberAttribute(Name = "iItemNo")]
        public Int64 iItemNo
        {
            get { return m_iItemNo; }
            set { m_iItemNo = value; }
        }

        [DataMemberAttribute(Name = "sectSpec")]
        public string sectSpec
        {
            get { return m_sectSpec; }
            set { m_sectSpec = value; }
        }

        /// <summary>
        /// The key and property name are plural, but each holds a single result object, not a list.
        /// </summary>
        [DataMemberAttribute(Name = "WeldCheckDatas")]
        public XMLWeldCheckResult WeldCheckDatas
        {
            get
            {
                return m_WeldCheckData;
            }
            set
            {
                m_WeldCheckData = value;
            }
        }
        [DataMemberAttribute(Name = "BoltCheckDatas")]
        public XMLBoltCheckResult BoltCheckDatas
        {
            get
            {
                return m_BoltCheckData;
            }
            set
            {
                m_BoltCheckData = value;
            }
        }
        [DataMemberAttribute(Name = "BoardCheckDatas")]
        public XMLBoardCheckResult BoardCheckDatas
        {
            get
            {
                return m_BoardCheckData;
            }
            set
            {
                m_BoardCheckData = value;
            }
        }
        [DataMemberAttribute(Name = "ComboCaseResults")]
        public List<XMLSectionForce> ComboCaseResults
        {
            get
            {
                return m_CalComboCaseResults;
            }
            set
            {
                m_CalComboCaseResults = value;
            }
        }

        /// <summary>
        /// Builds a new list on each call: weld rows first, then bolt rows, then plate rows,
        /// skipping any result object or row list that is null. With 2 weld rows, no bolt result
        /// and 3 plate rows it returns 5 rows, the 2 weld rows first. The rows themselves are the
        /// same objects as in the source lists.
        /// </summary>
        public List<XMLCheckResult> GetCheckDatas()
        {
            List<XMLCheckResult> checkDatas = new List<XMLCheckResult>();
            if (null != m_WeldCheckData && null != m_WeldCheckData.CheckDatas)
            {
                checkDatas.AddRange(m_WeldCheckData.CheckDatas);
            }
            if (null != m_BoltCheckData && null != m_BoltCheckData.CheckDatas)
            {
                checkDatas.AddRange(m_BoltCheckData.CheckDatas);
            }
            if (null != m_BoardCheckData && null != m_BoardCheckData.CheckDatas)
            {
                checkDatas.AddRange(m_BoardCheckData.CheckDatas);
            }
            // Never null: with nothing to add, the result is an empty list.
            return checkDatas;
        }
    }

    //验算节点结果
    [DataContractAttribute]
    public class XMLNodeGroupCheckResult
    {
        private Int64 m_iNodeNo;               //节点号
        /// <summary>
        /// Per-item results for this one node; created empty so callers can add items directly.
        /// </summary>
        private List<XMLNodeSingleCheckResult> m_checkResults;
        public XMLNodeGroupCheckResult()
        {
            m_checkResults = new List<XMLNodeSingleCheckResult>();
        }

        [DataMemberAttribute(Name = "iNodeNo")]
        public Int64 iNodeNo
        {
            get { return m_iNodeNo; }
            set { m_iNodeNo = value; }
        }

        [DataMemberAttribute(Name = "CheckResults")]
        public List<XMLNodeSingleCheckResult> CheckResults
        {
            get
            {
                return m_checkResults;
            }
            set
            {
                m_checkResults = value;
            }
        }
    }

    //验算 - 输出文件
    [DataContractAttribute]
    public class XMLCheckOutputFile
    {
        private List<XMLElemCheckResult> m_CheckElems; //构件验算结果
        private List<XMLNodeGroupCheckResult> m_CheckNodes; //节点验算结果
        /// <summary>
        /// Both lists start empty, so an unfilled file still serializes with empty CheckElems and
        /// CheckNodes arrays.
        /// </summary>
        public XMLCheckOutputFile()
        {
            m_CheckElems = new List<XMLElemCheckResult>();
            m_CheckNodes = new List<XMLNodeGroupCheckResult>();
        }

        [DataMemberAttribute(Name = "CheckElems")]
        public List<XMLElemCheckResult> CheckElems
        {
            get
            {
                return m_CheckElems;
            }
            set
            {
                m_CheckElems = value;
            }
        }

        [DataMemberAttribute(Name = "CheckNodes")]
        public List<XMLNodeGroupCheckResult> CheckNodes
        {
            get
            {
                return m_CheckNodes;
            }
            set
            {
                m_CheckNodes = value;
            }
        }

        /// <summary>
        /// Writes config as JSON to the given path and reports success as a bool marshalled in one
        /// byte; no exception leaves this method.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool Serialize(String xmlPath, XMLCheckOutputFile config)
        {
            // A null config returns false before any file is opened or touched.
            if (null == config)
                return false;

            FileStream fs = null;
            try
            {
                // Created for the root type, so each type reachable through DataMember properties
                // is written with it; a type it cannot handle raises an exception that ends in a
                // false return.
                DataContractJsonSerializer bobSerializer = new DataContractJsonSerializer(typeof(XMLCheckOutputFile));
                // FileMode.Create makes a new file or truncates an existing one, so the previous
                // contents are gone as soon as this line succeeds.
                fs = new FileStream(xmlPath, FileMode.Create, FileAccess.Write);
                bobSerializer.WriteObject(fs, config);
                // Closing on the success path flushes the stream before true is returned.
                fs.Close();
                return true;
            }
            catch (System.Exception)
            {
            }
            // Reached only after an exception; the stream is closed, and a file that was already
            // created or truncated stays on disk.
            if (null != fs)
                fs.Close();

            return false;
        }

        //输出文件名
        public static String FileName()
        {
            // Bare file name with no directory; callers combine it with a folder themselves.
            return "check.out";
        }
    }

    /// <summary>
    /// In-memory lookup keyed by string, not part of the data contract; as with any Dictionary, Add
    /// throws on a duplicate key while the indexer overwrites.
    /// </summary>
    public class XMLCheckResults
    {
        public Dictionary<String, XMLElemCheckResult> checkEleResults; //构件验算结果
        public Dictionary<String, XMLNodeSingleCheckResult> checkNodeResults; //节点验算结果

        public XMLCheckResults()
        {
            checkEleResults = new Dictionary<String, XMLElemCheckResult>();
            checkNodeResults = new Dictionary<String, XMLNodeSingleCheckResult>();
        }
    }

    /// <summary>
    /// Plain holder for selected element keys and selected nodes, both lists created empty and not
    /// part of the data contract.
    /// </summary>
    public class XMLSelectionResults
    {
        public List<String> selctionEleResults;
        public List<SelectionNode> selctionNodeResults;

        public XMLSelectionResults()
        {
            selctionEleResults = new List<String>();
            selctionNodeResults = new List<SelectionNode>();
        }
    }

}
