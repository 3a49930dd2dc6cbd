/*
 * Wraps a list of analysis inputs as the top-level object of the file named by FileName, using
 * DataContractJsonSerializer both to write and to read it. Serialize writes a populated instance,
 * and Deserialize gives back the same shape or null. Neither throws, since each catches every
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
    /// 解析入力ファイルです
    /// </summary>
    [DataContract]
    public class XMLAysInputFile
    {
        public XMLAysInputFile()
        {
            // 設定
            CheckConfigs = new List<XMLAysInputData>();
        }

        // 設定
        [DataMember]
        public List<XMLAysInputData> CheckConfigs { get; set; }

        /// <summary>
        /// Returns true only after the whole object is written and the stream closed; a null config
        /// returns false before any file is touched.
        /// </summary>
        public static bool Serialize(string xmlPath, XMLAysInputFile config)
        {
            if (config == null)
                return false;

            FileStream fileStream = null;
            try
            {
                DataContractJsonSerializer ser =
                    new DataContractJsonSerializer(typeof(XMLAysInputFile));
                // FileMode.Create replaces any existing file at xmlPath, truncating it before the
                // JSON is written.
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

            // Reached only after a caught exception; closes the stream if it had been opened, for
            // example when WriteObject failed after the file was created.
            if (fileStream != null)
                fileStream.Close();

            return false;
        }

        /// <summary>
        /// Reads an analysis input written by Serialize. Returns null when the file is missing,
        /// empty or not an analysis input.
        /// </summary>
        public static XMLAysInputFile Deserialize(string xmlPath)
        {
            try
            {
                // The using block disposes the stream both on a normal return and when ReadObject
                // throws.
                using (FileStream fileStream = new FileStream(xmlPath, FileMode.Open, FileAccess.Read))
                {
                    return (XMLAysInputFile)new DataContractJsonSerializer(typeof(XMLAysInputFile)).ReadObject(fileStream);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static string FileName()
        {
            return "calc.in";
        }
    }
}
