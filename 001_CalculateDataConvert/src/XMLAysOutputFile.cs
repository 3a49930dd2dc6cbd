/*
 * Defines the analysis result tree and writes it as JSON to the file named by FileName.
 * XMLAysOutputFile holds one XMLAysElementResult per member. Each of those holds section positions
 * and one XMLAysLoadCaseResult per load case, which in turn holds lists of displacements (three
 * components) and section forces (three forces and three moments). Only a writer, Serialize, is
 * defined for this tree; it returns false on a null object or any exception.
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
    /// 変位の算定結果の定義
    /// </summary>
    [DataContract]
    public class XmlAysDispResult
    {
        /// <summary>
        /// X方向の変位
        /// </summary>
        [DataMember]
        public double dUx { get; set; }

        /// <summary>
        /// Y方向の変位
        /// </summary>
        [DataMember]
        public double dUy { get; set; }

        /// <summary>
        /// Z方向の変位
        /// </summary>
        [DataMember]
        public double dUz { get; set; }
    }

    /// <summary>
    /// 断面力の算定結果の定義
    /// </summary>
    [DataContract]
    public class XmlAysSectForceResult
    {

        /// <summary>
        /// X方向の断面力
        /// </summary>
        [DataMember]
        public double dFx { get; set; }

        /// <summary>
        /// Y方向の断面力
        /// </summary>
        [DataMember]
        public double dFy { get; set; }

        /// <summary>
        /// Z方向の断面力
        /// </summary>
        [DataMember]
        public double dFz { get; set; }
        /// <summary>
        /// X方向の回転断面力
        /// </summary>
        [DataMember]
        public double dMx { get; set; }

        /// <summary>
        /// Y方向の回転断面力
        /// </summary>
        [DataMember]
        public double dMy { get; set; }

        /// <summary>
        /// Z方向の回転断面力
        /// </summary>
        [DataMember]
        public double dMz { get; set; }

    }

    /// <summary>
    /// 荷重ケースの結果算定結果の定義
    /// </summary>
    [DataContract]
    public class XMLAysLoadCaseResult
    {
        /// <summary>
        /// The number starts at -1 so a case whose number is never set is written as -1 rather than
        /// 0; the lists start empty, not null, so results can be added directly.
        /// </summary>
        public XMLAysLoadCaseResult()
        {
            iLoadCaseNo = -1;
            AysDispResults = new List<XmlAysDispResult>();
            AysSectForceResults = new List<XmlAysSectForceResult>();
        }

        /// <summary>
        /// 荷重ケース番号
        /// </summary>
        [DataMember]
        public long iLoadCaseNo { get; set; }

        /// <summary>
        /// 変位リスト
        /// </summary>
        [DataMember]
        public List<XmlAysDispResult> AysDispResults { get; set; }

        /// <summary>
        /// 断面力リスト
        /// </summary>
        [DataMember]
        public List<XmlAysSectForceResult> AysSectForceResults { get; set; }

    }



    /// <summary>
    /// Groups the results for one member: its number, the section count and positions, and one
    /// entry per load case in AysLoadCaseResults.
    /// </summary>
    [DataContract]
    public class XMLAysElementResult
    {
        public XMLAysElementResult()
        {
            // Uses -1 for an unset member number, matching the load case default; iSectNum starts
            // at 0 alongside an empty position list.
            iElemNo = -1;
            iSectNum = 0;
            AysLoadCaseResults = new List<XMLAysLoadCaseResult>();
            AysSecPositions = new List<double>();
        }

        /// <summary>
        /// 部材番号
        /// </summary>
        [DataMember]
        public long iElemNo { get; set; }

        /// <summary>
        /// 断面数
        /// </summary>
        [DataMember]
        public int iSectNum { get; set; }

        /// <summary>
        /// 断面位置リスト
        /// </summary>
        [DataMember]
        public List<double> AysSecPositions { get; set; }

        /// <summary>
        /// 算定結果リスト
        /// </summary>
        [DataMember]
        public List<XMLAysLoadCaseResult> AysLoadCaseResults { get; set; }
    }

    /// <summary>
    /// 解析出力ファイルです
    /// </summary>
    [DataContract]
    public class XMLAysOutputFile
    {
        public XMLAysOutputFile()
        {
            // 算定結果
            ElementDatas = new List<XMLAysElementResult>();
        }

        // 算定結果
        [DataMember]
        public List<XMLAysElementResult> ElementDatas { get; set; }

        /// <summary>
        /// Follows the same steps as the input writer: a null object returns false, any exception
        /// is caught and yields false, and true comes only after the stream is closed.
        /// </summary>
        public static bool Serialize(string xmlPath, XMLAysOutputFile config)
        {
            if (config == null)
                return false;

            FileStream fileStream = null;
            try
            {
                DataContractJsonSerializer ser =
                    new DataContractJsonSerializer(typeof(XMLAysOutputFile));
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

            // Closes a stream that was opened before the failure so the file handle is released.
            if (fileStream != null)
                fileStream.Close();

            return false;
        }

        /// <summary>
        /// Fixed name, the output counterpart of calc.in returned by XMLAysInputFile.FileName.
        /// </summary>
        public static string FileName()
        {
            return "calc.out";
        }
    }
}
