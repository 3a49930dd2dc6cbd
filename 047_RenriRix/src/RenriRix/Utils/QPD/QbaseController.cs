/*
 * Holds the entries of a QPD stream in memory between OpenQbaseFile and CloseQbaseFile. Opening
 * parses the stream's JSON into Entry objects, typing each attribute by its id through eaid.
 * Queries and edits then work on that list, matching entries by class id and id. GetStream
 * serializes the current list back. Every member that goes through Entries throws
 * InvalidOperationException while no stream is open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RenriRix.Utils.QPD.Data;

namespace RenriRix.Utils.QPD
{
    /// <summary>
    /// Opens a QPD data stream and reads and changes its entries. The stream holds the entries as
    /// JSON: a list of { "ClassId", "Id", "Attributes": { attribute id: value } }; attribute
    /// values are typed after the eaid table. Changes stay in memory until GetStream writes them.
    /// </summary>
    public class QbaseController
    {
        /// <summary>
        /// Null means no stream is open; HasOpenFile and Entries both test this.
        /// </summary>
        private List<Entry> entries;

        public QbaseController() : this(null)
        {
        }

        /// <summary>
        /// The file name is only stored; no code here reads it.
        /// </summary>
        public QbaseController(string ddqFile)
        {
            DdqFile = ddqFile;
        }

        /// <summary>The data dictionary the QPD engine was pointed at.</summary>
        public string DdqFile { get; }

        public bool HasOpenFile => entries != null;

        public void OpenQbaseFile(MemoryStream stream)
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));
            // ToArray copies the whole buffer whatever the stream's Position is, so the caller
            // need not rewind.
            var json = Encoding.UTF8.GetString(stream.ToArray());
            entries = new List<Entry>();
            // Opening replaces any entries already open. Each array item must be a JSON object, or
            // the cast throws.
            foreach (JObject item in JArray.Parse(json))
            {
                var entry = new Entry((uint)item["ClassId"], (string)item["Id"]);
                // An entry without an Attributes object gets no attributes.
                foreach (var property in ((JObject)item["Attributes"] ?? new JObject()).Properties())
                {
                    // Attribute names must be numeric ids that fit a short, or Parse throws.
                    short id = short.Parse(property.Name);
                    var type = eaid.GetType(id);
                    // The value is converted to the id's eaid type. For example, id 20 with [1.5,
                    // 2] becomes a double[], and an unlisted id stays text.
                    entry.SetAttribute(id, property.Value.ToObject(type), type);
                }
                entries.Add(entry);
            }
        }

        public MemoryStream GetStream()
        {
            // Only attributes whose value is set are written; ids become property names again.
            var array = new JArray(Entries.Select(e => new JObject
            {
                ["ClassId"] = e.ClassID,
                ["Id"] = e.ID,
                ["Attributes"] = new JObject(e.GetAttributes().Where(a => a.IsValueSet)
                    .Select(a => new JProperty(a.AttributeID.ToString(), JToken.FromObject(a.GetValue<object>())))),
            }));
            // The JSON is compact and UTF-8, in a new stream positioned at 0.
            return new MemoryStream(Encoding.UTF8.GetBytes(array.ToString(Formatting.None)));
        }

        public void CloseQbaseFile()
        {
            // The entries are dropped without writing; changes not fetched with GetStream are
            // lost.
            entries = null;
        }

        private List<Entry> Entries => entries ?? throw new InvalidOperationException("No QPD stream is open.");

        /// <summary>Each id with the class of its first entry.</summary>
        public Dictionary<string, uint> ReadAllIDs() => ReadAllIDsWithFirstClass();

        public Dictionary<string, uint> ReadAllIDsWithFirstClass() => ReadAllIDsWithPreferences(new uint[0]);

        /// <summary>Each id with its class; where an id stands in several classes, the first preferred class wins.</summary>
        public Dictionary<string, uint> ReadAllIDsWithPreferences(uint[] preferredClassIds)
        {
            // For example, with preferred [7, 5] and entries ("A", 5) then ("A", 7), "A" first
            // gets 5. Rank 0 of 7 beats rank 1 of 5, so it becomes 7. With no preferences every
            // rank is int.MaxValue, so the first class stays.
            var result = new Dictionary<string, uint>();
            foreach (var entry in Entries)
            {
                if (!result.TryGetValue(entry.ID, out var classId))
                    result.Add(entry.ID, entry.ClassID);
                else if (Rank(entry.ClassID, preferredClassIds) < Rank(classId, preferredClassIds))
                    result[entry.ID] = entry.ClassID;
            }
            return result;
        }

        private static int Rank(uint classId, uint[] preferred)
        {
            int index = Array.IndexOf(preferred, classId);
            // Classes that are not preferred rank last, behind every preferred one.
            return index < 0 ? int.MaxValue : index;
        }

        /// <summary>
        /// GroupBy collapses repeated ids within the class to one key.
        /// </summary>
        public Dictionary<string, uint> ReadAllIDsForClass(uint classId) =>
            Entries.Where(e => e.ClassID == classId).GroupBy(e => e.ID).ToDictionary(g => g.Key, g => classId);

        /// <summary>Every id with its class, one pair per entry.</summary>
        public List<KeyValuePair<string, uint>> ReadAllIDsFlat() => Entries.Select(e => new KeyValuePair<string, uint>(e.ID, e.ClassID)).ToList();

        /// <summary>
        /// Returns a new list, but the Entry objects are the controller's own, so edits to them
        /// change the open data.
        /// </summary>
        public List<Entry> GetEntries() => Entries.ToList();

        public static MagiQpdSrv.partClassId GetPartClassID(uint classId) => MagiQpdSrv.QpdSrv.qpdClassIdToPcId(classId);

        public ProductAttribute GetProperty(uint classId, string id, short attributeId, Type type)
        {
            var attribute = GetEntry(classId, id)?.GetAttribute(attributeId);
            // A stored attribute of another type gives null, just as a missing one does.
            return attribute == null || attribute.Type == type ? attribute : null;
        }

        public Entry GetEntry(uint classId, string id) => Entries.FirstOrDefault(e => e.ClassID == classId && e.ID == id);

        public Group GetGroup(uint classId, uint id)
        {
            // Groups are stored as entries whose id is the number formatted by Group.FormatID.
            var entry = GetEntry(classId, Group.FormatID(id));
            if (entry == null) return null;
            var group = new Group(classId, (int)id);
            // The group gets every attribute of the entry, with no filtering by type.
            foreach (var attribute in entry.GetAttributes()) group.AddAttribute(attribute);
            return group;
        }

        public bool ChangeId(uint classId, string id, string newId)
        {
            var entry = GetEntry(classId, id);
            // A rename fails when the source is missing or the new id is already used in the same
            // class.
            if (entry == null || GetEntry(classId, newId) != null) return false;
            entry.ID = newId;
            return true;
        }

        /// <summary>Stores the entry in place of the one with its class and id.</summary>
        public bool SetEntry(Entry entry)
        {
            // Replaces the first entry with the same class and id, or appends; the result is
            // always true.
            var index = Entries.FindIndex(e => e.ClassID == entry.ClassID && e.ID == entry.ID);
            if (index < 0) Entries.Add(entry);
            else Entries[index] = entry;
            return true;
        }

        /// <summary>
        /// Removes every duplicate with that class and id, not just the first.
        /// </summary>
        public bool RemoveEntry(uint classId, string id) => Entries.RemoveAll(e => e.ClassID == classId && e.ID == id) > 0;

        public bool SetProperty(uint classId, string id, ProductAttribute attribute)
        {
            var entry = GetEntry(classId, id);
            if (entry == null) return false;
            // Copies the value and type into the stored entry, replacing any attribute with that
            // id.
            entry.SetAttribute(attribute.AttributeID, attribute.GetValue<object>(), attribute.Type);
            return true;
        }

        /// <summary>
        /// All stops at the first failure, but attributes set before it stay set.
        /// </summary>
        public bool SetProperties(uint classId, string id, List<ProductAttribute> attributes) =>
            attributes.All(a => SetProperty(classId, id, a));

        public bool RemoveProperty(uint classId, string id, short attributeId)
        {
            var entry = GetEntry(classId, id);
            if (entry == null || !entry.HasAttribute(attributeId)) return false;
            entry.RemoveAttribute(attributeId);
            return true;
        }
    }
}
