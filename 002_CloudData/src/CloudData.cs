/*
 * Plain data classes that carry results back from a cloud service: per-item check outcomes,
 * calculated picture results, MEP load descriptions and the element, board and bolt replacements
 * offered for a model. There is no behaviour beyond constructors, and those mostly create empty
 * lists and dictionaries so callers can add entries or iterate without null checks.
 * CloudResponseModelData gathers the element, weld, board and bolt check records and picture
 * results into string-keyed dictionaries. CloudResponseModel gathers MEP loads and element, board
 * and bolt responses. CloudResponseToClient keeps boards and bolts as full objects but reduces
 * elements to a string-to-string map.
 */
using System.Collections.Generic;

namespace CloudData
{
    public class CloudResponseResult
    {
        public object @object;
        public string errMessage;
        public int errCode;

        /// <summary>
        /// errCode starts at 1 rather than the int default of 0, so a result that is never filled
        /// in still reports 1.
        /// </summary>
        public CloudResponseResult()
        {
            errCode = 1;
        }
    }
    /// <summary>
    /// One named check with its calculated value and limit kept as strings and only the percentage
    /// kept as a number; bValid starts false until the item is marked valid.
    /// </summary>
    public class CloudResponseCheckItem
    {
        public string CheckItemName;
        public string CheckCalValue;
        public string CheckLimit;
        public double CheckResultPercent;
        public bool bValid;

        public CloudResponseCheckItem()
        {
            bValid = false;
        }
    }

    /// <summary>
    /// Check record for one element, identified by ElementNo, while the board, bolt and weld
    /// variants below use NodeNo but otherwise have the same shape.
    /// </summary>
    public class CloudResponseElementCheckData
    {
        public List<CloudResponseCheckItem> CheckItems;
        public string ElementNo;
        public string CheckStatus;
        public bool bValid;

        /// <summary>
        /// CheckItems is created empty so an element with no checks yields an empty list rather
        /// than null.
        /// </summary>
        public CloudResponseElementCheckData()
        {
            CheckItems = new List<CloudResponseCheckItem>();
            bValid = false;
        }
    }

    public class CloudResponseBoardCheckData
    {
        public List<CloudResponseCheckItem> CheckItems;
        public string NodeNo;
        public string CheckStatus;
        public bool bValid;
        public CloudResponseBoardCheckData()
        {
            CheckItems = new List<CloudResponseCheckItem>();
            bValid = false;
        }
    }
    public class CloudResponseBoltCheckData
    {
        public List<CloudResponseCheckItem> CheckItems;
        public string NodeNo;
        public string CheckStatus;
        public bool bValid;
        public CloudResponseBoltCheckData()
        {
            CheckItems = new List<CloudResponseCheckItem>();
            bValid = false;
        }
    }
    public class CloudResponseWeldCheckData
    {
        public List<CloudResponseCheckItem> CheckItems;
        public string NodeNo;
        public string CheckStatus;
        public bool bValid;
        public CloudResponseWeldCheckData()
        {
            CheckItems = new List<CloudResponseCheckItem>();
            bValid = false;
        }
    }

    /// <summary>
    /// No constructor, so DetailPos and DetailValue stay null until assigned.
    /// </summary>
    public class CloudResponseCalResultItem
    {
        public string DetailPos;
        public string DetailValue;
    }

    /// <summary>
    /// MaxPos and MaxValue are stored separately and are not derived from CalResultItems anywhere
    /// in this file.
    /// </summary>
    public class CloudResponseElementCalResult
    {
        public List<CloudResponseCalResultItem> CalResultItems;
        public string ElementNo;
        public string MaxPos;
        public string MaxValue;

        public CloudResponseElementCalResult()
        {
            CalResultItems = new List<CloudResponseCalResultItem>();
        }
    }

    /// <summary>
    /// The three geometry JSON strings are set to null explicitly, which matches their default, and
    /// stay null when no geometry was supplied.
    /// </summary>
    public class CloudResponsePictureCalResult
    {
        public string PictureType;
        public List<CloudResponseElementCalResult> EleCalResults;
        public string Gemo2DJson;
        public string Gemo3DJson;
        public string GemoLegendJson;

        public CloudResponsePictureCalResult()
        {
            Gemo2DJson = null;
            Gemo3DJson = null;
            GemoLegendJson = null;
            EleCalResults = new List<CloudResponseElementCalResult>();
        }
    }

    /// <summary>
    /// All five dictionaries are created empty, so a model with no results of a kind still exposes
    /// an empty dictionary for it.
    /// </summary>
    public class CloudResponseModelData
    {
        public Dictionary<string, CloudResponseElementCheckData> ElementCheckDatas;
        public Dictionary<string, CloudResponseWeldCheckData> WeldCheckDatas;
        public Dictionary<string, CloudResponseBoardCheckData> BoardCheckDatas;
        public Dictionary<string, CloudResponseBoltCheckData> BoltCheckDatas;
        public Dictionary<string, CloudResponsePictureCalResult> ModelPictureDatas;

        public CloudResponseModelData()
        {
            ElementCheckDatas = new Dictionary<string, CloudResponseElementCheckData>();
            WeldCheckDatas = new Dictionary<string, CloudResponseWeldCheckData>();
            BoardCheckDatas = new Dictionary<string, CloudResponseBoardCheckData>();
            BoltCheckDatas = new Dictionary<string, CloudResponseBoltCheckData>();
            ModelPictureDatas = new Dictionary<string, CloudResponsePictureCalResult>();
        }
    }

    /// <summary>
    /// The empty constructor leaves strings null and the mass, space and factor values at 0.0.
    /// </summary>
    public class CloudResponseMepBasicLoad
    {
        public string MepBasicLoadType;
        public string MepBasicLoadNo;
        public string MepBasicLoadName;
        public string MepBasicLoadValue;
        public double MepBasicLoadMass;
        public double MepBasicLoadSpace;
        public double MepBasicLoadFactor;
        public CloudResponseMepBasicLoad()
        {

        }
    }

    /// <summary>
    /// MEP load entry that pairs pipeline section geometry with its materials and the basic loads
    /// it is built from.
    /// </summary>
    public class CloudResponseMepLoad
    {
        public string LoadNo;
        public string MepType;
        public string MepSpecification;
        public double MepLoadUnitMass;
        public double UserDefUnitMass;
        public double MepLoadWidth;
        public double dPipelineArea; // 管路截面积
        public double dMediumArea; // 介质截面积
        public int iSectType; // 管路截面类型
        public double dSectWidth; // 管路截面宽
        public double dSectHeight; // 管路截面高
        public Dictionary<string, XMLPipelineMaterial> MepMaterials;
        public List<CloudResponseMepBasicLoad> MepBasicLoads;

        /// <summary>
        /// Section areas and dimensions are reset to zero and section type to 0, the same as their
        /// defaults, so unset geometry reads as zero.
        /// </summary>
        public CloudResponseMepLoad()
        {
            MepBasicLoads = new List<CloudResponseMepBasicLoad>();
            MepMaterials = new Dictionary<string, XMLPipelineMaterial>();
            dPipelineArea = 0.0;
            dMediumArea = 0.0;
            iSectType = 0;
            dSectWidth = 0.0;
            dSectHeight = 0.0;
        }
    }


    /// <summary>
    /// AvailableSpecList starts empty, so an element with no alternatives yields an empty list next
    /// to its old and new specification.
    /// </summary>
    public class CloudResponseElement
    {
        public string ElementDataNo;
        public string ElementIdStr;
        public string OldSpecification;
        public string NewSpecification;
        public List<string> AvailableSpecList;
        public string FatherCode;

        public CloudResponseElement()
        {
            AvailableSpecList = new List<string>();
        }
    }

    /// <summary>
    /// Without a constructor, InstanceId and the string identifiers start null and boardPartId and
    /// the three dimensions start at zero.
    /// </summary>
    public class CloudResponseBoard
    {
        public string InstanceId;
        public int boardPartId;
        public string BoadDataNo;
        public string BoadIdStr;
        public double dBoardLength;
        public double dBoardWidth;
        public double dBoardHeight;
    }
    /// <summary>
    /// Bolt counterpart of the element response, with its own part id, bolt count and list of
    /// alternative specifications.
    /// </summary>
    public class CloudResponseBolt
    {
        public string InstanceId;
        public int boltPartId;
        public string BoltDataNo;
        public string BoltIdStr;
        public int BoltNum;
        public string OldSpecification;
        public string NewSpecification;
        public List<string> AvailableSpecList;

        public CloudResponseBolt()
        {
            AvailableSpecList = new List<string>();
        }
    }
    
    /// <summary>
    /// m_dRigidV is an int, and Gemo2DJson and Gemo3DJson stay null because the constructor does
    /// not set them.
    /// </summary>
    public class CloudResponseModel
    {
        public string m_strModelName;
        public bool m_bSupportCheck;
        public bool m_bSupportApplyModel;
        public bool m_bSupportNodeCheck;
        public int m_dRigidV;
        public string Gemo2DJson;
        public string Gemo3DJson;

        public Dictionary<string, CloudResponseMepLoad> MepLoads;

        public Dictionary<string, CloudResponseElement> ResponseElements;
        public Dictionary<string, CloudResponseBoard> ResponseBoards;
        public Dictionary<string, CloudResponseBolt> ResponseBolts;

        public CloudResponseModel()
        {
            MepLoads = new Dictionary<string, CloudResponseMepLoad>();

            ResponseElements = new Dictionary<string, CloudResponseElement>();
            ResponseBoards = new Dictionary<string, CloudResponseBoard>();
            ResponseBolts = new Dictionary<string, CloudResponseBolt>();
        }
    }

    /// <summary>
    /// Reply shape in which each element value is a single string, while boards and bolts reuse the
    /// full CloudResponseBoard and CloudResponseBolt types.
    /// </summary>
    public class CloudResponseToClient
    {
        public Dictionary<string, string> ResponseElements;
        public Dictionary<string, CloudResponseBoard> ResponseBoards;
        public Dictionary<string, CloudResponseBolt> ResponseBolts;

        public CloudResponseToClient()
        {
            ResponseElements = new Dictionary<string, string>();
            ResponseBoards = new Dictionary<string, CloudResponseBoard>();
            ResponseBolts = new Dictionary<string, CloudResponseBolt>();
        }
    }

}
