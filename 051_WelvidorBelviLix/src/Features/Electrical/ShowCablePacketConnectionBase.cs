/*
 * Redraws the connection lines between union fittings and their linked elements in the active
 * view. Subclasses choose the union family, the line style name, the colour, how links are found
 * and where the line ends go. Do first deletes the view's existing lines whose style name matches
 * LineFamilyName. Unless the object was built with showCommand false, it then draws one dashed
 * detail line for each valid linked element of each union instance of type "Standard". All of this
 * runs in one transaction, which is committed only if every line is drawn. DrawConnection is
 * public and creates an element, so callers need an open transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Geometry;

namespace Welvidor.BelviLix.Features.Electrical
{
  public abstract class ShowCablePacketConnectionBase : FeatureImplementationBase
  {
    public abstract string LineFamilyName { get; }
    public abstract string UnionFamilyName { get; }
    public abstract Color LineColor { get; }
    public abstract List<string> LinkedElementIds( Element unionElement );
    public abstract bool GetLineEndPoints( ElementId elemId, ElementId unionId, out XYZ point1, out XYZ point2 );

    /// <summary>
    /// True makes Do delete and then redraw the lines; false makes it only delete the existing
    /// ones.
    /// </summary>
    private bool showConnections;

    public ShowCablePacketConnectionBase( UIApplication uiApp )
      : base( uiApp )
    {
      showConnections = true;
    }

    public ShowCablePacketConnectionBase( UIApplication uiApp, bool showCommand )
      : base( uiApp )
    {
      showConnections = showCommand;
    }

    private string UnionTypeName { get { return "Standard"; } }

    public override bool Do()
    {
      using ( MTraceFunc traceFunc = new MTraceFunc( MethodBase.GetCurrentMethod() ) )
      {
        bool messageShown = false;

        // Rewrite cable tray packet connection
        using ( Transaction t = new Transaction( Document, "Show cable packet connections" ) )
        {
          t.Start();
          List<Element> existingLines = LineElementsInView;
          // Lines the user may not edit are kept and reported just once, so the rest are still
          // redrawn.
          foreach ( Element line in existingLines )
          {
            if ( !ElementBase.PermissionToEditElement( Document, line.Id ) )
            {
              if ( !messageShown )
              {
                CRevUIUtils.errMsg( 66916,
                  "You don't have permission to edit all cable packet connections, check the existing connections." );
                messageShown = true;
              }
            }
            else
              Document.Delete( line.Id );
          }

          if ( showConnections )
          {
            // Create a cable packet connection between union and selected elements
            List<Element> unionInstances = UnionElementsInView;
            foreach ( Element unionElem in unionInstances )
            {
              List<string> linkedIdStrings = LinkedElementIds( unionElem );
              foreach ( string idString in linkedIdStrings )
              {
                Element linkedElement = Document.GetElement( idString );
                // Ids that do not resolve, or that give an invalid element, are skipped silently;
                // only a failed draw stops the command.
                if ( linkedElement?.IsValidObject == true &&
                     !DrawConnection( linkedElement.Id, unionElem.Id ) )
                {
                  CRevUIUtils.errMsg( 66918, "Could not show cable packet connections" );
                  // Returns before Commit, so the deletions made above are not kept either.
                  return false;
                }
              }
            }
          }
          t.Commit();
        }
      }
      return true;
    }

    public bool DrawConnection( ElementId elemtId, ElementId unionId )
    {
      using ( MTraceFunc traceFunc = new MTraceFunc( MethodBase.GetCurrentMethod() ) )
      {
        XYZ point1 = null;
        XYZ point2 = null;
        // The subclass fills in both points; if it returns false, no line is made and nothing more
        // is traced here.
        if ( !GetLineEndPoints( elemtId, unionId, out point1, out point2 ) )
          return false;

        // Any exception while building the bound line or the detail curve, such as points too
        // close together for Line.CreateBound, is traced and turned into false.
        try
        {
          Line line = Line.CreateBound( point1, point2 );
          DetailCurve detailLine = Document.Create.NewDetailCurve( Document.ActiveView, line );
          if ( detailLine == null )
          {
            MTrace.WriteLine( MTrace.Error, "Detail curve creation failed" );
            return false;
          }

          // The style is fetched through ConnectionLineStyle each time a line is drawn.
          detailLine.LineStyle = ConnectionLineStyle;
        }
        catch ( Exception e )
        {
          MTrace.WriteLine( MTrace.Error, "Detail curve creation failed, exception: " + e.Message );
          return false;
        }
      }
      return true;
    }

    private List<Element> UnionElementsInView
    {
      get
      {
        List<Element> unionInstances = new List<Element>();
        // Looks up the union symbol in the conduit fitting category by family name and the fixed
        // "Standard" type; if it is missing, no unions are returned and nothing is drawn.
        var unionFamilySymbol = ElementIter.FamilySymbol( Document, BuiltInCategory.OST_ConduitFitting,
          UnionFamilyName, UnionTypeName );

        if ( unionFamilySymbol == null )
          return unionInstances;

        unionInstances = ElementIter.ElementInstances( Document, unionFamilySymbol, Document.ActiveView.Id );
        return unionInstances;
      }
    }

    private List<Element> LineElementsInView
    {
      get
      {
        // Use primary view id, because the cable tray wire detail lines are owned by the primary view
        ElementId viewId = Document.ActiveView.GetPrimaryViewId();
        // A view with no primary view gives an invalid id, and then the active view's own id is
        // used.
        if ( viewId == null || viewId == ElementId.InvalidElementId )
          viewId = Document.ActiveView.Id;

        var elements = ElementIter.ElementInstances( Document,
          BuiltInCategory.OST_Lines, viewId );

        if ( elements.Count == 0 )
          return elements;

        // Keeps only DetailLine elements whose style name equals LineFamilyName.
        var detailLines = elements.Cast<Element>()
          .Where( ele => string.Equals( ( ele as DetailLine )?.LineStyle?.Name, LineFamilyName ) );

        return detailLines.ToList();
      }
    }

    private GraphicsStyle ConnectionLineStyle
    {
      get
      {
        // Gives an even dash pattern: a dash and a space, each 0.01 long.
        var segments = new List<LinePatternSegment>()
        {
          new LinePatternSegment( LinePatternSegmentType.Dash, 0.01 ),
          new LinePatternSegment( LinePatternSegmentType.Space, 0.01 )
        };
        var linePatternElement = LineStyleUtils.CreateLinePattern( Document, "Dash", segments );

        // Returns null when LineStyleUtils gives no "Dash" pattern.
        if ( linePatternElement == null )
          return null;

        return LineStyleUtils.CreateGraphicsStyle( Document, BuiltInCategory.OST_Lines,
          LineFamilyName, LineColor, linePatternElement.Id, GraphicsStyleType.Projection );
      }
    }
  }
}
