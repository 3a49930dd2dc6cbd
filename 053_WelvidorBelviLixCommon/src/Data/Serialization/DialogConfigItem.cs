/*
 * An id and value pair stored as XML attributes; the default constructor sets both to empty
 * strings instead of null.
 */
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
  public class DialogConfigItem
  {
    public DialogConfigItem()
    {
      Id    = string.Empty;
      Value = string.Empty;
    }

    public DialogConfigItem(string id, string value)
    {
      this.Id    = id;
      this.Value = value;
    }

    [XmlAttribute(AttributeName = "Id")]
    public string Id { get; set; }

    [XmlAttribute(AttributeName = "Value")]
    public string Value { get; set; }
  }
}
