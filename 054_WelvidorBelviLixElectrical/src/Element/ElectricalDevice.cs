using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Welvidor.BelviLix.Common.Element;

namespace Welvidor.BelviLix.Electrical.Element
{
  // Electrical device load
  public class ElectricalDevice : ElementBase
  {
    private FamilyInstance instance;

    public ElectricalDevice(Autodesk.Revit.DB.Element elem)
        : base(elem)
    {
      if (elem == null)
      {
        throw new ArgumentNullException("elem is null");
      }

      instance = elem as FamilyInstance;
      if (instance == null)
      {
        throw new InvalidOperationException("elem is not FamilyInstance");
      }

      // Default -1 so a device made outside the wire walk reports no running index.
      WireRunningIndedx = -1;
    }

    public FamilyInstance Instance { get => instance; }

    public ElectricalSystem Circuit { get; set; }

    // Indicates wether the index value along the supply wire is defined
    public bool HasRunningIndexAlongWire => WireRunningIndedx >= 0;

    // The value indicates the slot # where this instance gets load from the powersource along the wire.
    public int WireRunningIndedx { get; set; }
  }
}
