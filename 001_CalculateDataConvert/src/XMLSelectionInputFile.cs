/*
 * Bundles what a selection check run reads: a coordinate plane, the model, the code settings, an
 * analysis input, a list of section lists and a list of integers, all written as one JSON object
 * by Serialize. The JSON keys come from the Name arguments of the DataMember attributes, so
 * several differ from the property names; for example, calModal is written as calModel. Renaming a
 * property leaves the format unchanged, while changing a Name changes the keys.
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
    /// 収斂検定入力ファイルです
    /// </summary>
    [DataContract]
    public class XMLSelectionInputFile
    {
        /// <summary>
        /// The four object members start null and are written as JSON null unless assigned; the two
        /// lists start empty.
        /// </summary>
        public XMLSelectionInputFile()
        {
            // 座標系
            calPlane = null;

            // 検定モデル
            calModal = null;

            // 検定設定
            calSetting = null;

            // 解析入力
            aysInput = null;

            sectList = new List<XmlSectionDataList>();

            sectMapList = new List<int>();
        }
        // 座標系
        [DataMember(Name = "plane", IsRequired = false)]
        public XmlCoordPlane calPlane { get; set; }

        // 検定モデル
        [DataMember(Name = "calModel")]
        public XmlCalModel calModal { get; set; }

        // 検定設定
        [DataMember(Name = "calConfig")]
        public XmlCodeSetting calSetting { get; set; }

        // 解析入力
        [DataMember(Name = "aysInput")]
        public XMLAysInputData aysInput { get; set; }

        // 断面リスト
        [DataMember(Name = "calSect")]
        public List<XmlSectionDataList> sectList { get; set; }

        // 断面対応リスト
        [DataMember(Name = "sectMap")]
        public List<int> sectMapList { get; set; }

        /// <summary>
        /// Returns false for a null object or any exception, closing the stream if one was opened;
        /// on success the file at xmlPath is replaced.
        /// </summary>
        public static bool Serialize(string xmlPath, XMLSelectionInputFile config)
        {
            if (config == null)
                return false;

            FileStream fileStream = null;
            try
            {
                DataContractJsonSerializer ser =
                    new DataContractJsonSerializer(typeof(XMLSelectionInputFile));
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
        public static string FileName()
        {
            return "select.in";
        }
    }
}
