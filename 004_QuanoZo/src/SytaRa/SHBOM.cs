/*
 * Models BOM report configuration and the data handed to the BOM engine. Deserialize reads an
 * XMLConfig from XML and then runs UpdateTemplatesByCurLanaguage, so each language-neutral
 * template gains a current-language copy with localized header names; Serialize writes a config
 * back. SHBOMPredefinedParam gathers the predefined parameter names by reflection, and
 * ParsePreParams finds which of them, or which bracketed tokens, a column value uses.
 * SHBOMParameter wraps an int, bool, double, string or byte-list value behind ParaValueBase.
 * SHBOMRowParameters groups these parameters by name, and SHBOMEngine holds the input rows, the
 * config and the SH instances keyed by string.
 */
using BrabeRex;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
namespace SytaRa
{
    /// <summary>
    /// XmlSerializer reads and writes this type under a root element named Config.
    /// </summary>
    [XmlRoot("Config")]
    public class XMLConfig
    {
        /// <summary>
        /// Because XmlElement is placed on a list, each Template element sits directly under the
        /// root with no wrapping element, and each one becomes one item of this list.
        /// </summary>
        [XmlElement(ElementName = "Template")]
        public List<XMLTemplate> Templates
        {
            get => templates;
            set => templates = value;
        }

        private List<XMLTemplate> templates;

        /// <summary>
        /// XmlSerializer needs this parameterless constructor. The empty list it assigns means a
        /// newly built config never starts with a null Templates.
        /// </summary>
        public XMLConfig()
        {
            Templates = new List<XMLTemplate>();
        }

        /// <summary>
        /// For each template whose Language is null or empty, this looks for a template with the
        /// same ReportType and ManufacturerCode whose language converts to the current one. If none
        /// exists, it adds a copy tagged with the current language, with every header placeholder
        /// replaced by its resource text.
        /// </summary>
        public void UpdateTemplatesByCurLanaguage()
        {
            Dictionary<string, string> headerDic = null;
            var resManager = BrabeRex.SHCommonSettings.SHResourceManager;

            // Maps each header placeholder to its localized text. All keys are distinct, so Add
            // never throws here. If a resource is missing, GetString returns null, and the Replace
            // below then removes that placeholder from the header name.
            headerDic = new Dictionary<string, string>();
            headerDic.Add("[HeaderGeneral_Product]", resManager.GetString("BOMHeaderGeneral_Product"));
            headerDic.Add("[HeaderGeneral_Type]", resManager.GetString("BOMHeaderGeneral_Type"));
            headerDic.Add("[HeaderGeneral_Total]", resManager.GetString("BOMHeaderGeneral_Total"));
            headerDic.Add("[HeaderGeneral_System]", resManager.GetString("BOMHeaderGeneral_System"));
            headerDic.Add("[HeaderSummary_Name]", resManager.GetString("BOMHeaderSummary_Name"));
            headerDic.Add("[HeaderSummary_Specification]", resManager.GetString("BOMHeaderSummary_Specification"));
            headerDic.Add("[HeaderSummary_Unit]", resManager.GetString("BOMHeaderSummary_Unit"));
            headerDic.Add("[HeaderSummary_Total]", resManager.GetString("BOMHeaderSummary_Total"));
            headerDic.Add("[HeaderDetail_Figure]", resManager.GetString("BOMHeaderDetail_Figure"));
            headerDic.Add("[HeaderDetail_ID]", resManager.GetString("BOMHeaderDetail_ID"));
            headerDic.Add("[HeaderDetail_PartName]", resManager.GetString("BOMHeaderDetail_PartName"));
            headerDic.Add("[HeaderDetail_PartSpec]", resManager.GetString("BOMHeaderDetail_PartSpec"));
            headerDic.Add("[HeaderDetail_Number]", resManager.GetString("BOMHeaderDetail_Number"));
            headerDic.Add("[HeaderDetail_Unit]", resManager.GetString("BOMHeaderDetail_Unit"));
            headerDic.Add("[HeaderDetail_PartLength]", resManager.GetString("BOMHeaderDetail_PartLength"));
            headerDic.Add("[HeaderDetail_NumberofSH]", resManager.GetString("BOMHeaderDetail_NumberofSH"));
            headerDic.Add("[HeaderDetail_Total]", resManager.GetString("BOMHeaderDetail_Total"));
            headerDic.Add("[HeaderDetail_System]", resManager.GetString("BOMHeaderDetail_System"));
            headerDic.Add("[HeaderDetail_SHNo]", resManager.GetString("BOMHeaderDetail_SHNo"));
            headerDic.Add("[HeaderDetail_Article]", resManager.GetString("BOMHeaderDetail_Article"));
            headerDic.Add("[HeaderDetail_Weight]", resManager.GetString("BOMHeaderDetail_Weight"));

            // DXF header placeholders form a separate set with their own resource keys, alongside
            // the BOM header ones above.
            headerDic.Add("[DXFHeaderDetail_Figure]", resManager.GetString("DXFHeaderDetail_Figure"));
            headerDic.Add("[DXFHeaderDetail_ID]", resManager.GetString("DXFHeaderDetail_ID"));
            headerDic.Add("[DXFHeaderDetail_PartName]", resManager.GetString("DXFHeaderDetail_PartName"));
            headerDic.Add("[DXFHeaderDetail_PartSpec]", resManager.GetString("DXFHeaderDetail_PartSpec"));
            headerDic.Add("[DXFHeaderDetail_Number]", resManager.GetString("DXFHeaderDetail_Number"));
            headerDic.Add("[DXFHeaderDetail_Unit]", resManager.GetString("DXFHeaderDetail_Unit"));
            headerDic.Add("[DXFHeaderDetail_PartLength]", resManager.GetString("DXFHeaderDetail_PartLength"));
            headerDic.Add("[DXFHeaderDetail_NumberofSH]", resManager.GetString("DXFHeaderDetail_NumberofSH"));
            headerDic.Add("[DXFHeaderDetail_Total]", resManager.GetString("DXFHeaderDetail_Total"));
            headerDic.Add("[DXFHeaderDetail_System]", resManager.GetString("DXFHeaderDetail_System"));
            headerDic.Add("[DXFHeaderDetail_SHNo]", resManager.GetString("DXFHeaderDetail_SHNo"));
            headerDic.Add("[DXFHeaderDetail_Article]", resManager.GetString("DXFHeaderDetail_Article"));
            headerDic.Add("[DXFHeaderDetail_Weight]", resManager.GetString("DXFHeaderDetail_Weight"));




            // New templates are collected here and appended after the loop, because adding to
            // Templates while it is being enumerated would throw InvalidOperationException.
            var needAddTemplates = new List<XMLTemplate>();
            foreach (var item in Templates)
            {
                // Only language-neutral templates act as sources; a template that already carries
                // a language is never copied.
                if (!string.IsNullOrEmpty(item.Language))
                    continue;
                bool hasLanuageTemplate = false;
                // A match needs all three tests. For example, a neutral template with ReportType A
                // and manufacturer M is skipped if some template with A and M converts to the
                // current language, and copied if none does.
                foreach (var curLanguageTemplate in Templates)
                {
                    if (item.ReportType == curLanguageTemplate.ReportType && item.ManufacturerCode == curLanguageTemplate.ManufacturerCode && XMLTemplate.ConvertToEnum(curLanguageTemplate.Language) == BrabeRex.SHCommonSettings.CurrentLanguage)
                    {
                        hasLanuageTemplate = true;
                        break;
                    }
                }
                if (!hasLanuageTemplate)
                {
                    // The copy, not the source, receives the language tag, so the neutral template
                    // stays available as a source.
                    var newTemplate = new XMLTemplate(item);
                    newTemplate.Language = BrabeRex.SHCommonSettings.CurrentLanguage.ToString();
                    // Every placeholder in every header name is replaced. For example, a header
                    // named "[HeaderSummary_Total] (kg)" becomes the localized total text followed
                    // by " (kg)".
                    foreach (var header in newTemplate.Headers)
                    {
                        foreach (var de in headerDic)
                        {
                            header.Name = header.Name.Replace(de.Key, de.Value);
                        }
                    }
                    needAddTemplates.Add(newTemplate);
                }
            }

            // The new copies are appended after all the existing templates.
            Templates.AddRange(needAddTemplates);
        }

        /// <summary>
        /// Deserialize from xmlFile.
        /// </summary>
        public static XMLConfig Deserialize(string xmlPath)
        {
            // Any exception, such as a missing file, malformed XML or a failure during
            // localization, is caught. The stream is then closed and null is returned, so callers
            // must handle a null result.
            XMLConfig config = null;
            FileStream fs = null;
            try
            {
                config = new XMLConfig();
                var serializer = new XmlSerializer(typeof(XMLConfig));
                fs = new FileStream(xmlPath, FileMode.Open, FileAccess.Read);
                config = (XMLConfig)serializer.Deserialize(fs);
                // Localization runs on every load, so the returned config already contains the
                // current-language template copies.
                config.UpdateTemplatesByCurLanaguage();
                fs.Close();
                return config;
            }
            catch (Exception ex)
            {
                if (fs != null)
                    fs.Close();
            }
            return null;
        }

        /// <summary>
        /// Serialize to xmlFile.
        /// </summary>
        public static bool Serialize(XMLConfig config, string xmlPath)
        {
            // A null config returns false. Any failure while writing is rethrown to the caller, so
            // false means only that no config was given.
            if (config == null)
                return false;
            var rm = BrabeRex.SHCommonSettings.SHResourceManager;
            var dir = Path.GetDirectoryName(xmlPath);
            var msg = string.Format(rm.GetString("Warning_NoWriteAccess"), dir);
            FileStream fs = null;
            try
            {
                var serializer = new XmlSerializer(typeof(XMLConfig));
                // FileMode.Create truncates an existing file or creates a new one, so the previous
                // contents are always replaced.
                fs = new FileStream(xmlPath, FileMode.Create, FileAccess.Write);
                serializer.Serialize(fs, config);
                fs.Close();
                return true;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Builds one sample template named General with two merged headers, one filter and two
        /// merge-and-sort entries, then replaces Templates with it. The same object is added twice,
        /// so both list entries refer to one template and a change through either shows in both.
        /// </summary>
        public void Test()
        {
            XMLTemplate xmlTemplate = null;
            xmlTemplate = new XMLTemplate();
            xmlTemplate.Name = "General";
            xmlTemplate.Headers = new List<XMLHeader>();
            var mergeNameHandValue = new XMLHeader();
            mergeNameHandValue.Name = "合并名规";
            mergeNameHandValue.Value = @"[PartName]*[PartSpec]";
            mergeNameHandValue.MergeOP = 1;
            var mergeNameHandValue2 = new XMLHeader();
            mergeNameHandValue2.Name = "合并型规";
            mergeNameHandValue2.Value = @"[PartSpec]";
            mergeNameHandValue2.MergeOP = 1;
            xmlTemplate.Headers.Add(mergeNameHandValue);
            xmlTemplate.Headers.Add(mergeNameHandValue2);

            xmlTemplate.Filters = new List<XMLFilter>();
            XMLFilter filter = null;
            filter = new XMLFilter();
            filter.Name = "[PartName]";
            filter.Condition = "[PartName]!=123";
            xmlTemplate.Filters.Add(filter);

            xmlTemplate.MergeAndSorts = new List<XMLMergeAndSort>();
            XMLMergeAndSort mergeAndSort = null;
            mergeAndSort = new XMLMergeAndSort();
            mergeAndSort.Name = "[PartName]";
            mergeAndSort.SortOp = 1;

            var mergeAndSort2 = new XMLMergeAndSort();
            mergeAndSort2.Name = "[PartSpec]";
            mergeAndSort2.SortOp = 1;
            xmlTemplate.MergeAndSorts.Add(mergeAndSort);
            xmlTemplate.MergeAndSorts.Add(mergeAndSort2);
            Templates = new List<XMLTemplate>();
            Templates.Add(xmlTemplate);
            Templates.Add(xmlTemplate);
        }
    }

    public partial class SHBOMConfig
    {
        /// <summary>
        /// Only the template is set by the constructor. m_sharePara is static, so every SHBOMConfig
        /// shares one map.
        /// </summary>
        private XMLTemplate m_xmlTemplate;
        private Dictionary<string, BrabeRex.ConditionMatch> m_filterConditon;
        private List<string> m_paramNames;
        private static Dictionary<string, string> m_sharePara;
        public SHBOMConfig(XMLTemplate xmlTemplate)
        {
            m_xmlTemplate = xmlTemplate;
        }
    }

    /// <summary>
    /// Predefined values for easier use.
    /// </summary>
    public class SHBOMPredefinedParam
    {
        // ------------------------SH src param------------------------
        public static string SHID = "SHID";
        /// <summary>
        /// The value of each field equals its own name. PreParams picks up every public static
        /// string field of this class by reflection, so declaring one here adds it to the
        /// predefined list.
        /// </summary>
        public static string SHRI = "SHRI";
        public static string SHCode = "SHCode";
        public static string SHName = "SHName";
        public static string SHImage = "SHImage";
        public static string SHFactory = "SHFactory";
        public static string SHSymbolCode = "SHSymbolCode";
        public static string SHIntegratedSpec = "SHIntegratedSpec";
        public static string SHMEPSystem = "SHMEPSystem";
        public static string SHGroupSpec = "SHGroupSpec";
        public static string SHGroup1AllValues = "SHGroup1AllValues";
        public static string SHGroup2AllValues = "SHGroup2AllValues";
        public static string SHRootPoints = "SHRootPoints";
        // ------------------------Parts param------------------------
        public static string PartID = "PartID";
        public static string PartName = "PartName";
        public static string PartSpec = "PartSpec";
        public static string PartArticle = "PartArticle";
        public static string PartNum = "PartNum";
        public static string PartUnit = "PartUnit";
        public static string PartClass = "PartClass";
        public static string PartLength = "PartLength";
        public static string PartUnitWeight = "PartUnitWeight";
        public static string PartUnitPrice = "PartUnitPrice";
        public static string PartIsStandard = "PartIsStandard";
        public static string PartValueNum = "PartValueNum";
        public static string PartValueNumUnit = "PartValueNumUnit";
        public static string PartWeight = "PartWeight";
        public static string PartPrice = "PartPrice";
        public static string RowType = "RowType";

        /// <summary>
        /// These count and sum names are public static strings too, so they belong to the
        /// predefined list like the part and SH names.
        /// </summary>
        public static string NumberOfSimilar = "NumberOfSimilar";
        public static string SumOfPartNum = "SumOfPartNum";
        public static string SumOfPartValueNum = "SumOfPartValueNum";
        public static string SumOfPartWeight = "SumOfPartWeight";
        public static string SumOfPartPrice = "SumOfPartPrice";
        /// <summary>
        /// Being private, this cache is skipped by the reflection in PreParams. It holds the name
        /// list after the first call, so later changes to the public fields are not reflected in
        /// it.
        /// </summary>
        private static List<string> PreParamList;

        /// <summary>The names of the predefined parameters (every name above).</summary>
        private static List<string> PreParams()
        {
            // The first call reads the value of every public static string field and caches the
            // list; later calls return the cached list. Non-string fields would be filtered out by
            // the FieldType test.
            return PreParamList ?? (PreParamList = typeof(SHBOMPredefinedParam).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
                .Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(null)).ToList());
        }

        /// <summary>Each predefined parameter with its description (its resource text, or its name when it has none).</summary>
        public static Dictionary<string, string> SHBomPreParamDescs()
        {
            // If the resource manager is null, or it has no text for a name, the ?. and ??
            // operators fall back to the name itself. Distinct keeps ToDictionary from throwing if
            // two fields hold the same string.
            System.Resources.ResourceManager res = SHCommonSettings.SHResourceManager;
            return PreParams().Distinct().ToDictionary(p => p, p => res?.GetString(p) ?? p);
        }

        /// <summary>The shared (host) parameters by their [token], with description and group; none until the host's are added.</summary>
        public static Dictionary<string, KeyValuePair<string, string>> SHSharedParamDescs()
        {
            // Returns a new empty dictionary on every call.
            return new Dictionary<string, KeyValuePair<string, string>>();
        }

        /// <summary>
        /// The parameters a column's value names: each [token] in it, and a predefined parameter
        /// written bare as the whole value.
        /// </summary>
        public static List<string> ParsePreParams(string value)
        {
            // An empty, null or whitespace value yields an empty list.
            var result = new List<string>();
            if (string.IsNullOrWhiteSpace(value))
                return result;
            // A bare name counts only when the whole trimmed value equals a predefined name; for
            // example "  PartName " yields "PartName". Bracketed tokens are returned with their
            // brackets and are not checked against the predefined list. For example,
            // "[PartName]*[PartSpec]" yields "[PartName]" and "[PartSpec]", "[]" matches nothing,
            // and a repeated token is listed once.
            if (PreParams().Contains(value.Trim()))
                result.Add(value.Trim());
            foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(value, @"\[[^\]]+\]"))
                if (!result.Contains(m.Value))
                    result.Add(m.Value);
            return result;
        }
    }

    /// <summary>
    /// Common base that lets SHBOMParameter hold one typed value of any kind behind a single field.
    /// </summary>
    internal abstract class ParaValueBase
    {
    }

    internal class ParaIntValue : ParaValueBase
    {
        public ParaIntValue(int value)
        {
            IntValue = value;
        }

        public int IntValue
        {
            get => intValue;
            set => intValue = value;
        }

        private int intValue;
    }

    internal class ParaDoubleValue : ParaValueBase
    {
        public ParaDoubleValue(double value)
        {
            DoubleValue = value;
        }

        public double DoubleValue
        {
            get => doubleValue;
            set => doubleValue = value;
        }

        private double doubleValue;
    }

    internal class ParaStringValue : ParaValueBase
    {
        public ParaStringValue(string value)
        {
            StringValue = value;
        }

        public string StringValue
        {
            get => stringValue;
            set => stringValue = value;
        }

        private string stringValue;
    }

    internal class ParaBinValue : ParaValueBase
    {
        /// <summary>
        /// Copies the bytes into a new list, so later changes to the caller's list do not reach
        /// this value. A null argument throws in the foreach loop.
        /// </summary>
        public ParaBinValue(List<byte> value)
        {
            BinValue = new List<byte>();
            foreach (var item in value)
            {
                BinValue.Add(item);
            }
        }

        public List<byte> BinValue
        {
            get => binValue;
            set => binValue = value;
        }

        private List<byte> binValue;
    }

    /// <summary>
    /// The constructor that is called decides both Type and the concrete value class. Each getter
    /// casts to one class, so calling a getter that does not match throws InvalidCastException. A
    /// bool is stored as an int of 1 or 0, so GetIntValue works on a bool parameter and
    /// GetBoolValue treats any nonzero int as true.
    /// </summary>
    public class SHBOMParameter
    {
        public SHBOMParameter(string name, List<byte> value)
        {
            Name = name;
            Type = ValueType.BinType;
            Value = new ParaBinValue(value);
        }

        /// <summary>
        /// Instead of constructor for bool parameter.
        /// </summary>
        public SHBOMParameter(string name, bool value)
        {
            Name = name;
            Type = ValueType.BoolType;
            Value = new ParaIntValue(value ? 1 : 0);
        }
        public SHBOMParameter(string name, string value)
        {
            Name = name;
            Type = ValueType.StringType;
            Value = new ParaStringValue(value);
        }

        public SHBOMParameter(string name, double value)
        {
            Name = name;
            Type = ValueType.DoubleType;
            Value = new ParaDoubleValue(value);
        }

        public SHBOMParameter(string name, int value)
        {
            Name = name;
            Type = ValueType.IntType;
            Value = new ParaIntValue(value);
        }

        // ------------------get------------------
        public string Name
        {
            get => name;
            set => name = value;
        }

        public ValueType Type
        {
            get => type;
            set => type = value;
        }


        private string name;
        private ValueType type;
        /// <summary>
        /// Set only by the constructors. Changing Type through its setter does not change this
        /// value, so the two can then disagree.
        /// </summary>
        private ParaValueBase Value;

        public int GetIntValue() => ((ParaIntValue)Value).IntValue;
        public bool GetBoolValue() => ((ParaIntValue)Value).IntValue != 0;
        public double GetDoubleValue() => ((ParaDoubleValue)Value).DoubleValue;
        public string GetStringValue() => ((ParaStringValue)Value).StringValue;
        public List<byte> GetBinaryValue() => ((ParaBinValue)Value).BinValue;

        /// <summary>
        /// Rounds up at the given number of decimals, with a tolerance of 0.01 in scaled units, and
        /// formats the result with exactly that many decimals.
        /// </summary>
        public static string Round(double value, int precision)
        {
            double resultD;
            int resultI;
            double tmp;
            double multiple;

            string resultStr = null;

            // Worked traces with precision 2: 1.234 scales to 123.4 and truncates to 123; since
            // the remainder 0.4 is not below 0.01, the result is 124, giving "1.24". 0.29 scales
            // to 28.999999999999996, which truncates to 28 and rounds up to 29, giving "0.29". 1.5
            // scales to exactly 150 and gives "1.50".
            multiple = Math.Pow(10, precision);
            tmp = value * multiple;
            resultI = (int)tmp;
            resultD = tmp;

            //use tol.
            if (tmp >= resultI && tmp - resultI < 0.01)
                resultD = resultI;
            else
                resultD = resultI + 1;

            resultD = resultD / multiple;
            resultStr = resultD.ToString(string.Format("F{0}", precision));


            return resultStr;
        }
    };

    /// <summary>
    /// SHBOMRowParameters are the engine's original input. the GetParameterValue must be thread safe.
    /// </summary>
    public class SHBOMRowParameters
    {
        /// <summary>
        /// Starts with an empty parameter map and an empty instance ID list. InstanceIDListStr
        /// stays null until it is set.
        /// </summary>
        public SHBOMRowParameters()
        {
            RowParameters = new Dictionary<string, SHBOMParameter>();
            InstanceIDList = new List<string>();
        }
        public List<string> InstanceIDList
        {
            get => instanceIDList;
            set => instanceIDList = value;
        }
        public string InstanceIDListStr
        {
            get => instanceIDListStr;
            set => instanceIDListStr = value;
        }
        public BomRowType RowType
        {
            get => rowType;
            set => rowType = value;
        }
        public Dictionary<string, SHBOMParameter> RowParameters
        {
            get => rowParameters;
            set => rowParameters = value;
        }
        /// <summary>
        /// Multipule SH Instance in a row.
        /// </summary>
        private List<string> instanceIDList;
        private string instanceIDListStr;
        /// <summary>
        /// Data row type.
        /// </summary>
        private BomRowType rowType;
        /// <summary>
        /// key || string value type : value || list value type : union of values.
        /// key || int value type : count of perameter.
        /// </summary>
        private Dictionary<string, SHBOMParameter> rowParameters;
        /// <summary>
        /// Both weight tables are static, so all rows share them; they are not set by the
        /// constructor.
        /// </summary>
        static Dictionary<string, Dictionary<string, Dictionary<string, double>>> QSTLSteelUnitWeightBak;
        static Dictionary<string, Dictionary<string, Dictionary<string, double>>> QSHSymbolUnitWeightBak;
    }
    public class BOMCellData
    {
        /// <summary>
        /// Both values start null; a cell may set only the one it uses.
        /// </summary>
        public BOMCellData()
        {
            StrValue = null;
            BinValue = null;
        }

        public string StrValue
        {
            get => strValue;
            set => strValue = value;
        }
        /// <summary>
        /// exist only in image cell.
        /// </summary>
        public List<byte> BinValue
        {
            get => binValue;
            set => binValue = value;
        }
        private string strValue;
        /// <summary>
        /// exist only in image cell.
        /// </summary>
        private List<byte> binValue;
    }
    /// <summary>
    /// A named list of cells. SHBOMEngine keeps a list of these for each string key in
    /// m_reportData.
    /// </summary>
    public class BOMCellDataList : List<BOMCellData>
    {
        public BOMCellDataList()

        {
        }
    }
    public partial class SHBOMEngine
    {
        /// <summary>
        /// Stores the inputs only. The processed rows, the report data, the ID-to-instance map and
        /// the column parameter names are not set here.
        /// </summary>
        public SHBOMEngine(List<SHBOMRowParameters> inputDatas, SHBOMConfig bomConfig, Dictionary<string, BrabeRex.SHInstance> shInstances)
        {
            m_inputDatas = inputDatas;
            m_bomConfig = bomConfig;
            m_shInstances = shInstances;
        }
        private List<SHBOMRowParameters> m_inputDatas;
        private SHBOMConfig m_bomConfig;
        private Dictionary<string, BrabeRex.SHInstance> m_shInstances;
        private List<SHBOMRowParameters> m_dealDatas;
        private Dictionary<string, List<BOMCellDataList>> m_reportData;
        /// <summary>
        /// special key.
        /// </summary>
        private Dictionary<string, List<List<string>>> m_IDStrToInstanceIDs;
        private Dictionary<int, List<string>> m_columnParamNames;
    }
}
