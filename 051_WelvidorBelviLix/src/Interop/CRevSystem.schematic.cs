// BelviLix element and calculation layer (Welvidor.BelviLix): the devices of an electrical system code.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public partial class CRevSystem
    {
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
