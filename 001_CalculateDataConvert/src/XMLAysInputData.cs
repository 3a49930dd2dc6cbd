/*
 * Holds one analysis input as seven lists: nodes, members, nodal loads, member loads, sections,
 * materials and load cases. The DataMember attributes give no Name, so each list is written as a
 * JSON array under its property name. It is carried in XMLAysInputFile.CheckConfigs and as
 * aysInput of the selection input.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using Verification;

namespace CalculateDataConvert
{
    /// <summary>
    /// 解析設定データです
    /// </summary>
    [DataContract]
    public class XMLAysInputData
    {
        public XMLAysInputData()
        {
            // Every list starts empty so code that builds the object can Add at once. The data
            // contract serializer does not run constructors, so a list absent from the JSON it
            // reads stays null.
            AnysNodeDatas = new List<XmlAysNodeBaseData>();
            AnysElementDatas = new List<XmlAysElementBaseData>();
            AnysNodeLoadDatas = new List<XmlAysLoadNode>();
            AnysElementLoadDatas = new List<XmlAysLoadElement>();
            AnysSectionDatas = new List<XmlAysSection>();
            AnysMaterialDatas = new List<XmlAysMaterial>();
            AnysLoadCaseDatas = new List<XmlAysLoadCase>();
        }

        // 節点リスト
        [DataMember]
        public List<XmlAysNodeBaseData> AnysNodeDatas { get; set; }

        // 部材リスト
        [DataMember]
        public List<XmlAysElementBaseData> AnysElementDatas { get; set; }

        // 節点荷重リスト
        [DataMember]
        public List<XmlAysLoadNode> AnysNodeLoadDatas { get; set; }

        // 部材荷重リスト
        [DataMember]
        public List<XmlAysLoadElement> AnysElementLoadDatas { get; set; }

        // 断面リスト
        [DataMember]
        public List<XmlAysSection> AnysSectionDatas { get; set; }

        // 材料リスト
        [DataMember]
        public List<XmlAysMaterial> AnysMaterialDatas { get; set; }

        // 荷重ケースリスト
        [DataMember]
        public List<XmlAysLoadCase> AnysLoadCaseDatas { get; set; }
    }
}
