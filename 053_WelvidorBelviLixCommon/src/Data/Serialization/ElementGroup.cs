using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
  /// <summary>
  /// A named group of elements, each identified by its unique id string.
  /// </summary>
  public class ElementGroup : ICloneable
  {
    public ElementGroup()
    {
      DeviceList   = new List<ElementGroupItem>();
    }

    public ElementGroup(Guid guid)
    {
      DeviceList   = new List<ElementGroupItem>();
      Id = guid;
    }

    public Guid Id { get; set; }

    [XmlIgnore]
    public int IntId {
      get { return GuidToIntId(Id); }
    }

    public string Name { get; set; }

    public int PartClassId { get; set; }

    public List<ElementGroupItem> DeviceList { get; set; }

    //
    // Returns an integer id corresponding to a revit ElementId for a Guid.
    //
    // Although Revit reports that the double will be split to H and L part, 
    // the H part is empty. XML serialization just won't work for me with this.
    // One can't use a hash key getter for H either cause that will produce an
    // overflow during serialization of the double value.
    // Also string could be used for serialization but the parameter value is intended primarily for
    // filtering Views and 'string' is not enough here.
    public static int GuidToIntId(Guid guid)
    {
      // Distinct Guids can map to the same int. Math.Abs throws OverflowException if the hash
      // equals int.MinValue.
      return Math.Abs(guid.GetHashCode());
    }

    public bool ElementExists(string uniqueId)
    {
      // Uses an ordinal, case-sensitive match. Throws if an item's UniqueId is null.
      return DeviceList.Exists(dev => dev.UniqueId.Equals(uniqueId));
    }

    public ElementGroupItem AddDevice(string uniqueId)
    {
      // There is no duplicate check here. Call ElementExists first to avoid adding the same id
      // twice.
      var newDevice = new ElementGroupItem(uniqueId);
      DeviceList.Add(newDevice);
      return newDevice;
    }

    public bool RemoveDevice(string uniqueId)
    {
      var device = DeviceList.Find(dev => dev.UniqueId.Equals(uniqueId));

      // Returns true when the id is not present as well. It returns false only if Remove fails.
      return device == null || DeviceList.Remove(device);
    }

    public void UpdateFrom(ElementGroup g)
    {
      Name   = g.Name;
      PartClassId = g.PartClassId;
      DeviceList.Clear();
      // The group now shares the item objects of g rather than copies of them.
      DeviceList.AddRange(g.DeviceList);
    }

    public object Clone()
    {
      // The list is new, but its items are shared with the source group.
      return new ElementGroup(Id)
      {
        Name        = Name?.Clone()?.ToString(),
        PartClassId = PartClassId,
        DeviceList  = new List<ElementGroupItem>(DeviceList)
    };
    }
  }
}
