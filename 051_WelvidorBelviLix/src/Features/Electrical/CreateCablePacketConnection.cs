/*
 * Runs a repeating pick-and-connect loop. The user picks an electrical element that belongs to a
 * circuit, then clicks a point on a cable packet (conduit). The packet is split there to create a
 * union, and CRevCablePacket links the element to that union. One transaction is reused across
 * rounds: a round that ends in an error message leaves it open for the next round, while a link
 * result either commits it after drawing the connection line or rolls it back. Cancelling either
 * pick ends the command with true; a failed split, link or drawing ends it with false.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitAPI.Electrical;

namespace Welvidor.BelviLix.Features.Electrical
{
  public class CreateCablePacketConnection : FeatureImplementationBase
  {
    public CreateCablePacketConnection(UIApplication uiApp)
      : base(uiApp)
    {}

    /// <summary>
    /// Categories the first pick is limited to; a new list is built on every read.
    /// </summary>
    private List<BuiltInCategory> ElectricalCategories
    {
      get
      {
        List<BuiltInCategory> electricalCategories = new List<BuiltInCategory>();
        electricalCategories.Add(BuiltInCategory.OST_ElectricalFixtures);
        electricalCategories.Add(BuiltInCategory.OST_LightingFixtures);
        electricalCategories.Add(BuiltInCategory.OST_LightingDevices);
        electricalCategories.Add(BuiltInCategory.OST_ElectricalEquipment);
        electricalCategories.Add(BuiltInCategory.OST_CommunicationDevices);
        electricalCategories.Add(BuiltInCategory.OST_DataDevices);
        electricalCategories.Add(BuiltInCategory.OST_FireAlarmDevices);
        electricalCategories.Add(BuiltInCategory.OST_NurseCallDevices);
        electricalCategories.Add(BuiltInCategory.OST_SecurityDevices);
        electricalCategories.Add(BuiltInCategory.OST_TelephoneDevices);
        electricalCategories.Add(BuiltInCategory.OST_Assemblies);
        return electricalCategories;
      }
    }

    public override bool Do()
    {
      using ( MTraceFunc traceFunc = new MTraceFunc( MethodBase.GetCurrentMethod() ) )
      {
        using ( Transaction t = new Transaction( Document, "Cable packet connection") )
        {
          // Each pass handles one element-to-packet connection; the loop only ends by a return
          // below.
          while ( true )
          {
            int nRetVal = 0;
            // The error-message branches below leave the transaction running, while commit and
            // rollback end it, so it is only started again on the pass after one of those.
            if ( !t.HasStarted() )
              t.Start();

            CRevSelection revSel = new CRevSelection(UiDocument);
            // The rule is added again each round because the second pick below clears it and puts
            // the conduit rule in its place.
            revSel.filter.addRule( new CRevCategoryFilterRule(ElectricalCategories));

            // Select element in circuit to connect from
            var selectedElement = revSel.selectElement(false,
              CRevString.localStr(66908, "Select element from circuit"));
            // Cancelled pick: returns without committing the open transaction.
            if (selectedElement == null)
              return true;

            // Create tmp. class to check the connectors, but not so suitable for cable tray
            var linkConnectorEl = CRevDrawWire.checkSelectedElement(selectedElement);
            if (linkConnectorEl == null)
              CRevUIUtils.errMsg( 66910, "Selected element cannot be connected, select another element" );
            else if (!((ElementBase)linkConnectorEl).PermissionToEdit)
              CRevUIUtils.errMsg( 11040, "You don't have permission to edit this element" );
            else
            {
              // If famInstance is null, the ?. chain passes null; a null or empty result counts as
              // not on a circuit.
              var elecSystems = ElectricalUtils.GetAllElectricalSystems( linkConnectorEl.famInstance?.MEPModel );
              if ( elecSystems == null || !elecSystems.Any())
                CRevUIUtils.errMsg( 10730, "Selected device does not belong to a circuit" );
              else
              {
                // Change selection filter to cable packet
                revSel.filter.clearRules();
                revSel.filter.addRule( new CRevCategoryFilterRule( BuiltInCategory.OST_Conduit ) );

                // Select point on the cable packet to connect
                revSel.statusBarTip = CRevString.localStr( 10736, "Click point on cable packet" );
                var selectedCablePacket = revSel.selectReference();
                if (selectedCablePacket == null)
                  return true;

                // Wraps the clicked conduit element so that its edit permission and its length in
                // millimetres can be checked before splitting.
                var packetDetailLine = new CRevCurveElement(Document, selectedCablePacket.ElementId);
                if (!((ElementBase)packetDetailLine).PermissionToEdit)
                  CRevUIUtils.errMsg( 11040, "You don't have permission to edit this element" );
                else if (packetDetailLine.length_mm < 12.0)
                  // Do not connect to so small fitting
                  CRevUIUtils.errMsg( 66913, "Selected segment is too short, could not create the cable packet connection" );
                else
                {
                  // Filled through ref by splitCablePacket with the union made at the clicked
                  // point; it is read only after a successful split.
                  CRevElement newUnion = null;
                  // Create new segment to connect to, from current point
                  if (!CRevCablePacket.splitCablePacket(packetDetailLine, selectedCablePacket.GlobalPoint, "Union-PACKET", ref newUnion))
                  {
                    CRevUIUtils.errMsg( 66912, "Could not split the cable packet" );
                    // Returns inside the using block, so the transaction is not committed and the
                    // loop ends.
                    return false;
                  }

                  // The link result picks the path: 0 is a failure, 1 rolls the round back, and
                  // any other value draws the line and commits.
                  nRetVal = CRevCablePacket.createCablePacketLink(Document, linkConnectorEl.ElemID,
                    newUnion.ElemID);
                  if (nRetVal == 0)
                  {
                    CRevUIUtils.errMsg( 66914, "Could not create the cable packet connection" );
                    return false;
                  }
                  else if (nRetVal != 1)
                  {
                    // Draws the line inside the same transaction, so the split, the link and the
                    // line are committed together or not at all.
                    ShowCablePacketConnection showConnection = new ShowCablePacketConnection(UiApplication);
                    if (!showConnection.DrawConnection(linkConnectorEl.ElemID, newUnion.ElemID))
                    {
                      CRevUIUtils.errMsg( 66914, "Could not create the cable packet connection" );
                      return false;
                    }
                    // Commit ends the transaction; the next pass starts it again at the HasStarted
                    // check.
                    t.Commit();
                  }
                  else
                    t.RollBack();
                }
              }
            }
          }
        }
      }
    }
  }
}
