/*
 * Decides whether a picked element can be selected as an air device. The element must be a duct
 * accessory, a duct terminal or mechanical equipment. It must also carry metadata under the
 * configured variable name, read from the instance, from its family, or from either one depending
 * on the chosen location. When no metadata is found and the customer settings allow database
 * products, the element is accepted instead if its type has a supported part type id and
 * manufacturer. Any exception during the check rejects the element, and references are never
 * selectable.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using BelviLix.Plugins.Models;
using BelviLix.Plugins.QPD;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;

namespace BelviLix.Plugins.Revit.Filters
{
    public class AirDeviceFilter : ISelectionFilter
    {
        /// <summary>
        /// These are the values for the metadata location argument. Any other value, including the
        /// default 0, tries the instance first and then its family.
        /// </summary>
        public const int UseFamilyInstance = 1;
        public const int UseFamilySymbol = 2;

        public AirDeviceFilter(string xRecordVarName, int metaDataLocation = 0)
        {
            XRecVariableName = xRecordVarName;
            MetaDataLocation = metaDataLocation;
        }
        
        public bool AllowElement(Element element)
        {
            try
            {
                if (element?.Category == null)
                {
                    return false;
                }

                // Get Extract or Supply air terminal
                BuiltInCategory builtInCategory = (BuiltInCategory)element.CategoryIdValue();

                // The non-short-circuit & makes all three comparisons run, but the result is the
                // same as with &&.
                if (builtInCategory != BuiltInCategory.OST_DuctAccessory &
                    builtInCategory != BuiltInCategory.OST_DuctTerminal &
                    builtInCategory != BuiltInCategory.OST_MechanicalEquipment)
                    return false;

                string magiModelData;
                // This is null when the element is not a family instance, so the metadata calls
                // below then receive null.
                FamilyInstance familyInstance = element as FamilyInstance;
 
                switch (MetaDataLocation)
                {
                    case UseFamilyInstance:
                        magiModelData = RevitUtils.GetElementMetaData(familyInstance, XRecVariableName);
                        break;

                    case UseFamilySymbol:
                        magiModelData = RevitUtils.GetElementMetaData(familyInstance?.Symbol.Family, XRecVariableName);
                        break;

                    default:
                        magiModelData = RevitUtils.GetElementMetaData(familyInstance, XRecVariableName);
                        if(string.IsNullOrEmpty(magiModelData))
                        {
                            magiModelData = RevitUtils.GetElementMetaData(familyInstance?.Symbol.Family, XRecVariableName);
                        }
                        break;
                }

                // The database product check is used only when metadata is missing and the
                // customer data enables it. Otherwise the element is accepted exactly when
                // metadata was found.
                if(string.IsNullOrEmpty(magiModelData) && Models.CustomerData.CustomerSpecificData.SupportMcDatabaseProducts)
                {
                    return AllowDBProductSelection(familyInstance);
                }

                return !string.IsNullOrEmpty(magiModelData);
            }
            catch
            {
                return false;
            }
        }

        public bool AllowReference(Reference r, XYZ p)
        {
            return false;
        }

        /// <summary>
        /// Accepts the type only when it has an integer magiPartTypeId, which QPDManager turns into
        /// a class name, and a Manufacturer string, and the customer data supports that
        /// manufacturer with that class.
        /// </summary>
        bool AllowDBProductSelection(FamilyInstance familyInstance)
        {
            //don't allow custom air terminal selection
            CElementParameters cElementParameters = new CElementParameters(familyInstance?.Symbol);

            string manufacturer = string.Empty;
            int partClassId = 0;

            if (cElementParameters.tryGetValue<int>("magiPartTypeId", ref partClassId))
            {
                string partClassName = QPDManager.MagiQpdDictionaryClassName(partClassId);
                if (cElementParameters.tryGetValue<string>("Manufacturer", ref manufacturer)
                    && Models.CustomerData.CustomerSpecificData.IsDBProductSupportedByPlugin(manufacturer, partClassName))
                {
                    return true;
                }
            }

            return false;
        }

        private string XRecVariableName { get; }

        private int MetaDataLocation { get; }
    }
}
