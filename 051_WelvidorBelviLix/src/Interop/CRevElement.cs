// BelviLix element and calculation layer (Welvidor.BelviLix): an element of the model, over the Revit API's Element.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    /// <summary>The add-in's element: the common element (ids, category, parameters, part class) with its connectors and kinds.</summary>
    public partial class CRevElement : ElementBase
    {
        public CRevElement(Element element) : base(element)
        {
        }

        public CRevElement(Document document, ElementId id) : base(document, id)
        {
        }

        public Element element => ApiElement;

        public bool isValid => element != null && element.IsValidObject;

        public long category64 => Category64;

        public FamilyInstance famInstance => element as FamilyInstance;

        public FamilySymbol Symbol => famInstance?.Symbol;

        public MEPModel MEPModel => famInstance?.MEPModel;

        /// <summary>The element's level; set, it is written to a curve's start level or an instance's schedule level.</summary>
        public Level level
        {
            get => element.Document?.GetElement(element.LevelId) as Level ?? (element as MEPCurve)?.ReferenceLevel;
            set => element.get_Parameter(element is MEPCurve ? BuiltInParameter.RBS_START_LEVEL_PARAM : BuiltInParameter.INSTANCE_SCHEDULE_ONLY_LEVEL_PARAM)?.Set(value.Id);
        }

        public XYZ locationPoint => (element.Location as LocationPoint)?.Point;

        /// <summary>A curve's run direction, else the instance's hand orientation.</summary>
        public virtual XYZ direction => ((element.Location as LocationCurve)?.Curve as Line)?.Direction ?? famInstance?.HandOrientation;

        /// <summary>The element's facing direction (a curve's height direction).</summary>
        public virtual XYZ normal => famInstance?.FacingOrientation ?? XYZ.BasisZ;

        public ConnectorManager connectorManager => (element as MEPCurve)?.ConnectorManager ?? famInstance?.MEPModel?.ConnectorManager;

        /// <summary>The element's end connectors (logical ones left out).</summary>
        public CRevConnectorSet endConnectors
        {
            get
            {
                var set = new CRevConnectorSet();
                var cm = connectorManager;
                if (cm == null) return set;
                foreach (Connector c in cm.Connectors)
                    if (c.ConnectorType == ConnectorType.End || c.ConnectorType == ConnectorType.Curve)
                        set.Add(new CRevConnector(c));
                return set;
            }
        }

        public CRevConnectorSet endConnectorsNonElectrical => endConnectors.connectorsExcludingDomain(Domain.DomainElectrical);

        public CRevConnectorSet endConnectorsMechanical => endConnectors.connectorsByDomain(Domain.DomainHvac);

        public CRevConnectorSet electricalConnectors => endConnectors.connectorsByDomain(Domain.DomainElectrical);

        public CRevConnector electricalConnector => electricalConnectors.connectorAt(0);

        public CRevConnectorSet connectorSet() => endConnectors;

        /// <summary>The connectors of other elements joined to this one's end connectors.</summary>
        public CRevConnectorSet endNeighbours => new CRevConnectorSet(endConnectors.Select(c => c.neighbour()).Where(n => n != null));

        /// <summary>The elements joined to this one, without the one whose id is given.</summary>
        public List<Element> neighbourElements(long excludedId)
            => endNeighbours.Where(n => n.ownerId64 != excludedId).GroupBy(n => n.ownerId64).Select(g => g.First().owner).ToList();

        public bool isCurve() => element is MEPCurve;

        public bool isDuct() => element is Duct;

        public bool isFlexCurve() => element is FlexDuct || element is FlexPipe;

        public bool isDirectShape() => element is DirectShape;

        public bool isDuctPart() => Is(BuiltInCategory.OST_DuctCurves, BuiltInCategory.OST_FlexDuctCurves, BuiltInCategory.OST_DuctFitting, BuiltInCategory.OST_DuctAccessory);

        public bool isPipePart() => Is(BuiltInCategory.OST_PipeCurves, BuiltInCategory.OST_FlexPipeCurves, BuiltInCategory.OST_PipeFitting, BuiltInCategory.OST_PipeAccessory);

        public bool isCableTray() => Is(BuiltInCategory.OST_CableTray);

        public bool isFitting() => Is(BuiltInCategory.OST_DuctFitting, BuiltInCategory.OST_PipeFitting, BuiltInCategory.OST_CableTrayFitting, BuiltInCategory.OST_ConduitFitting);

        public bool isAccessory() => Is(BuiltInCategory.OST_DuctAccessory, BuiltInCategory.OST_PipeAccessory);

        public bool isElectricalPanel() => Is(BuiltInCategory.OST_ElectricalEquipment);

        public bool isElectricalDevice() => Is(BuiltInCategory.OST_ElectricalFixtures, BuiltInCategory.OST_LightingFixtures, BuiltInCategory.OST_LightingDevices);

        public bool isDataDevice() => Is(BuiltInCategory.OST_DataDevices, BuiltInCategory.OST_CommunicationDevices);

        public bool isElectricalCircuit() => element is ElectricalSystem;

        /// <summary>The kind of a fitting, from its family's part type.</summary>
        public PartType partType => (Symbol?.Family?.get_Parameter(BuiltInParameter.FAMILY_CONTENT_PART_TYPE)?.AsInteger() is int p) ? (PartType)p : PartType.Undefined;

        public bool isElbow() => partType == PartType.Elbow;

        public bool isTap() => partType == PartType.Tap || partType == PartType.TapAdjustable || partType == PartType.TapPerpendicular || partType == PartType.SpudAdjustable || partType == PartType.SpudPerpendicular;

        public bool isReducer() => partType == PartType.Transition;

        public bool isFlange() => partType == PartType.PipeFlange;

        /// <summary>Takes the element again from its document; false when it is no longer valid.</summary>
        public bool refresh()
        {
            if (element?.Document != null) ApiElement = element.Document.GetElement(element.Id) ?? element;
            return isValid;
        }

        public void refreshOnDemand()
        {
            if (!isValid) refresh();
        }

        /// <summary>Breaks every joint of the element's connectors; gives the neighbours' connectors it was joined to.</summary>
        public List<CRevConnector> disconnect()
        {
            var neighbours = new List<CRevConnector>();
            foreach (var c in endConnectors)
            {
                var n = c.neighbour();
                if (n != null) neighbours.Add(n);
                c.disconnect();
            }
            return neighbours;
        }

        public bool moveTo(XYZ point)
        {
            var current = locationPoint;
            if (current == null) return false;
            return element.Location.Move(point - current);
        }

        public void setValue(BuiltInParameter parameter, double value) => element.get_Parameter(parameter)?.Set(value);

        protected bool Is(params BuiltInCategory[] categories) => categories.Any(c => (long)c == Category64);
    }
}
