/*
 * Computes and writes the longest branch length of electrical circuits in a Revit model.
 * FetchElements reduces the preselected elements to circuits and splits their ids by whether the
 * circuit has an element with a cable packet connection. UpdateElements then works inside one
 * transaction group: it binds the needed shared parameters, lets CRevUpdateSupplyCableLengths
 * filter and report circuits with forced supply cables, and then walks each circuit. For each
 * circuit, wired paths are measured by summing the wires' MC Cable Length values between
 * neighbouring elements, and elements on no path are measured orthogonally from the entry element.
 * The larger of the two results is added to the supply cable length and the additional length, and
 * the total is stored. Per-circuit failures are raised as exceptions that are caught, traced,
 * journaled and reported without stopping the loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;

using Welvidor;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitAPI;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;


namespace Welvidor.BelviLix.Features.Electrical
{
  /// <summary>
  /// Plugs into UpdateParametersBase through overrides of FetchElements, UpdateElements,
  /// ShowResults and GetResultValues; NotAccessCount, UpdatedCount, IsUsedAsSeparateCommand,
  /// Document and OperationalResult come from that base.
  /// </summary>
  public class UpdateCircuitLengths : UpdateParametersBase
  {
    /// <summary>
    /// Ids of circuits with an element that has a cable packet connection. FetchElements fills it
    /// and UpdateElements hands it to CRevUpdateSupplyCableLengths; until FetchElements runs it is
    /// the empty list from the constructor.
    /// </summary>
    private List<long> circuitIdsWithCablePacket;
    /// <summary>
    /// Ids of circuits with no such element; together the two lists split the circuit ids found by
    /// FetchElements.
    /// </summary>
    private List<long> circuitIdsWithoutCablePacket;

    /// <summary>
    /// Shorthand that chains to the main constructor with isOwnCommand set to true.
    /// </summary>
    public UpdateCircuitLengths( UIApplication uiApp ) : this( uiApp, true ) { }
    /// <summary>
    /// Prefix placed in front of error trace lines in UpdateElements and SetLongestBranchLength.
    /// </summary>
    private readonly string error = "ERROR: ";


    /// <summary>
    /// isOwnCommand goes to the base; IsUsedAsSeparateCommand, read in FetchElements and
    /// UpdateElements, decides whether an empty selection stops the run and whether the report
    /// dialog is shown.
    /// </summary>
    public UpdateCircuitLengths( UIApplication uiApp, bool isOwnCommand )
      : base( uiApp, isOwnCommand )
    {
      // Starts at -1 and is passed unchanged to filterCircuitAndDeviceElements in FetchElements.
      Range = -1;
      // Starts empty rather than null; FetchElements reads it as its input selection.
      PreselectedElementList = new List<Element>();
      circuitIdsWithCablePacket = new List<long>();
      circuitIdsWithoutCablePacket = new List<long>();
    }


    /// <summary>
    /// Selection that FetchElements reduces to circuits; both the embedded and the stand-alone use
    /// read it.
    /// </summary>
    public List<Element> PreselectedElementList { get; set; }
    public int Range { get; set; }

    /// <summary>
    /// Splits circuit ids by whether CRevProjectCircuit reports an element with a cable packet
    /// connection. Both ref lists are replaced with new lists first, so anything the caller passed
    /// in is discarded, and each id is added only once even if it repeats. Example: ids 5, 5, 7,
    /// where circuit 5 has such an element and 7 has none, yield with = [5] and without = [7].
    /// </summary>
    public static void FilterCircuitsOnCablePacketConnections( Document document, List<long> circuitIds, ref List<long> circuitIdsWithCablePacket, ref List<long> circuitIdsWithoutCablePacket )
    {
      using (new MTraceFunc( MethodInfo.GetCurrentMethod() ))
      {
        circuitIdsWithCablePacket = new List<long>();
        circuitIdsWithoutCablePacket = new List<long>();
        foreach (long circuitId in circuitIds)
        {
          CRevElement revCircuitElement = new CRevElement( document, ElemId.Create( circuitId ) );
          ElectricalSystem circuit = revCircuitElement.element as ElectricalSystem;
          CRevProjectCircuit revCircuit = new CRevProjectCircuit( circuit );
          Element cablePacketElement = revCircuit.elementWithCablePacketConnection;
          // A null connection element is the only test for the without list;
          // elementWithSupplyCable is not consulted here.
          if (cablePacketElement != null)
          {
            if (!circuitIdsWithCablePacket.Contains( circuitId ))
            {
              circuitIdsWithCablePacket.Add( circuitId );
            }
          }
          else
          {
            if (!circuitIdsWithoutCablePacket.Contains( circuitId ))
            {
              circuitIdsWithoutCablePacket.Add( circuitId );
            }
          }
        }
      }
    }


    /// <summary>
    /// Builds the circuit list for UpdateElements and, as a side effect, refills the two cable
    /// packet id fields that UpdateElements reads later, so it has to run first.
    /// </summary>
    protected override List<Element> FetchElements()
    {
      using (new MTraceFunc( MethodInfo.GetCurrentMethod() ))
      {
        List<Element> originalElementList = new List<Element>();

        // Only the embedded use stops on a null or empty selection, returning null instead of a
        // list; the stand-alone use goes on with whatever the list holds.
        if (!IsUsedAsSeparateCommand)
        {
          if (PreselectedElementList == null || PreselectedElementList.Count < 1)
          {
            return null;
          }
        }

        originalElementList = PreselectedElementList;

        // Not included cable packets in circuit elements
        List<Element> filteredCircuitDeviceElements = CRevUpdateCablePacket.filterCircuitAndDeviceElements( Document, originalElementList, Range );

        // Select circuit ids
        List<Element> normalCircuitElements = new List<Element>();
        // fetchCircuitIds fills normalCircuitElements, which becomes the return value, and returns
        // the circuit ids used for the cable packet split; that split still ignores any repeats.
        List<long> uniqueCircuitIds = CRevUpdateCablePacket.fetchCircuitIds( filteredCircuitDeviceElements, ref normalCircuitElements );

        // These resets are replaced again inside FilterCircuitsOnCablePacketConnections, which
        // creates its own new lists.
        circuitIdsWithCablePacket = new List<long>();
        circuitIdsWithoutCablePacket = new List<long>();
        FilterCircuitsOnCablePacketConnections( Document, uniqueCircuitIds, ref circuitIdsWithCablePacket, ref circuitIdsWithoutCablePacket );

        return normalCircuitElements;
      }
    }


    /// <summary>
    /// Runs the whole update in one transaction group, which Assimilate merges into a single undo
    /// step. SetLongestBranchLength writes each circuit's value in its own inner transaction, so a
    /// failing circuit rolls back alone while the others stay.
    /// </summary>
    protected override void UpdateElements( List<Element> elementList )
    {
      using (new MTraceFunc( MethodInfo.GetCurrentMethod() ))
      {
        CRevOperationResult revOperationResult = new CRevOperationResult();

        using (TransactionGroup transGroup = new TransactionGroup( Document, CRevString.localStr( 69804, "Update Longest Branch Lengths" ) ))
        {
          transGroup.Start();

          // Binds the MCElectFields.MCCableLength shared parameter to electrical circuits and adds
          // the cable packet part bindings. This is the same field SetLongestBranchLength later
          // reads from each circuit, and it is committed before any circuit is processed.
          using (Transaction t = new Transaction( Document, "Bind shared parameters to built-in categories" ))
          {
            t.Start();

            CSharedParamDef sharedParamDef = CParamDefs.instance( Application ).definition( MCElectFields.MCCableLength );
            sharedParamDef.bindToCategory( Document, BuiltInCategory.OST_ElectricalCircuit );
            CRevCablePacketPart.addParameterBindings( Document );

            t.Commit();
          }

          // Not included circuits with forced supply cable
          CRevUpdateSupplyCableLengths revUpdateSupplyCableLengths = new CRevUpdateSupplyCableLengths( UiDocument, circuitIdsWithCablePacket, circuitIdsWithoutCablePacket );
          revUpdateSupplyCableLengths.filterCircuitsWithForcedSupplyCable();

          // Check multiple cable packet issues
          revUpdateSupplyCableLengths.notifyAboutMultipleForcedSupplyCablesInCircuits();
          revUpdateSupplyCableLengths.notifyAboutMultipleForcedSupplyCablesInWires();

          // Add operation result messages after filtering
          revOperationResult.append( revUpdateSupplyCableLengths.operationResult );

          // Shared name for every per-circuit transaction, also used as the prefix of trace and
          // journal texts.
          string transactionName = CRevString.localStr( 69808, "Update Longest Branch Length" );

          // Each element is handled in its own try block, so an exception for one circuit is
          // reported and the loop goes on with the next.
          foreach (Element element in elementList)
          {
            string echoText;
            string logText;
            try
            {
              // Check if the user has permission to edit the circuit
              if (!ElementBase.PermissionToEditElement( Document, element.Id ))
              {
                // NotAccessCount is raised before the throw; the shared catch below then turns the
                // exception into a result message with code 62734.
                NotAccessCount++;

                echoText = "No permission to update the element";
                logText = echoText + " Circuit id: {0}.";
                string errorText = String.Format( logText, element.Id.GetValue() );

                throw new UpdateParametersInvalidOperationException( echoText, errorText, false, false, true, MTrace.Error, true, 62734, CRevResultMessage.ResultType.ERROR );
              }

              // Non electrical circuit elements cannot not calculated.
              // element parameter contains a non electrical circuit element.
              if (!(element is ElectricalSystem))
              {
                // Non-circuit elements are only traced and skipped; they add no result message.
                MTrace.WriteLine( MTrace.Error, String.Format( error + "Skipping a non electrical circuit element. Circuit id: {0}.", element.Id.GetValue() ) );
                continue;
              }

              ElectricalSystem circuit = element as ElectricalSystem;

              // Length of the wire route from the supply cable device to the most distant 
              // device of the circuit
              List<List<ElementId>> pathsCircuitElementIds = new List<List<ElementId>>();
              Element elementWithCablePacketConnection = null;
              List<CRevElement> circuitElements = null;

              // Circuit element ids without wire path
              List<ElementId> circuitElementIdsWithoutPath;

              // Get circuit elements which does not have a wire route connection.
              GetCircuitElementPaths( element,
                              ref pathsCircuitElementIds,
                              ref elementWithCablePacketConnection,
                              ref circuitElements );
              // GetCircuitElementPaths throws on any path failure, so at this point
              // circuitElements and pathsCircuitElementIds are set. The elements it returns here
              // lie on no wire path and are measured orthogonally further down.
              GetCircuitElementsWithoutPath( element,
                                             pathsCircuitElementIds,
                                             out circuitElementIdsWithoutPath );

              // Process incomplete wiring
              if (circuitElements.Count > 1 && circuitElementIdsWithoutPath.Count > 0)
              {
                // Notify that orthogonal distances are used for unwired circuit elements
                NotifyAboutIncompleteWiringInCircuit( circuit, ref revOperationResult );
              }

              // Not included circuits with forced supply cable
              if (revUpdateSupplyCableLengths.circuitIdsWithMultipleForcedSupplyCables != null && revUpdateSupplyCableLengths.circuitIdsWithMultipleForcedSupplyCables.Contains( circuit.Id.GetValue() ))
              {
                // Circuits listed with multiple forced supply cables get no length written. The
                // incomplete wiring warning above is added before this check, so a skipped circuit
                // can still carry that warning.
                continue;
              }

              // Process wires
              double longestPathLength = 0;
              // longestPathLength starts at 0, so only paths with a positive length replace it,
              // and a circuit without paths keeps 0.
              FindLongestCircuitElementPath( element,
                                             pathsCircuitElementIds,
                                             ref longestPathLength,
                                             ref revOperationResult );

              // Catch paths from circuit elements which does not have wire routes
              double longestOrthogonalLength = 0;
              // Covers the elements that no wire path reaches, using straight-line orthogonal
              // distances instead of wire lengths.
              FindLongestCircuitElementOrthogonalLength( element,
                                                         circuitElementIdsWithoutPath,      // Not paired elements
                                                         ref longestOrthogonalLength );

              // Longest branch length
              if (longestOrthogonalLength > longestPathLength)
              {
                // The branch length is the larger of the wired and orthogonal maxima, not their
                // sum. Example: wired 12500 mm and orthogonal 14000 mm give 14000 mm.
                longestPathLength = longestOrthogonalLength;
              }

              // Read failures inside this call throw to the catch blocks below; a failed write is
              // handled inside the call and only returns false.
              SetLongestBranchLength( circuit, longestPathLength, transactionName,
                                      ref revOperationResult );
            }
            catch (UpdateParametersInvalidOperationException exception)
            {
              // The exception carries its own flags for tracing, UI message and journal, so each
              // throw site chooses how its failure is reported.
              if (exception.WriteTrace)
              {
                MTrace.WriteLine( exception.TraceLevel, error + exception.FullMessage );
              }

              // Show to UI
              if (exception.AddOperationMessage)
              {
                // Internal processing errors show only the generic Internal error text with code
                // 62736, while the specific text stays in FullMessage for the trace and the
                // journal when those flags are set.
                if (exception.IsInternalProcessingError)
                {
                  revOperationResult.addResultMessage(
                    CRevString.localStr( 62736, "Internal error" ), 62736,
                    CRevResultMessage.ResultType.ERROR, element );
                }
                else
                {
                  // Otherwise the exception's own code and text are localized and shown with its
                  // own result type.
                  revOperationResult.addResultMessage(
                    CRevString.localStr( exception.MessageCode, exception.Message ), exception.MessageCode,
                    exception.ResultType, element );
                }
              }

              // Write Revit journal
              if (exception.WriteJournal)
              {
                string exceptionMessage = transactionName + " " + exception.FullMessage;
                WriteJournalException( exceptionMessage );
              }
            }
            catch (Autodesk.Revit.Exceptions.ApplicationException exception)
            {
              // Revit API exceptions are always treated as internal errors: a generic message, a
              // trace line, and a journal entry with the exception's namespace and type name.
              revOperationResult.addResultMessage(
                CRevString.localStr( 62736, "Internal error" ), 62736,
                CRevResultMessage.ResultType.ERROR, element );
              MTrace.WriteLine(
                MTrace.Error, String.Format( transactionName + ": Exception: {0}.", exception.Message ) );

              // Write Revit journal
              string exceptionMessage = transactionName + " " + exception.GetType().Namespace + "::" +
                                        exception.GetType().Name + "\n\r" +
                                        exception.Message;
              WriteJournalException( exceptionMessage );
            }
            catch (Exception exception)
            {
              // Any other exception is handled the same way as a Revit API exception.
              MTrace.WriteLine(
                MTrace.Error, String.Format( transactionName + ": Exception: {0}.", exception.Message ) );
              revOperationResult.addResultMessage(
                CRevString.localStr( 62736, "Internal error" ), 62736,
                CRevResultMessage.ResultType.ERROR, element );

              // Write Revit journal
              string exceptionMessage = transactionName + " " + exception.GetType().Namespace + "::" +
                                        exception.GetType().Name + "\n\r" +
                                        exception.Message;
              WriteJournalException( exceptionMessage );
            }
          }

          // Assimilate merges the committed inner transactions into one undo entry named after the
          // group.
          transGroup.Assimilate();
        }

        // Results are also passed on to the outer operation's result when one is set.
        OperationalResult?.append( revOperationResult );

        // Show operation result if the operation is executed as a separate command.
        if (IsUsedAsSeparateCommand == true && revOperationResult.Count > 0)
        {
          // Show results
          CRevResultReportView.show( UiApplication, revOperationResult, true );
        }
      }
    }


    /// <summary>
    /// Left empty; in the stand-alone use, UpdateElements itself shows the report.
    /// </summary>
    protected override void ShowResults()
    { }


    protected override void GetResultValues( UpdateParameterResultEnum result, out int resultId, out string defaultText, out CRevResultMessage.ResultType resultType )
    {
      // Keeps the base values for every result except Updated, which gets this feature's own code
      // 69872 and text.
      base.GetResultValues( result, out resultId, out defaultText, out resultType );
      if (result == UpdateParameterResultEnum.Updated)
      {
        resultId = 69872;
        defaultText = "Circuit lengths updated";
      }
    }


    /// <summary>
    /// Trace helper that writes each path's ids joined by semicolons. pathIndex is raised before
    /// the line is written, so paths are numbered from 1.
    /// </summary>
    private void Trace( List<List<ElementId>> pathsCircuitElementIds )
    {
      using (new MTraceFunc( MethodInfo.GetCurrentMethod() ))
      {
        if (pathsCircuitElementIds == null)
        {
          MTrace.WriteLine(
            MTrace.Error, String.Format( "ERROR: pathsCircuitElementIds is null." ) );
          return;
        }
        MTrace.WriteLine(
          MTrace.Note, String.Format( "Number of circuit paths: {0}", pathsCircuitElementIds.Count ) );
        int pathIndex = 0;

        StringBuilder sb = new StringBuilder();
        foreach (List<ElementId> circuitElementIds in pathsCircuitElementIds)
        {
          if (circuitElementIds == null)
          {
            MTrace.WriteLine(
              MTrace.Error, String.Format( "ERROR: Circuit element path is null. The position in the paths list: {0}", pathIndex ) );
          }
          pathIndex++;
          sb.Clear();
          int elementIndex = 0;
          foreach (ElementId circuitElementId in circuitElementIds)
          {
            sb.Append( circuitElementId.ValueToStr() );
            // No separator follows the last id, so the ids 10, 11 and 12 print as 10; 11; 12.
            if (elementIndex < circuitElementIds.Count - 1)
            {
              sb.Append( "; " );
            }
            elementIndex++;
          }
          MTrace.WriteLine(
            MTrace.Note, String.Format( "Circuit path #{0}: Number of circuit elements: {1}, Circuit element ids: {2}", pathIndex, circuitElementIds.Count, sb.ToString() ) );
        }
      }
    }


    /// <summary>
    /// Trace helper that lists in one line the circuit elements that lie on no wire path.
    /// </summary>
    private void Trace( Element circuitElement, List<ElementId> circuitElementIdsWithoutPath )
    {
      using (new MTraceFunc( MethodInfo.GetCurrentMethod() ))
      {
        if (circuitElementIdsWithoutPath == null)
        {
          MTrace.WriteLine(
            MTrace.Error, String.Format( "ERROR: circuitElementIdsWithoutPath is null." ) );
          return;
        }

        MTrace.WriteLine(
          MTrace.Note, String.Format( "Number of circuit elements without path: {0}", circuitElementIdsWithoutPath.Count ) );
        int elementIndex = 0;
        StringBuilder sb = new StringBuilder();
        foreach (ElementId circuitElementId in circuitElementIdsWithoutPath)
        {
          if (circuitElementId == null)
          {
            MTrace.WriteLine(
              MTrace.Error, String.Format( "ERROR: Circuit element id is null. The position in the circuit element list: {0}", elementIndex ) );
          }
          sb.Append( circuitElementId.ToString() );
          if (elementIndex < circuitElementIdsWithoutPath.Count - 1)
          {
            sb.Append( "; " );
          }
          elementIndex++;
        }

        MTrace.WriteLine(
          MTrace.Note, String.Format( "Circuit Id: {0}: Circuit element ids: {1}",
          circuitElement.Id.GetValue(), sb.ToString() ) );
      }
    }


    // pathsCircuitElementIds contains all different paths of each circuit element [The first index(row index) = the path index][The second index (column index) = the element index].
    // circuitElementIdsWithoutPath conntains all elements which are not on the wire path. This list has to be handled as system separately, because there is
    // no information on their ordered connections. Actually an element can be connected to multiple already paired elements. Multiple similar paths will 
    // be created from such elements.
    private bool GetCircuitElementPaths( Element elem,
                                         ref List<List<ElementId>> pathsCircuitElementIds,
                                         ref Element circuitElementWithCablePacketConnection,
                                         ref List<CRevElement> circuitElements )
    {
      string errorText;
      string echoText;
      string logText;

      // A fresh CRevProjectCircuit supplies the element list and the cable packet element written
      // back through the ref parameters; the incoming path list is replaced, not extended.
      ElectricalSystem circuit = elem as ElectricalSystem;
      CRevProjectCircuit revCircuit = new CRevProjectCircuit( circuit );

      circuitElements = revCircuit.elements;
      circuitElementWithCablePacketConnection = revCircuit.elementWithCablePacketConnection;
      pathsCircuitElementIds = new List<List<ElementId>>();
      // Each path is an ordered list of element ids, which FindLongestCircuitElementPath measures
      // pair by pair.
      GettingCircuitElementPathsResult result =
        revCircuit.getCircuitElementPathsFromCablePacketOwningDevice( ref pathsCircuitElementIds );
      if (result == GettingCircuitElementPathsResult.Success)
      {
        MTrace.WriteLine(
          MTrace.Note, String.Format( "Getting circuit wire paths succeeded. Circuit id: {0}.", elem.Id.GetValue() ) );
      }
      else
      {
        MTrace.WriteLine(
          MTrace.Error, String.Format( "ERROR: Getting circuit wire paths failed. Circuit id: {0}.", elem.Id.GetValue() ) );
        // Every result other than success throws, so the method returns true only on success.
        // NoCablePacket and ClosedLoop map to their own codes 69810 and 69812; any other result
        // becomes the generic code 62736 with different flags.
        switch (result)
        {
          case GettingCircuitElementPathsResult.NoCablePacket:
            echoText = "Circuit has not got a cable packet connection or a supply cable.";
            logText = echoText + " Circuit id: {0}.";
            errorText = String.Format( logText, elem.Id.GetValue() );
            throw new UpdateParametersInvalidOperationException( echoText, errorText, false, false, true, MTrace.Error, true, 69810, CRevResultMessage.ResultType.ERROR );
          case GettingCircuitElementPathsResult.ClosedLoop:
            echoText = "Circuit contains closed wire route loops.";
            logText = echoText + " Circuit id: {0}.";
            errorText = String.Format( logText, elem.Id.GetValue() );
            throw new UpdateParametersInvalidOperationException( echoText, errorText, false, false, true, MTrace.Error, true, 69812, CRevResultMessage.ResultType.ERROR );
          default:
            echoText = "Unregognized error while getting circuit wire paths.";
            logText = echoText + " Circuit id: {0}.";
            errorText = String.Format( logText, elem.Id.GetValue() );
            throw new UpdateParametersInvalidOperationException( echoText, errorText, true, true, true, MTrace.Error, true, 62736, CRevResultMessage.ResultType.ERROR );
        }
      }
      return true;
    }


    /// <summary>
    /// Collects the circuit elements that lie on no path. Example: paths [A, B, C] and [A, D] with
    /// circuit elements A to E leave only E. With no paths at all, every circuit element is
    /// returned.
    /// </summary>
    private bool GetCircuitElementsWithoutPath( Element elem, List<List<ElementId>> pathsCircuitElementIds,
                                                out List<ElementId> circuitElementIdsWithoutPath )
    {
      ElectricalSystem circuit = elem as ElectricalSystem;
      // Builds its own CRevProjectCircuit instead of reusing the one from GetCircuitElementPaths,
      // and reads the element list again.
      CRevProjectCircuit revCircuit = new CRevProjectCircuit( circuit );
      circuitElementIdsWithoutPath = new List<ElementId>();

      List<CRevElement> circuitElements = revCircuit.elements;

      List<ElementId> uniqueElementIds;
      GetUniqueElementIds( pathsCircuitElementIds, out uniqueElementIds );

      foreach (CRevElement element in circuitElements)
      {
        if (!uniqueElementIds.Contains( element.ElemID ))
        {
          circuitElementIdsWithoutPath.Add( element.ElemID );
        }
      }
      return true;
    }


    /// <summary>
    /// Flattens the paths into one list, keeping the order in which ids are first seen and dropping
    /// repeats: [A, B] and [A, C] give A, B, C. Each List.Contains check scans the list, so the
    /// cost grows quadratically with the number of ids.
    /// </summary>
    private bool GetUniqueElementIds( List<List<ElementId>> pathsCircuitElementIds,
                                      out List<ElementId> uniqueElementIds )
    {
      uniqueElementIds = new List<ElementId>();
      foreach (List<ElementId> path in pathsCircuitElementIds)
      {
        foreach (ElementId elementId in path)
        {
          if (!uniqueElementIds.Contains( elementId ))
          {
            uniqueElementIds.Add( elementId );
          }
        }
      }
      return true;
    }


    /// <summary>
    /// Measures each path as the sum of the average wire route lengths between neighbouring
    /// elements and keeps the longest in longestPathLength, which can only grow from its incoming
    /// value. Lengths are in millimetres, as GetCableLength reads them.
    /// </summary>
    private bool FindLongestCircuitElementPath( Element elem, List<List<ElementId>> pathsCircuitElementIds,
                                                ref double longestPathLength, ref CRevOperationResult operationResult
                                              )
    {
      string message;
      int pathIndex = 0;
      int longestPathIndex = -1;
      foreach (List<ElementId> path in pathsCircuitElementIds)
      {
        // Raised before use, so path numbers in traces start at 1; longestPathIndex stays -1 when
        // no path beats the incoming value.
        pathIndex++;
        int elementIndex = 0;
        double pathLength = 0;

        foreach (ElementId elementId in path)
        {
          // The last element has no successor, so a path of n elements gives n - 1 pairs and a
          // path of one element adds nothing.
          if (elementIndex < path.Count - 1)
          {
            Element currentCircuitElement = Document.GetElement( elementId );
            Element nextCircuitElement = Document.GetElement( path[elementIndex + 1] );
            List<Element> wires = new List<Element>();
            int numberOfWireRoutes = 0;
            Element finalToElement = nextCircuitElement;
            GetWires( elem, currentCircuitElement, nextCircuitElement, ref wires, ref numberOfWireRoutes, finalToElement,
                      pathIndex, ref operationResult );

            // Wire route(s) between currentCircuitElement and nextCircuitElement
            double wireRouteDistance = 0;
            foreach (Element wireElement in wires)
            {
              double wireLength = 0;
              GetCableLength( elem, wireElement, ref wireLength );
              wireRouteDistance += wireLength;
            }
            // All wires of all parallel routes are summed and divided by the route count, which
            // gives the mean route length. Example: two routes with wires of 3000 mm and 3400 mm
            // give 3200 mm. GetWires throws when the count is below 1, so this division never
            // divides by zero.
            wireRouteDistance /= numberOfWireRoutes;
            message = String.Format( "Circuit id: {0}: Circuit path #{1}: Circuit element id #1: {2}; Circuit element id #2 {3}, Wire route length [mm]: {4:F1}",
              elem.Id.GetValue(), pathIndex, currentCircuitElement.Id.GetValue(), nextCircuitElement.Id.GetValue(), wireRouteDistance );
            MTrace.WriteLine(
              MTrace.Note, message );

            pathLength += wireRouteDistance;
          }
          elementIndex++;
        }
        // The comparison is strictly greater, so among paths of equal length the first one keeps
        // the index.
        if (pathLength > longestPathLength)
        {
          longestPathLength = pathLength;
          longestPathIndex = pathIndex;
        }
      }

      message = String.Format( "Circuit id: {0}: Circuit longest path index: {1}, Circuit longest path length [mm]: {2:F1}.",
        elem.Id.GetValue(), longestPathIndex, longestPathLength );
      MTrace.WriteLine(
        MTrace.Note, message );

      return true;
    }


    /// <summary>
    /// Estimates unwired elements by their orthogonal distance from the circuit's entry element.
    /// The entry element is the one with a cable packet connection or, if there is none, the one
    /// with a supply cable; if neither exists, the result stays 0.
    /// </summary>
    private bool FindLongestCircuitElementOrthogonalLength( Element elem, List<ElementId> circuitElementIdsWithoutPath,
                                                            ref double longestOrthogonalLength )
    {
      // Reset here, so the caller's value does not carry over.
      longestOrthogonalLength = 0;
      string message;

      ElectricalSystem circuit = elem as ElectricalSystem;
      CRevProjectCircuit revCircuit = new CRevProjectCircuit( circuit );
      Element cablePacket = revCircuit.elementWithCablePacketConnection;
      if (cablePacket == null)
      {
        cablePacket = revCircuit.elementWithSupplyCable;
      }

      if (cablePacket != null)
      {
        CRevElement revCablePacket = new CRevElement( cablePacket );
        foreach (ElementId circuitElementId in circuitElementIdsWithoutPath)
        {
          // The entry element is not measured against itself.
          if (circuitElementId != cablePacket.Id)
          {
            CRevElement revCircuitElement = new CRevElement( Document, circuitElementId );
            double orthDistance = CRevCablePacket.getOrthoDistance( revCablePacket, revCircuitElement, false );
            // The distance is treated as Revit internal units and converted to millimetres, the
            // unit of the wire lengths it is later compared with.
            double orthDistanceFromFeet = UnitUtils.ConvertFromInternalUnits( orthDistance, UnitTypeId.Millimeters );

            // Longest branch length
            if (orthDistanceFromFeet > longestOrthogonalLength)
            {
              longestOrthogonalLength = orthDistanceFromFeet;
            }

            message = String.Format( "Circuit id: {0}: Circuit entering element id: {1}; Circuit element id: {2}, Orthogonal distance [mm]: {3:F1}",
              elem.Id.GetValue(), cablePacket.Id.GetValue(), circuitElementId.GetValue(), orthDistanceFromFeet );
            MTrace.WriteLine(
              MTrace.Note, message );
          }
        }
      }

      message = String.Format( "Circuit id: {0}: Longest orthogonal distance [mm]: {1:F1}.",
        elem.Id.GetValue(), longestOrthogonalLength );
      MTrace.WriteLine(
        MTrace.Note, message );

      return true;
    }


    /// <summary>
    /// Finds the wires between two neighbouring path elements and counts their routes. A failed
    /// lookup, a null or empty wire list, or a route count below 1 each throw an internal error.
    /// More than one route only adds a warning, and the caller then averages over the routes.
    /// </summary>
    private bool GetWires( Element elem, Element currentCircuitElement, Element nextCircuitElement,
                           ref List<Element> wires, ref int numberOfWireRoutes, Element finalToElement,
                           int pathIndex, ref CRevOperationResult operationResult )
    {
      string errorText;
      string echoText;
      string logText;

      bool result = CRevWire.getWiresBetweenElements( currentCircuitElement, nextCircuitElement, null,
        ref wires,
        ref numberOfWireRoutes,
        finalToElement );
      if (result == false)
      {
        echoText = "Getting wires between circuit elements failed.";
        logText = echoText + " Circuit id: {0}: Circuit element ids: {1}; {2}.";
        errorText = String.Format( logText, elem.Id.GetValue(), currentCircuitElement.Id.GetValue(), nextCircuitElement.Id.GetValue() );
        throw new UpdateParametersInvalidOperationException( echoText, errorText,
          true, true, true, MTrace.Error, true, 62736, CRevResultMessage.ResultType.ERROR );
      }
      if(wires == null || numberOfWireRoutes < 1 || wires.Count < 1)
      {
        echoText = "The list of connecting wires is null or empty.";
        logText = echoText + " Circuit id: {0}: Circuit element ids: {1}; {2}.";
        errorText = String.Format( logText, elem.Id.GetValue(), currentCircuitElement.Id.GetValue(), nextCircuitElement.Id.GetValue() );
        throw new UpdateParametersInvalidOperationException( echoText, errorText,
          true, true, true, MTrace.Error, true, 62736, CRevResultMessage.ResultType.ERROR );
      }

      string message = String.Format( "Circuit id: {0}: Circuit path #{1}: Circuit element id #1: {2}; Circuit element id #2 {3}, Number of wire routes: {4}, Number of wires: {5}",
        elem.Id.GetValue(), pathIndex, currentCircuitElement.Id.GetValue(), nextCircuitElement.Id.GetValue(), numberOfWireRoutes, wires.Count );
      MTrace.WriteLine(
        MTrace.Note, message );

      if (numberOfWireRoutes > 1)
      {
        echoText = "Circuit contains neighboring elements connected with multiple wire routes.";
        logText = echoText + " Circuit id: {0}: Circuit element ids: {1}; {2}.";
        errorText = String.Format( logText, elem.Id.GetValue(), currentCircuitElement.Id.GetValue(), nextCircuitElement.Id.GetValue() );
        MTrace.WriteLine(
          MTrace.Warning, errorText );
        // The warning is localized with code 69814 but recorded with code -1.
        operationResult.addResultMessage( CRevString.localStr( 69814, echoText ), -1, CRevResultMessage.ResultType.WARNING, elem );
      }
      return true;
    }


    /// <summary>
    /// Reads a wire's MC Cable Length in millimetres into wireLength. A failed read throws an
    /// internal error, which ends the work on the whole circuit in the caller's loop.
    /// </summary>
    private bool GetCableLength( Element elem, Element wireElement, ref double wireLength )
    {
      string errorText;
      string echoText;
      string logText;

      // Wire length [mm].
      bool result = CElementParameters.tryGetValue( wireElement, MCWireFields.MCCableLength, ref wireLength, UnitTypeId.Millimeters );
      if (result == false)
      {
        echoText = "Getting value for parameter MC Cable Length failed.";
        logText = echoText + " Circuit id: {0}: Wire id: {1}.";
        errorText = String.Format( logText, elem.Id.GetValue(), wireElement.Id.GetValue() );
        throw new UpdateParametersInvalidOperationException( echoText, errorText,
          true, true, true, MTrace.Error, true, 62736, CRevResultMessage.ResultType.ERROR );
      }

      return true;
    }


    /// <summary>
    /// Stores MC Longest Branch Length as supply cable length plus longest branch plus additional
    /// branch length, all in millimetres despite the FromFeet names. Example: 2000 + 15400.5 + 500
    /// gives 17900.5. Read failures throw; a failed write is handled here and returns false.
    /// </summary>
    private bool SetLongestBranchLength( ElectricalSystem circuit, double longestPathLength, string transactionName,
                                         ref CRevOperationResult operationResult )
    {
      bool result = true;
      string errorText;
      string echoText;
      string logText;

      // Length of the wire route from the supply cable device to the most distant device [mm].
      double longestPathLengthFromFeet = longestPathLength;

      // Supply cable length.
      double supplyCableLengthFromFeet = 0;
      result = CElementParameters.tryGetValue( circuit, MCElectFields.MCSupplyCableLength, ref supplyCableLengthFromFeet, UnitTypeId.Millimeters );
      if (result == false)
      {
        echoText = "Getting value for parameter MC Supply Cable Length failed.";
        logText = echoText + " Circuit id: {0}.";
        errorText = String.Format( logText, circuit.Id.GetValue() );
        throw new UpdateParametersInvalidOperationException( echoText, errorText,
          true, true, true, MTrace.Error, true, 62736, CRevResultMessage.ResultType.ERROR );
      }

      // Additional branch length.
      double additionalBranchLengthFromFeet = 0;
      // The field read here is MCElectFields.MCCableLength, the one bound to circuits in
      // UpdateElements; its error text calls it MC Additional Branch Length.
      result = CElementParameters.tryGetValue( circuit, MCElectFields.MCCableLength, ref additionalBranchLengthFromFeet, UnitTypeId.Millimeters );
      if (result == false)
      {
        echoText = "Getting value for parameter MC Additional Branch Length failed.";
        logText = echoText + " Circuit id: {0}.";
        errorText = String.Format( logText, circuit.Id.GetValue() );
        throw new UpdateParametersInvalidOperationException( echoText, errorText,
          true, true, true, MTrace.Error, true, 62736, CRevResultMessage.ResultType.ERROR );
      }

      double longestBranchLength = supplyCableLengthFromFeet + longestPathLengthFromFeet + additionalBranchLengthFromFeet;

      logText = String.Format( "Circuit id: {0}: MC Longest Branch Length = MC Supply Cable Length + longest branch + MC Additional Branch Length = {1:F1} + {2:F1} + {3:F1} = {4:F1}",
        circuit.Id.GetValue(), supplyCableLengthFromFeet,
        longestPathLengthFromFeet, additionalBranchLengthFromFeet, longestBranchLength );
      MTrace.WriteLine(
        MTrace.Note, logText );

      // Each circuit gets its own transaction inside the caller's group, so a failed write rolls
      // back only this circuit.
      using (Transaction trans = new Transaction( Document, transactionName ))
      {
        trans.Start();
        try
        {
          result = CElementParameters.setValue( circuit, MCElectFields.MCLongestBranchLength, longestBranchLength, UnitTypeId.Millimeters );
          if (result == false)
          {
            echoText = "Setting value for parameter MC Longest Branch Length failed.";
            logText = echoText + " Circuit id: {0}.";
            errorText = String.Format( logText, circuit.Id.GetValue() );
            MTrace.WriteLine(
              MTrace.Error, error + errorText );
            operationResult.addResultMessage( CRevString.localStr( 62736, "Internal error" ), 62736, CRevResultMessage.ResultType.ERROR, circuit );

            // Write Revit journal
            string exceptionMessage = transactionName + " " + errorText;
            WriteJournalException( exceptionMessage );

            trans.RollBack();
            result = false;
          }
          else
          {
            // UpdatedCount and the success message are recorded before Commit.
            UpdatedCount++;
            echoText = "Updating longest branch length succeeded.";
            logText = echoText + " Circuit id: {0}.";
            errorText = String.Format( logText, circuit.Id.GetValue() );
            MTrace.WriteLine(
              MTrace.Note, errorText );
            operationResult.addResultMessage( CRevString.localStr( 69816, echoText ), 69816, CRevResultMessage.ResultType.SUCCESS, circuit );
            trans.Commit();
            result = true;
          }
        }
        catch (Exception exception)
        {
          operationResult.addResultMessage( CRevString.localStr( 62736, "Internal error" ), 62736, CRevResultMessage.ResultType.ERROR, circuit );
          MTrace.WriteLine(
            MTrace.Error, String.Format( transactionName + ": Exception: {0}.", exception.Message ) );

          // Write Revit journal
          string exceptionMessage = transactionName + " " + exception.GetType().Namespace + "::" +
                                    exception.GetType().Name + "\n\r" +
                                    exception.Message;
          WriteJournalException( exceptionMessage );

          result = false;
        }
        finally
        {
          // Rolls back when the transaction is still reported as started, as after an exception
          // thrown between Start and the commit or rollback above.
          if (trans.HasStarted())
          {
            trans.RollBack();
          }
        }
      }

      return result;
    }


    private bool NotifyAboutIncompleteWiringInCircuit( ElectricalSystem circuit, ref CRevOperationResult operationResult )
    {

      // Adds the incomplete wiring warning 69866 to the circuit; the circuit is wrapped in a
      // CRevElement and that wrapper's element is passed on.
      CRevElement revSystem = new CRevElement( circuit );
      operationResult.addResultMessage( CRevString.localStr( 69866, "The wiring of the circuit is incomplete. Orthogonal lengths between circuit devices are used." ),
        69866, CRevResultMessage.ResultType.WARNING, revSystem.element );

      return true;
    }

  }
}
