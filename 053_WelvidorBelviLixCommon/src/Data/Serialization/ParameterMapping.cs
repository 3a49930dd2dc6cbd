using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
  /// <summary>
  /// One mapping of a parameter map: the source definition is mapped to the target definition
  /// for one category (a Revit category, or an id the map's user gives its own meaning).
  /// </summary>
  public class ParameterMapping
  {
    [XmlAttribute(AttributeName = "Category")]
    public long Category { get; set; }

    [XmlAttribute(AttributeName = "SourceDef")]
    public int SourceDef { get; set; }

    [XmlAttribute(AttributeName = "TargetDef")]
    public int TargetDef { get; set; }

    /// <summary>The target of a group element takes the sum of its members' values.</summary>
    [XmlAttribute(AttributeName = "SumGroupValue")]
    public bool SumGroupValue { get; set; }

    /// <summary>The value is copied to the elements of the group.</summary>
    [XmlAttribute(AttributeName = "CopyGroupValue")]
    public bool CopyGroupValue { get; set; }
  }
}
