/*
 * Serves the stress check dialog. It builds the calculation model, searches each member group for
 * its lightest passing section by recalculating until every check passes, and turns the
 * per-element values of force and deflection drawings into 3D geometry. The four diagram views
 * share Diagram, which scales and offsets one polyline per element and adds the member cylinders
 * from Members and the drawing's legend. The support view builds its own markers from end forces
 * at fixed nodes. All geometry reads node positions through each element's start and end nodes,
 * with Length giving the straight distance between them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrabeRex;
using Qdraw;
using QuanoZo;
using Verification;

namespace ZalveZo
{
    /// <summary>What the stress check dialog (031) shows and chooses: force diagrams, systems, the lightest passing sections.</summary>
    public partial class StressCalLogic
    {
        /// <summary>The calculation model of the supports from their members and the services' loads (SHGenCalModel).</summary>
        public static CalculationModel GetCalculationModel(List<SHInstance> shList, List<ElementData> elements, List<MEPLoad> loads)
            => new SHGenCalModel(shList, elements, loads).GetCalculationModel();

        /// <summary>The host's systems of a material template (pipe types, piping systems, insulations, duct types).</summary>
        public static Dictionary<string, string> GetMepSystemList(string templateName, ref List<MaterialProperty> materials, ref Dictionary<string, string> materialSetting, ref Dictionary<string, int> shapeSetting)
            => AlveVia.SHInteractionManager.GetInstance().SHInteraction.GetMepSystemList(templateName, ref materials, ref materialSetting, ref shapeSetting);

        /// <summary>
        /// The lightest section of each group (groups[i], elements mapped to groups by
        /// idxOfElement in the order of the model's elements, -1 for none) with which every element
        /// passes the check of cfg: each group starts at its lightest section and an element that
        /// fails moves its group to the next heavier one. The chosen specification of each group;
        /// null when a group runs out of sections or the calculation fails. The model's steels are
        /// left as they were.
        /// </summary>
        public static List<string> ModelSelection(CalculationModel calModel, MechanicalProperty material, XMLCheckConfig cfg, List<List<SHSteel>> groups, List<int> idxOfElement)
        {
            // A null group list or index map gives null, the same answer as a search that fails.
            if (calModel == null || groups == null || idxOfElement == null)
                return null;
            // Each group is copied and sorted by ascending unit weight, so choice 0 is the
            // lightest section and every increment moves one step heavier. The caller's lists keep
            // their order.
            var ordered = groups.Select(g => g.OrderBy(s => s.SymbolData.UnitWeight).ToList()).ToList();
            var choice = new int[ordered.Count];
            // Position k in this snapshot lines up with idxOfElement[k], so the index map must
            // follow the enumeration order of m_calElements.
            var elements = calModel.m_calElements.ToList();
            // The steels are saved before any trial section is assigned, so the finally block can
            // restore them on a result, on a null return or on an exception.
            var original = elements.ToDictionary(e => e.Key, e => e.Value.BusiEle.SteelData);
            try
            {
                while (true)
                {
                    // An element past the end of idxOfElement, or mapped to -1, to a group out of
                    // range or to an empty group, keeps whatever steel it has.
                    for (int k = 0; k < elements.Count && k < idxOfElement.Count; k++)
                    {
                        int g = idxOfElement[k];
                        if (g >= 0 && g < ordered.Count && ordered[g].Count > 0)
                            elements[k].Value.BusiEle.SteelData = ordered[g][choice[g]];
                    }
                    CalculationResult result = null;
                    // Every round reruns the full calculation and the check with the current trial
                    // sections.
                    if (!CalculateStressSH(calModel, material, ref result))
                        return null;
                    Dictionary<int, XMLElemCheckResult> checks = CheckSHByConfig(calModel, result, cfg, false);
                    if (checks == null)
                        return null;
                    // A set, so a group with several failing elements still moves only one step
                    // per round.
                    var heavier = new HashSet<int>();
                    for (int k = 0; k < elements.Count && k < idxOfElement.Count; k++)
                    {
                        XMLElemCheckResult check;
                        // An element with no entry in the check results counts as passing.
                        if (idxOfElement[k] >= 0 && checks.TryGetValue(elements[k].Key, out check) && check.CheckDatas.Any(r => !r.bValid))
                            heavier.Add(idxOfElement[k]);
                    }
                    // An empty group yields null at its position in the returned list.
                    if (heavier.Count == 0)
                        return ordered.Select((g, i) => g.Count > 0 ? g[choice[i]].SymbolData.Specification : null).ToList();
                    // Example: a group with sections of 5, 8 and 12 kg/m starts at 5 and steps to
                    // 8 if any of its elements fails. If it still fails at 12, choice becomes 3 >=
                    // 3 and the whole search returns null. Each round either returns or raises a
                    // choice, so the loop ends within the total number of sections.
                    foreach (int g in heavier)
                        if (++choice[g] >= ordered[g].Count)
                            return null;
                }
            }
            finally
            {
                // Restores every element, including those no group touched, to the steel saved
                // before the search.
                foreach (var e in elements)
                    e.Value.BusiEle.SteelData = original[e.Key];
            }
        }

        /// <summary>
        /// The drawing object supplies the per-element values and the legend, and Diagram builds
        /// the geometry. The force views differ only in which drawing they construct.
        /// </summary>
        public static bool Get3dGeometryOfBendMoment(List<SHInstance> shList, CalculationModel calModel, CalculationResult calResult, XMLLoadCase caseGroup,
            ref C3dGeometry geoLine, ref C3dGeometry geoSolid, ref C3dGeometry geoLegend, ref Dictionary<int, Dictionary<double, double>> posToVal, ref Dictionary<int, bool> eleShow)
        {
            var d = new BendMomentDrawing(shList, calModel, calResult, caseGroup);
            return Diagram(calModel, d.Values, d.GetLegendC3dGeom, ref geoLine, ref geoSolid, ref geoLegend, ref posToVal, ref eleShow);
        }

        public static bool Get3dGeometryOfShearForce(List<SHInstance> shList, CalculationModel calModel, CalculationResult calResult, XMLLoadCase caseGroup,
            ref C3dGeometry geoLine, ref C3dGeometry geoSolid, ref C3dGeometry geoLegend, ref Dictionary<int, Dictionary<double, double>> posToVal, ref Dictionary<int, bool> eleShow)
        {
            var d = new ShearForceDrawing(shList, calModel, calResult, caseGroup);
            return Diagram(calModel, d.Values, d.GetLegendC3dGeom, ref geoLine, ref geoSolid, ref geoLegend, ref posToVal, ref eleShow);
        }

        public static bool Get3dGeometryOfAxisForce(List<SHInstance> shList, CalculationModel calModel, CalculationResult calResult, XMLLoadCase caseGroup,
            ref C3dGeometry geoLine, ref C3dGeometry geoSolid, ref C3dGeometry geoLegend, ref Dictionary<int, Dictionary<double, double>> posToVal, ref Dictionary<int, bool> eleShow)
        {
            var d = new AxisForceDrawing(shList, calModel, calResult, caseGroup);
            return Diagram(calModel, d.Values, d.GetLegendC3dGeom, ref geoLine, ref geoSolid, ref geoLegend, ref posToVal, ref eleShow);
        }

        /// <summary>
        /// Deflection takes no load group; its drawing is built from the model and result alone.
        /// </summary>
        public static bool Get3dGeometryOfDeflection(List<SHInstance> shList, CalculationModel calModel, CalculationResult calResult,
            ref C3dGeometry geoLine, ref C3dGeometry geoSolid, ref C3dGeometry geoLegend, ref Dictionary<int, Dictionary<double, double>> posToVal, ref Dictionary<int, bool> eleShow)
        {
            var d = new DeflectionDrawing(shList, calModel, calResult);
            return Diagram(calModel, d.Values, d.GetLegendC3dGeom, ref geoLine, ref geoSolid, ref geoLegend, ref posToVal, ref eleShow);
        }

        /// <summary>
        /// The support reactions: per element standing on a fixed node, the resultant force of the
        /// load group at that end (position 0 or the element's length); drawn as a line along the
        /// force at the node.
        /// </summary>
        public static bool Get3dGeometryOfSupport(List<SHInstance> shList, CalculationModel calModel, CalculationResult calResult, XMLLoadCase caseGroup,
            ref C3dGeometry geoLine, ref C3dGeometry geoSolid, ref Dictionary<int, Dictionary<double, double>> posToVal)
        {
            // posToVal is replaced first, so even a false return leaves an empty map. geoLine and
            // geoSolid are left untouched on that early return.
            posToVal = new Dictionary<int, Dictionary<double, double>>();
            if (calModel == null || calResult == null || caseGroup == null)
                return false;
            var lines = new C3dGmodel();
            foreach (var ele in calModel.m_calElements)
            {
                ElementCalResult r;
                // Elements without results or without section positions are skipped.
                if (!calResult.EleCalResults.TryGetValue(ele.Key, out r) || r.SecPosList.Count == 0)
                    continue;
                List<SectionForce> forces = GenerateLoadGroup.GetLoadGroup(caseGroup, r.LoadCaseToSecForce);
                // The start node pairs with the first section and the end node with the last. With
                // 11 section positions, the start reads forces[0] and the end reads forces[10].
                var ends = new[] { Tuple.Create(ele.Value.StartNode, 0), Tuple.Create(ele.Value.EndNode, r.SecPosList.Count - 1) };
                foreach (var end in ends)
                {
                    // Only fixed nodes get a value. The count check also skips an end whose index
                    // lies beyond the load group's force list.
                    if (!calModel.m_nodeList[end.Item1].bFix || end.Item2 >= forces.Count)
                        continue;
                    SectionForce f = forces[end.Item2];
                    // The magnitude of the three force components only; moments are not included.
                    // For example, Fx 3, Fy 0 and Fz 4 give 5.
                    double v = Math.Sqrt(f.dFx * f.dFx + f.dFy * f.dFy + f.dFz * f.dFz);
                    if (!posToVal.ContainsKey(ele.Key))
                        posToVal[ele.Key] = new Dictionary<double, double>();
                    // Keyed by section position, so an element fixed at both ends gets two
                    // entries.
                    posToVal[ele.Key][r.SecPosList[end.Item2]] = v;
                    Point3D p = calModel.m_nodeList[end.Item1].NodePos;
                    // The marker runs 100 units along +Z from the node, whatever the force's
                    // direction or size.
                    lines.addPolyLine(new[] { new C3dPoint(p.X, p.Y, p.Z), new C3dPoint(p.X, p.Y, p.Z + 100) }, 1);
                }
            }
            geoLine = new C3dGeometry();
            geoLine.setPictureModel(lines);
            geoSolid = Members(calModel);
            // True only when at least one fixed end received a value.
            return posToVal.Count > 0;
        }

        /// <summary>
        /// The shape of the drawings' Values methods: a map of section position to value for each
        /// element, plus a per-element flag map handed back through ref.
        /// </summary>
        delegate Dictionary<int, Dictionary<double, double>> ValuesOf(ref Dictionary<int, bool> uy);

        /// <summary>
        /// The diagram of the values along each element: a polyline offset from the element
        /// across it (up, or sideways for a vertical element) by the value, scaled so the largest
        /// is a fifth of the longest element; the members as solids; the legend.
        /// </summary>
        static bool Diagram(CalculationModel calModel, ValuesOf values, Func<C3dGeometry> legend,
            ref C3dGeometry geoLine, ref C3dGeometry geoSolid, ref C3dGeometry geoLegend, ref Dictionary<int, Dictionary<double, double>> posToVal, ref Dictionary<int, bool> eleShow)
        {
            if (calModel == null)
                return false;
            Dictionary<int, bool> uy = null;
            // A null from the drawing is treated as having no values.
            posToVal = values(ref uy) ?? new Dictionary<int, Dictionary<double, double>>();
            // An element is shown only if one of its values is nonzero. This is set before the
            // empty check, so eleShow is always replaced.
            eleShow = posToVal.ToDictionary(kv => kv.Key, kv => kv.Value.Values.Any(v => v != 0));
            // With nothing to draw the method returns false and leaves geoLine, geoSolid and
            // geoLegend as they were passed in.
            if (posToVal.Count == 0)
                return false;
            double max = posToVal.Values.SelectMany(v => v.Values).Select(Math.Abs).DefaultIfEmpty(0).Max();
            double longest = calModel.m_calElements.Values.Select(e => Length(calModel, e)).DefaultIfEmpty(0).Max();
            // Example: largest |value| 50 and longest element 2000 give scale 2000 / 5 / 50 = 8,
            // so the value 50 is drawn 400 away, a fifth of 2000. When all values are zero the
            // scale is 0 and the lines lie on the members.
            double scale = max == 0 ? 0 : longest / 5 / max;
            var lines = new C3dGmodel();
            foreach (var kv in posToVal)
            {
                CalModelElement e;
                if (!calModel.m_calElements.TryGetValue(kv.Key, out e))
                    continue;
                Point3D s = calModel.m_nodeList[e.StartNode].NodePos, t = calModel.m_nodeList[e.EndNode].NodePos;
                double len = Length(calModel, e);
                // A zero-length element is skipped before its positions are divided by len.
                if (len == 0)
                    continue;
                // An element counts as vertical when its Z rise exceeds 90% of its length, and its
                // offsets then go along X; otherwise they go along Z. For example, length 1000
                // with rise 950 offsets along X.
                var across = Math.Abs(t.Z - s.Z) > 0.9 * len ? new Vector3D(1, 0, 0) : new Vector3D(0, 0, 1);
                // The polyline starts and ends on the element's own nodes, so the diagram returns
                // to the member axis at both ends.
                var pts = new List<C3dPoint> { new C3dPoint(s.X, s.Y, s.Z) };
                foreach (var pv in kv.Value.OrderBy(p => p.Key))
                {
                    // a is the fraction along the element, which takes the positions as distances
                    // from the start node in the units of the node coordinates.
                    double a = pv.Key / len, o = pv.Value * scale;
                    pts.Add(new C3dPoint(s.X + (t.X - s.X) * a + across.X * o, s.Y + (t.Y - s.Y) * a + across.Y * o, s.Z + (t.Z - s.Z) * a + across.Z * o));
                }
                pts.Add(new C3dPoint(t.X, t.Y, t.Z));
                lines.addPolyLine(pts.ToArray(), 1);
            }
            geoLine = new C3dGeometry();
            geoLine.setPictureModel(lines);
            geoSolid = Members(calModel);
            geoLegend = legend();
            return true;
        }

        /// <summary>
        /// The straight distance between the two node positions. It sets both the diagram scale and
        /// each point's fraction along its element.
        /// </summary>
        static double Length(CalculationModel m, CalModelElement e)
        {
            Point3D s = m.m_nodeList[e.StartNode].NodePos, t = m.m_nodeList[e.EndNode].NodePos;
            return Math.Sqrt((t.X - s.X) * (t.X - s.X) + (t.Y - s.Y) * (t.Y - s.Y) + (t.Z - s.Z) * (t.Z - s.Z));
        }

        /// <summary>The members as cylinders of the section's height.</summary>
        static C3dGeometry Members(CalculationModel calModel)
        {
            var model = new C3dGmodel();
            foreach (var e in calModel.m_calElements.Values)
            {
                Point3D s = calModel.m_nodeList[e.StartNode].NodePos, t = calModel.m_nodeList[e.EndNode].NodePos;
                var axis = new C3dVector();
                axis.set(t.X - s.X, t.Y - s.Y, t.Z - s.Z);
                // When any link down to the section is missing, 40 is used as the height. The
                // cylinder radius is half the height, so a height of 200 gives a radius of 100.
                double h = e.BusiEle?.SteelData?.SymbolData?.SectionData?.SH ?? 40;
                model.addCylinder(new C3dPoint(s.X, s.Y, s.Z), axis, h / 2, Length(calModel, e), 0, 0);
            }
            var geo = new C3dGeometry();
            geo.setPictureModel(model);
            return geo;
        }
    }
}
