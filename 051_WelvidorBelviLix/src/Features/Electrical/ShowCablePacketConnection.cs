/*
 * Sets up the cable packet variant of a connection-display command. It names the line and union
 * families, colors the line blue and lists the devices linked to a union element. It also computes
 * the two end points of a connection line from the electrical connector origins of the device and
 * the union, projected onto the active view's sketch plane. End-point computation returns false
 * when either element has no connector or the view has no sketch plane.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Collections.Generic;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Views;
using Welvidor.RevitAPI.Geometry;


namespace Welvidor.BelviLix.Features.Electrical
{
    public class ShowCablePacketConnection : ShowCablePacketConnectionBase
    {
        public ShowCablePacketConnection(UIApplication uiApp)
          : base(uiApp)
        {
        }

        public ShowCablePacketConnection(UIApplication uiApp, bool showCommand)
          : base(uiApp, showCommand)
        {
        }

        public override string LineFamilyName
        {
            get { return "MC Cable Packet Connection"; }
        }

        public override string UnionFamilyName
        {
            get { return "Union-PACKET"; }
        }

        public override Color LineColor
        {
            // RGB 0, 0, 255, which is pure blue.
            get { return new Color(0, 0, 255); }
        }

        public override List<string> LinkedElementIds(Element unionElement)
        {
            return CRevCablePacket.getLinkedDeviceIds(unionElement);
        }

        /// <summary>
        /// When this returns false, both out points stay null.
        /// </summary>
        public override bool GetLineEndPoints(ElementId deviceId, ElementId unionId, out XYZ point1, out XYZ point2)
        {
            point1 = null;
            point2 = null;
            CRevElement dev = new CRevElement(Document, deviceId);
            CRevElement union = new CRevElement(Document, unionId);

            if ((dev.electricalConnector == null) || (union.electricalConnector == null))
            {
                BelviLix.Interop.Utils.MTrace.WriteLine(BelviLix.Interop.Utils.MTrace.Error, "Invalid element, no connectors");
                return false;
            }

            // A view without a sketch plane leaves planeInView null through the null-conditional,
            // and the check below catches it.
            Autodesk.Revit.DB.Plane planeInView = Document.ActiveView.SketchPlane?.GetPlane();

            if (planeInView == null)
            {
                BelviLix.Interop.Utils.MTrace.WriteLine(BelviLix.Interop.Utils.MTrace.Error, "View does not have a SketchPlane");
                return false;
            }

            point1 = planeInView.ProjectTo(dev.electricalConnector.connector.Origin);
            point2 = planeInView.ProjectTo(union.electricalConnector.connector.Origin);

            return true;
        }
    }
}
