// BelviLix element and calculation layer (Welvidor.BelviLix): lets through family instances whose family name holds (or, matching exactly, is) one of the texts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welvidor.BelviLix
{
    public class CRevFamilyNameFilterRule : CRevElementFilterRuleBase
    {
        private readonly List<string> m_texts = new List<string>();

        public bool matchExactly { get; set; }

        public void addFilterText(string text) => m_texts.Add(text);

        protected override bool checkElementMatch(CRevElement revElem)
        {
            var name = revElem.Symbol?.FamilyName;
            if (name == null) return false;
            return m_texts.Any(t => matchExactly ? string.Equals(name, t, StringComparison.OrdinalIgnoreCase) : name.IndexOf(t, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        protected override bool checkConnectorMatch(CRevConnector con) => checkElementMatch(new CRevElement(con.owner));
    }
}
