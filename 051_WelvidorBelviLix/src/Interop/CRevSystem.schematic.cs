// BelviLix element and calculation layer (Welvidor.BelviLix): a system type's calculation mode, and the devices of an electrical system code.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public partial class CRevSystem
    {
        /// <summary>Sets how far the type's systems are calculated (the system type manager's None, Flow, All).</summary>
        public static void changeCalculationMode(MEPSystemType systemType, int mode)
        {
            systemType.CalculationLevel = (SystemCalculationLevel)mode;
        }

        /// <summary>The instances of the categories whose electrical systems code is the code.</summary>
        public static List<Element> elementsByElectricalSystemCode(Document document, string systemCode, List<BuiltInCategory> categories)
        {
            return new FilteredElementCollector(document).WhereElementIsNotElementType()
                .WherePasses(new ElementMulticategoryFilter(categories)).ToElements()
                .Where(e =>
                {
                    string code = null;
                    return new CElementParameters(e).tryGetValue(CSharedParamId.EElectricalSystemsCode.ToString(), ref code) && code == systemCode;
                }).ToList();
        }
    }
}
