/*
 * Persists the ProviderName string and the ApplyAllProvider flag of ReportTemplateUIxml as
 * ReportTemplateUI.xml in the plug-in's app-data folder through XmlSerializer.
 */
using System;
using ZalveZo;
using System.IO;
using System.Xml.Serialization;
using BrabeRex;


namespace BelviLix.Plugins.SH.UI.XmlSerialization
{
    /// <summary>
    /// Root element "ReportTemplateUI". A null ProviderName is left out of the file and read back
    /// as null.
    /// </summary>
    [XmlRoot("ReportTemplateUI",IsNullable=false)]
    public class ReportTemplateUIxml
    {
        public string ProviderName;
        public bool ApplyAllProvider;
    }

    class ReportTemplateUIXmlUtility
    {
        private const string REPORT_TEMPLATE_UI_XML_FILE = "ReportTemplateUI.xml";

        public ReportTemplateUIXmlUtility()
        {
        }

        #region Ser
        /// <summary>
        /// The path joins folder and file name with no separator, so the folder path must end with
        /// one. An existing file is replaced, and any exception is swallowed.
        /// </summary>
        public static void WriteXml(ReportTemplateUIxml uiXml)
        {
            try
            {
                XmlSerializer xml = new XmlSerializer(typeof(ReportTemplateUIxml));
                string strFloder = SHCommonSettings.SHAppDataPath;
                if (!Directory.Exists(strFloder))
                {
                    Directory.CreateDirectory(strFloder);
                }

                TextWriter tw = new StreamWriter(string.Format("{0}{1}", strFloder, REPORT_TEMPLATE_UI_XML_FILE));
                xml.Serialize(tw, uiXml);
                tw.Close();
            }
            catch (System.Exception)
            {

                return;
            }
        }

        /// <summary>
        /// Yields null when the file is absent, unreadable, or not a valid ReportTemplateUI
        /// document.
        /// </summary>
        public static ReportTemplateUIxml ReadXml()
        {
            ReportTemplateUIxml config = null;
            try
            {
                XmlSerializer x = new XmlSerializer(typeof(ReportTemplateUIxml));
                string strFloder = SHCommonSettings.SHAppDataPath;
                using (FileStream tw = new FileStream(string.Format("{0}{1}", strFloder, REPORT_TEMPLATE_UI_XML_FILE), FileMode.Open))
                {
                    config = (ReportTemplateUIxml)x.Deserialize(tw);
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
