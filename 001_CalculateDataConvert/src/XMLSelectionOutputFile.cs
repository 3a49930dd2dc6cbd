/*
 * Holds the results of a selection check: the calculated model result, per-member check results,
 * the chosen sections and node group check results. They are written as one JSON object under the
 * names given in the DataMember attributes, such as CheckElems for checkElems. Serialize replaces
 * the file at xmlPath and returns true only after a full write, or false on a null object or any
 * exception.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.IO;
using System.Runtime.Serialization.Json;
using System;
using Verification;

namespace CalculateDataConvert
{
    /// <summary>
    /// 収斂検定出力ファイルです
    /// </summary>
    [DataContract]
    public class XMLSelectionOutputFile
    {
        /// <summary>
        /// calResult starts null and is written as JSON null until assigned, while the two lists
        /// start empty.
        /// </summary>
        public XMLSelectionOutputFile()
        {
            // 算定結果
            calResult = null;

            // 部材検定
            checkElems = new List<XMLElemCheckResult>();

            // 選定断面
            selSects = new List<XmlSectionData>();
        }

        // 算定結果
        [DataMember(Name = "calResult")]
        public XMLCalModelResult calResult { get; set; }

        // 部材検定
        [DataMember(Name = "CheckElems")]
        public List<XMLElemCheckResult> checkElems { get; set; }

        // 選定断面
        [DataMember(Name = "selSects")]
        public List<XmlSectionData> selSects { get; set; }
        // 節点群検定結果
        [DataMember(Name = "CheckNodes")]
        public List<XMLNodeGroupCheckResult> CheckNodes { get; set; }

        public static bool Serialize(string xmlPath, XMLSelectionOutputFile config)
        {
            if (config == null)
                return false;

            FileStream fileStream = null;
            try
            {
                DataContractJsonSerializer ser =
                    new DataContractJsonSerializer(typeof(XMLSelectionOutputFile));
                fileStream =
                    new FileStream(xmlPath, FileMode.Create, FileAccess.Write);
                ser.WriteObject(fileStream, config);
                fileStream.Close();
                return true;
            }
            catch (Exception)
            {
                //処理なし
            }

            if (fileStream != null)
                fileStream.Close();

            return false;
        }
        /// <summary>
        /// Fixed name, the output counterpart of select.in.
        /// </summary>
        public static string FileName()
        {
            return "select.out";
        }
    }
}
