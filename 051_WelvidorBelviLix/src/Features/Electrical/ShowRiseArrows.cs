/*
 * Redraws rise arrows on the cable trays the user selects. After the current view and the
 * selection are checked, old arrows with the "MC Cable Tray Sloped Rise" style are deleted in one
 * transaction, and new ones are made with that style in a second. Both transactions sit in a
 * transaction group that is committed at the end.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Features.Common;
using Welvidor.RevitAPI.Electrical;
using Welvidor.RevitAPI.Geometry;

namespace Welvidor.BelviLix.Features.Electrical
{
  public class ShowRiseArrows : FeatureImplementationBase
  {
    public ShowRiseArrows( UIApplication uiApp )
			: base(uiApp)
    {}

    public override bool Do()
		{
      string transName = CRevString.localStr( 68002, "Show cable tray rise arrows" );

      using ( TransactionGroup tg = new TransactionGroup( UiDocument.Document, transName ) )
      {
        tg.Start();
        using ( Transaction t = new Transaction( UiDocument.Document, transName ) )
        {
          string syleName = "MC Cable Tray Sloped Rise";
          var lineStyle = new LineStyle( syleName, new Color( 0, 0, 0 ), 4, syleName, GraphicsStyleType.Projection );
          RiseArrowManager arrowManager = new RiseArrowManager( UiApplication );

          // Both checks run before any transaction starts; a false return leaves the group to be
          // disposed without being committed.
          if ( !arrowManager.CheckCurrentView() )
            return false;

          if ( !arrowManager.SelectElements( BuiltInCategory.OST_CableTray ) )
            return false;

          t.Start();
          arrowManager.DeleteRiseArrows( syleName );
          t.Commit();

          t.Start();
          arrowManager.CreateRiseArrows( lineStyle );
          t.Commit();
        }
        tg.Commit();
      }

      return true;
    }
  }
}
