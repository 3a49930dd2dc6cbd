// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Plumbing.Pipe, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.DB.Plumbing
{
    public class Pipe : MEPCurve
    {
        internal Pipe() : base(Domain.DomainPiping) { }
        public PipeType PipeType { get => Document?.GetElement(typeId) as PipeType; set => ChangeTypeId(value.Id); }
        public void SetSystemType(ElementId systemTypeId) => EnsureParameter(BuiltInParameter.RBS_PIPING_SYSTEM_TYPE_PARAM, StorageType.ElementId).Set(systemTypeId);
        public static Pipe Create(Document document, ElementId systemTypeId, ElementId pipeTypeId, ElementId levelId, XYZ startPoint, XYZ endPoint)
        {
            var p = new Pipe { typeId = pipeTypeId, levelId = levelId, category = document.Settings.Categories.get_Item(BuiltInCategory.OST_PipeCurves) };
            p.Place(Line.CreateBound(startPoint, endPoint));
            document.AddElement(p);
            p.EnsureSizeParameters();
            p.SetSystemType(systemTypeId);
            return p;
        }
        public Autodesk.Revit.DB.Plumbing.PipeSegment PipeSegment => Document?.GetElement(get_Parameter(BuiltInParameter.RBS_PIPE_SEGMENT_PARAM)?.AsElementId() ?? ElementId.InvalidElementId) as Autodesk.Revit.DB.Plumbing.PipeSegment;
    }
}
