/*
 * Tells whether a batch command requires options and describes them; the DataContract and
 * DataMember attributes let DataContractSerializer serialize both properties.
 */
using System.Runtime.Serialization;

namespace Welvidor.BelviLix.Command.Batch
{
  [DataContract]
  public struct BatchOptionsInfo
  {
    public BatchOptionsInfo(bool isRequired, string description)
    {
      IsRequired  = isRequired;
      Description = description;
    }

    [DataMember]
    public bool IsRequired { get; set; }
    [DataMember]
    public string Description { get; set; }
  }
}
