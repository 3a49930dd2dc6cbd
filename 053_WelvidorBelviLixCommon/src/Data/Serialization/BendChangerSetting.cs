using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    /// <summary>
    /// The drainage bend converter's settings, stored in the project: the pipe length it uses and
    /// the length below which a pipe counts as short (millimetres).
    /// </summary>
    [XmlRoot(ElementName = "BendChangerSetting")]
    public class BendChangerSetting : SerializeXmlBase
    {
        public int PipeLength { get; set; }

        public int PipeLengthThreshold { get; set; }
    }
}
