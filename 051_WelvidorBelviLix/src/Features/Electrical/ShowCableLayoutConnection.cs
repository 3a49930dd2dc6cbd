/*
 * Supplies the cable-layout variant of the connection display: a line style name, a union family
 * name and a colour for the base class, plus the rule that finds a union's linked element and the
 * line's end points. The line runs from the linked layout element's origin to the union's location
 * point, with both projected onto the active view's sketch plane.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Geometry;

namespace Welvidor.BelviLix.Features.Electrical
{
  public class ShowCableLayoutConnection : ShowCablePacketConnectionBase
  {
    public ShowCableLayoutConnection( UIApplication uiApp )
      : base( uiApp )
    {
    }

    public ShowCableLayoutConnection( UIApplication uiApp, bool showCommand )
      : base( uiApp, showCommand )
    {
    }
    public override string LineFamilyName { get { return "MC Cable Layout Connection"; } }
    public override string UnionFamilyName { get { return "Union-Filling-PACKET"; } }
    public override Color LineColor { get { return new Color( 221, 160, 221 ); } }

    public override List<string> LinkedElementIds( Element unionElement )
    {
      List<string> linkedElementIds = new List<string>();

      CRevElementSettings elementSettings = new CRevElementSettings( unionElement );

      // The whole setting is passed to GetElement as one id string, so at most one id is returned;
      // an empty value gives an empty list.
      string cableTrayId = elementSettings.value( "LinkedIds" );
      if ( !string.IsNullOrEmpty( cableTrayId ) )
      {
        Element el = Document.GetElement( cableTrayId );
        // Missing elements, and elements that CableTrayFilling reports as not owned by the active
        // view, get no line.
        if ( el != null && CableTrayFilling.IsOwnedByView( el, Document.ActiveView.UniqueId ) )
          linkedElementIds.Add( cableTrayId );
      }
      return linkedElementIds;
    }

    public override bool GetLineEndPoints( ElementId layoutElementId, ElementId unionId,
      out XYZ point1, out XYZ point2 )
    {
      point1 = null;
      point2 = null;
      Element element = Document.GetElement( layoutElementId );

      CRevElement cableTray = new CRevElement( Document, unionId );
      if ( element == null || cableTray == null )
      {
        MTrace.WriteLine( MTrace.Error, "Element not found" );
        return false;
      }

      XYZ layoutOrigin = null;
      if ( !CableTrayFilling.GetLayoutElementOrigin( element, Document.ActiveView, out layoutOrigin ) )
        return false;

      Plane plane = Document.ActiveView.SketchPlane?
        .GetPlane();
      if ( plane == null )
      {
        MTrace.WriteLine( MTrace.Error, "View does not have a SketchPlane" );
        return false;
      }

      // Both ends are projected onto the view's sketch plane, so the detail line lies in that
      // plane.
      point1 = plane.ProjectTo( layoutOrigin );
      point2 = plane.ProjectTo( cableTray.locationPoint );
      return true;
    }
  }
}
