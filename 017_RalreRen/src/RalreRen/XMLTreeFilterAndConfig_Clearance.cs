/*
 * Saves and loads a clearance-check setup as XML through XmlSerializer. It maps runtime objects (a
 * tree filter collector, a clearance configuration, a level check dictionary and four flags) to
 * and from the string-based XML model held in this class's properties. Serialize flattens each
 * runtime object into XMLSetting name/value pairs, XMLTreeFilter entries and XMLColorRegionData
 * rows, then writes the whole object; Deserialize reads it back and rebuilds the runtime values
 * through the private Convert helpers, returning them through ref parameters. The ConfigureData
 * pair reads and writes only the configuration and its colour regions. Numbers are written and
 * parsed with the invariant culture, so a file gives the same values on machines with different
 * locales, and XMLSettings is a separate root type for a flat list of settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Globalization;

namespace RalreRen
{
    [XmlRoot("XMLTreeFilterConfig")]
    public partial class XMLTreeFilterAndConfig_Clearance
    {
        /// <summary>
        /// Fills the ref parameters in a fixed order: tree filters, configuration, level
        /// dictionary, then the four flags. Any exception (missing file, malformed XML, a duplicate
        /// key, an unparsable boolean) is caught and gives false. Parameters assigned before the
        /// failure keep their new values, so callers should not rely on them after false. Returns
        /// true only when both the collector and the configuration were built; each converter
        /// returns null when its source list is null.
        /// </summary>
        public static bool Deserialize(string xmlPath, ref TreeFilterCollector treeFilterCollector, ref ClearanceConfigureData clearanceConfigureData, ref Dictionary<string, bool> levelIdAndCheckStatusDic, ref bool bRealTimeON, ref bool bIsRoomChecked, ref bool bIsSpaceChecked, ref bool bIsRegionChecked)
        {
            XMLTreeFilterAndConfig_Clearance xmlObj = new XMLTreeFilterAndConfig_Clearance();
            FileStream fs = null;
            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(XMLTreeFilterAndConfig_Clearance));
                // FileMode.Open throws when the file does not exist; the catch below turns that
                // into a false result.
                fs = new FileStream(xmlPath, FileMode.Open, FileAccess.Read);
                xmlObj = (XMLTreeFilterAndConfig_Clearance)xs.Deserialize(fs);
                fs.Close();

                // Filters are converted first, so a later failure still leaves the new collector
                // in the caller's variable.
                List<XMLTreeFilter> treeFilterList = xmlObj.XMLTreeFilters;
                treeFilterCollector = ConvertToTreeFilterCollector(treeFilterList);

                List<XMLColorRegionData> colorRegionDataList = xmlObj.ColorRegionDataList;
                List<XMLSetting> setting = xmlObj.ConfigureSettings;
                clearanceConfigureData = ConvertToConfigure(setting, colorRegionDataList);

                // The caller's dictionary is reused and cleared rather than replaced, so other
                // references to it see the loaded levels. Add throws on a repeated level name,
                // which ends the load with false and leaves the dictionary partly filled.
                // Convert.ToBoolean accepts "True"/"False" in any letter case, gives false for a
                // null value and throws on other text.
                if (levelIdAndCheckStatusDic == null) levelIdAndCheckStatusDic = new Dictionary<string, bool>();
                else levelIdAndCheckStatusDic.Clear();
                int loopTo = xmlObj.FloorSettings.Count - 1;
                for (int i = 0; i <= loopTo; i++)
                    levelIdAndCheckStatusDic.Add(xmlObj.FloorSettings[i].Name, Convert.ToBoolean(xmlObj.FloorSettings[i].Value));

                // Each flag is assigned only when its element carries the expected name; otherwise
                // the caller's current value is kept. For example, a RealTimeON element whose Name
                // is not "RealTimeON" leaves bRealTimeON untouched.
                if (xmlObj.RealTimeON.Name == "RealTimeON")
                {
                    XMLSetting XMLRealTimeONSetting = xmlObj.RealTimeON;
                    bRealTimeON = Convert.ToBoolean(XMLRealTimeONSetting.Value);
                }

                if (xmlObj.IsRoomChecked.Name == "IsRoomChecked")
                {
                    XMLSetting XMLIsRoomCheckedSetting = xmlObj.IsRoomChecked;
                    bIsRoomChecked = Convert.ToBoolean(XMLIsRoomCheckedSetting.Value);
                }

                if (xmlObj.IsSpaceChecked.Name == "IsSpaceChecked")
                {
                    XMLSetting XMLIsSpaceCheckedSetting = xmlObj.IsSpaceChecked;
                    bIsSpaceChecked = Convert.ToBoolean(XMLIsSpaceCheckedSetting.Value);
                }

                if (xmlObj.IsRegionChecked.Name == "IsRegionChecked")
                {
                    XMLSetting XMLIsRegionCheckedSetting = xmlObj.IsRegionChecked;
                    bIsRegionChecked = Convert.ToBoolean(XMLIsRegionCheckedSetting.Value);
                }

                // Levels and flags are not part of the check, so an empty FloorSettings list still
                // counts as success.
                return (clearanceConfigureData != null && treeFilterCollector != null);
            }
            catch (Exception)
            {
                // The stream must be closed here because the try block closes it only after a
                // successful read.
                if (fs!=null)
                {
                    fs.Close();
                }
            }

            return false;
        }

        /// <summary>
        /// Builds a fresh model from the runtime values and writes it, replacing any existing file
        /// because FileMode.Create truncates. The catch only rethrows, so the method either returns
        /// true or throws; failures from the conversion steps before the try also reach the caller.
        /// Level entries are written in the dictionary's enumeration order, each as the level name
        /// with "True" or "False".
        /// </summary>
        public static bool Serialize(TreeFilterCollector treeFilterCollector, ClearanceConfigureData clearanceConfigureData, Dictionary<string, bool> levelIdAndCheckStatusDic, bool bRealTimeON, bool bIsRoomChecked, bool bIsSpaceChecked, bool bIsRegionChecked, string xmlPath)
        {
            List<XMLTreeFilter> XMLValueNodes = ConvertToTreeFilterConfig(treeFilterCollector);

            List<XMLColorRegionData> colorRegionDataList = new List<XMLColorRegionData>();
            // ConvertToSettings returns the scalar settings and appends one XMLColorRegionData per
            // colour region to this list through the ref parameter; a null configuration yields
            // null settings and no regions.
            List<XMLSetting> setting = ConvertToSettings(clearanceConfigureData, ref colorRegionDataList);

            XMLTreeFilterAndConfig_Clearance xmlObj = new XMLTreeFilterAndConfig_Clearance();
            xmlObj.XMLTreeFilters = XMLValueNodes;
            xmlObj.ConfigureSettings = setting;
            xmlObj.ColorRegionDataList = colorRegionDataList;

            List<XMLSetting> levelIdAndCheckStatusList = new List<XMLSetting>();
            foreach (KeyValuePair<string, bool> item in levelIdAndCheckStatusDic)
            {
                XMLSetting levelSetting = new XMLSetting(item.Key, item.Value.ToString());
                levelIdAndCheckStatusList.Add(levelSetting);
            }
            xmlObj.FloorSettings = levelIdAndCheckStatusList;

            // Each flag is stored under the same name that Deserialize compares against, so the
            // strings here and there must stay identical.
            XMLSetting realTimeONSetting = new XMLSetting("RealTimeON", bRealTimeON.ToString());
            xmlObj.RealTimeON = realTimeONSetting;

            XMLSetting isRoomCheckedSetting = new XMLSetting("IsRoomChecked", bIsRoomChecked.ToString());
            xmlObj.IsRoomChecked = isRoomCheckedSetting;

            XMLSetting isSpaceCheckedSetting = new XMLSetting("IsSpaceChecked", bIsSpaceChecked.ToString());
            xmlObj.IsSpaceChecked = isSpaceCheckedSetting;

            XMLSetting isRegionCheckedSetting = new XMLSetting("IsRegionChecked", bIsRegionChecked.ToString());
            xmlObj.IsRegionChecked = isRegionCheckedSetting;

            FileStream writer = null;
            // The target folder is created when absent so that saving to a new location succeeds.
            string directoryPath = Path.GetDirectoryName(xmlPath);
            try
            {
                if (!System.IO.Directory.Exists(directoryPath))
                {
                    System.IO.Directory.CreateDirectory(directoryPath);
                }
                XmlSerializer xs = new XmlSerializer(typeof(XMLTreeFilterAndConfig_Clearance));
                writer = new FileStream(xmlPath, FileMode.Create, FileAccess.Write);
                xs.Serialize(writer, xmlObj);
                writer.Close();

                return true;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Loads only ConfigureSettings and ColorRegionDataList and ignores filters, levels and
        /// flags, so it reads files written by either Serialize or SerializeConfigureData. Any
        /// exception gives false. clearanceConfigureData is replaced only once ConvertToConfigure
        /// has returned, including when it returns null.
        /// </summary>
        public static bool DeserializeConfigureData(string xmlPath, ref ClearanceConfigureData clearanceConfigureData)
        {
            XMLTreeFilterAndConfig_Clearance xmlObj = new XMLTreeFilterAndConfig_Clearance();
            FileStream fs = null;
            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(XMLTreeFilterAndConfig_Clearance));
                fs = new FileStream(xmlPath, FileMode.Open, FileAccess.Read);
                xmlObj = (XMLTreeFilterAndConfig_Clearance)xs.Deserialize(fs);
                fs.Close();

                List<XMLColorRegionData> colorRegionDataList = xmlObj.ColorRegionDataList;

                // A repeated setting name throws inside ConvertToConfigure, outside that method's
                // own try, and lands in the catch below.
                clearanceConfigureData = ConvertToConfigure(xmlObj.ConfigureSettings, colorRegionDataList);

                return (clearanceConfigureData != null);
            }
            catch (Exception)
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }

            return false;
        }

        /// <summary>
        /// Writes a file that holds only the configuration and its colour regions; the filter,
        /// level and flag properties keep their initial empty values, so the file carries none of
        /// them. Like Serialize, it overwrites an existing file and either returns true or throws.
        /// </summary>
        public static bool SerializeConfigureData(string xmlPath, ClearanceConfigureData clearanceConfigureData)
        {
            List<XMLColorRegionData> colorRegionDataList = null;
            colorRegionDataList = new List<XMLColorRegionData>();
            List<XMLSetting> setting = ConvertToSettings(clearanceConfigureData, ref colorRegionDataList);

            XMLTreeFilterAndConfig_Clearance xmlObj = new XMLTreeFilterAndConfig_Clearance();
            xmlObj.ConfigureSettings = setting;
            xmlObj.ColorRegionDataList = colorRegionDataList;

            FileStream writer = null;
            string directoryPath = Path.GetDirectoryName(xmlPath);
            try
            {
                if (!System.IO.Directory.Exists(directoryPath))
                {
                    System.IO.Directory.CreateDirectory(directoryPath);
                }
                XmlSerializer xs = new XmlSerializer(typeof(XMLTreeFilterAndConfig_Clearance));
                writer = new FileStream(xmlPath, FileMode.Create, FileAccess.Write);
                xs.Serialize(writer, xmlObj);
                writer.Close();

                return true;
            }
            catch (Exception)
            {
                throw;
            }
        }
        #region  Model
        /// <summary>
        /// XmlSerializer builds the object through its default constructor, so these initial empty
        /// lists and new settings stay in place for any element missing from the file.
        /// </summary>
        private List<XMLTreeFilter> xmlTreeFilters = new List<XMLTreeFilter>();
        private List<XMLSetting> configureSettings = new List<XMLSetting>();
        private List<XMLSetting> floorSettings = new List<XMLSetting>();
        private List<XMLColorRegionData> colorRegionDataList = new List<XMLColorRegionData>();
        private XMLSetting realTimeON = new XMLSetting();
        private XMLSetting isRoomChecked = new XMLSetting();
        private XMLSetting isSpaceChecked = new XMLSetting();
        private XMLSetting isRegionChecked = new XMLSetting();

        /// <summary>
        /// XmlElement on a list property writes each item as a repeated XMLTreeFilters element
        /// directly under the root, with no wrapping element; the other list properties follow the
        /// same layout.
        /// </summary>
        [XmlElement(ElementName = "XMLTreeFilters")]
        public List<XMLTreeFilter> XMLTreeFilters
        {
            get
            {
                return xmlTreeFilters;
            }

            set
            {
                xmlTreeFilters = value;
            }
        }
        [XmlElement(ElementName = "ConfigureSettings")]
        public List<XMLSetting> ConfigureSettings
        {
            get
            {
                return configureSettings;
            }

            set
            {
                configureSettings = value;
            }
        }
        [XmlElement(ElementName = "FloorSettings")]
        public List<XMLSetting> FloorSettings
        {
            get
            {
                return floorSettings;
            }

            set
            {
                floorSettings = value;
            }
        }
        [XmlElement(ElementName = "ColorRegionDataList")]
        public List<XMLColorRegionData> ColorRegionDataList
        {
            get
            {
                return colorRegionDataList;
            }

            set
            {
                colorRegionDataList = value;
            }
        }
        /// <summary>
        /// Each of the four flag properties is a single name/value element; Deserialize checks the
        /// stored Name before using Value.
        /// </summary>
        [XmlElement(ElementName = "RealTimeON")]
        public XMLSetting RealTimeON
        {
            get
            {
                return realTimeON;
            }

            set
            {
                realTimeON = value;
            }
        }
        [XmlElement(ElementName = "IsRoomChecked")]
        public XMLSetting IsRoomChecked
        {
            get
            {
                return isRoomChecked;
            }

            set
            {
                isRoomChecked = value;
            }
        }
        [XmlElement(ElementName = "IsSpaceChecked")]
        public XMLSetting IsSpaceChecked
        {
            get
            {
                return isSpaceChecked;
            }

            set
            {
                isSpaceChecked = value;
            }
        }
        [XmlElement(ElementName = "IsRegionChecked")]
        public XMLSetting IsRegionChecked
        {
            get
            {
                return isRegionChecked;
            }

            set
            {
                isRegionChecked = value;
            }
        }
        #endregion

        /// <summary>
        /// Rebuilds the runtime filter map, turning each XMLTreeFilter into a TreeFilter keyed by
        /// its TreeIndex converted from text. Repeated option names within a filter and repeated
        /// tree indexes across filters are skipped, so the first occurrence wins; for example, two
        /// entries for the same index keep only the first entry's options and value tree. A null
        /// OptionList throws, which Deserialize reports as false.
        /// </summary>
        private static TreeFilterCollector ConvertToTreeFilterCollector(List<XMLTreeFilter> xmlTreeFilters)
        {
            if (xmlTreeFilters == null)
            {
                return null;
            }

            // An empty list still returns a new collector rather than null, so Deserialize can
            // succeed with no filters.
            TreeFilterCollector treeFilterCollector = new TreeFilterCollector();
            foreach (XMLTreeFilter xmlTreeFilter in xmlTreeFilters)
            {
                TreeIndex treeIdx = DataConvert.TreeIndexConvertToEnum(xmlTreeFilter.TreeIndex);
                Dictionary<TreeOption, bool> optionD = new Dictionary<TreeOption, bool>();
                foreach (XMLSetting xmlSetting in xmlTreeFilter.OptionList)
                {
                    TreeOption option = DataConvert.OptionConvertToEnum(xmlSetting.Name);
                    if (!optionD.ContainsKey(option))
                    {
                        optionD.Add(option, Convert.ToBoolean(xmlSetting.Value));
                    }
                }

                TreeFilter treeFilter = new TreeFilter();
                treeFilter.m_treeIdx = treeIdx;
                treeFilter.m_options = optionD;
                // The value tree is rebuilt recursively; a root without children becomes null.
                treeFilter.m_valueRoot = ConvertToTreeFilterValueNode(xmlTreeFilter.XMLValueRoot);

                // Creates the map on the first filter when the collector's map is still null.
                if (treeFilterCollector.m_allFilters == null)
                {
                    treeFilterCollector.m_allFilters = new Dictionary<TreeIndex, TreeFilter>();
                }
                if (!treeFilterCollector.m_allFilters.ContainsKey(treeIdx))
                {
                    treeFilterCollector.m_allFilters.Add(treeIdx, treeFilter);
                }
            }

            return treeFilterCollector;
        }

        /// <summary>
        /// Flattens the configuration into named string settings, in the order below, and appends
        /// its colour regions to the ref list. Each name here must match the key that
        /// ConvertToConfigure looks up, or the value is written but never read back.
        /// </summary>
        private static List<XMLSetting> ConvertToSettings(ClearanceConfigureData config, ref List<XMLColorRegionData> colorRegionDataList)
        {
            if (config == null)
            {
                return null;
            }

            List<XMLSetting> settingList = new List<XMLSetting>();
            XMLSetting XMLsetting;


            // Doubles use "G" with the invariant culture, so the decimal separator is always a
            // dot, matching the invariant parse in ConvertToConfigure; for example, 2.5 is written
            // "2.5" even where the machine locale would write "2,5".
            XMLsetting = new XMLSetting("IgnoreHeightForClearance", config.m_ignoreHeightForClearance.ToString("G", CultureInfo.InvariantCulture));
            settingList.Add(XMLsetting);
            XMLsetting = new XMLSetting("ExpectedClearHeight", config.m_expectedClearHeight.ToString("G", CultureInfo.InvariantCulture));
            settingList.Add(XMLsetting);
            // Booleans become "True" or "False", which Convert.ToBoolean reads back.
            XMLsetting = new XMLSetting("IsEnableRiseFallFloor", config.m_bIsEnableRiseFallFloor.ToString());
            settingList.Add(XMLsetting);
            XMLsetting = new XMLSetting("HighestRiseFloor", config.m_highestRiseFloor.ToString("G", CultureInfo.InvariantCulture));
            settingList.Add(XMLsetting);
            XMLsetting = new XMLSetting("LowestFallFloor", config.m_lowestFallFloor.ToString("G", CultureInfo.InvariantCulture));
            settingList.Add(XMLsetting);
            XMLsetting = new XMLSetting("IsSupportSoftClash", config.m_bIsSupportSoftClash.ToString());
            settingList.Add(XMLsetting);
            XMLsetting = new XMLSetting("IsDoHardClashFirst", config.m_bIsDoHardClashFirst.ToString());
            settingList.Add(XMLsetting);
            // Colour channels are bytes written as decimal text from 0 to 255; Convert.ToByte
            // throws on anything above 255 when the file is read.
            XMLsetting = new XMLSetting("ClearanceColorR", config.m_clearanceColorR.ToString());
            settingList.Add(XMLsetting);
            XMLsetting = new XMLSetting("ClearanceColorG", config.m_clearanceColorG.ToString());
            settingList.Add(XMLsetting);
            XMLsetting = new XMLSetting("ClearanceColorB", config.m_clearanceColorB.ToString());
            settingList.Add(XMLsetting);
            // Header values are read back with Convert.ToString, so they round-trip as plain text.
            XMLsetting = new XMLSetting("HeaderTextColor", config.m_headerTextColor.ToString());
            settingList.Add(XMLsetting);
            XMLsetting = new XMLSetting("HeaderTextHeight", config.m_headerTextHeight.ToString());
            settingList.Add(XMLsetting);

            // Regions are appended, not replaced, so entries already in a non-null list are kept;
            // both callers pass a new empty list.
            if (colorRegionDataList == null)
            {
                colorRegionDataList = new List<XMLColorRegionData>();
            }

            // Each region becomes one row holding height and R, G and B as text; for example,
            // height 2.4 with colour (255, 0, 0) gives "2.4", "255", "0", "0".
            for (int i = 0; i < config.m_colorRegionValues.Count; i++)
            {
                ColorRegionData colorRegionData = config.m_colorRegionValues[i];
                byte byteColorB = colorRegionData.m_colorB;
                byte byteColorG = colorRegionData.m_colorG;
                byte byteColorR = colorRegionData.m_colorR;
                double dClearanceHeight = colorRegionData.m_clearanceHeight;
                XMLColorRegionData ColorRegionSetting = new XMLColorRegionData(dClearanceHeight.ToString("G", CultureInfo.InvariantCulture), byteColorR.ToString(), byteColorG.ToString(), byteColorB.ToString());
                colorRegionDataList.Add(ColorRegionSetting);
            }

            return settingList;
        }

        /// <summary>
        /// Starts from a new default configuration and overwrites only the fields whose setting
        /// name is present, so a file lacking a name keeps that field's default. Names must be
        /// unique: the dictionary Add throws on a repeat outside the try, so the caller receives
        /// the exception.
        /// </summary>
        private static ClearanceConfigureData ConvertToConfigure(List<XMLSetting> settingList, List<XMLColorRegionData> colorRegionDataList)
        {
            if (settingList == null)
            {
                return null;
            }

            ClearanceConfigureData config = new ClearanceConfigureData();
            Dictionary<string, XMLSetting> settingDic = new Dictionary<string, XMLSetting>();

            foreach (XMLSetting setting in settingList)
            {
                settingDic.Add(setting.Name, setting);
            }

            // Parse errors are swallowed, and the partly loaded configuration is still returned.
            // Fields read before the failing value keep their loaded values, and all later fields
            // keep defaults. For example, an unparsable ExpectedClearHeight leaves
            // IgnoreHeightForClearance loaded, while every later field, including the colour
            // regions, stays at its default.
            try
            {
                if (settingDic.ContainsKey("IgnoreHeightForClearance"))
                {
                    config.m_ignoreHeightForClearance = Convert.ToDouble(settingDic["IgnoreHeightForClearance"].Value, CultureInfo.InvariantCulture);
                }

                if (settingDic.ContainsKey("ExpectedClearHeight"))
                {
                    config.m_expectedClearHeight = Convert.ToDouble(settingDic["ExpectedClearHeight"].Value, CultureInfo.InvariantCulture);
                }

                if (settingDic.ContainsKey("IsEnableRiseFallFloor"))
                {
                    config.m_bIsEnableRiseFallFloor = Convert.ToBoolean(settingDic["IsEnableRiseFallFloor"].Value);
                }

                if (settingDic.ContainsKey("HighestRiseFloor"))
                {
                    config.m_highestRiseFloor = Convert.ToDouble(settingDic["HighestRiseFloor"].Value, CultureInfo.InvariantCulture);
                }

                if (settingDic.ContainsKey("LowestFallFloor"))
                {
                    config.m_lowestFallFloor = Convert.ToDouble(settingDic["LowestFallFloor"].Value, CultureInfo.InvariantCulture);
                }

                if (settingDic.ContainsKey("IsSupportSoftClash"))
                {
                    config.m_bIsSupportSoftClash = Convert.ToBoolean(settingDic["IsSupportSoftClash"].Value);
                }

                if (settingDic.ContainsKey("IsDoHardClashFirst"))
                {
                    config.m_bIsDoHardClashFirst = Convert.ToBoolean(settingDic["IsDoHardClashFirst"].Value);
                }

                if (settingDic.ContainsKey("ClearanceColorR"))
                {
                    config.m_clearanceColorR = Convert.ToByte(settingDic["ClearanceColorR"].Value);
                }

                if (settingDic.ContainsKey("ClearanceColorG"))
                {
                    config.m_clearanceColorG = Convert.ToByte(settingDic["ClearanceColorG"].Value);
                }

                if (settingDic.ContainsKey("ClearanceColorB"))
                {
                    config.m_clearanceColorB = Convert.ToByte(settingDic["ClearanceColorB"].Value);
                }

                if (settingDic.ContainsKey("HeaderTextColor"))
                {
                    config.m_headerTextColor = Convert.ToString(settingDic["HeaderTextColor"].Value);
                }

                if (settingDic.ContainsKey("HeaderTextHeight"))
                {
                    config.m_headerTextHeight = Convert.ToString(settingDic["HeaderTextHeight"].Value);
                }

                // Any default regions of the new configuration are cleared first so the list holds
                // only the stored rows, in file order. A null colorRegionDataList throws on Count
                // here; the throw is swallowed, which leaves an empty region list.
                config.m_colorRegionValues.Clear();
                for (int i = 0; i < colorRegionDataList.Count; i++)
                {
                    XMLColorRegionData colorRegionData = colorRegionDataList[i];
                    // Height uses the invariant culture to match the "G" writing in
                    // ConvertToSettings, and the channels parse as plain decimal bytes.
                    double dClearanceHeight = Convert.ToDouble(colorRegionData.ClearanceHeight, CultureInfo.InvariantCulture);
                    byte byteColorR = Convert.ToByte(colorRegionData.ColorR);
                    byte byteColorG = Convert.ToByte(colorRegionData.ColorG);
                    byte byteColorB = Convert.ToByte(colorRegionData.ColorB);

                    ColorRegionData value = new ColorRegionData(dClearanceHeight, byteColorR, byteColorG, byteColorB);
                    config.m_colorRegionValues.Add(value);
                }
            }
            catch (Exception)
            {
            }

            return config;
        }
        /// <summary>
        /// Converts the XML value tree recursively into nested dictionaries keyed by each node's
        /// NodeValue. A node with no children maps to null, so a leaf appears as a key whose value
        /// is null; for example, a root with children "A" (holding "A1") and "B" gives {A: {A1:
        /// null}, B: null}. A repeated or null NodeValue among siblings makes Add throw, and the
        /// exception propagates out to Deserialize.
        /// </summary>
        private static TreeFilterValueNode ConvertToTreeFilterValueNode(XMLFilterValueNode XMLValueRoot)
        {
            if (XMLValueRoot == null || XMLValueRoot.ChildValueNodes == null || XMLValueRoot.ChildValueNodes.Count < 1)
            {
                return null;
            }
            else
            {
                TreeFilterValueNode valueRoot = new TreeFilterValueNode();
                valueRoot.m_childs = new Dictionary<string, TreeFilterValueNode>();
                foreach (XMLFilterValueNode child in XMLValueRoot.ChildValueNodes)
                {
                    valueRoot.m_childs.Add(child.NodeValue, ConvertToTreeFilterValueNode(child));
                }

                return valueRoot;
            }
        }
    }

    /// <summary>
    /// Root type for a flat settings file whose items are written as repeated Setting elements.
    /// </summary>
    [XmlRoot("Settings")]
    public class XMLSettings
    {
        /// <summary>
        /// Writes config to xmlPath, overwriting any existing file. Unlike the clearance methods,
        /// it neither creates the folder nor rethrows: it returns false for a null config or for
        /// any write failure, closing the stream if it was opened.
        /// </summary>
        public static bool Serialize(XMLSettings config, string xmlPath)
        {
            if (config == null)
            {
                return false;
            }

            FileStream writer = null;
            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(XMLSettings));
                writer = new FileStream(xmlPath, FileMode.Create, FileAccess.Write);
                xs.Serialize(writer, config);
                writer.Close();

                return true;
            }
            catch (Exception)
            {
                if (writer != null)
                {
                    writer.Close();
                }
            }

            return false;
        }

        /// <summary>
        /// Starts as an empty list so callers can add to SettingList on a new object without
        /// assigning a list first.
        /// </summary>
        List<XMLSetting> settingList = new List<XMLSetting>();

        [XmlElement(ElementName = "Setting")]
        public List<XMLSetting> SettingList
        {
            get
            {
                return settingList;
            }

            set
            {
                settingList = value;
            }
        }
    }
}
