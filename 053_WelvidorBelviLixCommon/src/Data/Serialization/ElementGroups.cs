using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
  /// <summary>
  /// The element groups of a project, each group listing its elements by unique id.
  /// </summary>
  public partial class ElementGroups : SerializeXmlBase
  {
    public ElementGroups()
    {
      GroupList = new List<ElementGroup>();
    }

    [XmlElement(ElementName = "Group", IsNullable = false)]
    public List<ElementGroup> GroupList { get; set; }

    /// <summary>
    /// The first group that holds the element, or null.
    /// </summary>
    public ElementGroup FindGroup(string uniqueId)
    {
      return GroupList.Find(g => g.ElementExists(uniqueId));
    }

    /// <summary>
    /// A new empty group, added to the list.
    /// </summary>
    public ElementGroup AddGroup()
    {
      var group = new ElementGroup(Guid.NewGuid());
      GroupList.Add(group);
      return group;
    }

    public List<ElementGroup> GroupListByPartClass(int partClassId)
    {
      return GroupList.FindAll(g => g.PartClassId == partClassId);
    }

    /// <summary>
    /// The unique ids of the devices in every group but the given one (matched by id).
    /// </summary>
    public List<string> OtherDeviceUniqueIds(ElementGroup group)
    {
      var ids = new List<string>();
      foreach (var g in GroupList)
        if (group == null || g.Id != group.Id)
          ids.AddRange(g.DeviceList.ConvertAll(d => d.UniqueId));
      return ids;
    }
  }
}
