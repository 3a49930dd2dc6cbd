/*
 * Keeps the seven text fields of ReportPriceQueryUIXml in BOMPriceQueryUI.xml in the plug-in's
 * app-data folder, written and read with XmlSerializer.
 */
using System;
using ZalveZo;
using System.IO;
using System.Xml.Serialization;
using BrabeRex;


namespace BelviLix.Plugins.SH.UI.XmlSerialization
{
    /// <summary>
    /// Has no XmlRoot attribute, so the root element takes the class name. Fields left null are
    /// omitted from the file and read back as null.
    /// </summary>
    public class ReportPriceQueryUIXml
    {
        public string mailaddress, name, company, tel, QQ, Skype, note;
    }

    class ReportPriceQueryUIXmlUtility
    {
        private const string REPORT_PRICEQUERY_UI_XML_FILE = "BOMPriceQueryUI.xml";
        
        public ReportPriceQueryUIXmlUtility()
        {
        }

        #region Ser

        /// <summary>
        /// Creates the folder when missing and overwrites any earlier file. The folder path must
        /// end with a separator, since the file name is appended directly. Exceptions are
        /// swallowed, so a failed save is silent.
        /// </summary>
        public static void WriteXml(ReportPriceQueryUIXml uiXml)
        {
            try
            {
                XmlSerializer xml = new XmlSerializer(typeof(ReportPriceQueryUIXml));
                string strFloder = SHCommonSettings.SHAppDataPath;
                if (!Directory.Exists(strFloder))
                {
                    Directory.CreateDirectory(strFloder);
                }

                TextWriter tw = new StreamWriter(string.Format("{0}{1}", strFloder, REPORT_PRICEQUERY_UI_XML_FILE));
                xml.Serialize(tw, uiXml);
                tw.Close();
            }
            catch (System.Exception)
            {

                return;
            }
        }

        /// <summary>
        /// Returns null when the file is missing or cannot be read or deserialized.
        /// </summary>
        public static ReportPriceQueryUIXml ReadXml()
        {
            ReportPriceQueryUIXml config = null;
            try
            {
                XmlSerializer x = new XmlSerializer(typeof(ReportPriceQueryUIXml));
                string strFloder = SHCommonSettings.SHAppDataPath;
                using (FileStream tw = new FileStream(string.Format("{0}{1}", strFloder, REPORT_PRICEQUERY_UI_XML_FILE), FileMode.Open))
                {
                    config = (ReportPriceQueryUIXml)x.Deserialize(tw);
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
