// BelviLix element and calculation layer (Welvidor.BelviLix): adds connectors to the family of a distribution box or drainage manhole where ducts or pipes meet it.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Edits the part's family: a connector on the family's face at each point where a free duct
    /// or pipe end meets the part, sized as the curve, then loads the family back into the
    /// project (outside any open transaction). The curves' connectors and meeting points are
    /// handed back for the caller to join.
    /// </summary>
    public class CRevMEPDistributionPartEditor
    {
        /// <summary>How far (feet) a meeting point may lie from a face of the family.</summary>
        private const double FaceTolerance = 0.01;

        private readonly FamilyInstance m_instance;
        private readonly List<CParameter> m_dimensions;

        public CRevMEPDistributionPartEditor(FamilyInstance box) : this(box, false, null)
        {
        }

        /// <summary>A part whose size the dimension parameters give (a manhole's A to J); each must exist.</summary>
        public CRevMEPDistributionPartEditor(FamilyInstance instance, bool piping, IEnumerable<CParameter> dimensions)
        {
            m_instance = instance;
            m_dimensions = dimensions?.ToList();
        }

        /// <summary>Adds a connector for each duct whose free end meets the box; false when none was added.</summary>
        public bool updateDuctConnectors(List<Duct> ducts, List<Tuple<Connector, XYZ>> newConnectors)
        {
            double length = 0, width = 0, height = 0;
            var parameters = new CElementParameters(m_instance);
            if (!(parameters.tryGetValue(CSharedParamId.Mkv_Comp_Length, ref length) && parameters.tryGetValue(CSharedParamId.Mkv_Comp_Width, ref width)
                && parameters.tryGetValue(CSharedParamId.Mkv_Comp_Height, ref height)))
                return false;
            var meetings = new List<Tuple<MEPCurve, Connector, XYZ>>();
            foreach (var duct in ducts)
            {
                if (MEPCurveCollision.GetIntersectionToBoxForInstance(m_instance, length, width, height, duct, out var connector, out _, out var point)
                    && connector.ConnectorType == ConnectorType.End && !connector.IsConnected)
                    meetings.Add(Tuple.Create<MEPCurve, Connector, XYZ>(duct, connector, point));
            }
            return addConnectors(meetings, Domain.DomainHvac, newConnectors);
        }

        /// <summary>Adds a connector for each pipe whose free end meets the manhole's box; false when none was added or the manhole lacks a dimension.</summary>
        public bool updatePipeConnectors(List<Pipe> pipes, List<Tuple<Connector, XYZ>> newConnectors)
        {
            if (m_dimensions != null && m_dimensions.Any(d => d == null || !d.paramExists))
                return false;
            var transform = m_instance.GetTransform();
            var box = m_instance.get_BoundingBox(null);
            if (box == null)
                return false;
            var corners = new[] { box.Min, box.Max }.Select(transform.Inverse.OfPoint).ToList();
            var min = new XYZ(corners.Min(c => c.X), corners.Min(c => c.Y), corners.Min(c => c.Z));
            var max = new XYZ(corners.Max(c => c.X), corners.Max(c => c.Y), corners.Max(c => c.Z));
            var meetings = new List<Tuple<MEPCurve, Connector, XYZ>>();
            foreach (var pipe in pipes)
            {
                if (MEPCurveCollision.GetIntersectionToBox(transform, min, max, pipe, out var connector, out _, out var point)
                    && connector.ConnectorType == ConnectorType.End && !connector.IsConnected)
                    meetings.Add(Tuple.Create<MEPCurve, Connector, XYZ>(pipe, connector, point));
            }
            return addConnectors(meetings, Domain.DomainPiping, newConnectors);
        }

        /// <summary>
        /// The ducts joined to the box whose section reaches past the face they meet: round ones
        /// by their radius, others by half their width across and half their height up.
        /// </summary>
        public static List<ElementId> partiallyConnectedDucts(FamilyInstance box, double length, double width, double height)
        {
            var result = new List<ElementId>();
            var toLocal = box.GetTransform().Inverse;
            var max = new[] { length / 2, width / 2, height };
            var min = new[] { -length / 2, -width / 2, 0.0 };
            foreach (Connector connector in box.MEPModel?.ConnectorManager?.Connectors ?? new ConnectorSet())
            {
                foreach (Connector other in connector.AllRefs)
                {
                    if (!(other.Owner is Duct duct))
                        continue;
                    var p = toLocal.OfPoint(connector.Origin);
                    var local = new[] { p.X, p.Y, p.Z };
                    // The face met is the one the point lies nearest; its normal axis is left out.
                    int normalAxis = Enumerable.Range(0, 3).OrderBy(i => Math.Min(Math.Abs(local[i] - min[i]), Math.Abs(local[i] - max[i]))).First();
                    bool round = other.Shape == ConnectorProfileType.Round;
                    for (int axis = 0; axis < 3; axis++)
                    {
                        if (axis == normalAxis)
                            continue;
                        double half = round ? duct.Diameter / 2 : axis == 2 ? duct.Height / 2 : duct.Width / 2;
                        if (local[axis] - half < min[axis] - FaceTolerance || local[axis] + half > max[axis] + FaceTolerance)
                        {
                            result.Add(duct.Id);
                            break;
                        }
                    }
                }
            }
            return result.Distinct().ToList();
        }

        private bool addConnectors(List<Tuple<MEPCurve, Connector, XYZ>> meetings, Domain domain, List<Tuple<Connector, XYZ>> newConnectors)
        {
            if (!meetings.Any())
                return false;
            var document = m_instance.Document;
            var toLocal = m_instance.GetTransform().Inverse;
            var familyDocument = document.EditFamily(m_instance.Symbol.Family);
            var faces = new FilteredElementCollector(familyDocument).WhereElementIsNotElementType().ToElements()
                .Select(e => e.get_Geometry(new Options { ComputeReferences = true })).Where(g => g != null)
                .SelectMany(g => g.OfType<Solid>()).SelectMany(s => s.Faces.Cast<Face>()).OfType<PlanarFace>().ToList();
            using (var transaction = new Transaction(familyDocument, "Add connectors"))
            {
                transaction.Start();
                foreach (var meeting in meetings)
                {
                    var point = toLocal.OfPoint(meeting.Item3);
                    var face = faces.OrderBy(f => f.Project(point).Distance).FirstOrDefault();
                    if (face == null || face.Project(point).Distance > FaceTolerance)
                    {
                        transaction.RollBack();
                        familyDocument.Close(false);
                        return false;
                    }
                    var curve = meeting.Item1;
                    ConnectorElement connector;
                    if (domain == Domain.DomainHvac)
                    {
                        connector = ConnectorElement.CreateDuctConnector(familyDocument, DuctSystemType.SupplyAir, meeting.Item2.Shape, face.Reference);
                        connector.Width = curve.Width;
                        connector.Height = curve.Height;
                    }
                    else
                    {
                        connector = ConnectorElement.CreatePipeConnector(familyDocument, PipeSystemType.Sanitary, face.Reference);
                    }
                    connector.Radius = curve.Diameter / 2;
                    ElementTransformUtils.MoveElement(familyDocument, connector.Id, point - connector.Origin);
                    newConnectors.Add(Tuple.Create(meeting.Item2, meeting.Item3));
                }
                transaction.Commit();
            }
            familyDocument.LoadFamily(document, new AutomaticFamilyLoadOptions());
            familyDocument.Close(false);
            return true;
        }
    }
}
