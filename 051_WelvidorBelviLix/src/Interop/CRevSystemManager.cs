// BelviLix element and calculation layer (Welvidor.BelviLix): the MEP systems of a document by discipline, and the QPD system type of a system.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public class CRevSystemManager
    {
        /// <summary>The QPD system type of a system without a system type.</summary>
        public const int NoSystemQpd = 50;

        private static readonly CRevSystemManager sm_instance = new CRevSystemManager();

        private readonly List<MEPSystem> m_systems = new List<MEPSystem>();

        public static CRevSystemManager instance() => sm_instance;

        /// <summary>Forgets the systems fetched before.</summary>
        public void init() => m_systems.Clear();

        /// <summary>Takes the systems of the discipline from the document (mechanical: ducts; plumbing: pipes).</summary>
        public void fetchSystems(Document document, ViewDiscipline discipline)
        {
            var collector = new FilteredElementCollector(document);
            if (discipline == ViewDiscipline.Mechanical)
                m_systems.AddRange(collector.OfClass(typeof(MechanicalSystem)).Cast<MEPSystem>());
            else if (discipline == ViewDiscipline.Plumbing)
                m_systems.AddRange(collector.OfClass(typeof(PipingSystem)).Cast<MEPSystem>());
        }

        public IEnumerable<MechanicalSystem> allMechanicalSystems(MEPSystemClassification classification)
            => m_systems.OfType<MechanicalSystem>().Where(s => classificationOf(s) == classification);

        public IEnumerable<PipingSystem> allPipingSystems(MEPSystemClassification classification)
            => m_systems.OfType<PipingSystem>().Where(s => classificationOf(s) == classification);

        /// <summary>
        /// The QPD system type of the system: the type code (MCtypeCode) its system type carries;
        /// NoSystemQpd for no system or no system type, 0 (other type) for a type without a code.
        /// </summary>
        public int systemTypeQpd(MEPSystem system)
        {
            if (!(system?.Document.GetElement(system.GetTypeId()) is MEPSystemType type))
                return NoSystemQpd;
            string code = string.Empty;
            return type.tryGetValue(CParamDefs.MCtypeCode, ref code) && int.TryParse(code, out int qpd) ? qpd : 0;
        }

        private static MEPSystemClassification classificationOf(MEPSystem system)
            => (system.Document.GetElement(system.GetTypeId()) as MEPSystemType)?.SystemClassification ?? MEPSystemClassification.UndefinedSystemClassification;
    }
}
