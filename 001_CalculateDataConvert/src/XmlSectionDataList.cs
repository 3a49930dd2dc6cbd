/*
 * Defines a named section, pairing a name with a Verification.XmlSectionProperty under the JSON
 * keys Name and SecProp. It also defines a wrapper holding a list of these under sectDatas.
 * XMLSelectionInputFile keeps a list of these wrappers, and XMLSelectionOutputFile keeps a flat
 * list of sections.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;
namespace CalculateDataConvert
{
    /// <summary>
    /// 断面データ
    /// </summary>
    [DataContract]
    public class XmlSectionData
    {
        public XmlSectionData()
        {
            // 断面名
            Name = null;

            // 断面情報
            sectionData = null;
        }

        // 断面名
        [DataMember(Name = "Name")]
        public string Name { get; set; }

        // 断面情報
        [DataMember(Name = "SecProp")]
        public Verification.XmlSectionProperty sectionData { get; set; }
    }

    /// <summary>
    /// 断面データリスト
    /// </summary>
    [DataContract]
    public class XmlSectionDataList
    {
        public XmlSectionDataList()
        {
            sectDatas = new List<XmlSectionData>();
        }

        // 断面データ
        [DataMember(Name = "sectDatas")]
        public List<XmlSectionData> sectDatas { get; set; }
    }
}
