using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using PmResources;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix {
  /// <summary>
  /// Picks the subclass by category; the checks run in order, so a category matching more than one
  /// test takes the first.
  /// </summary>
  class CRevProductCategoryFactory {
    // Create a product category object of the type which is needed

    public static CRevBaseProductCategory createProduct(Document doc, BuiltInCategory cat) {
      CRevBaseProductCategory newItem;

      if (isSystemFamilyCategory(cat)) {
        newItem = new CRevSystemFamilyProducts(doc, cat);
      } else if (isElectricalCategory(cat)) {
        newItem = new CRevElectricalProducts(doc, cat);
      } else if (cat == BuiltInCategory.OST_MechanicalEquipment) {
        newItem = new CRevMechanicalProducts(doc, cat);
      } else {
        // Every category not listed below, including fittings, is handled as a plain loadable
        // family.
        newItem = new CRevFamilyProducts(doc, cat);
      }

      return newItem;
    }


    // Check if the category is a system family category
    // - cat: category enum
    // * returns true if the category type is system family type
    private static bool isSystemFamilyCategory(BuiltInCategory cat) {
      // Ducts, pipes, cable trays, conduits and their flex variants use system families, so there
      // are no family documents to rename.
      return (cat == BuiltInCategory.OST_DuctCurves) || (cat == BuiltInCategory.OST_PipeCurves) || (cat == BuiltInCategory.OST_CableTray) || (cat == BuiltInCategory.OST_Conduit) ||
             (cat == BuiltInCategory.OST_FlexDuctCurves) || (cat == BuiltInCategory.OST_FlexPipeCurves);
    }


    // Check if the category is electrical
    // - cat: category enum
    // * returns true if the category belongs to the electrical categories
    private static bool isElectricalCategory(BuiltInCategory cat) {
      // Electrical circuits are included here, so they get the electrical vendor-code cleanup as
      // well.
      return (cat == BuiltInCategory.OST_LightingFixtures) || (cat == BuiltInCategory.OST_LightingDevices) ||
             (cat == BuiltInCategory.OST_ElectricalFixtures) || (cat == BuiltInCategory.OST_ElectricalEquipment) || (cat == BuiltInCategory.OST_TelephoneDevices) ||
             (cat == BuiltInCategory.OST_CommunicationDevices) || (cat == BuiltInCategory.OST_DataDevices) || (cat == BuiltInCategory.OST_FireAlarmDevices) ||
             (cat == BuiltInCategory.OST_SecurityDevices) || (cat == BuiltInCategory.OST_NurseCallDevices) || (cat == BuiltInCategory.OST_ElectricalCircuit);
    }
  }
}
