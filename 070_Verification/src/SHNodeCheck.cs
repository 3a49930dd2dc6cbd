/*
 * Builds and runs the connection checks at one node. SHNodeCheck turns each XMLSingleNodeInfo of a
 * group into an SHNodeCheckItems keyed by itemNo, passing in the main member's result fetched from
 * the check manager. In its constructor, each SHNodeCheckItems reduces the main member's combined
 * section forces to one force per combination, taken at the end that meets this node. It then
 * wraps the main and related member sections and creates weld, bolt and board checks for whichever
 * of Weld, Bolt and Board are present. ExecChecking at both levels runs every child and returns
 * true; GenerateNodeCheckResult collects one result per item.
 */
using System.Collections.Generic;

namespace Verification
{
    //<summary>
    //节点内检查项
    //<summary>
    public partial class SHNodeCheckItems
    {
        protected int m_nodeNo;//                              :  节点号
        protected int m_ItemNo;//                               :  组内项目号

        protected XMLSingleNodeInfo m_pNodeInfo;//       :  节点信息类型
        protected List<SHWeldCheck> m_lstWeldCheck;//   焊缝校核检查列表
        protected List<SHBlotCheck> m_lstBlotCheck;//   螺栓校核检查列表
        protected List<SHBoardCheck> m_lstBoardCheck;//   加劲板校核检查列表

        protected verfiSHCheckManager m_checkManager;//           :  SH钢构检查管理器
        protected XmlCalModel m_calModel;//                   :  计算模型
        protected XMLCalElementResult m_eleResult;//       :  结构主杆的计算结果

        protected double m_NetWCoeff;//             净截面系数取值
        protected VerificationCode m_eStlCode;//             :  当前钢结构校核规范
        protected VerificationCode m_eSeismicCode;//         :  抗震验算规范
        /// <summary>
        /// Holds one force per combination key: the first section of the main member's combined
        /// list when this node is its start, and the last when it is its end.
        /// </summary>
        protected Dictionary<int, XMLSectionForce> m_combSectionForces;     //  组合的截面内力
        protected verfiSectionWrapper m_mainSectionWrapper;//：  当前主杆的截面装饰类型（XML数据转本地数据）
        protected Dictionary<int, verfiSectionWrapper> m_dictEleSectionWrapper;  // 相关杆件转骨架类型（XML数据转本地数据）
        protected int m_iSecIdx;//: 最危险组合的截面内力索引 以及最危险截面
        protected double m_dConnectAngle;  //连接角度 默认值90

        //<summary>
        //由连接信息和计算结果初始化一个SHNodeCheck的实例
        //参数checkManager:   SH钢构检查管理器
        //参数calModel:           计算模型
        //参数nodeNo:   当前节点号
        //参数iItemNo:   组内组合号
        //参数nodeinfo: 节点连接信息 
        //参数mainElementResult : 结构主杆校核结果
        //<summary>
        public SHNodeCheckItems(
            verfiSHCheckManager checkManager,//: SH钢构检查管理器
            XmlCalModel calModel, //计算模型
            int nodeNo, //节点号
            int iItemNo,//当前组内项目
            XMLSingleNodeInfo nodeinfo,// 节点信息
            XMLCalElementResult mainElementResult, //结果主杆
            double netWCoeff, //净截面系数
            VerificationCode eStlCode, //当前钢结构校核规范
            VerificationCode eSeismicCode)// 当前抗震验算规范
        {
            m_checkManager = checkManager;
            m_calModel = calModel;
            m_nodeNo = nodeNo;
            m_ItemNo = iItemNo;
            m_pNodeInfo = nodeinfo;
            m_eleResult = mainElementResult;
            m_eStlCode = eStlCode;
            m_eSeismicCode = eSeismicCode;
            m_NetWCoeff = netWCoeff;

            m_lstWeldCheck = new List<SHWeldCheck>();
            m_lstBlotCheck = new List<SHBlotCheck>();
            m_lstBoardCheck = new List<SHBoardCheck>();

            // The three Init calls must come before InitNodeCheckItems. The Generate methods pass
            // m_combSectionForces, m_mainSectionWrapper, m_dictEleSectionWrapper and
            // m_dConnectAngle into each check's constructor, so calling them later would pass null
            // or zero.
            InitComboSections();  //初始化组合截面内力
            InitSectionWrapper();   //初始化截面装饰类型（XOML数据类型转本地计算数据类型）
            InitConnectionAngle(); //初始化节点连接角度
            InitNodeCheckItems();
        }

        //<summary>
        //取得当前节点下焊缝
        //<summary>
        public List<SHWeldCheck> GetWeldCheckList()
        {
            // Returns the live list, so changes a caller makes to it are seen by ExecChecking; the
            // two getters below do the same.
            return m_lstWeldCheck;
        }

        //<summary>
        //取得当前节点下螺栓
        //<summary>
        public List<SHBlotCheck> GetBlotCheckList()
        {
            return m_lstBlotCheck;
        }

        //<summary>
        //取得当前节点下加劲板
        //<summary>
        public List<SHBoardCheck> GetBoardCheckList()
        {
            return m_lstBoardCheck;
        }

        //<summary>
        //进行当前节点各项目内的校核验算
        //<summary>
        public bool ExecChecking()
        {
            // Runs all welds, then all bolts, then all boards; individual results are ignored and
            // true is always returned.
            foreach (SHWeldCheck itWeld in m_lstWeldCheck)
            {
                itWeld.ExecChecking();
            }

            foreach (SHBlotCheck itBlot in m_lstBlotCheck)
            {
                itBlot.ExecChecking();
            }

            foreach (SHBoardCheck itBoard in m_lstBoardCheck)
            {
                itBoard.ExecChecking();
            }

            return true;
        }
        protected void AddWeldCheck(SHWeldCheck weldCheck)
        {
            m_lstWeldCheck.Add(weldCheck);
        }

        protected void AddBlotCheck(SHBlotCheck blotCheck)
        {
            m_lstBlotCheck.Add(blotCheck);
        }

        protected void AddBoardCheck(SHBoardCheck boardCheck)
        {
            m_lstBoardCheck.Add(boardCheck);
        }


        //<summary>
        //根据当前规范取得连同节点、加劲板的子类 的gb50017规范类型  以方便调用 gb50017的校核 
        //(节点、加劲板的子类有可能选择灰皮书规范，当其统一换算为50017进行节点及加劲板的验算，比如焊缝角度、螺栓)
        //<summary>
        protected VerificationCode GetInnerStlCode()
        {
            // Defaults to 2003, so any code not named below, such as Check_03S402 or
            // Check_AllowStress, maps to 2003, while 2017 and 18R4172 map to 2017. The Generate
            // methods build checks only for 2017, so a node under a code that maps to 2003 gets no
            // weld, bolt or board checks.
            VerificationCode GB50017Version = VerificationCode.Check_GB50017_2003;

            switch (m_eStlCode)
            {
                case VerificationCode.Check_GB50017_2003:
                    break;
                case VerificationCode.Check_GB50017_2017://2017
                case VerificationCode.Check_18R4172://灰皮书选择2017
                    GB50017Version = VerificationCode.Check_GB50017_2017;
                    break;
            }

            return GB50017Version;
        }

        //<summary>
        //初始化组合截面内力
        //<summary>
        //坚持首列还是末列
        protected void InitComboSections()
        {
            // -1 means no non-empty combination has been seen yet. It stays -1 if the manager, the
            // combination info or the element result is null, or if every list is empty.
            m_iSecIdx = -1;

            bool bIsStart = true;
            // The node is treated as the start of the main member unless it equals the member's
            // EndNode, so a node matching neither end is treated as the start. As in
            // InitSectionWrapper, a mainElemNo of -1 is not looked up.
            if (-1 != m_pNodeInfo.mainElemNo && m_nodeNo == m_calModel.m_calElements[m_pNodeInfo.mainElemNo].EndNode)
                bIsStart = false;

            m_combSectionForces = new Dictionary<int, XMLSectionForce>();

            int iItemSize;
            XMLSectionForce dynXmlSecForce;
            if (null != m_checkManager)
            {
                var allComboInfos = m_checkManager.GetLoadComboGroupInfo();
                if (null != allComboInfos && null != m_eleResult)
                {
                    // Combines the main member's load-case results into one list of section forces
                    // per combination key.
                    var mainSectionForces = LoadCaseUtil.GenerateCombSectionForceList(allComboInfos, m_eleResult.CalLoadCaseResults);
                    foreach (KeyValuePair<int, List<XMLSectionForce>> combSectionForce in mainSectionForces)
                    {
                        iItemSize = combSectionForce.Value.Count;
                        if (0 == iItemSize)
                            continue;

                        // Set only from the first non-empty combination: 0 at the start end,
                        // otherwise that list's last index, for example 4 for a list of 5. Later
                        // combinations with other lengths do not change it.
                        if (-1 == m_iSecIdx)
                        {
                            if (bIsStart)
                                m_iSecIdx = 0;
                            else
                                m_iSecIdx = iItemSize - 1;
                        }

                        // Takes the first entry, then replaces it with the last one when the node
                        // is the member's end.
                        dynXmlSecForce = combSectionForce.Value[0];
                        if (!bIsStart)
                            dynXmlSecForce = combSectionForce.Value[iItemSize - 1];

                        // Keys come from the combination dictionary being enumerated, so each key
                        // is added only once here.
                        m_combSectionForces.Add(combSectionForce.Key, dynXmlSecForce);
                    }
                }
            }
        }

        //<summary>
        //初始节点连续杆件截面（包括主杆）
        //<summary>
        protected void InitSectionWrapper()
        {
            // Created even when mainElemNo is -1. In that case m_mainSectionWrapper stays null,
            // and that null is what the Generate methods pass on.
            m_dictEleSectionWrapper = new Dictionary<int, verfiSectionWrapper>();
            if (-1 != m_pNodeInfo.mainElemNo)
                m_mainSectionWrapper = new verfiSectionWrapper(
                    m_calModel.m_calElements[m_pNodeInfo.mainElemNo].CalSteel, //截面信息
                    m_NetWCoeff);//净截面系数

            // Keyed by element number, so the same number listed twice in relateElemNos would make
            // Add throw.
            foreach (int iEleNo in m_pNodeInfo.relateElemNos)
            {
                //将各杆件需要的截面信息转换类型后保存成中间变量
                m_dictEleSectionWrapper.Add(iEleNo, new verfiSectionWrapper(
                    m_calModel.m_calElements[iEleNo].CalSteel, //截面信息
                    m_NetWCoeff));//净截面系数
            }
        }

        //<summary>
        //初始化节点检查项
        //<summary>
        protected void InitNodeCheckItems()
        {
            // Each kind of check is created only when the matching part of the node info is
            // non-null; a node with none of them leaves all three lists empty.
            if (null != m_pNodeInfo.Weld)
                GenerateWeldCheck(m_pNodeInfo);

            if (null != m_pNodeInfo.Bolt)
                GenerateBlotCheck(m_pNodeInfo);

            if (null != m_pNodeInfo.Board)
                GenerateBoardCheck(m_pNodeInfo);
        }

        //<summary>
        //根据规范和检查信息初始化焊缝检查项
        //<summary>
        protected void GenerateWeldCheck(XMLSingleNodeInfo nodeInfo)
        {
            //当前主杆的杆号在verfiCheckManager::m_dictElementResults检查结果字典里
            XMLCalElementResult curEleResults = m_checkManager.GetCalElmentResult(nodeInfo.mainElemNo);
            // The lookup by mainElemNo only decides whether a check is built. The check itself
            // receives m_eleResult, which SHNodeCheck obtained through the same GetCalElmentResult
            // call.
            if (null != curEleResults)//主杆结果不为空
            {
                SHWeldCheck pCheckWeld = null;
                // Only codes checked with the 2017 rules create a weld check; any other code leaves
                // the list empty without reporting an error.
                switch (GetInnerStlCode())
                {
                    case VerificationCode.Check_GB50017_2017:
                        // 生成 建筑钢结构焊接技术规程（JGJ81-2002） 计算内容 的 SHWeldCheck_STL2017 实例
                        pCheckWeld = new SHWeldCheck_STL2017(m_checkManager, m_pNodeInfo, m_eleResult, m_NetWCoeff, m_combSectionForces, m_mainSectionWrapper, m_dictEleSectionWrapper,m_dConnectAngle, VerificationCode.Check_GB50017_2017, m_eSeismicCode);
                        break;
                }

                if (null != pCheckWeld)
                    m_lstWeldCheck.Add(pCheckWeld);
            }
            return;
        }

        //<summary>
        //根据规范和检查信息初始化螺栓检查项
        //<summary>
        protected void GenerateBlotCheck(XMLSingleNodeInfo nodeInfo)
        {
            //当前主杆的杆号在verfiCheckManager::m_dictElementResults检查结果字典里
            XMLCalElementResult curEleResults = m_checkManager.GetCalElmentResult(nodeInfo.mainElemNo);
            if (null != curEleResults)//主杆结果不为空
            {
                SHBlotCheck pCheckBlot = null;
                // Example: with m_eStlCode = Check_18R4172 the inner code is 2017 and one
                // SHBlotCheck_STL2017 is added; with Check_GB50017_2003 nothing is added.
                switch (GetInnerStlCode())
                {
                    case VerificationCode.Check_GB50017_2017:
                        pCheckBlot = new SHBlotCheck_STL2017(m_checkManager, m_pNodeInfo, m_eleResult, m_NetWCoeff, m_combSectionForces, m_mainSectionWrapper, m_dictEleSectionWrapper, m_dConnectAngle, VerificationCode.Check_GB50017_2017, m_eSeismicCode);
                        break;
                }
                if (null != pCheckBlot)
                    m_lstBlotCheck.Add(pCheckBlot);
            }
            return;
        }

        //<summary>
        //根据规范和检查信息初始化加劲板检查项
        //<summary>
        protected void GenerateBoardCheck(XMLSingleNodeInfo nodeInfo)
        {
            //当前主杆的杆号在verfiCheckManager::m_dictElementResults检查结果字典里
            XMLCalElementResult curEleResults = m_checkManager.GetCalElmentResult(nodeInfo.mainElemNo);
            if (null != curEleResults)//主杆结果不为空
            {
                SHBoardCheck pCheckStiff = null;
                // Like the weld and bolt checks, the board check is always built with the 2017
                // code, even when the node's own code is 18R4172.
                switch (GetInnerStlCode())
                {
                    case VerificationCode.Check_GB50017_2017:
                        pCheckStiff = new SHBoardCheck_STL2017(m_checkManager, m_pNodeInfo, m_eleResult, m_NetWCoeff, m_combSectionForces, m_mainSectionWrapper, m_dictEleSectionWrapper, m_dConnectAngle, VerificationCode.Check_GB50017_2017, m_eSeismicCode);
                        break;
                }
                if (null != pCheckStiff)
                    m_lstBoardCheck.Add(pCheckStiff);
            }
            return;
        }
    }

    //<summary>
    //对一个节点进行检查
    //<summary>
    public class SHNodeCheck
    {
        protected verfiSHCheckManager m_checkManager;   //钢构检查管理器
        protected XmlCalModel m_calModel;                 //计算模型
        protected int m_nodeNo;                      //  节点号
        protected double m_NetWCoeff;             //  净截面系数取值
        protected VerificationCode m_eStlCode;            //  当前钢结构校核规范
        protected VerificationCode m_eSeismicCode;        //  抗震验算规范

        protected XMLGroupNodeInfo m_grpNodeInfo;     // 指向节点连接信息
        /// <summary>
        /// One entry per XMLSingleNodeInfo of the group, keyed by its itemNo.
        /// </summary>
        protected Dictionary<int, SHNodeCheckItems> m_dictCheckItems;

        public SHNodeCheck(
              verfiSHCheckManager checkManager,  // 钢构检查管理器
              XmlCalModel calModel,                //计算模型
              int nodeNo,    //节点号
              XMLGroupNodeInfo grpNodeInfo,     //节点连接信息
              double netWCoeff,        //净截面系数
              VerificationCode eStlCode,       // 当前钢结构校核规范
              VerificationCode eSeismicCode)           //抗震验算规范
        {
            m_checkManager = checkManager;
            m_calModel = calModel;
            m_nodeNo = nodeNo;
            m_NetWCoeff = netWCoeff;
            m_eStlCode = eStlCode;
            m_eSeismicCode = eSeismicCode;
            m_grpNodeInfo = grpNodeInfo;

            m_dictCheckItems = new Dictionary<int, SHNodeCheckItems>();

            InitNodeChecks();
        }

        public virtual bool ExecChecking()
        {
            // Runs each item's weld, bolt and board checks; the return value is true regardless of
            // their outcomes.
            foreach (KeyValuePair<int, SHNodeCheckItems> itemCheck in m_dictCheckItems)
                itemCheck.Value.ExecChecking();

            return true;
        }

        //<summary>
        //获取节点校核结果
        //<summary>
        public XMLNodeGroupCheckResult GenerateNodeCheckResult()
        {
            XMLNodeGroupCheckResult retGrpCheckResult = new XMLNodeGroupCheckResult();
            retGrpCheckResult.iNodeNo = m_nodeNo;
            // Each item adds one entry from its GetCheckResult; the node number is set once on the
            // group result.
            foreach (KeyValuePair<int, SHNodeCheckItems> itMemCheck in m_dictCheckItems)
            {
                //节点内验算 不同项目对应的结果
                retGrpCheckResult.CheckResults.Add(itMemCheck.Value.GetCheckResult());
            }
            return retGrpCheckResult;
        }

        protected void InitNodeChecks()
        {
            // A null group yields no items, so ExecChecking only returns true and
            // GenerateNodeCheckResult returns a group result holding just the node number.
            if (null == m_grpNodeInfo)
                return;
            foreach (XMLSingleNodeInfo nodeInfo in m_grpNodeInfo.nodeInfos)
            {
                //节点内不同项目的编号不一样
                int itemNo = nodeInfo.itemNo;

                // Each item's constructor builds its weld, bolt and board checks immediately, so
                // every check object already exists once SHNodeCheck is constructed.
                SHNodeCheckItems pItemCheck = new SHNodeCheckItems(//根据当前节点单个信息 计算节点内不同项目的验算
                    m_checkManager,//: SH钢构检查管理器
                    m_calModel,  //计算模型
                    m_nodeNo,  // 节点号
                    itemNo, //组内项目号
                    nodeInfo,
                    m_checkManager.GetCalElmentResult(nodeInfo.mainElemNo),//节点对应的主构件编号在全局单元树里对应的序列 ，然后取得主构件的计算结果，即主杆施加节点的载荷信息
                    m_NetWCoeff,//净截面系数
                    m_eStlCode,   // 当前钢结构校核规范
                    m_eSeismicCode); // 当前抗震验算规范

                // Items are keyed by itemNo, so two node infos with the same itemNo make Add
                // throw.
                if (null != pItemCheck)
                    m_dictCheckItems.Add(itemNo, pItemCheck);
            }
        }

    }//class SHNodeCheck

    //<summary>
    //2017版节点验算
    //<summary>
    public class SHNodeCheck_STL2017 : SHNodeCheck
    {
        /// <summary>
        /// Fixes the steel code to GB50017 2017 and the seismic code to GB50981_2014, so
        /// GetInnerStlCode yields 2017 for every item and the Generate methods can create checks.
        /// </summary>
        public SHNodeCheck_STL2017(verfiSHCheckManager checkManager,
              XmlCalModel calModel,
              int nodeNo,          //节点号
              XMLGroupNodeInfo grpNodeInfo,    //节点连接信息
              double netWCoeff)        //净截面系数
              : base(checkManager, calModel, nodeNo, grpNodeInfo, netWCoeff, VerificationCode.Check_GB50017_2017, VerificationCode.Check_GB50981_2014)
        {

        }
    }
}
