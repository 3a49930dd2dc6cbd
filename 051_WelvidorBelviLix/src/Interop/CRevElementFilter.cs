// BelviLix element and calculation layer (Welvidor.BelviLix): a filter of elements made of rules that must all pass; it serves as Revit's selection filter.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace Welvidor.BelviLix
{
    public partial class CRevElementFilter : ISelectionFilter
    {
        private readonly List<CRevElementFilterRuleBase> m_rules = new List<CRevElementFilterRuleBase>();

        public CRevElementFilter()
        {
        }

        public CRevElementFilter(Document document)
        {
            this.document = document;
        }

        public Document document { get; }

        /// <summary>Whether direct shapes (which have no rule-checked connectors or families) pass.</summary>
        public bool allowDirectShapes { get; set; }

        public IReadOnlyList<CRevElementFilterRuleBase> rules => m_rules;

        public void addRule(CRevElementFilterRuleBase rule) => m_rules.Add(rule);

        public void clearRules() => m_rules.Clear();

        public bool allowElement(CRevElement revElem)
        {
            if (revElem?.element == null) return false;
            if (revElem.element is DirectShape) return allowDirectShapes;
            return m_rules.All(r => r.allowElement(revElem));
        }

        public bool AllowElement(Element elem) => allowElement(new CRevElement(elem));

        public bool AllowReference(Reference reference, XYZ position) => false;

        public List<Element> filterElements(IEnumerable<Element> elements) => elements.Where(AllowElement).ToList();

        /// <summary>Elements that may carry back boxes: electrical, lighting, data and alarm devices.</summary>
        public static CRevElementFilter backBoxFilter
        {
            get
            {
                var filter = new CRevElementFilter();
                filter.addRule(new CRevInstanceFilterRule());
                filter.addRule(new CRevCategoryFilterRule(new List<BuiltInCategory>
                {
                    BuiltInCategory.OST_ElectricalFixtures, BuiltInCategory.OST_LightingDevices, BuiltInCategory.OST_FireAlarmDevices,
                    BuiltInCategory.OST_DataDevices, BuiltInCategory.OST_CommunicationDevices, BuiltInCategory.OST_SecurityDevices,
                    BuiltInCategory.OST_NurseCallDevices, BuiltInCategory.OST_TelephoneDevices,
                }));
                return filter;
            }
        }
    }
}
