/*
 * Accepts only mechanical equipment whose type has an integer QPD part type parameter equal to the
 * class id that QPDManager returns for hShuntStationType. Every other category is rejected, and
 * references are never selectable.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using BelviLix.Plugins.Models.Shunt;
using BelviLix.Plugins.QPD;
using Welvidor.RevitCommonUtils;

namespace BelviLix.Plugins.Revit.Filters
{
    public class ShuntFilter : ISelectionFilter
    {
        public bool AllowElement(Element e)
        {
            BuiltInCategory builtInCategory = (BuiltInCategory)e.CategoryIdValue();

            if (builtInCategory == BuiltInCategory.OST_MechanicalEquipment)
            {
                //Check family type PCMCQpdPartType == hShuntStationType
                Element familyType = e.Document.GetElement(e.GetTypeId());
                CElementParameters familyParameters = new CElementParameters(familyType);
                int qpdPartType = 0;
                // When tryGetValue fails, the element is rejected.
                if (familyParameters.tryGetValue<int>(CParamId.PCMCQpdPartTypesCommon_PCMCQpdPartType_KeyInDescriptor_Int, ref qpdPartType))
                {
                    // The class id is looked up again on every call.
                    if (qpdPartType == QPDManager.MagiQpdSrvClassId("hShuntStationType"))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public bool AllowReference(Reference r, XYZ p)
        {
            return false;
        }

        private readonly QPDManager qpdManager = new QPDManager();
        private readonly BelviLix.Plugins.Models.Shunt.Shunt compareShunt = new Models.Shunt.Shunt();
    }
}
