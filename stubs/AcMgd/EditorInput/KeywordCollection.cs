// Stand-in for the AutoCAD .NET API (host not available here): the keywords of a prompt; an answer
// matches a global or a local name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.AutoCAD.EditorInput
{
    public class KeywordCollection
    {
        private readonly List<Keyword> keywords = new List<Keyword>();

        public string Default { get; set; }

        public void Add(string globalName, string localName) => keywords.Add(new Keyword(globalName, localName));

        internal IEnumerable<string> LocalNames => keywords.Select(k => k.LocalName);

        internal Keyword Find(string answer) => keywords.FirstOrDefault(k =>
            string.Equals(k.GlobalName, answer, StringComparison.OrdinalIgnoreCase) ||
            string.Equals(k.LocalName, answer, StringComparison.OrdinalIgnoreCase));
    }
}
