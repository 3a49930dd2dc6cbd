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

    /// <summary>The format this version writes and reads.</summary>
    public static string Formatting()
    {
      return "181";
    }

    /// <summary>
    /// The map read from the file; for an empty path a new map of the current format, for a file
    /// that can't be read an empty map of no format.
    /// </summary>
    public static ParameterMap Create(string filePath)
    {
      if (string.IsNullOrEmpty(filePath))
      {
        return new ParameterMap { Format = Formatting(), Version = Formatting() };
      }
      return FromXmlFile<ParameterMap>(filePath) ?? new ParameterMap();
    }

    public void AddMapping(long category, int sourceDef, int targetDef, bool sumGroupValue, bool copyGroupValue)
    {
      ParameterMappings.Add(new ParameterMapping { Category = category, SourceDef = sourceDef, TargetDef = targetDef, SumGroupValue = sumGroupValue, CopyGroupValue = copyGroupValue });
    }
  }
}
