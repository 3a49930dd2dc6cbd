using System.Collections.Generic;
using BelviLixPluginsSH;
using BrabeRex;

namespace CloudData
{
	public class ShCloudModel
	{
        // Calculation file name
        public string strProjectName;
        // Calculation model
        public CloudCalculationModel cloudCalModel;
        /// <summary>
        /// Wraps a CloudCalculationModel built from the same arguments. This class holds no state
        /// of its own beyond strProjectName, which the constructor never sets.
        /// </summary>
        public ShCloudModel(CalculationModel calModel, 
        string strModelName, 
        bool bSeismicSh, 
        Dictionary<string,string> dictSystemName,
        CloudCalculationPlane calPlane, 
        bool bSupportCheck, 
        bool bApplyToModel,
        bool bSupportNodeCheck)
        {
            cloudCalModel = new CloudCalculationModel(calModel, 
            strModelName, 
            bSeismicSh, 
            dictSystemName, 
            calPlane, 
            bSupportCheck, 
            bApplyToModel,
            bSupportNodeCheck);
        }

        /// <summary>
        /// The parameterless constructor still creates an empty model, so cloudCalModel is never
        /// null straight after construction.
        /// </summary>
        public ShCloudModel()
        {
            cloudCalModel = new CloudCalculationModel();
        }
    }

    public class SHOutPut
    {
        // Custom settings for outputting seismicSh report
        public Dictionary<string, string> ReplaceStrList;
        /// <summary>
        /// Picture placeholders map to raw image bytes. The report code reads this map for every
        /// section; only the string map is null-checked there.
        /// </summary>
        public Dictionary<string, List<byte>> ReplacePicList;
        public SHOutPut()
        {
            ReplaceStrList = null;
            ReplacePicList = null;
        }
    };

    public class MEPOutPut
    {
        // MEP main informmation reports custom settings
        public Dictionary<string, string> ReplaceStrList;
        /// <summary>
        /// The report code reads MEPData.MepModelData.SystemType without null checks, so any
        /// MEPOutPut it outputs needs MEPData set.
        /// </summary>
        public CloudMEPLoad MEPData;
        public MEPOutPut()
        {
            ReplaceStrList = null;
            MEPData = null;
        }
    };

    public class ElementOutPut
    {
        // Element data
        public MemberType ElementType;
        // Custom settings for element information
        public Dictionary<string, string> ReplaceStrList;
        // Custom settings for element force information
        public Dictionary<string, string> ReplaceForceList;
        // Element calcutaion result
        public CloudCalModelElement CalElement;
        public ElementOutPut()
        {
            ReplaceStrList = null;
            ReplaceForceList = null;
            CalElement = null;
        }
    }

    public class JointNodeOutPut
    {
        // Node element type
        public MemberType ElementType;
        // Whether output node angle weld reports
        public bool bOutputAngleWeld;
        // Whether output node butt weld reports
        public bool bOutputButtWeld;
        // Whether output node bolt reports
        public bool bOutputBolt;
        // Whether output node steelBoard reports
        public bool bOutputBoard;
        // Custom settings for node report, here use the code number to ensure the element uniqueness
        public Dictionary<string, string> ReplaceStrList;
        public JointNodeOutPut()
        {
            ReplaceStrList = null;
        }
    };

    /// <summary>
    /// Every dictionary here starts null. SHOutputExcel enumerates the three output maps directly,
    /// so callers must assign them, even if empty, before constructing it.
    /// </summary>
    public class SHOutputExcelData
    {
        // Custom input seismicSh information
        public SHOutPut shOutputData;
        // Custom input MEP information
        public Dictionary<string, MEPOutPut> mepOutputDatas;
        // Custom input element information
        public Dictionary<string, ElementOutPut> eleOutputDatas;
        // Custom input node information
        public Dictionary<string, JointNodeOutPut> nodeOutputDatas;
        // Various config files
        public XMLStressOutput stressOutput;
        // Manufacture business code number
        public string manufacturerCode;
        // Template file path
        public string templateFilePath;
        // Program language
        public Language curLang;

        // Excel use library information
        public string excellibxlName;
        /// <summary>
        /// The LibXL licence name and key are applied to both the template book and the output
        /// book.
        /// </summary>
        public string excellibxlKey;
        public SHOutputExcelData()
        {
            shOutputData = null;
            mepOutputDatas = null;
            eleOutputDatas = null;
            nodeOutputDatas = null;
            stressOutput = null;
        }

    };
}
