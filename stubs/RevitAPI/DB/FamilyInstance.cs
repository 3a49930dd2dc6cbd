// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.FamilyInstance, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB
{
    public class FamilyInstance : Instance
    {
        internal readonly ConnectorManager connectors;
        internal FamilyInstance() { connectors = new ConnectorManager(this); }
        public FamilySymbol Symbol { get => Document?.GetElement(typeId) as FamilySymbol; set => ChangeTypeId(value.Id); }
        public Element Host { get; internal set; }
        public FamilyInstance SuperComponent { get; internal set; }
        public bool FacingFlipped { get; internal set; }
        public bool HandFlipped { get; internal set; }
        public bool Mirrored { get; internal set; }
        public XYZ FacingOrientation => GetTransform().BasisY;
        public XYZ HandOrientation => GetTransform().BasisX;
        public MEPModel MEPModel { get; internal set; }
        public ICollection<ElementId> GetSubComponentIds() => Document.elements.Values.OfType<FamilyInstance>().Where(f => f.SuperComponent == this).Select(f => f.Id).ToList();
        public bool flipFacing() { FacingFlipped = !FacingFlipped; return true; }
        public bool flipHand() { HandFlipped = !HandFlipped; return true; }
        internal override bool OwnerOf(Element other) => Host == other || SuperComponent == other;
        public StructuralType StructuralType { get; internal set; } = StructuralType.NonStructural;
        public Space Space => Document?.elements.Values.OfType<Space>().FirstOrDefault(s => Location is LocationPoint lp && s.IsPointInSpace(lp.Point));
        /// <summary>
        /// In this stub CanSplit is fixed false and Split always throws, whereas Revit reports true
        /// for an instance it can split and then splits it.
        /// </summary>
        public bool CanSplit => false;
        public ElementId Split(double param) => throw new Autodesk.Revit.Exceptions.InvalidOperationException("This family instance cannot be split.");
    }
}
