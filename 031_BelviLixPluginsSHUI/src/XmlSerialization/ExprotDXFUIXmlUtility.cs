/*
 * Saves and loads the DXF export dialog settings as ExprotDXFUI.xml in the plug-in's app-data
 * folder, using XmlSerializer on the public fields of ExprotDXFUIXml.
 */
using System;
using ZalveZo;
using System.IO;
using System.Xml.Serialization;
using BrabeRex;


namespace BelviLix.Plugins.SH.UI.XmlSerialization
{
    /// <summary>
    /// Root element "ExprotDXFUI". A field whose element is missing from the file keeps its
    /// initializer value, such as 75 for TextHeight.
    /// </summary>
    [XmlRoot("ExprotDXFUI", IsNullable = false)]
    public class ExprotDXFUIXml
    {
        public bool IsVentilationChecked;
        public bool IsPipingChecked;
        public bool IsElectricalChecked;
        public bool IsComprehensiveChecked;
        public bool IsRightChecked;
        public bool IsISOChecked;
        /// <summary>
        /// 用户界面设定的值，单位百分比
        /// </summary>
        public int TextHeight = 75;
        /// <summary>
        /// 用户界面设定的值，单位百分比
        /// </summary>
        public int PlotScale = 25;
    }

    class ExprotDXFUIXmlUtility
    {
        private const string EXPORT_DXF_UI_XML_FILE = "ExprotDXFUI.xml";

        public ExprotDXFUIXmlUtility()
        {
        }

        #region Ser
        /// <summary>
        /// Folder and file name are joined without a separator, so SHAppDataPath must end with one.
        /// An existing file is overwritten, and any exception is swallowed, so the caller cannot
        /// tell whether the write succeeded.
        /// </summary>
        public static void WriteXml(ExprotDXFUIXml uiXml)
        {
            try
            {
                XmlSerializer xml = new XmlSerializer(typeof(ExprotDXFUIXml));
                string strFloder = SHCommonSettings.SHAppDataPath;
                if (!Directory.Exists(strFloder))
                {
                    Directory.CreateDirectory(strFloder);
                }

                TextWriter tw = new StreamWriter(string.Format("{0}{1}", strFloder, EXPORT_DXF_UI_XML_FILE));
                xml.Serialize(tw, uiXml);
                tw.Close();
            }
            catch (System.Exception)
            {

                return;
            }
        }

        /// <summary>
        /// Returns null when the file is missing, cannot be opened, or does not deserialize.
        /// </summary>
        public static ExprotDXFUIXml ReadXml()
        {
            ExprotDXFUIXml config = null;
            try
            {
                XmlSerializer x = new XmlSerializer(typeof(ExprotDXFUIXml));
                string strFloder = SHCommonSettings.SHAppDataPath;
                using (FileStream tw = new FileStream(string.Format("{0}{1}", strFloder, EXPORT_DXF_UI_XML_FILE), FileMode.Open))
                {
                    config = (ExprotDXFUIXml)x.Deserialize(tw);
                }
            }
            catch
            {
                return config;
            }

            return config;
        }
        #endregion
    }
}
