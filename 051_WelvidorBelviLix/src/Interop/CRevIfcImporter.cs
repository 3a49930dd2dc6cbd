// BelviLix element and calculation layer (Welvidor.BelviLix): the rooms of an IFC file (STEP text), with the design values its property sets and quantities give them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Reads the IFCSPACEs of an IFC file: the GUID, the number (Name), the name (LongName), and
    /// the values of the properties and quantities tied to each by IFCRELDEFINESBYPROPERTIES.
    /// Airflows are read in m³/s and given in L/s.
    /// </summary>
    public class CRevIfcImporter
    {
        /// <summary>
        /// Each match is one STEP entity: its id, its upper-case type name and the text inside its
        /// outer parentheses. The lazy body is held back by the lookahead until ");" is followed by
        /// the next # or ENDSEC. So for "#12= IFCSPACE(...);" the groups are 12, IFCSPACE and the
        /// argument text.
        /// </summary>
        private static readonly Regex EntityPattern = new Regex(@"#(\d+)\s*=\s*([A-Z0-9_]+)\s*\((.*?)\)\s*;(?=\s*(#|ENDSEC))", RegexOptions.Singleline);

        /// <summary>The property (or quantity) each field is read from, and the factor it is read with.</summary>
        private static readonly Dictionary<string, Tuple<Action<CRevSpaceRoomInformation, double>, double>> Fields =
            new Dictionary<string, Tuple<Action<CRevSpaceRoomInformation, double>, double>>(StringComparer.OrdinalIgnoreCase)
            {
                { "GrossFloorArea", Tuple.Create<Action<CRevSpaceRoomInformation, double>, double>((s, v) => s.area = v, 1.0) },
                { "NetFloorArea", Tuple.Create<Action<CRevSpaceRoomInformation, double>, double>((s, v) => s.spaceArea = v, 1.0) },
                { "SupplyAirflow", Tuple.Create<Action<CRevSpaceRoomInformation, double>, double>((s, v) => s.specifiedSupplyAirflowDB = v, 1000.0) },
                { "ReturnAirflow", Tuple.Create<Action<CRevSpaceRoomInformation, double>, double>((s, v) => s.specifiedReturnAirflowDB = v, 1000.0) },
                { "ExhaustAirflow", Tuple.Create<Action<CRevSpaceRoomInformation, double>, double>((s, v) => s.specifiedExhaustAirflowDB = v, 1000.0) },
                { "CoolingDesignAirflow", Tuple.Create<Action<CRevSpaceRoomInformation, double>, double>((s, v) => s.specifiedSupplyAirflowESBO = v, 1000.0) },
                { "HeatingDesignAirflow", Tuple.Create<Action<CRevSpaceRoomInformation, double>, double>((s, v) => s.specifiedReturnAirflowESBO = v, 1000.0) },
                { "TotalSensibleHeatGain", Tuple.Create<Action<CRevSpaceRoomInformation, double>, double>((s, v) => s.specifiedTotSensibleESBO = v, 1.0) },
                { "CoolingDryBulb", Tuple.Create<Action<CRevSpaceRoomInformation, double>, double>((s, v) => s.specifiedCoolDry = v, 1.0) },
                { "HeatingDryBulb", Tuple.Create<Action<CRevSpaceRoomInformation, double>, double>((s, v) => s.specifiedHeatDry = v, 1.0) },
                { "TotalHeatLoss", Tuple.Create<Action<CRevSpaceRoomInformation, double>, double>((s, v) => s.designHeatLoad = v, 1.0) },
                { "TotalHeatGain", Tuple.Create<Action<CRevSpaceRoomInformation, double>, double>((s, v) => s.designCoolingLoad = v, 1.0) },
            };

        private readonly string m_fileName;

        public CRevIfcImporter(string fileName)
        {
            m_fileName = fileName;
        }

        /// <summary>Adds the file's rooms to spaces; false when the file can't be read or holds none.</summary>
        public bool importIfc(List<CRevSpaceRoomInformation> spaces)
        {
            string text;
            // Only I/O and access errors return false; other exceptions, such as one for an
            // invalid path, propagate.
            try
            {
                text = File.ReadAllText(m_fileName);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return false;
            }
            // Entities are keyed by their id text; ToDictionary throws if an id appears twice.
            var entities = EntityPattern.Matches(text).Cast<Match>()
                .ToDictionary(m => m.Groups[1].Value, m => Tuple.Create(m.Groups[2].Value, arguments(m.Groups[3].Value)));
            var rooms = new Dictionary<string, CRevSpaceRoomInformation>();
            // IFCSPACE arguments by position: 0 is GlobalId, 2 is Name and 7 is LongName. A
            // missing argument or an unquoted one such as $ becomes an empty string.
            foreach (var entity in entities.Where(e => e.Value.Item1 == "IFCSPACE"))
            {
                var args = entity.Value.Item2;
                rooms[entity.Key] = new CRevSpaceRoomInformation
                {
                    guid = unquote(args.ElementAtOrDefault(0)),
                    number = unquote(args.ElementAtOrDefault(2)),
                    name = unquote(args.ElementAtOrDefault(7)),
                };
            }
            // Argument 4 of the relation lists the related objects and argument 5 names the
            // property definition; Count > 5 ensures both exist.
            foreach (var relation in entities.Values.Where(e => e.Item1 == "IFCRELDEFINESBYPROPERTIES" && e.Item2.Count > 5))
            {
                // Only references to IFCSPACE entities are kept; a relation that reaches no room
                // is skipped.
                var targets = references(relation.Item2[4]).Where(rooms.ContainsKey).Select(r => rooms[r]).ToList();
                Tuple<string, List<string>> set;
                if (!targets.Any() || !entities.TryGetValue(references(relation.Item2[5]).FirstOrDefault() ?? string.Empty, out set) || set.Item2.Count < 5)
                    continue;
                // An IFCELEMENTQUANTITY lists its quantities at argument 5, after
                // MethodOfMeasurement; a property set lists its properties at 4.
                foreach (var id in references(set.Item2.ElementAtOrDefault(set.Item1 == "IFCELEMENTQUANTITY" ? 5 : 4)))
                {
                    Tuple<string, List<string>> value;
                    if (!entities.TryGetValue(id, out value) || value.Item2.Count < 3)
                        continue;
                    Tuple<Action<CRevSpaceRoomInformation, double>, double> field;
                    double number;
                    // The name is argument 0. The value is argument 2 for an
                    // IFCPROPERTYSINGLEVALUE and argument 3 for a quantity. For example,
                    // SupplyAirflow IFCVOLUMETRICFLOWRATEMEASURE(0.25) is stored as 0.25 × 1000 =
                    // 250. When several sets give the same field, the one processed later
                    // overwrites.
                    if (Fields.TryGetValue(unquote(value.Item2[0]), out field) && tryNumber(value.Item2[value.Item1 == "IFCPROPERTYSINGLEVALUE" ? 2 : 3], out number))
                        targets.ForEach(room => field.Item1(room, number * field.Item2));
                }
            }
            // Every IFCSPACE is added, including those with no values; the result is true when
            // there is at least one.
            spaces.AddRange(rooms.Values);
            return rooms.Any();
        }

        /// <summary>The top-level, comma separated arguments of an entity.</summary>
        private static List<string> arguments(string text)
        {
            var result = new List<string>();
            var current = new StringBuilder();
            int depth = 0;
            bool quoted = false;
            foreach (var c in text)
            {
                // A quote toggles quoted, so STEP's doubled quote '' toggles twice and stays
                // inside the string.
                if (c == '\'')
                    quoted = !quoted;
                else if (!quoted && c == '(')
                    depth++;
                else if (!quoted && c == ')')
                    depth--;
                // Only commas at depth 0 outside strings split: "'a',(#1,#2),$" gives 'a', (#1,#2)
                // and $.
                if (!quoted && depth == 0 && c == ',')
                {
                    result.Add(current.ToString().Trim());
                    current.Clear();
                    continue;
                }
                current.Append(c);
            }
            // The last argument has no trailing comma, so it is added here; empty text gives one
            // empty argument.
            result.Add(current.ToString().Trim());
            return result;
        }

        /// <summary>
        /// Each #N reference in the argument is returned as the id text used as a dictionary key;
        /// null gives none.
        /// </summary>
        private static IEnumerable<string> references(string argument) => Regex.Matches(argument ?? string.Empty, @"#(\d+)").Cast<Match>().Select(m => m.Groups[1].Value);

        /// <summary>
        /// Drops the first and last characters and turns '' back into '; an argument not starting
        /// with a quote gives an empty string.
        /// </summary>
        private static string unquote(string argument) => argument != null && argument.Length >= 2 && argument[0] == '\'' ? argument.Substring(1, argument.Length - 2).Replace("''", "'") : string.Empty;

        /// <summary>The number of a value such as IFCREAL(1.5) or 1.5.</summary>
        private static bool tryNumber(string argument, out double number)
        {
            // Takes the first numeric run, so IFCREAL(1.5) gives 1.5 and 2.5E-3 gives 0.0025.
            // InvariantCulture keeps the dot as the decimal sign whatever the UI culture.
            var m = Regex.Match(argument ?? string.Empty, @"-?\d+(\.\d*)?([eE][-+]?\d+)?");
            number = 0.0;
            return m.Success && double.TryParse(m.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        }
    }
}
