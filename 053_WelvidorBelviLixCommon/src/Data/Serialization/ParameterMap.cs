using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
  /// <summary>
  /// A parameter map file: parameter definitions by id and the mappings between them.
  /// </summary>
  [XmlRoot("ParameterMap")]
  public class ParameterMap : SerializeXmlBase
  {
    public ParameterMap()
    {
      ParameterDefs = new ParameterDefinitionList();
      ParameterMappings = new ParameterMappingList();
    }

    [XmlArray("ParameterDefinitions")]
    [XmlArrayItem("ParameterDefinition")]
    public ParameterDefinitionList ParameterDefs { get; set; }

    [XmlArray("ParameterMappings")]
    [XmlArrayItem("Mapping")]
    public ParameterMappingList ParameterMappings { get; set; }
  }
}
