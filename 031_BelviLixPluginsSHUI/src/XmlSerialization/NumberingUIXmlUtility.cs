/*
 * Writes an SHNumberingData object to NumberingUI.xml in the plug-in's app-data folder with
 * XmlSerializer and reads it back.
 */
using System;
using ZalveZo;
using System.IO;
using System.Xml.Serialization;
using BrabeRex;


namespace BelviLix.Plugins.SH.UI.XmlSerialization
{
    class NumberingUIXmlUtility
    {
        private const string _FileName = "NumberingUI.xml";

        public NumberingUIXmlUtility()
        {
        }

       /// <summary>
       /// Creates the folder when needed and overwrites the file. Folder path and file name are
       /// joined directly, so the folder path must end with a separator. Every exception is
       /// swallowed, so a failed write leaves no sign.
       /// </summary>
       public static void Serialize(SHNumberingData uiXml)
        {
            try
            {
                XmlSerializer xml = new XmlSerializer(typeof(SHNumberingData));
                string strFloder = SHCommonSettings.SHAppDataPath;
                if (!Directory.Exists(strFloder))
                {
                    Directory.CreateDirectory(strFloder);
                }

                TextWriter tw = new StreamWriter(string.Format("{0}{1}", strFloder, _FileName));
                xml.Serialize(tw, uiXml);
                tw.Close();
            }
            catch (System.Exception)
            {

                return;
            }
        }
        /// <summary>
        /// UI的反序列化方法
        /// </summary>
        public static SHNumberingData Deserialize()
        {
            // Stays null, and is returned as null, when the file is missing, unreadable, or not
            // valid for the type.
            SHNumberingData config = null;
            try
            {
                XmlSerializer x = new XmlSerializer(typeof(SHNumberingData));
                string strFloder = SHCommonSettings.SHAppDataPath;
                using (FileStream tw = new FileStream(string.Format("{0}{1}", strFloder, _FileName), FileMode.Open))
                {
                    config = (SHNumberingData)x.Deserialize(tw);
                }
            }
            catch
            {
                return config;
            }

            return config;
        }
    }
}
