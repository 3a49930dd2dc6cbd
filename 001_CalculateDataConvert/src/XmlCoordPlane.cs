using System.Runtime.Serialization;
namespace CalculateDataConvert
{
    /// <summary>
    /// 平面データ
    /// </summary>
    [DataContract]
    public class XmlCoordPlane
    {
        /// <summary>
        /// All three members start null, so an unset plane serializes with null Origin, DirX and
        /// DirY rather than zero points.
        /// </summary>
        public XmlCoordPlane()
        {
            // 原点座標
            Origin = null;

            // X軸方向ベクトル
            DirX = null;

            // Y軸方向ベクトル
            DirY = null;
        }

        /// <summary>
        /// 原点座標
        /// </summary>
        [DataMember(Name = "Origin")]
        public XmlPoint Origin { get; set; }

        /// <summary>
        /// X軸方向ベクトル
        /// </summary>
        [DataMember(Name = "DirX")]
        public XmlPoint DirX { get; set; }

        /// <summary>
        /// Y軸方向ベクトル
        /// </summary>
        [DataMember(Name = "DirY")]
        public XmlPoint DirY { get; set; }
    }
}
