using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
  /// <summary>
  /// A URL whose base is given either directly by BaseUrl or by BaseUrlIndex. An index of -1 means
  /// "none".
  /// </summary>
  public class CompositeUrl
  {
    public CompositeUrl()
    {
      // With -1 as the default, a file without the index attribute falls back to BaseUrl.
      BaseUrlIndex = -1;
    }

    [XmlAttribute]
    public string BaseUrl { get; set; }

    [XmlAttribute]
    public int BaseUrlIndex { get; set; }

    [XmlAttribute]
    public string PageUrl { get; set; }

    [XmlIgnore]
    public bool BaseUrlByIndex
    {
      get { return BaseUrlIndex != -1; }
    }

    // Custom serialization methods must follow the pattern ShouldSerializePropToCustomizeForSerialization.
    // This method should serialize value BaseUrl only when it does not need to be resolved from index.
    public bool ShouldSerializeBaseUrl()
    {
      // Exactly one of the two base attributes is ever written.
      return !BaseUrlByIndex;
    }

    // This method should serialize value BaseUrlIndex only when it holds an actual index value.
    public bool ShouldSerializeBaseUrlIndex()
    {
      return BaseUrlByIndex;
    }
  }
}
