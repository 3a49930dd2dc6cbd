/*
 * Relates supports to one another and to the services they stand on. Supports are grouped by the
 * related ids that SHInstanceDB reports, and an element id is tested against the per-document
 * support table and its relationships. Pipes and fittings are turned into straight lines in
 * millimetres. getMEPLocationCurveInMEPFob ties these together, filling dictionaries the caller
 * owns with one line per service element, keyed by its element id.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using BrabeRex;
using Welvidor.RevitAPI.Element;

namespace DrareRex
{
    public partial class SHSearchUtil
    {
        /// <summary>The ids grouped: each support with every support related to it, each group once.</summary>
        public static List<List<SHInstance>> groupSH(List<string> shIds, Dictionary<string, SHInstance> shdb)
        {
            // done puts each id in at most one group. With ids [A, B, C] where A relates to B, the
            // result is A with B, then C alone, because B is already done when its turn comes.
            // Null input or an id missing from shdb yields no group.
            List<List<SHInstance>> groups = new List<List<SHInstance>>();
            HashSet<string> done = new HashSet<string>();
            if (shIds == null || shdb == null)
                return groups;
            foreach (string id in shIds)
            {
                if (done.Contains(id) || !shdb.ContainsKey(id))
                    continue;
                // A null answer counts as no relations, and the seed id is added so a group always
                // holds its starting support.
                HashSet<string> related = SHInstanceDB.getAllRelatedSH(id, shdb) ?? new HashSet<string>();
                related.Add(id);
                List<SHInstance> group = new List<SHInstance>();
                foreach (string relatedId in related)
                {
                    // A related id is marked done even when shdb has no entry for it, so it never
                    // starts a group of its own.
                    done.Add(relatedId);
                    if (shdb.TryGetValue(relatedId, out SHInstance sh) && sh != null)
                        group.Add(sh);
                }
                groups.Add(group);
            }
            return groups;
        }

        public static List<List<SHInstance>> RetrieveSHListByGroupFromStringIDList(List<string> shIds, Dictionary<string, SHInstance> shdb)
        {
            return groupSH(shIds, shdb);
        }

        /// <summary>A support of the model, or an element a support stands on (a service or a structure root).</summary>
        public static bool isAssociatedElementID(string uniqueId, Document doc)
        {
            // The support table is keyed by the document's hash code.
            Dictionary<string, SHInstance> shs = SHInstanceDB.GetDB().GetAllSHInDocument(doc.GetHashCode());
            if (shs == null || string.IsNullOrEmpty(uniqueId))
                return false;
            // Supports are keyed by unique id. Any other element matches only as the MEP or
            // structure element of some relationship, found by scanning every support.
            if (shs.ContainsKey(uniqueId))
                return true;
            foreach (SHInstance sh in shs.Values)
            {
                if (sh == null)
                    continue;
                if (sh.InstanceData.getRelationshipWithMep().Any(m => m.MEPModelId == uniqueId))
                    return true;
                if (sh.InstanceData.Relationships.OfType<SHRelationshipWithStructure>().Any(r => r.StructureModelId == uniqueId))
                    return true;
            }
            return false;
        }

        /// <summary>The straight line of a pipe, duct, cable tray or conduit, in mm; null for anything else.</summary>
        public static Line3D getMEPCurveLocationLine(Element element)
        {
            // Only straight location curves count; an arc or an element that is not an MEPCurve
            // gives null.
            if (!(element is MEPCurve) || !(element.Location is LocationCurve location) || !(location.Curve is Line line))
                return null;
            return new Line3D(ConvertUtility.ConvertMetricValue(line.GetEndPoint(0)), ConvertUtility.ConvertMetricValue(line.GetEndPoint(1)));
        }

        /// <summary>A fitting's run, between its two connectors farthest apart, in mm; null for anything else.</summary>
        public static Line3D getFittingCurveLocationLine(Element element)
        {
            FamilyInstance instance = element as FamilyInstance;
            ConnectorSet connectors = instance?.MEPModel?.ConnectorManager?.Connectors;
            if (connectors == null)
                return null;
            // Every pair of connector origins is tried and the farthest pair wins. For (0,0,0),
            // (2,0,0) and (1,1,0), the first two, 2 apart, beat the two pairs about 1.41 apart.
            // Ties keep the first pair, and fewer than two connectors give null.
            List<XYZ> points = connectors.Cast<Connector>().Select(c => c.Origin).ToList();
            Line3D best = null;
            double bestLength = 0;
            for (int i = 0; i < points.Count; i++)
                for (int j = i + 1; j < points.Count; j++)
                    if (points[i].DistanceTo(points[j]) > bestLength)
                    {
                        bestLength = points[i].DistanceTo(points[j]);
                        best = new Line3D(ConvertUtility.ConvertMetricValue(points[i]), ConvertUtility.ConvertMetricValue(points[j]));
                    }
            return best;
        }

        /// <summary>The lines of the services a support stands on, kept by element id in the database's dictionaries.</summary>
        public static void getMEPLocationCurveInMEPFob(SHInstance sh, ref Dictionary<string, SHInstance> uniqueId2Instance, ref Dictionary<long, string> eleId2uniqueId,
            ref Dictionary<long, Line3D> eleID2MEPLocationCurve, ref Dictionary<long, Line3D> eleID2FittingLocationCurve, Document curDoc)
        {
            foreach (SHRelationShipWithMEP mep in sh.InstanceData.getRelationshipWithMep())
            {
                // Relationships through a link instance, or with no MEP id, are skipped; only
                // elements found in curDoc are used.
                if (!string.IsNullOrEmpty(mep.LinkInstanceID) || string.IsNullOrEmpty(mep.MEPModelId))
                    continue;
                Element element = curDoc.GetElement(mep.MEPModelId);
                if (element == null)
                    continue;
                long eleId = element.Id.GetValue();
                // Each dictionary is skipped when null, and an element id already mapped keeps its
                // first unique id.
                if (eleId2uniqueId != null && !eleId2uniqueId.ContainsKey(eleId))
                    eleId2uniqueId.Add(eleId, element.UniqueId);
                // A straight MEP curve goes to the MEP dictionary; the fitting run is tried only
                // when that lookup gives null.
                Line3D line = getMEPCurveLocationLine(element);
                if (line != null)
                {
                    // The indexer overwrites, so a later support naming the same element stores
                    // the same line again.
                    if (eleID2MEPLocationCurve != null)
                        eleID2MEPLocationCurve[eleId] = line;
                }
                else if ((line = getFittingCurveLocationLine(element)) != null && eleID2FittingLocationCurve != null)
                    eleID2FittingLocationCurve[eleId] = line;
            }
        }
    }
}
