/*
 * Fills a MEPPart's family, part type, manufacturer and product fields from its Revit element and
 * element type.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;

namespace Welvidor.BelviLix.Common.Product
{
    public partial class MEPPart
    {
        /// <summary>
        /// Reads the part's family, type, part type, manufacturer and codes from its element.
        /// </summary>
        private void Init()
        {
            var instance = Element.ApiElement as FamilyInstance;
            IsFamilyInstance = instance != null;
            FamilyType = Element.TypeElement as ElementType;
            FamilyName = FamilyType?.FamilyName;
            FamilyTypeName = FamilyType?.Name;
            // Only family instances whose MEPModel is a MechanicalFitting get a part type; any
            // other element gets PartType.Undefined.
            InstancePartType = (instance?.MEPModel as MechanicalFitting)?.PartType ?? PartType.Undefined;

            Manufacturer = FamilyType?.get_Parameter(BuiltInParameter.ALL_MODEL_MANUFACTURER)?.AsString();
            // A missing or empty manufacturer maps to MCGENERIC without calling ManufactuereId.
            ManufacturerId = string.IsNullOrEmpty(Manufacturer) ? MEPPartManufacturerId.MCGENERIC : MEPPartManufacturer.ManufactuereId(Manufacturer);
            ProductCode = GetPartNumberFromElement();
            FetchFlangeCodes();
        }
    }
}
