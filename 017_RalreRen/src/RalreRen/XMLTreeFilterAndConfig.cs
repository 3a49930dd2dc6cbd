/*
 * Saves and loads the clash-filter configuration as one XML file through XmlSerializer, with
 * XMLTreeFilterAndConfig as the XMLTreeFilterConfig root element. Serialize turns a
 * TreeFilterCollector, a ConfigureData, the view ranges and two flags into the XML classes and
 * writes them, creating the folder when it is missing. Deserialize reads the file and rebuilds the
 * runtime objects through the private converters. Filters become a dictionary keyed by TreeIndex,
 * options a dictionary keyed by TreeOption, filter values a recursive TreeFilterValueNode tree,
 * and settings the fields of ConfigureData, matched by fixed names. Deserialize reports any
 * failure as false, while Serialize lets exceptions reach its caller.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.ExternalService;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.UI.Events;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Globalization;

using System.IO;

namespace RalreRen
{
    /// <summary>
    /// One node of a filter's value tree: a string value plus child nodes of the same type, written
    /// as nested ChildValueNodes elements.
    /// </summary>
    public class XMLFilterValueNode
    {
        private List<XMLFilterValueNode> _childValueNodes;

        private string _nodeValue;

        [XmlElement(ElementName = "ChildValueNodes")]
        public List<XMLFilterValueNode> ChildValueNodes
        {
            get
            {
                return this._childValueNodes;
            }
            set
            {
                this._childValueNodes = value;
            }
        }

        [XmlAttribute(AttributeName = "NodeValue")]
        public string NodeValue
        {
            get
            {
                return this._nodeValue;
            }
            set
            {
                this._nodeValue = value;
            }
        }

        /// <summary>
        /// Starts with an empty child list so children can be added at once. The parameterless
        /// constructor leaves the list null, and ConvertToTreeFilterValueNode treats a null list
        /// like an empty one.
        /// </summary>
        public XMLFilterValueNode(string nodeValue)
        {
            this._nodeValue = nodeValue;
            this._childValueNodes = new List<XMLFilterValueNode>();
        }

        public XMLFilterValueNode()
        {
        }
    }

    /// <summary>
    /// One serialised tree filter: the tree name as text, its option flags as Name/Value pairs, and
    /// the root of its value tree.
    /// </summary>
    public class XMLTreeFilter
    {
        private string _treeIndex;

        private List<XMLSetting> _optionList;

        /// <summary>
        /// Starts as an empty node. A root with no children converts to null in
        /// ConvertToTreeFilterValueNode, so such a filter ends up with no value tree.
        /// </summary>
        private XMLFilterValueNode _xmlValueRoot = new XMLFilterValueNode();

        [XmlAttribute(AttributeName = "TreeIndex")]
        public string TreeIndex
        {
            get
            {
                return this._treeIndex;
            }
            set
            {
                this._treeIndex = value;
            }
        }

        [XmlElement(ElementName = "OptionList")]
        public List<XMLSetting> OptionList
        {
            get
            {
                return this._optionList;
            }
            set
            {
                this._optionList = value;
            }
        }

        [XmlElement(ElementName = "XMLValueRoot")]
        public XMLFilterValueNode XMLValueRoot
        {
            get
            {
                return this._xmlValueRoot;
            }
            set
            {
                this._xmlValueRoot = value;
            }
        }
    }

    [XmlRoot("XMLTreeFilterConfig")]
    public partial class XMLTreeFilterAndConfig
    {
        private List<XMLTreeFilter> _xmlTreeFilters = new List<XMLTreeFilter>();

        private List<XMLSetting> _configureSettings = new List<XMLSetting>();

        /// <summary>
        /// Not created by the constructor. It is copied straight through in both directions with no
        /// checks, and stays null when the file has no ViewRanges elements.
        /// </summary>
        private List<long> _viewRanges;

        private XMLSetting _realTimeOn = new XMLSetting();

        /// <summary>
        /// Not created by the constructor, unlike _realTimeOn, so Deserialize has to check it for
        /// null.
        /// </summary>
        private XMLSetting _bIncludeClosedWorkset;


        /// <summary>
        /// Because XmlElement is placed on a list, each filter is written as its own XMLTreeFilters
        /// element directly under the root, with no wrapping element. The same holds for
        /// ConfigureSettings and ViewRanges.
        /// </summary>
        [XmlElement(ElementName = "XMLTreeFilters")]
        public List<XMLTreeFilter> XMLTreeFilters
        {
            get
            {
                return this._xmlTreeFilters;
            }
            set
            {
                this._xmlTreeFilters = value;
            }
        }

        [XmlElement(ElementName = "ConfigureSettings")]
        public List<XMLSetting> ConfigureSettings
        {
            get
            {
                return this._configureSettings;
            }
            set
            {
                this._configureSettings = value;
            }
        }

        /// <summary>
        /// Each long is written as a separate ViewRanges element.
        /// </summary>
        [XmlElement(ElementName = "ViewRanges")]
        public List<long> ViewRanges
        {
            get
            {
                return this._viewRanges;
            }
            set
            {
                this._viewRanges = value;
            }
        }

        [XmlElement(ElementName = "RealTimeON")]
        public XMLSetting RealTimeON
        {
            get
            {
                return this._realTimeOn;
            }
            set
            {
                this._realTimeOn = value;
            }
        }

        [XmlElement(ElementName = "IncludeClosedWorkset")]
        public XMLSetting IncludeClosedWorkset
        {
            get
            {
                return this._bIncludeClosedWorkset;
            }
            set
            {
                this._bIncludeClosedWorkset = value;
            }
        }

        /// <summary>
        /// XmlSerializer builds the root through this constructor, so the filter list, the settings
        /// list and RealTimeON start non-null. ViewRanges and IncludeClosedWorkset stay null unless
        /// the file supplies them.
        /// </summary>
        public XMLTreeFilterAndConfig()
        {
            this._xmlTreeFilters = new List<XMLTreeFilter>();
            this._configureSettings = new List<XMLSetting>();
            this._realTimeOn = new XMLSetting();
        }

        /// <summary>
        /// The ref parameters act as outputs and are assigned in order as each step succeeds. An
        /// exception partway through leaves earlier outputs assigned and later ones unchanged. The
        /// two flags change only when their named element is present.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool Deserialize(string xmlPath, ref TreeFilterCollector treeFilterCollector, ref ConfigureData config, ref List<long> viewRanges, ref bool bRealTimeON, ref bool bIncludeClosedWorkset)
        {
            XMLTreeFilterAndConfig xMLTreeFilterAndConfig = new XMLTreeFilterAndConfig();
            bool result;
            FileStream fileStream = null;
            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(XMLTreeFilterAndConfig));
                // FileMode.Open makes a missing file throw, and the catch turns that into a false
                // result.
                fileStream = new FileStream(xmlPath, FileMode.Open, FileAccess.Read);
                XMLTreeFilterAndConfig deserialized = (XMLTreeFilterAndConfig)xmlSerializer.Deserialize(fileStream);
                fileStream.Close();
                // The private fields are read directly here; they hold the same values the XML
                // properties expose.
                List<XMLTreeFilter> xmlTreeFilters = deserialized._xmlTreeFilters;
                treeFilterCollector = ConvertToTreeFilterCollector(xmlTreeFilters);
                List<XMLSetting> configureSettings = deserialized._configureSettings;
                config = ConvertToConfigure(configureSettings);
                viewRanges = deserialized._viewRanges;
                // A file without a RealTimeON element leaves the constructor's empty setting in
                // place. Its Name is then null, the test fails and the caller's flag is kept.
                // Convert.ToBoolean accepts "True" or "False" in any letter case, and other text
                // throws, which makes the whole load return false.
                if (deserialized._realTimeOn.Name == "RealTimeON")
                {
                    XMLSetting realTimeOn = deserialized._realTimeOn;
                    bRealTimeON = Convert.ToBoolean(realTimeOn.Value);
                }
                // A file without this element makes the field null; the caller's flag is then kept.
                if (deserialized._bIncludeClosedWorkset != null && deserialized._bIncludeClosedWorkset.Name == "IncludeClosedWorkset")
                {
                    XMLSetting includeClosedWorkset = deserialized._bIncludeClosedWorkset;
                    bIncludeClosedWorkset = Convert.ToBoolean(includeClosedWorkset.Value);
                }
                // Each converter returns null only when its input list is null, so this is false
                // only when the file left the filter list or the settings list null.
                result = ((config != null && treeFilterCollector != null) ? true : false);
            }
            catch (Exception)
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Unlike Deserialize, this lets any I/O or serialisation exception reach the caller. It
        /// returns true only after the file has been written and closed.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool Serialize(TreeFilterCollector treeFilterCollector, ConfigureData config, List<long> viewRanges, bool bRealTimeON, bool bIncludeClosedWorkset, string xmlPath)
        {
            List<XMLTreeFilter> xmlTreeFilters = ConvertToTreeFilterConfig(treeFilterCollector);
            List<XMLSetting> settings = ConvertToSettings(config);
            XMLTreeFilterAndConfig toSave = new XMLTreeFilterAndConfig();
            toSave._xmlTreeFilters = xmlTreeFilters;
            toSave._configureSettings = settings;
            bool value;
            value = bRealTimeON;
            // bool.ToString yields "True" or "False", which Deserialize reads back with
            // Convert.ToBoolean.
            XMLSetting realTimeOn = new XMLSetting("RealTimeON", value.ToString());
            toSave._realTimeOn = realTimeOn;
            value = bIncludeClosedWorkset;
            XMLSetting includeClosedWorkset = new XMLSetting("IncludeClosedWorkset", value.ToString());
            toSave._bIncludeClosedWorkset = includeClosedWorkset;
            toSave._viewRanges = viewRanges;
            FileStream fileStream = null;
            // The parent folder is created beforehand because FileMode.Create does not create
            // missing folders.
            string directoryName = Path.GetDirectoryName(xmlPath);
            byte result;
            try
            {
                if (!Directory.Exists(directoryName))
                {
                    Directory.CreateDirectory(directoryName);
                }
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(XMLTreeFilterAndConfig));
                // FileMode.Create replaces any existing file, so an earlier configuration at
                // xmlPath is overwritten in full.
                fileStream = new FileStream(xmlPath, FileMode.Create, FileAccess.Write);
                xmlSerializer.Serialize(fileStream, toSave);
                fileStream.Close();
                result = 1;
            }
            catch (Exception)
            {
                throw;
            }
            return result != 0;
        }

        /// <summary>
        /// Returns null for a null list; otherwise returns one TreeFilter per distinct TreeIndex.
        /// For example, filters named "SystemPiping" and "systempiping" both map to
        /// TreeIndex.SystemPiping, and only the first one read is kept.
        /// </summary>
        private static TreeFilterCollector ConvertToTreeFilterCollector(List<XMLTreeFilter> xmlTreeFilters)
        {
            if (xmlTreeFilters == null)
            {
                return null;
            }
            TreeFilterCollector treeFilterCollector = new TreeFilterCollector();
            foreach (XMLTreeFilter current in xmlTreeFilters)
            {
                TreeIndex treeIndex = DataConvert.TreeIndexConvertToEnum(current.TreeIndex);
                Dictionary<TreeOption, bool> dictionary = new Dictionary<TreeOption, bool>();
                // Calling GetEnumerator on a null OptionList throws NullReferenceException, which
                // Deserialize catches and returns false.
                List<XMLSetting>.Enumerator optionEnumerator = current.OptionList.GetEnumerator();
                if (optionEnumerator.MoveNext())
                {
                    do
                    {
                        XMLSetting setting = optionEnumerator.Current;
                        TreeOption option = DataConvert.OptionConvertToEnum(setting.Name);
                        // A repeated option name keeps its first value. A value that
                        // Convert.ToBoolean cannot read throws and aborts the whole load.
                        if (!dictionary.ContainsKey(option))
                        {
                            dictionary.Add(option, Convert.ToBoolean(setting.Value));
                        }
                    }
                    while (optionEnumerator.MoveNext());
                }
                TreeFilter treeFilter = new TreeFilter();
                treeFilter.m_treeIdx = treeIndex;
                treeFilter.m_options = dictionary;
                treeFilter.m_valueRoot = ConvertToTreeFilterValueNode(current.XMLValueRoot);
                // Created here when the collector's constructor left it null. With an empty filter
                // list this line never runs, so the dictionary keeps whatever value that
                // constructor gave it.
                if (treeFilterCollector.m_allFilters == null)
                {
                    treeFilterCollector.m_allFilters = new Dictionary<TreeIndex, TreeFilter>();
                }
                if (!treeFilterCollector.m_allFilters.ContainsKey(treeIndex))
                {
                    treeFilterCollector.m_allFilters.Add(treeIndex, treeFilter);
                }
            }
            return treeFilterCollector;
        }

        /// <summary>
        /// Writes eighteen named settings in a fixed order: the opening flag, six soft-clash
        /// tolerances, two "less than" limits, two flags, six colour bytes and the hard-clash
        /// tolerance. The names must match the keys ConvertToConfigure looks up, or that value is
        /// silently left at its default on load.
        /// </summary>
        private static List<XMLSetting> ConvertToSettings(ConfigureData config)
        {
            if (config == null)
            {
                return null;
            }
            List<XMLSetting> list = new List<XMLSetting>();
            XMLSetting item = new XMLSetting("IsIgnoreClashByBuildersworkOpenings", config.m_bIsIgnoreClashCoveredByBuildersworkOpenings.ToString());
            list.Add(item);
            double value = config.m_softClashToleranceOfVentilation;
            // The "G" format with InvariantCulture always writes a point as the decimal separator.
            // For example, 0.5 is stored as "0.5" even on a machine whose culture uses a comma.
            item = new XMLSetting("ToleranceOfVentilation", value.ToString("G", CultureInfo.InvariantCulture));
            list.Add(item);
            value = config.m_softClashToleranceOfPiping;
            item = new XMLSetting("ToleranceOfPiping", value.ToString("G", CultureInfo.InvariantCulture));
            list.Add(item);
            value = config.m_softClashToleranceOfConduit;
            item = new XMLSetting("ToleranceOfConduit", value.ToString("G", CultureInfo.InvariantCulture));
            list.Add(item);
            value = config.m_softClashToleranceOfElectrical_a;
            item = new XMLSetting("ToleranceOfElectricalA", value.ToString("G", CultureInfo.InvariantCulture));
            list.Add(item);
            value = config.m_softClashToleranceOfElectrical_b;
            item = new XMLSetting("ToleranceOfElectricalB", value.ToString("G", CultureInfo.InvariantCulture));
            list.Add(item);
            value = config.m_softClashToleranceOfElectrical_c;
            item = new XMLSetting("ToleranceOfElectricalC", value.ToString("G", CultureInfo.InvariantCulture));
            list.Add(item);
            value = config.m_softClashPipingLessThan;
            item = new XMLSetting("PipingLessThan", value.ToString("G", CultureInfo.InvariantCulture));
            list.Add(item);
            value = config.m_softClashConduitLessThan;
            item = new XMLSetting("ConduitLessThan", value.ToString("G", CultureInfo.InvariantCulture));
            list.Add(item);
            bool boolValue = config.m_bIsSupportSoftClash;
            item = new XMLSetting("IsSupportSoftClash", boolValue.ToString());
            list.Add(item);
            boolValue = config.m_bIsDoHardClashFirst;
            item = new XMLSetting("IsDoHardClashFirst", boolValue.ToString());
            list.Add(item);
            // Colour channels are stored as plain integer text from 0 to 255, which Convert.ToByte
            // reads back.
            byte b = config.m_hardClashColorR;
            item = new XMLSetting("HardClashColorR", b.ToString());
            list.Add(item);
            b = config.m_hardClashColorG;
            item = new XMLSetting("HardClashColorG", b.ToString());
            list.Add(item);
            b = config.m_hardClashColorB;
            item = new XMLSetting("HardClashColorB", b.ToString());
            list.Add(item);
            b = config.m_softClashColorR;
            item = new XMLSetting("SoftClashColorR", b.ToString());
            list.Add(item);
            b = config.m_softClashColorG;
            item = new XMLSetting("SoftClashColorG", b.ToString());
            list.Add(item);
            b = config.m_softClashColorB;
            item = new XMLSetting("SoftClashColorB", b.ToString());
            list.Add(item);
            value = config.m_hardClashTolerance;
            item = new XMLSetting("HardClashTolerance", value.ToString("G", CultureInfo.InvariantCulture));
            list.Add(item);
            return list;
        }

        /// <summary>
        /// Returns null for a null list. Otherwise it starts from a fresh ConfigureData and
        /// overwrites only the fields whose setting name is present, so any missing name keeps the
        /// default from ConfigureData's constructor.
        /// </summary>
        private static ConfigureData ConvertToConfigure(List<XMLSetting> settingList)
        {
            if (settingList == null)
            {
                return null;
            }
            ConfigureData configureData = new ConfigureData();
            Dictionary<string, XMLSetting> dictionary = new Dictionary<string, XMLSetting>();
            using (List<XMLSetting>.Enumerator enumerator = settingList.GetEnumerator())
            {
                if (enumerator.MoveNext())
                {
                    do
                    {
                        XMLSetting current = enumerator.Current;
                        // Runs outside the try below. A repeated name throws ArgumentException and
                        // a null name throws ArgumentNullException, and either one propagates to
                        // Deserialize, which then returns false.
                        dictionary.Add(current.Name, current);
                    }
                    while (enumerator.MoveNext());
                }
            }
            // The empty catch means a bad value stops the remaining assignments but still returns
            // the partly filled object. Fields set before the failure keep their parsed values,
            // and later fields keep their defaults.
            try
            {
                if (dictionary.ContainsKey("IsIgnoreClashByBuildersworkOpenings"))
                {
                    configureData.m_bIsIgnoreClashCoveredByBuildersworkOpenings = Convert.ToBoolean(dictionary["IsIgnoreClashByBuildersworkOpenings"].Value);
                }
                if (dictionary.ContainsKey("ToleranceOfVentilation"))
                {
                    // Tolerances and limits are parsed by Module1.ParseDecimalString, the
                    // counterpart of the invariant "G" text written by ConvertToSettings.
                    configureData.m_softClashToleranceOfVentilation = Module1.ParseDecimalString(dictionary["ToleranceOfVentilation"].Value);
                }
                if (dictionary.ContainsKey("ToleranceOfPiping"))
                {
                    configureData.m_softClashToleranceOfPiping = Module1.ParseDecimalString(dictionary["ToleranceOfPiping"].Value);
                }
                if (dictionary.ContainsKey("ToleranceOfConduit"))
                {
                    configureData.m_softClashToleranceOfConduit = Module1.ParseDecimalString(dictionary["ToleranceOfConduit"].Value);
                }
                if (dictionary.ContainsKey("ToleranceOfElectricalA"))
                {
                    configureData.m_softClashToleranceOfElectrical_a = Module1.ParseDecimalString(dictionary["ToleranceOfElectricalA"].Value);
                }
                if (dictionary.ContainsKey("ToleranceOfElectricalB"))
                {
                    configureData.m_softClashToleranceOfElectrical_b = Module1.ParseDecimalString(dictionary["ToleranceOfElectricalB"].Value);
                }
                if (dictionary.ContainsKey("ToleranceOfElectricalC"))
                {
                    configureData.m_softClashToleranceOfElectrical_c = Module1.ParseDecimalString(dictionary["ToleranceOfElectricalC"].Value);
                }
                else
                {
                    // Files without a ToleranceOfElectricalC entry reuse the B tolerance. For
                    // example, a file with ToleranceOfElectricalB "0.3" and no C entry gives both
                    // fields 0.3. This only works because B is assigned on the line above, before
                    // this fallback.
                    configureData.m_softClashToleranceOfElectrical_c = configureData.m_softClashToleranceOfElectrical_b;
                }
                if (dictionary.ContainsKey("PipingLessThan"))
                {
                    configureData.m_softClashPipingLessThan = Module1.ParseDecimalString(dictionary["PipingLessThan"].Value);
                }
                if (dictionary.ContainsKey("ConduitLessThan"))
                {
                    configureData.m_softClashConduitLessThan = Module1.ParseDecimalString(dictionary["ConduitLessThan"].Value);
                }
                if (dictionary.ContainsKey("IsSupportSoftClash"))
                {
                    configureData.m_bIsSupportSoftClash = Convert.ToBoolean(dictionary["IsSupportSoftClash"].Value);
                }
                if (dictionary.ContainsKey("IsDoHardClashFirst"))
                {
                    configureData.m_bIsDoHardClashFirst = Convert.ToBoolean(dictionary["IsDoHardClashFirst"].Value);
                }
                if (dictionary.ContainsKey("HardClashColorR"))
                {
                    // Convert.ToByte throws OverflowException for text outside 0 to 255, such as
                    // "256". The empty catch absorbs it, leaving this and every later field at its
                    // default.
                    configureData.m_hardClashColorR = Convert.ToByte(dictionary["HardClashColorR"].Value);
                }
                if (dictionary.ContainsKey("HardClashColorG"))
                {
                    configureData.m_hardClashColorG = Convert.ToByte(dictionary["HardClashColorG"].Value);
                }
                if (dictionary.ContainsKey("HardClashColorB"))
                {
                    configureData.m_hardClashColorB = Convert.ToByte(dictionary["HardClashColorB"].Value);
                }
                if (dictionary.ContainsKey("SoftClashColorR"))
                {
                    configureData.m_softClashColorR = Convert.ToByte(dictionary["SoftClashColorR"].Value);
                }
                if (dictionary.ContainsKey("SoftClashColorG"))
                {
                    configureData.m_softClashColorG = Convert.ToByte(dictionary["SoftClashColorG"].Value);
                }
                if (dictionary.ContainsKey("SoftClashColorB"))
                {
                    configureData.m_softClashColorB = Convert.ToByte(dictionary["SoftClashColorB"].Value);
                }
                if (dictionary.ContainsKey("HardClashTolerance"))
                {
                    configureData.m_hardClashTolerance = Module1.ParseDecimalString(dictionary["HardClashTolerance"].Value);
                }
            }
            catch (Exception)
            {
            }
            return configureData;
        }

        /// <summary>
        /// Recursively turns an XML node that has at least one child into a TreeFilterValueNode
        /// whose m_childs maps each child's NodeValue to that child's converted subtree. A node
        /// without children converts to null. For example, a root with children "A" (which has
        /// child "A1") and "B" becomes {"A": {"A1": null}, "B": null}. The root's own NodeValue is
        /// not kept.
        /// </summary>
        private static TreeFilterValueNode ConvertToTreeFilterValueNode(XMLFilterValueNode XMLValueRoot)
        {
            if (XMLValueRoot != null && XMLValueRoot.ChildValueNodes != null && XMLValueRoot.ChildValueNodes.Count >= 1)
            {
                TreeFilterValueNode treeFilterValueNode = new TreeFilterValueNode();
                treeFilterValueNode.m_childs = new Dictionary<string, TreeFilterValueNode>();
                using (List<XMLFilterValueNode>.Enumerator enumerator = XMLValueRoot.ChildValueNodes.GetEnumerator())
                {
                    if (enumerator.MoveNext())
                    {
                        do
                        {
                            XMLFilterValueNode current = enumerator.Current;
                            // Two siblings with the same NodeValue make Add throw
                            // ArgumentException, and a null NodeValue throws
                            // ArgumentNullException. Either one propagates up to Deserialize's
                            // catch.
                            treeFilterValueNode.m_childs.Add(current.NodeValue, ConvertToTreeFilterValueNode(current));
                        }
                        while (enumerator.MoveNext());
                    }
                }
                return treeFilterValueNode;
            }
            return null;
        }
    }
}
