// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ConnectorElement's creation in a family, written from the add-ins' calls.
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;

namespace Autodesk.Revit.DB
{
    public partial class ConnectorElement
    {
        public double Radius { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }

        /// <summary>A duct connector on the face: at the reference's point.</summary>
        public static ConnectorElement CreateDuctConnector(Document document, DuctSystemType ductSystemType, ConnectorProfileType profileShape, Reference planarFace)
            => document.AddElement(new ConnectorElement { Domain = Domain.DomainHvac, Shape = profileShape, Origin = planarFace.GlobalPoint ?? XYZ.Zero });

        /// <summary>A round pipe connector on the face.</summary>
        public static ConnectorElement CreatePipeConnector(Document document, PipeSystemType pipeSystemType, Reference planarFace)
            => document.AddElement(new ConnectorElement { Domain = Domain.DomainPiping, Shape = ConnectorProfileType.Round, Origin = planarFace.GlobalPoint ?? XYZ.Zero });
    }
}
