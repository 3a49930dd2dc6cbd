using System;
using System.IO;
using System.Xml.Serialization;
using BrabeRex;

namespace BelviLix.Plugins.SH.UI.XmlSerialization
{
    /// <summary>
    /// Same pattern as the auto-integrated settings, for the batch arrangement dialog, stored in
    /// BatchArrangementUI.xml.
    /// </summary>
    class BatchArrangementXmlUtility
    {
        //The name of UI XML file
        private const string AUTO_INTERGRATED_UI_XML_FILE = "BatchArrangementUI.xml";

        public BatchArrangementXmlUtility()
        { }

        /// <summary>
        /// Write UI XML file
        /// </summary>
        /// <param name="uiXml">UI XML Data</param>
        public static void WriteXml(BatchArrangementUIXml uiXml)
        {
            try
            {
                XmlSerializer writer = new XmlSerializer(typeof(BatchArrangementUIXml));

                //Get path of %APPDATA%/SH/ folder
                string path = SHCommonSettings.SHAppDataPath;

                //Check that %APPDATA%/SH/ folder is exist
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                // The folder string is followed directly by the file name, so it needs its
                // trailing separator.
                TextWriter textWriter = new StreamWriter(string.Format("{0}{1}", path, AUTO_INTERGRATED_UI_XML_FILE));
                writer.Serialize(textWriter, uiXml);
                textWriter.Close();

            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Read UI XML file
        /// </summary>
        /// <returns>UI XML Data (null if failed to Read XML file)</returns>
        public static BatchArrangementUIXml ReadXml()
        {
            BatchArrangementUIXml uiXml = null;
            try
            {
                XmlSerializer reader = new XmlSerializer(typeof(BatchArrangementUIXml));

                //Get path of %APPDATA%/SH/ folder
                string path = SHCommonSettings.SHAppDataPath;

                //Read XML file
                using (FileStream file = new FileStream(string.Format("{0}{1}", path, AUTO_INTERGRATED_UI_XML_FILE), FileMode.Open))
                {
                    uiXml = (BatchArrangementUIXml)reader.Deserialize(file);
                }

            }
            catch
            {
                // Any read or parse failure returns null.
                return uiXml;
            }

            return uiXml;
        }
    }

    /// <summary>
    /// Elements missing from the file leave the three data objects null and m_isIgnore false.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("BatchArrangementUI", IsNullable = false)]
    public class BatchArrangementUIXml
    {
        public SHBatchArrangeData m_dtDuct;
        public SHBatchArrangeData m_dtPipe;
        public SHBatchArrangeData m_dtCabletray;

		public bool m_isIgnore;
    }
}
