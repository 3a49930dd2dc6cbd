using System.Runtime.Serialization;
namespace CalculateDataConvert
{
    /// <summary>
    /// 点データ
    /// </summary>
    [DataContract]
    public class XmlPoint
    {
        /// <summary>
        /// X座標
        /// </summary>
        [DataMember(Name = "dX")]
        public double dX { get; set; }

        /// <summary>
        /// Y座標
        /// </summary>
        [DataMember(Name = "dY")]
        public double dY { get; set; }

        /// <summary>
        /// Z座標
        /// </summary>
        [DataMember(Name = "dZ")]
        public double dZ { get; set; }
    }
}
