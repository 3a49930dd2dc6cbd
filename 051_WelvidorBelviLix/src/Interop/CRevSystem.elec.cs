// BelviLix element and calculation layer (Welvidor.BelviLix): the electrical systems in use in the project, by their system codes.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Welvidor.RevitAPI.Electrical;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public partial class CRevSystem
    {
        /// <summary>
        /// The systems the circuits of the document carry, by system code, each once, sorted by
        /// code: those of power circuits in the first list, the others (communication and data) in
        /// the second. A system is named as its circuits' system type.
        /// </summary>
        public static void getElectricalSystemsFromDataset(Document document, List<CRevSystemData> electricalSystems, List<CRevSystemData> teleDataSystems)
        {
            foreach (ElectricalSystem circuit in new FilteredElementCollector(document).OfClass(typeof(ElectricalSystem)).Cast<ElectricalSystem>().OrderBy(c => c.Id.Value))
            {
                string code = string.Empty;
                if (!CElementParameters.tryGetValue(circuit, CSharedParamId.LinkValueSystemCode, ref code) || string.IsNullOrEmpty(code))
                    continue;
                List<CRevSystemData> list = circuit.IsPowerCircuit() ? electricalSystems : teleDataSystems;
                if (list.All(s => s.code != code))
                    list.Add(new CRevSystemData { code = code, name = circuit.SystemType.ToString() });
            }
            electricalSystems.Sort((a, b) => string.CompareOrdinal(a.code, b.code));
            teleDataSystems.Sort((a, b) => string.CompareOrdinal(a.code, b.code));
        }
    }
}
