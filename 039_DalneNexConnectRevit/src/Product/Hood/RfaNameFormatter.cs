/*
 * Picks a family name for a product that does not collide with an existing family of another
 * product class. The name starts as the product Code, or the ProductID when Code is blank, with
 * illegal characters stripped. If a family of that name already holds a symbol with another class
 * id, numbered suffixes are tried until a name is unused or belongs to a family with the same
 * class id. Family names are compared without regard to case.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RenriRix.Interfaces;
using Welvidor.RevitCommonUtils;
using System.Linq;

namespace DalneNex.Connect.Revit.Product.Hood
{
    public class RfaNameFormatter
    {
        public static string GetRfaName(IProductData productData, UIDocument uiDocument)
        {
            // A Code that is null, empty or only whitespace falls back to ProductID.
            string name = string.IsNullOrWhiteSpace(productData.Code) ? productData.ProductID : productData.Code;
            StaticUtils.RemoveIllegalRfaCharacters(ref name);
            return RenameRfa(name, productData, uiDocument);
        }

        private static string RenameRfa(string name, IProductData productData, UIDocument uiDocument)
        {
            // A true result means the plain name can be used as it is.
            if (!ValidateRfaFileName(name, productData, uiDocument))
            {
                var canRename = true;
                var fileNumber = 1;
                // The underscore is added only when missing, so "HOOD1" and "HOOD1_" both try
                // "HOOD1_0001", then "HOOD1_0002".
                var baseName = name.EndsWith("_") ? name : name + "_";
                while (canRename)
                {
                    // The 0000 format pads the number to four digits; from 10000 onward the suffix
                    // simply grows to five digits.
                    name = $"{baseName}{fileNumber:0000}";
                    fileNumber++;

                    var isRenamed = new FilteredElementCollector(uiDocument.Document)
                        .WherePasses(new ElementClassFilter(typeof(Family)))
                        .Cast<Family>()
                        .Where(family => family.Name.ToLower().Equals(name.ToLower()))
                        .ToList();
                    if (isRenamed.Any())
                    {
                        foreach (var family in isRenamed)
                        {
                            foreach (ElementId familySymbolId in family.GetFamilySymbolIds())
                            {
                                Element familySymbol = uiDocument.Document.GetElement(familySymbolId);
                                // This stays 0 if tryGetValue does not assign it, so a symbol
                                // without the class id parameter matches only a PartClassID of 0.
                                var symbolClassId = 0;
                                new CElementParameters(familySymbol).tryGetValue(WelvidorRevitAPISetupUtils.ECOM_CLASSID_PARAM, ref symbolClassId);
                                // A candidate name is accepted as soon as any symbol of a family
                                // with that name carries the product's class id. The loop also
                                // ends when no family has the name.
                                if (symbolClassId == productData.PartClassID)
                                {
                                    canRename = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        canRename = false;
                    }
                }
            }
            return name;

        }

        /// <summary>
        /// Returns false when any symbol of any family with this name has a class id other than
        /// PartClassID. It returns true when no family has the name, or when every symbol matches.
        /// </summary>
        private static bool ValidateRfaFileName(string name, IProductData productData, UIDocument uiDocument)
        {
            var isRenamed = new FilteredElementCollector(uiDocument.Document)
                .WherePasses(new ElementClassFilter(typeof(Family)))
                .Cast<Family>()
                .Where(family => family.Name.ToLower().Equals(name.ToLower()))
                .ToList();
            if (isRenamed.Any())
            {
                foreach (var family in isRenamed)
                {
                    foreach (ElementId familySymbolId in family.GetFamilySymbolIds())
                    {
                        Element familySymbol = uiDocument.Document.GetElement(familySymbolId);
                        var paramId = WelvidorRevitAPISetupUtils.ECOM_CLASSID_PARAM;
                        var symbolClassId = 0;
                        new CElementParameters(familySymbol).tryGetValue(paramId, ref symbolClassId);
                        if (symbolClassId != productData.PartClassID)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
    }
}
