using System;
using System.IO;
using System.Xml.Serialization;
using BrabeRex;

namespace BelviLix.Plugins.SH.UI.XmlSerialization
{
    /// <summary>
    /// Saves and restores the auto-integrated dialog settings as XML in the app-data folder; every
    /// error is swallowed.
    /// </summary>
    class AutoIntergratedXmlUtility
    {
        //The name of UI XML file
        private const string AUTO_INTERGRATED_UI_XML_FILE = "AutoIntergratedUI.xml";

        public AutoIntergratedXmlUtility()
        { }

        /// <summary>
        /// Write UI XML file
        /// </summary>
        /// <param name="uiXml">UI XML Data</param>
        public static void WriteXml(AutoIntergratedUIXml uiXml)
        {
            try
            {
                XmlSerializer writer = new XmlSerializer(typeof(AutoIntergratedUIXml));

                //Get path of %APPDATA%/SH/ folder
                string path = SHCommonSettings.SHAppDataPath;

                //Check that %APPDATA%/SH/ folder is exist
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                // Folder and file name are joined by plain concatenation, so SHAppDataPath must
                // end with a directory separator. An existing file is overwritten.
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
        public static AutoIntergratedUIXml ReadXml()
        {
            AutoIntergratedUIXml uiXml = null;
            try
            {
                XmlSerializer reader = new XmlSerializer(typeof(AutoIntergratedUIXml));

                //Get path of %APPDATA%/SH/ folder
                string path = SHCommonSettings.SHAppDataPath;

                //Read XML file
                using (FileStream file = new FileStream(string.Format("{0}{1}", path, AUTO_INTERGRATED_UI_XML_FILE), FileMode.Open))
                {
                    uiXml = (AutoIntergratedUIXml)reader.Deserialize(file);
                }

            }
            catch
            {
                // A missing file and malformed XML both end here, returning null.
                return uiXml;
            }

            return uiXml;
        }

    }

    /// <summary>
    /// XmlSerializer writes these public fields; an element missing from the file leaves the
    /// initializer value, e.g. 1000.0 for dVerticalRodDisMin.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("AutoIntergratedUI", IsNullable = false)]
    public class AutoIntergratedUIXml
    {
        //Steel Type Weld or Mechanical
        public int iTypeWeld = 0;
        //Vertical Direct or Isometric
        public int iDirectSteel;

        public double dVT;
        public string strSteelShapeHor = "";
        public string strSteelMaterialHor = "";
        public string strSteelShapeVer = "";
        public string strSteelMaterialVer = "";

        //1000.0 (mm) External Distance to Vertical
        public double dVerticalRodDisMin = 1000.0;
        //100.0 (mm) Top Extension
        public double dLT = 100.0;
        //100.0 (mm) Bottom Extension
        public double dRT = 100.0;

        // Arm
        public double dLenArm;
        // Rod
        public double dLenRod;


        // Cut Info
        public double dCutWidth = 100.0;
        public double dCutDepth = 100.0;
    }
}
