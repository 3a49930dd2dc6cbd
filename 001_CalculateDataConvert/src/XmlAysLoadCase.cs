using System.Runtime.Serialization;
using Verification;
namespace CalculateDataConvert
{
    /// <summary>
    /// 荷重ケースの解析入力データです
    /// </summary>
    [DataContract]
    public class XmlAysLoadCase : XmlAysDataBase
    {
        /// <summary>
        /// 自重の有無
        /// </summary>
        [DataMember]
        public bool bSelfWeight { get; set; }

    }
}
