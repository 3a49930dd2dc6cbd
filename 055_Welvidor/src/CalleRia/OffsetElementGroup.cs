/*
 * Tracks sets of Revit elements and the connectors at their open ends, keyed by 64-bit element ids
 * and by a string connector key. ConnectedElementGroup holds one element dictionary and a list of
 * end connectors, and its connector add methods replace any entry with the same owner and
 * connector id. OffsetElementGroup holds several element dictionaries, a map from each connector
 * key to its owner element and connector id, and groups of those keys. addConnGroups fills that
 * map and records a group, and mergeGroups folds other groups into this one. Every collection is a
 * public field that is edited in place.
 */
using BelviLix.Plugins.RevitEx;
using Welvidor.BelviLix;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace CalleRia {
    public class ConnectedElementGroup {
        /// <summary>
        /// Keyed by element id. The add methods keep the first element seen for an id.
        /// </summary>
        public Dictionary<long, CRevElement> m_elements;
        /// <summary>
        /// addConn and addConns keep at most one entry per owner id and connector id, as long as
        /// entries are added only through them.
        /// </summary>
        public List<CRevConnector> m_endConns;

        public ConnectedElementGroup(
          Dictionary<long, CRevElement> elements,
          List<CRevConnector> endConns
        ) {
            // Stores the given dictionary and list themselves, not copies. Later edits through
            // this group are therefore visible to the caller, and the caller's edits are visible
            // here.
            this.m_elements = elements;
            this.m_endConns = endConns;
        }

        public ConnectedElementGroup() {
            this.m_elements = new Dictionary<long, CRevElement>();
            this.m_endConns = new List<CRevConnector>();
        }

        public void addElements(Dictionary<long, CRevElement> elements) {
            foreach (KeyValuePair<long, CRevElement> element in elements) {
                // Existing ids win. An incoming element whose id is already present is ignored and
                // does not overwrite the stored one.
                if (!this.m_elements.ContainsKey(element.Key))
                    this.m_elements.Add(element.Key, element.Value);
            }
        }

        public void addElement(CRevElement ele) {
            if (this.m_elements.ContainsKey(ele.Id64))
                return;
            this.m_elements.Add(ele.Id64, ele);
        }

        public void removeConn(CRevConnector conn) {
            foreach (CRevConnector endConn in this.m_endConns) {
                // Two connectors count as the same when both owner id and connector id match. The
                // objects themselves need not be identical.
                if (endConn.ownerId64 == conn.ownerId64 && endConn.connector.Id == conn.connector.Id) {
                    this.m_endConns.Remove(endConn);
                    // Only the first match is removed. Leaving the loop right after Remove is
                    // required, because continuing a foreach over a List that has been modified
                    // throws.
                    break;
                }
            }
        }

        public void addConn(CRevConnector conn) {
            // Removing first makes this a replace: any matching older entry is dropped, and the
            // new object goes to the end of the list.
            this.removeConn(conn);
            this.m_endConns.Add(conn);
        }

        public void addConns(List<CRevConnector> conns) {
            foreach (CRevConnector conn in conns) {
                // Each item is checked against the list as it grows, so duplicates inside conns
                // also collapse to the last one.
                this.removeConn(conn);
                this.m_endConns.Add(conn);
            }
        }
    }

    public class OffsetElementGroup {
        /// <summary>
        /// Separate element sets. The same id can sit in more than one dictionary, and lookups use
        /// the first dictionary that holds it.
        /// </summary>
        public List<Dictionary<long, CRevElement>> m_elementsList;
        /// <summary>
        /// Maps the key from uniqueIdOfConnector to the owning element and the connector id.
        /// </summary>
        public Dictionary<string, KeyValuePair<Element, int>> m_endConnList;
        /// <summary>
        /// Each entry is a list of keys into m_endConnList that were recorded together.
        /// </summary>
        public List<List<string>> m_endConnGroups;

        public OffsetElementGroup() {
            this.m_elementsList = new List<Dictionary<long, CRevElement>>();
            this.m_endConnList = new Dictionary<string, KeyValuePair<Element, int>>();
            this.m_endConnGroups = new List<List<string>>();
        }

        public void mergeGroups(List<OffsetElementGroup> otherGroups, List<string> endConnGroups) {
            foreach (OffsetElementGroup otherGroup in otherGroups) {
                foreach (Dictionary<long, CRevElement> elements in otherGroup.m_elementsList) {
                    // Contains on a list of dictionaries compares references. Only the very same
                    // dictionary instance is skipped, so a separate dictionary with equal contents
                    // is still added.
                    if (!this.m_elementsList.Contains(elements))
                        this.m_elementsList.Add(elements);
                }

                foreach (KeyValuePair<string, KeyValuePair<Element, int>> endConn in otherGroup.m_endConnList) {
                    if (!this.m_endConnList.ContainsKey(endConn.Key)) {
                        KeyValuePair<Element, int> keyValuePair = endConn.Value;
                        this.m_endConnList.Add(endConn.Key, keyValuePair);
                    }
                }

                // Existing keys keep their current value. Key groups, by contrast, are appended
                // with no duplicate check.
                this.m_endConnGroups.AddRange((IEnumerable<List<string>>)otherGroup.m_endConnGroups);
            }

            // After all merged groups, the caller's list becomes one more group, stored as the
            // same list object.
            this.m_endConnGroups.Add(endConnGroups);
        }

        public void removeElement(long eleId) {
            foreach (Dictionary<long, CRevElement> elements in this.m_elementsList) {
                if (elements.ContainsKey(eleId)) {
                    // Only the first dictionary that holds the id loses it. Copies of the id in
                    // later dictionaries stay.
                    elements.Remove(eleId);
                    break;
                }
            }
        }

        public bool containElement(long eleId) {
            foreach (Dictionary<long, CRevElement> elements in this.m_elementsList) {
                if (elements.ContainsKey(eleId))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Finds the first dictionary holding eleId and reports whether any of existEleIds is in
        /// that same dictionary. It returns false when eleId is in none. Example: with sets {1,2}
        /// and {3} and eleId 2, existEleIds [1] gives true and existEleIds [3] gives false.
        /// </summary>
        public bool containElementInOneGroup(long eleId, List<long> existEleIds) {
            List<long> longList = null;
            foreach (Dictionary<long, CRevElement> elements in this.m_elementsList) {
                if (elements.ContainsKey(eleId)) {
                    longList = new List<long>((IEnumerable<long>)elements.Keys);
                    break;
                }
            }

            if (longList == null || longList.Count == 0)
                return false;
            foreach (int existId in existEleIds) {
                if (longList.Contains((long)existId))
                    return true;
            }

            return false;
        }

        public void addConnGroups(List<CRevConnector> conlist) {
            // Null or empty input adds nothing, not even an empty group.
            if (conlist == null || conlist.Count == 0)
                return;
            List<string> stringList = new List<string>();
            foreach (CRevConnector con in conlist) {
                string key = uniqueIdOfConnector(con);
                // A connector key is registered only once. Later occurrences keep the first owner
                // and id pair but are still listed in this group.
                if (!this.m_endConnList.ContainsKey(key)) {
                    KeyValuePair<Element, int> keyValuePair = new KeyValuePair<Element, int>(con.owner,
                        con.connector.Id);
                    this.m_endConnList.Add(key, keyValuePair);
                }
                stringList.Add(key);
            }
            this.m_endConnGroups.Add(stringList);
        }

        public static string uniqueIdOfConnector(CRevConnector con) {
            // Joins owner id and connector id with an underscore, so owner 12345 and connector 2
            // give "12345_2". This key links m_endConnList and m_endConnGroups.
            return con.owner.Id.ToString() + "_" + con.connector.Id.ToString();
        }
    }
}
