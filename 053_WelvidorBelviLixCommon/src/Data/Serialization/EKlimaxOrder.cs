/*
 * An XML order root whose parts are serialized as position elements; AddPart merges repeated parts
 * by raising the quantity.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
  [XmlRoot(ElementName = "order")]
  public class EKlimaxOrder : SerializeXmlBase
  {
    public EKlimaxOrder() : base()
    {
      Parts = new List<EKlimaxPart>();
    }

    protected EKlimaxOrder(string app, string version) : base(app, version)
    {
      Parts = new List<EKlimaxPart>();
    }

    [XmlElement(ElementName = "position", IsNullable = false)]
    public List<EKlimaxPart> Parts { get; set; }

    public void AddPart(EKlimaxPart part, ref bool isNewPart)
    {
      // Matching uses the part's own equality; on a match the stored part's Quantity goes up by
      // one, the passed part is not added, and it takes over the stored part's Name.
      if (Parts.Contains(part))
      {
        var index = Parts.IndexOf(part);
        if (index >= 0)
        {
          var existingPart = Parts[index];
          existingPart.Quantity++;
          isNewPart = false;
          // part name might has been added during the EKlimaxPart constructor so update too.
          part.Name = existingPart.Name;
        }
      }
      else
      {
        Parts.Add(part);
        isNewPart = true;
      }
    }
  }
}
