/*
 * Saves and restores the install dialog's settings as InstallUI.xml in the application data folder
 * through XmlSerializer. InstallUIXml holds a filter dictionary that is not written to XML, so its
 * contents go through two parallel lists. initFilter copies the dictionary into FilterCommandList
 * and FilterOptionList before writing, and ReadXml rebuilds it from those lists after reading.
 * Both utility methods catch every exception, so failures show only as a missing file or a null or
 * partly filled result.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using BrabeRex;

namespace BelviLix.Plugins.SH.UI.XmlSerialization
{
    class InstallUIXmlUtility
    {
        //The name of UI XML file
        private const string INSTALL_UI_XML_FILE = "InstallUI.xml";

        public InstallUIXmlUtility()
        {}

        /// <summary>
        /// Write UI XML file
        /// </summary>
        /// <param name="uiXml">UI XML Data</param>
        public static void WriteXml(InstallUIXml uiXml)
        {
            try
            {
                XmlSerializer writer = new XmlSerializer(typeof(InstallUIXml));

                //Get path of %APPDATA%/SH/ folder
                string path = SHCommonSettings.SHAppDataPath;

                //Check that %APPDATA%/SH/ folder is exist
                if(!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                // The file name is appended directly to SHAppDataPath, so that path must already
                // end with a separator for the file to land inside the folder.
                TextWriter textWriter = new StreamWriter(string.Format("{0}{1}", path, INSTALL_UI_XML_FILE));
                writer.Serialize(textWriter, uiXml);
                textWriter.Close();

            }
            catch (Exception)
            {}
        }

        /// <summary>
        /// Read UI XML file
        /// </summary>
        /// <returns>UI XML Data (null if failed to Read XML file)</returns>
        public static InstallUIXml ReadXml()
        {
            // Stays null when the file is missing or cannot be parsed, and that null is what the
            // caller gets back.
            InstallUIXml installUI = null;
            try
            {
                XmlSerializer reader = new XmlSerializer(typeof(InstallUIXml));

                //Get path of %APPDATA%/SH/ folder
                string path = SHCommonSettings.SHAppDataPath;

                //Read XML file
                using (FileStream file = new FileStream(string.Format("{0}{1}", path, INSTALL_UI_XML_FILE), FileMode.Open))
                {
                    installUI = (InstallUIXml)reader.Deserialize(file);
                }
                // Lists of unequal length leave GenericFilter empty rather than pairing mismatched
                // entries. With equal lengths, the i-th command becomes the key of the i-th
                // option.
                if (installUI.FilterCommandList.Count == installUI.FilterOptionList.Count)
                {
                    for (int i = 0; i < installUI.FilterCommandList.Count; i++)
                    {
                        // A repeated command name makes Add throw; the catch then returns the
                        // object with the dictionary filled only up to that entry.
                        installUI.GenericFilter.Add(installUI.FilterCommandList[i], installUI.FilterOptionList[i]);
                    }
                }
                
            }
            catch
            {
                return installUI; 
            }

            return installUI;
        }

    }
    /// <summary>
    /// Root element InstallUI. The constructor creates the lists and the dictionary as empty
    /// collections rather than null, and sets SHCursor to 0 and SHMaxCount to 1000.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("InstallUI", IsNullable=false)]
    public class InstallUIXml
    {

        System.Collections.Generic.Dictionary<string, GenericFilterXml> m_filters;

        public InstallUIXml()
        {
            SHList = new System.Collections.Generic.List<SHXml>();
            FilterCommandList = new System.Collections.Generic.List<string>();
            FilterOptionList = new System.Collections.Generic.List<GenericFilterXml>();

            m_filters = new System.Collections.Generic.Dictionary<string, GenericFilterXml>();

            SHCursor = 0;
            SHMaxCount = MAX_SH_COUNT;
        }
        public int SHCursor;
        /// <summary>
        /// A maximum count of SH installation in this command
        /// </summary>
        public int SHMaxCount;



        private const int MAX_SH_COUNT = 1000;

        /// <summary>
        /// Not written to XML; only FilterCommandList and FilterOptionList carry its contents.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public System.Collections.Generic.Dictionary<string, GenericFilterXml> GenericFilter
        {
            get { return m_filters; }
            set { m_filters = value; }
        }

        /// <summary>
        /// Rebuilds both lists from the current GenericFilter contents in the same order. It clears
        /// them first, so repeated calls do not duplicate entries.
        /// </summary>
        public void initFilter(System.Collections.Generic.Dictionary<string, GenericFilterXml> filters)
        {
            FilterCommandList.Clear();
            FilterOptionList.Clear();
            foreach (System.Collections.Generic.KeyValuePair<string, GenericFilterXml> kvp in m_filters)
            {
                FilterCommandList.Add(kvp.Key);
                FilterOptionList.Add(kvp.Value);
            }
        }

        public bool ShowGeneric;
        public string GenericStandard;
        public string DefaultManufacturer;
        /// <summary>
        /// With no wrapper element, each command and each option is written as a repeated
        /// FilterCommand or FilterOption element directly under InstallUI.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("FilterCommand", IsNullable = false)]
        public System.Collections.Generic.List<string> FilterCommandList;
        [System.Xml.Serialization.XmlElementAttribute("FilterOption", IsNullable = false)]
        public System.Collections.Generic.List<GenericFilterXml> FilterOptionList;

        [System.Xml.Serialization.XmlElementAttribute("SHInstance", IsNullable = false)]
        public System.Collections.Generic.List<SHXml> SHList;

        public override string ToString()
        {
            System.Text.StringBuilder str = new System.Text.StringBuilder();
            str.Append("Manufacturer:" + GenericStandard + ";");
        
            return str.ToString();
        }
    }

    public class GenericFilterXml
    {
        public string VerticalPole;
        public string HorizontalBeam;

        public string LayerCount;
        public string SystemType;
    }

    /// <summary>
    /// Id is written as an XML attribute, and the steel specs and parameters as repeated child
    /// elements.
    /// </summary>
    public class SHXml
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Id;

        [System.Xml.Serialization.XmlElementAttribute("SteelSpec", IsNullable = false)]
        public System.Collections.Generic.List<SHSteelSpecXml> SteelSpec;

        [System.Xml.Serialization.XmlElementAttribute("SHParameter", IsNullable = false)]
        public System.Collections.Generic.List<SHParameterXml> Parameter;

        public SHXml()
        {
            SteelSpec = new System.Collections.Generic.List<SHSteelSpecXml>();
            Parameter = new System.Collections.Generic.List<SHParameterXml>();
        }

        /// <summary>
        /// Id "A" with specs "x" and "y" gives "SymbolID:A;SteelSpec:x\y\;", and with no specs only
        /// the SymbolID part appears.
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder str = new System.Text.StringBuilder();
            str.Append("SymbolID:" + Id + ";");
            if (SteelSpec.Count > 0)
            {
                str.Append("SteelSpec:");
                foreach (SHSteelSpecXml steelSpec in SteelSpec)
                {
                    str.Append(steelSpec.ToString() + "\\");
                }
                str.Append(";");
            }
            return str.ToString();
        }
    }
    public class SHSteelSpecXml
    {
        public int Num;
        public string Spec;
        /// <summary>
        /// Only Spec is shown; Num is left out of the text that SHXml.ToString builds.
        /// </summary>
        public override string ToString()
        {
            return Spec;
        }
    }

    public class SHParameterXml
    {
        public string Name;
        public double Value;
    }
}
