// Stand-in for the IFC model library (Xbim.Ifc, not served): reads the DATA section of an IFC (STEP, ISO 10303-21)
// file into its entity instances. Entities of any type are read; the caller picks those it knows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Xbim.Ifc
{
    /// <summary>
    /// Unlike Xbim, which builds typed entity objects, this keeps each instance as its label,
    /// upper-cased type name and raw argument list, and reads nothing before the DATA section.
    /// </summary>
    internal class StepReader
    {
        private readonly string text;
        private int pos;

        private StepReader(string text)
        {
            this.text = text;
        }

        internal static Dictionary<int, IfcEntity> Read(TextReader reader)
        {
            var r = new StepReader(reader.ReadToEnd());
            var entities = new Dictionary<int, IfcEntity>();
            int data = r.text.IndexOf("DATA;", StringComparison.Ordinal);
            if (data < 0) throw new InvalidDataException("The IFC file has no DATA section.");
            r.pos = data + 5;
            while (true)
            {
                r.SkipBlank();
                if (r.pos >= r.text.Length || r.Peek("ENDSEC;")) break;
                if (r.text[r.pos] != '#') throw r.Error("an entity instance");
                r.pos++;
                int label = (int)r.Number();
                r.SkipBlank();
                r.Expect('=');
                r.SkipBlank();
                string type = r.Keyword();
                r.SkipBlank();
                IList<object> args = r.List();
                r.SkipBlank();
                r.Expect(';');
                entities[label] = new IfcEntity(label, type, args);
            }
            return entities;
        }

        private bool Peek(string s) => string.CompareOrdinal(text, pos, s, 0, s.Length) == 0;

        private InvalidDataException Error(string what) => new InvalidDataException("IFC file: " + what + " expected at offset " + pos + ".");

        private void Expect(char c)
        {
            if (pos >= text.Length || text[pos] != c) throw Error("'" + c + "'");
            pos++;
        }

        private void SkipBlank()
        {
            while (pos < text.Length)
            {
                if (char.IsWhiteSpace(text[pos])) pos++;
                else if (Peek("/*")) { int end = text.IndexOf("*/", pos + 2, StringComparison.Ordinal); pos = end < 0 ? text.Length : end + 2; }
                else break;
            }
        }

        private string Keyword()
        {
            int start = pos;
            while (pos < text.Length && (char.IsLetterOrDigit(text[pos]) || text[pos] == '_')) pos++;
            if (pos == start) throw Error("a type name");
            return text.Substring(start, pos - start).ToUpperInvariant();
        }

        private double Number()
        {
            int start = pos;
            while (pos < text.Length && "+-.0123456789Ee".IndexOf(text[pos]) >= 0) pos++;
            if (pos == start) throw Error("a number");
            return double.Parse(text.Substring(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        private IList<object> List()
        {
            Expect('(');
            var items = new List<object>();
            SkipBlank();
            if (pos < text.Length && text[pos] == ')') { pos++; return items; }
            while (true)
            {
                SkipBlank();
                items.Add(Value());
                SkipBlank();
                if (pos < text.Length && text[pos] == ',') { pos++; continue; }
                Expect(')');
                return items;
            }
        }

        private object Value()
        {
            if (pos >= text.Length) throw Error("a value");
            char c = text[pos];
            if (c == '$' || c == '*') { pos++; return null; }
            if (c == '(') return List();
            if (c == '#') { pos++; return new IfcReference((int)Number()); }
            if (c == '\'') return Text();
            if (c == '.')
            {
                int end = text.IndexOf('.', pos + 1);
                if (end < 0) throw Error("an enumeration");
                string value = text.Substring(pos, end - pos + 1);
                pos = end + 1;
                return value;
            }
            if (char.IsLetter(c))
            {
                Keyword();
                SkipBlank();
                IList<object> inner = List();
                // A typed value loses its type name, and a single argument is unwrapped to the
                // bare value, whereas Xbim keeps the value's type.
                return inner.Count == 1 ? inner[0] : inner;
            }
            return Number();
        }

        private string Text()
        {
            var sb = new StringBuilder();
            pos++;
            while (true)
            {
                if (pos >= text.Length) throw Error("the end of a string");
                char c = text[pos++];
                if (c == '\'')
                {
                    // Only doubled quotes are unescaped; STEP escape sequences such as \X2\ stay
                    // in the text as written, whereas Xbim decodes them.
                    if (pos < text.Length && text[pos] == '\'') { sb.Append('\''); pos++; continue; }
                    return sb.ToString();
                }
                sb.Append(c);
            }
        }
    }
}
