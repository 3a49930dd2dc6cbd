using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Developer
{
  partial class CRevInstanceTool
  {
    /// <summary>
    /// The categories whose loadable families the tool offers: the network parts, the terminals
    /// and equipment of the mechanical and plumbing networks, and the electrical devices and
    /// equipment.
    /// </summary>
    public static List<BuiltInCategory> categories()
    {
      List<BuiltInCategory> result= CRevCategoryGroupUtils.mepParts;
      result.AddRange(new[] { BuiltInCategory.OST_DuctTerminal, BuiltInCategory.OST_MechanicalEquipment,
        BuiltInCategory.OST_PlumbingFixtures, BuiltInCategory.OST_Sprinklers });
      result.AddRange(CRevCategoryGroupUtils.electricalCategories(true));
      return result;
    }
  }
}
