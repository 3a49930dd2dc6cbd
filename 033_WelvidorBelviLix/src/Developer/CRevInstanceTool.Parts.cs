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

    /// <summary>
    /// A long straight wall on the lowest level, for the families that need a wall host. The
    /// caller's transaction holds it.
    /// </summary>
    private static Wall createBaseHostWall(Document document)
    {
      Level level= lowestLevel(document);
      if (level == null)
        return null;
      XYZ start= new XYZ(0, 0, level.Elevation);
      return Wall.Create(document, Line.CreateBound(start, start + new XYZ(BaseHostWallLength, 0, 0)), level.Id, false);
    }

    /// <summary>The base host wall's length, in feet.</summary>
    private const double BaseHostWallLength= 1000d;
  }
}
