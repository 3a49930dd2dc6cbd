// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Mechanical.Space, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.DB.Mechanical
{
    public class Space : Autodesk.Revit.DB.SpatialElement
    {
        internal Space() { }
        private double P(BuiltInParameter p) => get_Parameter(p)?.AsDouble() ?? 0;
        private void S(BuiltInParameter p, double v) => EnsureParameter(p, StorageType.Double).Set(v);
        public double DesignSupplyAirflow { get => P(BuiltInParameter.ROOM_DESIGN_SUPPLY_AIRFLOW_PARAM); set => S(BuiltInParameter.ROOM_DESIGN_SUPPLY_AIRFLOW_PARAM, value); }
        public double DesignReturnAirflow { get => P(BuiltInParameter.ROOM_DESIGN_RETURN_AIRFLOW_PARAM); set => S(BuiltInParameter.ROOM_DESIGN_RETURN_AIRFLOW_PARAM, value); }
        public double DesignExhaustAirflow { get => P(BuiltInParameter.ROOM_DESIGN_EXHAUST_AIRFLOW_PARAM); set => S(BuiltInParameter.ROOM_DESIGN_EXHAUST_AIRFLOW_PARAM, value); }
        public double DesignCoolingLoad { get => P(BuiltInParameter.ROOM_DESIGN_COOLING_LOAD_PARAM); set => S(BuiltInParameter.ROOM_DESIGN_COOLING_LOAD_PARAM, value); }
        public double DesignHeatingLoad { get => P(BuiltInParameter.ROOM_DESIGN_HEATING_LOAD_PARAM); set => S(BuiltInParameter.ROOM_DESIGN_HEATING_LOAD_PARAM, value); }
        public ReturnAirflowType ReturnAirflow { get; set; } = ReturnAirflowType.Specified;
        public double Volume => P(BuiltInParameter.ROOM_VOLUME);
        public double UnboundedHeight => P(BuiltInParameter.ROOM_HEIGHT);
        public Zone Zone => Document?.elements.Values.OfType<Zone>().FirstOrDefault(z => z.spaces.Contains(Id));
        /// <summary>
        /// Tests only the bounding box here, so a point outside an L-shaped space but inside its
        /// box still counts; Revit tests the space's actual volume.
        /// </summary>
        public bool IsPointInSpace(XYZ point) { var b = get_BoundingBox(null); return b != null && new Outline(b.Min, b.Max).Contains(point, 0); }
    }
}
