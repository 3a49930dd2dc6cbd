using System.Xml.Serialization;
using Welvidor.RevitAPI.Parameter;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    /// <summary>
    /// A parameter named in a parameter definition file: a shared parameter by its GUID, other
    /// parameters by name.
    /// </summary>
    public partial class ParameterReference : IParameter
    {
        /// <summary>A built-in parameter's id; 0 for others.</summary>
        [XmlAttribute(AttributeName = "Id")]
        public int Id { get; set; }

        [XmlAttribute(AttributeName = "Name")]
        public string Name { get; set; }

        [XmlAttribute(AttributeName = "IsInstance")]
        public virtual bool IsInstance { get; set; }

        [XmlAttribute(AttributeName = "IsShared")]
        public virtual bool IsShared { get; set; }

        [XmlAttribute(AttributeName = "Guid")]
        public virtual string GuidStr { get; set; }

        [XmlIgnore]
        public virtual string IdentifierString
        {
            get { return IsShared && !string.IsNullOrEmpty(GuidStr) ? GuidStr : Name; }
        }
    }
}
