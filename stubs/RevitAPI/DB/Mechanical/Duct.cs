// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Mechanical.Duct, written from the add-ins' calls.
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
    public class Duct : MEPCurve
    {
        internal Duct() : base(Domain.DomainHvac) { }
        public DuctType DuctType { get => Document?.GetElement(typeId) as DuctType; set => ChangeTypeId(value.Id); }
        public void SetSystemType(ElementId systemTypeId) => EnsureParameter(BuiltInParameter.RBS_DUCT_SYSTEM_TYPE_PARAM, StorageType.ElementId).Set(systemTypeId);
        public static Duct Create(Document document, ElementId systemTypeId, ElementId ductTypeId, ElementId levelId, XYZ startPoint, XYZ endPoint)
        {
            var d = new Duct { typeId = ductTypeId, levelId = levelId, category = document.Settings.Categories.get_Item(BuiltInCategory.OST_DuctCurves) };
            d.Place(Line.CreateBound(startPoint, endPoint));
            document.AddElement(d);
            d.EnsureSizeParameters();
            d.SetSystemType(systemTypeId);
            return d;
        }
    }
}
