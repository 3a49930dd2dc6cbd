/*
 * Compares the riser diagram already drawn in the active view with the current electrical networks
 * of the panels saved in that view, and lets the user apply each difference. Do loads the saved
 * settings and sorts the view's detail components into symbols and wire lines. Each symbol starts
 * in schematicElementsInDiagram as a Delete entry. The panel, circuit and device walk then marks
 * matches as Exist, adds Insert or Update entries, and a modeless dialog lists them. The dialog's
 * callbacks, ExecuteAction and UpdateAll, run the actions inside one transaction group that OK
 * keeps and Cancel rolls back. The overrides read currentExecutingItem, so ExecuteAction must set
 * it before any drawing starts.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Electrical.Element;
using Welvidor.BelviLix.Electrical.RiserDiagram;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Geometry;
using Welvidor.RevitCommonUtils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Generic;
using Welvidor.WPFAPI.Views.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Welvidor.BelviLix.Features.Common
{
	/// <summary>
	/// Uses the inherited settings, drawing and link helpers of RiserDiagram, and adds the
	/// comparison and per-item update logic on top of them.
	/// </summary>
	public class UpdateRiserDiagram : RiserDiagram
	{
		/// <summary>
		/// Keyed by the unique id of the linked electrical element (panel, circuit or device), or
		/// by the symbol's own unique id when it has no link. A suffix of "_2" marks a second entry
		/// for an element whose existing symbol does not fit, so one element can need both a Delete
		/// and an Insert row.
		/// </summary>
		Dictionary<string, RiserDiagramSchematicElementData> schematicElementsInDiagram;
		/// <summary>
		/// Keyed by the linked circuit unique id of each linked wire line (supply line). Item2
		/// holds the element id strings of the schematic panels found at the line's ends, and there
		/// are at most two of them.
		/// </summary>
		Dictionary<string, Tuple<FamilyInstance, List<string>>> schematicCircuitsDrawnInDiagram;
		/// <summary>
		/// Row chosen in the dialog. It is set by ExecuteAction and read by the insert methods and
		/// by both overrides.
		/// </summary>
		RiserDiagramSchematicElementData currentExecutingItem;
		/// <summary>
		/// Lazily filled and null until first needed. It holds the integer id values of the
		/// elements hosting an independent tag in the view, and duplicates are harmless because
		/// only Contains is used on it.
		/// </summary>
		List<long> tagHostSchematicDevies;
		/// <summary>
		/// Filled only for Installation_ProcessDiagram. It maps each new device entry to the ids of
		/// its similar instances, or to null, until CollectSchematicDevicesToUpdateLink decides
		/// whether the device reuses an orphan symbol or becomes an insert.
		/// </summary>
		Dictionary<RiserDiagramSchematicElementData, List<string>> newLeadDevicesOfObjectTypeGroups;
		List<SimpleItemVM<Element>> errorMessages;
		/// <summary>
		/// Text note unique id to a flag that turns true once the note has been paired with a
		/// symbol. This keeps one note from counting for two devices.
		/// </summary>
		Dictionary<string, bool> textBoxesInSchematicDiagram;
		/// <summary>
		/// Caches the text note search margin per circuit unique id, so each circuit's symbols are
		/// measured only once.
		/// </summary>
		Dictionary<string, double> textNoteOffsetOfDrawnSchematicCircuitDevices;

		#region constructor
		/// <summary>
		/// The four lazily built fields start null on purpose, because their getters test for null
		/// before filling them.
		/// </summary>
		public UpdateRiserDiagram( UIApplication uiApp ) : base( uiApp )
		{
			results = new CRevOperationResult();
			schematicElementsInDiagram = new Dictionary<string, RiserDiagramSchematicElementData>();
			schematicCircuitsDrawnInDiagram = new Dictionary<string, Tuple<FamilyInstance, List<string>>>();
			errorMessages = new List<SimpleItemVM<Element>>();
			textBoxesInSchematicDiagram = null;
			tagHostSchematicDevies = null;
			newLeadDevicesOfObjectTypeGroups = null;
			textNoteOffsetOfDrawnSchematicCircuitDevices = null;
		}
		#endregion


		#region override method
		/// <summary>
		/// The order of calls matters. The settings must be loaded before comparing, because the
		/// walk reads settings and IsELVDiagram, and Read must run on every entry before the dialog
		/// shows them. Returns false only when settings can't be loaded. An empty view still
		/// returns true and shows no dialog.
		/// </summary>
		public override bool Do()
		{
			MTrace.WriteLine( MTrace.Note, "Start: Update Schematic Diagram" );
			// Fails when there is no active view, when the view has no saved diagram flag, when
			// InitSettings fails, or when no panel list was saved.
			if ( !LoadDrawingSettings( out IEnumerable<string> panels ) )
			{
				MTrace.WriteLine( MTrace.Error, "No saved schematic settings" );
				CRevUIUtils.errMsg( 75902, CRevString.localStr( 75902, "No saved schematic settings. Please run the wanted schematic diagram first." ) );
				return false;
			}
			CollectSchematicElementsInDiagram();
			CollectDifferenceBetweenElectricalNetWorksAndSchematicNetworks( panels );
			SetDialogVisibleInfo();
			CheckLinkValidityOnNewInserts();
			ShowWDialog();
			MTrace.WriteLine( MTrace.Note, "End: Update Schematic Diagram" );
			return true;
		}

		/// <summary>
		/// Chooses how devices are decorated for the row being executed. Panel inserts get the
		/// panel decorators, and every other action gets the circuit decorator built around the
		/// row's electrical element. In this file it is only called for ELV diagrams.
		/// </summary>
		protected override IDiagram GetDeviceDecorator( Diagram diagram )
		{
			if ( currentExecutingItem.Action == RiserDiagramUpdateActions.InsertMainPanel )
			{
				return new DiagramDeviceDecorator( diagram, settings );
			}
			else if ( currentExecutingItem.Action == RiserDiagramUpdateActions.InsertSubPanel )
			{
				return new DiagramDeviceDecoratorForSubPanel( diagram, settings );
			}
			else
			{
				return new DiagramDeviceDecoratorForCircuit( diagram, settings, currentExecutingItem.ElectricalElement );
			}
		}

		/// <summary>
		/// Narrows symbol collection to what the current row will draw. For a sub panel insert, the
		/// parent panel's own circuits are skipped. For a circuit insert, only the devices on that
		/// one circuit are collected. Any other action collects every circuit of the panel.
		/// </summary>
		protected override void CollectSchematicSymbolToCircuits( ElectricalPanel electricalPanel, ref List<ElementId> failedProducts )
		{
			if ( electricalPanel == null ) return;
			// InsertSubPanel rows are always built with a parent panel, which this comparison
			// relies on.
			if ( currentExecutingItem.Action == RiserDiagramUpdateActions.InsertSubPanel && electricalPanel.Instance.Id == currentExecutingItem.ParentPanel.Instance.Id )
			{
				return;
			}
			if ( currentExecutingItem.Action == RiserDiagramUpdateActions.InsertCircuit )
			{
				// When the circuit is not among this panel's circuits, nothing is collected and
				// failedProducts stays unchanged.
				if ( !electricalPanel.ConnectedDevicesByCircuits.TryGetValue( currentExecutingItem.ElectricalElement.Id, out List<ElectricalDevice> devices ) )
				{
					return;
				}
				CollectSchematicSymbolToCircuit( devices, ref failedProducts );
			}
			else
			{
				CollectSchematicSymbolToCircuits( electricalPanel.ConnectedDevicesByCircuits, ref failedProducts );
			}
		}
		#endregion


		#region Display setting
		/// <summary>
		/// Rebuilds the drawing settings from values stored on the active view, so the update uses
		/// the same options as the first drawing. The panels output stays null on every failure
		/// path.
		/// </summary>
		bool LoadDrawingSettings( out IEnumerable<string> panels )
		{
			MTrace.WriteLine( MTrace.Note, "Start: Load settings" );
			panels = null;
			if ( Document.ActiveView == null )
			{
				return false;
			}
			CRevElementSettings viewSettings = new CRevElementSettings( Document.ActiveView );
			string isELVDiagramStr = viewSettings.value( RDDialogSettings.IsELVDiagram.ToString() );
			if ( string.IsNullOrEmpty( isELVDiagramStr ) )
			{
				return false;
			}
			// Only an exact match with bool.TrueString ("True") selects ELV. Any other non-empty
			// value means a non-ELV diagram.
			IsELVDiagram = isELVDiagramStr == bool.TrueString ? true : false;
			// The view models are set up before the view settings are loaded, and
			// symbolSelectionVM is handed to InitSettings.
			symbolSelectionVM = new RDSymbolSelectionVM(new List<SimpleItemVM>(), new List<SimpleItemVM>());
			riserDiagramVM = new RiserDiagramVM( FetchSchematicDiagramTypes(), IsELVDiagram );
			LoadViewSettings( viewSettings );
			if ( !InitSettings( symbolSelectionVM ) )
			{
				return false;
			}
			SetDrawingSettings();
			// Runs after SetDrawingSettings so that floor separation is switched off whatever the
			// saved settings held.
			SetMandatarySetting();
			panels = GetSelectedPanelNames( viewSettings );
			if ( panels == null ) return false;
			MTrace.WriteLine( MTrace.Note, "End: Load settings" );
			return true;
		}


		/// <summary>
		/// Splits the saved list on ';', drops empty pieces and collapses duplicates. For example
		/// "a;;b;a" gives {a, b}. Returns null when nothing is left. The pieces are used later as
		/// unique ids for Document.GetElement.
		/// </summary>
		HashSet<string> GetSelectedPanelNames( CRevElementSettings settings )
		{
			if ( settings == null ) return null;
			string panelsidsStr = settings.value( RDDialogSettings.ELVSelectedPanels.ToString() );
			if ( string.IsNullOrEmpty( panelsidsStr ) )
			{
				return null;
			}
			HashSet<string> panelids = new HashSet<string>();
			string[] parts = panelsidsStr.Split( ';' );
			foreach ( string panelid in parts )
			{
				if ( !string.IsNullOrEmpty( panelid ) )
				{
					panelids.Add( panelid );
				}
			}
			if ( panelids.Count < 1 ) return null;
			return panelids;
		}

		void SetMandatarySetting()
		{
			settings.IsSeperatedToFloors = false;
			seperatePanelsByFloor = false;
		}
		#endregion


		#region Collect information comparing existing schematic diagram to what desired one
		/// <summary>
		/// Must run before the network comparison, because the comparison looks up drawn symbols
		/// and supply lines in the dictionaries filled here.
		/// </summary>
		void CollectSchematicElementsInDiagram()
		{
			IDictionary<string, FamilyInstance> supplyLines = GetSchematicElementsInDiagram( out List<FamilyInstance> branchLines );
			// With no symbols found, the branch and supply line mapping is skipped, so
			// schematicCircuitsDrawnInDiagram stays empty and every circuit will look undrawn.
			if ( schematicElementsInDiagram.Count < 1 ) return;
			Dictionary<string, List<string>> schemDevicesConnectedToBranchLine = MapBranchLinesAndSchematicDevices( branchLines );
			MapSupplyLinesAndSchematicElements( supplyLines, schemDevicesConnectedToBranchLine );
		}


		/// <summary>
		/// Sorts the detail components of the active view into four groups by whether they are wire
		/// lines and whether they carry a link id. Unlinked wire lines are branch lines. Linked
		/// wire lines are supply lines, keyed by the link's unique id. Linked symbols go in under
		/// the link's unique id. Unlinked symbols go in under their own unique id and are also
		/// reported. Returns null with branchLines null when the view has none of these components.
		/// </summary>
		Dictionary<string, FamilyInstance> GetSchematicElementsInDiagram( out List<FamilyInstance> branchLines )
		{
			MTrace.WriteLine( MTrace.Note, "Collect already existing schematic elements in the view" );
			IEnumerable<Element> foundInstances = ElementIter.ElementInstances( Document, new List<BuiltInCategory> { BuiltInCategory.OST_DetailComponents }, Document.ActiveView.Id );
			if ( !foundInstances.Any() )
			{
				branchLines = null;
				return null;
			}
			branchLines = new List<FamilyInstance>();
			Dictionary<string, FamilyInstance> supplylines = new Dictionary<string, FamilyInstance>();
			foreach ( Element per in foundInstances )
			{
				FamilyInstance fi = per as FamilyInstance;
				if ( fi == null || fi.Symbol == null ) continue;
				ObjectId linkId = CRevSchematicUtils.linkIdFromElement( per );
				CElementParameters ceParameters = new CElementParameters( fi.Symbol );
				if ( SchematicInstallation.IsWireLineType( ceParameters ) )
				{
					if ( linkId.IsEmpty )
					{
						branchLines.Add( fi );
					}
					else
					{
						// When two lines carry the same link, the first one found is kept.
						if ( !supplylines.ContainsKey( linkId.UniqueId ) )
						{
							supplylines.Add( linkId.UniqueId, fi );
						}
					}
				}
				else
				{
					if ( linkId.IsEmpty )
					{
						if ( !schematicElementsInDiagram.ContainsKey( per.UniqueId ) )
						{
							// Delete is the default. Any symbol that the later walk does not match
							// to a model element stays a Delete row.
							schematicElementsInDiagram.Add( per.UniqueId, new RiserDiagramSchematicElementData( fi, RiserDiagramUpdateActions.Delete ) );
						}
						errorMessages.Add( new SimpleItemVM<Element>( fi.Name, CRevString.localStr( 75903, "No linked element data saved" ), per ) );
					}
					else
					{
						if ( !schematicElementsInDiagram.ContainsKey( linkId.UniqueId ) )
						{
							schematicElementsInDiagram.Add( linkId.UniqueId, new RiserDiagramSchematicElementData( fi, RiserDiagramUpdateActions.Delete ) );
						}
					}
				}
			}
			return supplylines;
		}


		/// <summary>
		/// Map branch lines and schematic devices, which are connected to built network 
		/// </summary>
		/// <param name="branchLines">List of the branch lines from model</param>
		/// <returns>Branch line and schematic device connection map</returns>
		Dictionary<string, List<string>> MapBranchLinesAndSchematicDevices( IEnumerable<FamilyInstance> branchLines )
		{
			MTrace.WriteLine( MTrace.Note, "Map branch lines and schematic devices" );
			if ( branchLines == null ) return null;
			if ( !branchLines.Any() ) return null;
			Dictionary<string, List<string>> schemDevicesConnectedToBranchLine = new Dictionary<string, List<string>>();
			foreach ( FamilyInstance branchLine in branchLines )
			{
				// Lines without a curve location have no ends to test, so they are skipped.
				if ( !( branchLine.Location is LocationCurve curve ) ) continue;
				XYZ end0 = curve.Curve.GetEndPoint( 0 );
				XYZ end1 = curve.Curve.GetEndPoint( 1 );
				if ( !GetEndsConnectedSchematicDevices( end0, end1, schemDevicesConnectedToBranchLine, out string firstEndSchemDevice, out string lastEndSchemDevice ) )
				{
					continue;
				}
				List<Tuple<string, string>> elementsConnectedBranchLine = new List<Tuple<string, string>>();
				// At least one end is not on a device, so the other branch line under that end is
				// used as the neighbour, and the current line is kept as an intermediate node.
				if ( firstEndSchemDevice == null || lastEndSchemDevice == null )
				{
					if ( firstEndSchemDevice == null )
					{
						firstEndSchemDevice = GetBranchlineOnPoint( end0, branchLine.Id.ToString(), branchLines );
					}
					if ( lastEndSchemDevice == null )
					{
						lastEndSchemDevice = GetBranchlineOnPoint( end1, branchLine.Id.ToString(), branchLines );
					}
					// Leaves the line out of the map when an end touches neither a device nor
					// another branch line.
					if ( firstEndSchemDevice == null || lastEndSchemDevice == null ) continue;
					elementsConnectedBranchLine.Add( Tuple.Create( firstEndSchemDevice, branchLine.Id.ToString() ) );
					elementsConnectedBranchLine.Add( Tuple.Create( branchLine.Id.ToString(), firstEndSchemDevice ) );
					elementsConnectedBranchLine.Add( Tuple.Create( lastEndSchemDevice, branchLine.Id.ToString() ) );
					elementsConnectedBranchLine.Add( Tuple.Create( branchLine.Id.ToString(), lastEndSchemDevice ) );
				}
				else
				{
					elementsConnectedBranchLine.Add( Tuple.Create( firstEndSchemDevice, lastEndSchemDevice ) );
					elementsConnectedBranchLine.Add( Tuple.Create( lastEndSchemDevice, firstEndSchemDevice ) );
				}
				foreach ( var schemDevice in elementsConnectedBranchLine )
				{
					if ( !schemDevicesConnectedToBranchLine.ContainsKey( schemDevice.Item1 ) )
					{
						schemDevicesConnectedToBranchLine.Add( schemDevice.Item1, new List<string>( 2 ) { schemDevice.Item2 } );
					}
					else
					{
						if ( !schemDevicesConnectedToBranchLine[schemDevice.Item1].Contains( schemDevice.Item2 ) )
						{
							schemDevicesConnectedToBranchLine[schemDevice.Item1].Add( schemDevice.Item2 );
						}
					}
				}
			}
			return schemDevicesConnectedToBranchLine;
		}


		/// <summary>
		/// Searches the symbols for those whose view bounding box contains an end, using a
		/// tolerance of twice DefaultExtraGap. The first end is tested before the last, so a symbol
		/// covering both ends counts only as the first. Symbols that already have two neighbours in
		/// the map being built are skipped. This makes the result depend on the order of the branch
		/// lines.
		/// </summary>
		bool GetEndsConnectedSchematicDevices( XYZ firstEnd, XYZ lastEnd, Dictionary<string, List<string>> filtedElements, out string firstEndElement, out string lastEndElement )
		{
			firstEndElement = null;
			lastEndElement = null;
			// Missing input returns true with both outputs null, so the caller falls back to
			// searching for adjoining branch lines.
			if ( firstEnd == null ) return true;
			if ( lastEnd == null ) return true;
			if ( filtedElements == null ) return true;
			foreach ( var elem in schematicElementsInDiagram )
			{
				if ( filtedElements.ContainsKey( elem.Key ) && filtedElements[elem.Key].Count == 2 ) continue;
				BoundingBox boundingBox = new BoundingBox( elem.Value.SchematicElement.get_BoundingBox( Document.ActiveView ) );
				if ( boundingBox.IsPointInBoundingBoxXY( firstEnd, SchematicDevice.DefaultExtraGap() * 2 ) )
				{
					firstEndElement = elem.Key;
				}
				else if ( boundingBox.IsPointInBoundingBoxXY( lastEnd, SchematicDevice.DefaultExtraGap() * 2 ) )
				{
					lastEndElement = elem.Key;
				}
				else
				{
					continue;
				}
				if ( IsSchematicPanel( elem.Value.SchematicElement ) )
				{
					// Returns false as soon as a matched end is a schematic panel, so the caller
					// drops this branch line entirely.
					return false;
				}
				if ( firstEndElement != null && lastEndElement != null )
				{
					return true;
				}
			}
			return true;
		}


		/// <summary>
		/// Registers every supply line under its circuit and finds up to two symbols whose boxes
		/// contain either end of the line. Each of them records the circuit. A panel is noted in
		/// the circuit's Item2, and a device spreads the circuit along the branch line network to
		/// every device reachable from it.
		/// </summary>
		void MapSupplyLinesAndSchematicElements( IDictionary<string, FamilyInstance> supplyLines, Dictionary<string, List<string>> schemDevicesConnectedToBranchLine )
		{
			MTrace.WriteLine( MTrace.Note, "Map supply lines and schematic elements" );
			if ( supplyLines == null ) return;
			foreach ( var supplyLine in supplyLines )
			{
				// The keys come from a dictionary, so each supply line is added only once here.
				schematicCircuitsDrawnInDiagram.Add( supplyLine.Key, Tuple.Create( supplyLine.Value, new List<string>( 2 ) ) );
				List<string> linkedSchematicElements = new List<string>( 2 );
				foreach ( var schematicElement in schematicElementsInDiagram )
				{
					// A supply line without a curve location ends the scan with no linked symbols.
					// The line stays registered but has no ends attached.
					if ( !( supplyLine.Value.Location is LocationCurve supplyLineLocationCurve ) ) break;
					BoundingBox boundingBox = new BoundingBox( schematicElement.Value.SchematicElement.get_BoundingBox( Document.ActiveView ) );
					if ( boundingBox.IsPointInBoundingBoxXY( supplyLineLocationCurve.Curve.GetEndPoint( 0 ), SchematicDevice.DefaultExtraGap() * 2 )
						|| boundingBox.IsPointInBoundingBoxXY( supplyLineLocationCurve.Curve.GetEndPoint( 1 ), SchematicDevice.DefaultExtraGap() * 2 ) )
					{
						linkedSchematicElements.Add( schematicElement.Key );
						if ( linkedSchematicElements.Count == 2 ) break;
					}
				}
				foreach ( string element in linkedSchematicElements )
				{
					if ( !schematicElementsInDiagram.TryGetValue( element, out RiserDiagramSchematicElementData data ) )
					{
						continue;
					}
					if ( !data.LinkedSchematicCircuits.ContainsKey( supplyLine.Key ) )
					{
						data.LinkedSchematicCircuits.Add( supplyLine.Key, supplyLine.Value );
					}
					if ( IsSchematicPanel( data.SchematicElement ) )
					{
						schematicCircuitsDrawnInDiagram[supplyLine.Key].Item2.Add( data.SchematicElement.Id.ToString() );
					}
					else
					{
						MapCircuitAndSchematicDevices( element, null, supplyLine, schemDevicesConnectedToBranchLine );
					}
				}
			}
		}


		/// <summary>
		/// Depth-first walk from a device along the neighbour map, recording the circuit on each
		/// symbol it reaches. deviceToAvoidapping is the node just left, which keeps the walk from
		/// stepping straight back. Branch line nodes are keyed by element id strings, not unique
		/// ids, so they have no entry and the walk passes through them without recording anything.
		/// </summary>
		void MapCircuitAndSchematicDevices( string firstSchemDevice, string deviceToAvoidapping, KeyValuePair<string, FamilyInstance> circuitdata, Dictionary<string, List<string>> schemDevicesConnectedToBranchLine )
		{
			if ( firstSchemDevice == null ) return;
			if ( schemDevicesConnectedToBranchLine == null ) return;
			if ( !schemDevicesConnectedToBranchLine.ContainsKey( firstSchemDevice ) ) return;
			foreach ( string secondSchemDevice in schemDevicesConnectedToBranchLine[firstSchemDevice] )
			{
				// A neighbour that has no map entry ends the walk from this node, including any
				// neighbours left to visit.
				if ( !schemDevicesConnectedToBranchLine.ContainsKey( secondSchemDevice ) ) return;
				if ( string.IsNullOrEmpty( deviceToAvoidapping ) || !string.Equals( deviceToAvoidapping, secondSchemDevice ) )
				{
					if ( schematicElementsInDiagram.TryGetValue( secondSchemDevice, out RiserDiagramSchematicElementData data ) && !data.LinkedSchematicCircuits.ContainsKey( circuitdata.Key ) )
					{
						data.LinkedSchematicCircuits.Add( circuitdata.Key, circuitdata.Value );
					}
					MapCircuitAndSchematicDevices( secondSchemDevice, firstSchemDevice, circuitdata, schemDevicesConnectedToBranchLine );
				}
			}
		}


		/// <summary>
		/// Returns the id string of the first branch line, other than elementToAvoid, whose view
		/// box contains the point. It uses the single-argument box test, without the doubled gap
		/// tolerance used for symbols.
		/// </summary>
		string GetBranchlineOnPoint( XYZ point, string elementToAvoid, IEnumerable<FamilyInstance> branchLines )
		{
			if ( branchLines == null ) return null;
			if ( point == null ) return null;
			if ( string.IsNullOrEmpty( elementToAvoid ) ) return null;
			foreach ( var branchLine in branchLines )
			{
				if ( string.Equals( branchLine.Id.ToString(), elementToAvoid ) ) continue;
				var boundingBox = new BoundingBox( branchLine.get_BoundingBox( Document.ActiveView ) );
				if ( boundingBox.IsPointInBoundingBoxXY( point ) )
				{
					return branchLine.Id.ToString();
				}
			}
			return null;
		}


		/// <summary>
		/// A symbol counts as a panel when its instance has a parameter named "L2D".
		/// </summary>
		bool IsSchematicPanel( FamilyInstance schematicElement )
		{
			if ( schematicElement == null ) return false;
			return schematicElement.LookupParameter( "L2D" ) != null;
		}


		/// <summary>
		/// Walks each saved panel that still exists, is a panel, is the right kind of main panel
		/// for this diagram type and is allowed by the network builder. A panel with a drawn symbol
		/// becomes Exist, and one without becomes InsertMainPanel. Each panel's sub panels,
		/// circuits and devices are then checked. The orphan symbol reuse step runs last, once
		/// every Delete entry is known.
		/// </summary>
		void CollectDifferenceBetweenElectricalNetWorksAndSchematicNetworks( IEnumerable<string> panels )
		{
			MTrace.WriteLine( MTrace.Note, "Compare electrical circuit networks and already drawn schematic networks" );
			if ( panels == null ) return;
			foreach ( string id in panels )
			{
				if ( string.IsNullOrEmpty( id ) ) continue;
				Element panel = Document.GetElement( id );
				if ( panel == null ) continue;
				if ( !ElectricalPanel.IsElectricalPanel( panel ) ) continue;
				ElectricalPanel panelData = new ElectricalPanel( panel );
				if ( ( !IsELVDiagram && !panelData.IsMainPanel ) || ( IsELVDiagram && !panelData.IsELVMainPanel ) )
				{
					continue;
				}
				if ( !SchematicNetworkBuilder.IsAllowForNetWork( panelData, settings ) )
				{
					continue;
				}
				if ( schematicElementsInDiagram.TryGetValue( id, out RiserDiagramSchematicElementData data ) )
				{
					data.ElectricalElement = panel;
					data.Action = RiserDiagramUpdateActions.Exist;
				}
				else
				{
					// A new main panel has no symbol, so CheckPanel gets null. Its children then
					// add no separate insert rows, because they are drawn together with the panel.
					data = new RiserDiagramSchematicElementData( panel, null, null, RiserDiagramUpdateActions.InsertMainPanel );
					schematicElementsInDiagram.Add( panel.UniqueId, data );
				}
				CheckPanel( panelData, data.SchematicElement );
			}
			CollectSchematicDevicesToUpdateLink();
		}

		/// <summary>
		/// Sub panels are always checked. Circuits and devices are checked only when the integer
		/// value of ELVDiagramType is above 1.
		/// </summary>
		void CheckPanel( ElectricalPanel parentPanel, FamilyInstance schematicParentPanel )
		{
			CheckSubPanels( parentPanel, schematicParentPanel );
			if ( (int)settings.ELVDiagramType > 1 )
			{
				CheckCircuits( parentPanel, schematicParentPanel );
			}
		}

		/// <summary>
		/// For each allowed sub panel, a drawn symbol is validated against its feeding circuit. An
		/// undrawn sub panel gets an InsertSubPanel row only when the parent's symbol exists. The
		/// recursion goes on with the sub panel's symbol, or with null, so children of undrawn
		/// panels add no rows.
		/// </summary>
		void CheckSubPanels( ElectricalPanel parentPanel, FamilyInstance schematicParentPanel )
		{
			if ( parentPanel == null ) return;
			if ( parentPanel.SubPanels == null ) return;
			foreach ( ElectricalPanel subPanel in parentPanel.SubPanels )
			{
				if ( !ShematicPanelNetwork.IsAllowToAddPanel( parentPanel, subPanel ) )
				{
					continue;
				}
				FamilyInstance schematicSubPanel;
				if ( schematicElementsInDiagram.TryGetValue( subPanel.Instance.UniqueId, out RiserDiagramSchematicElementData data ) )
				{
					data.ElectricalElement = subPanel.Instance;
					data.ParentPanel = parentPanel;
					CheckSchematicSubPanel( data, subPanel, parentPanel, schematicParentPanel, out schematicSubPanel );
				}
				else
				{
					if ( schematicParentPanel != null )
					{
						schematicElementsInDiagram.Add( subPanel.Instance.UniqueId, new RiserDiagramSchematicElementData( subPanel.Instance, parentPanel, schematicParentPanel, RiserDiagramUpdateActions.InsertSubPanel ) );
					}
					schematicSubPanel = null;
				}
				CheckPanel( subPanel, schematicSubPanel );
			}
		}


		/// <summary>
		/// A drawn sub panel symbol is accepted only if it is attached to the supply line of the
		/// sub panel's own circuit. When the parent is drawn, that supply line must also end on the
		/// parent's symbol. When the parent is undrawn, the line must touch at most one panel. If
		/// these tests fail and a parent symbol exists, a second InsertSubPanel row is added under
		/// the "_2" key, and the old symbol stays a Delete row.
		/// </summary>
		void CheckSchematicSubPanel( RiserDiagramSchematicElementData data, ElectricalPanel subPanel, ElectricalPanel parentPanel, FamilyInstance schematicParentPanel, out FamilyInstance schematicSubPanel )
		{
			schematicSubPanel = null;
			if ( data == null ) return;
			if ( subPanel == null ) return;
			if ( parentPanel == null ) return;
			if ( !data.LinkedSchematicCircuits.Keys.Contains( subPanel.Circuit.UniqueId ) )
			{
				if ( schematicParentPanel != null )
				{
					schematicElementsInDiagram.Add( subPanel.Instance.UniqueId + "_2", new RiserDiagramSchematicElementData( subPanel.Instance, parentPanel, schematicParentPanel, RiserDiagramUpdateActions.InsertSubPanel ) );
				}
				return;
			}
			if ( schematicParentPanel == null )
			{
				// The key is present because every LinkedSchematicCircuits key was taken from a
				// supply line registered in this dictionary.
				var supplyLineData = schematicCircuitsDrawnInDiagram[subPanel.Circuit.UniqueId];
				if ( supplyLineData.Item2.Count > 1 ) return;
				data.Action = RiserDiagramUpdateActions.Exist;
				schematicSubPanel = data.SchematicElement;
				return;
			}
			if ( schematicCircuitsDrawnInDiagram[subPanel.Circuit.UniqueId].Item2.Contains( schematicParentPanel.Id.ToString() ) )
			{
				data.Action = RiserDiagramUpdateActions.Exist;
				schematicSubPanel = data.SchematicElement;
			}
			else
			{
				schematicElementsInDiagram.Add( subPanel.Instance.UniqueId + "_2", new RiserDiagramSchematicElementData( subPanel.Instance, parentPanel, schematicParentPanel, RiserDiagramUpdateActions.InsertSubPanel ) );
			}
		}


		/// <summary>
		/// Compares each circuit of the panel with the drawn supply lines. An undrawn circuit, or
		/// one whose line does not reach the parent's symbol, becomes InsertCircuit, but only when
		/// the parent is drawn. When the parent is undrawn, a drawn circuit whose line touches any
		/// panel is skipped. All other drawn circuits go on to the device check.
		/// </summary>
		void CheckCircuits( ElectricalPanel parentPanel, FamilyInstance schematicParentPanel )
		{
			if ( parentPanel == null ) return;
			if ( parentPanel.ConnectedDevicesByCircuits.Count == 0 ) return;
			foreach ( ElementId circuitId in parentPanel.ConnectedDevicesByCircuits.Keys )
			{
				Element circuit = UiDocument.Document.GetElement( circuitId );
				if ( circuit == null ) continue;
				if ( !schematicCircuitsDrawnInDiagram.ContainsKey( circuit.UniqueId ) )
				{
					if ( schematicParentPanel != null )
					{
						schematicElementsInDiagram.Add( circuit.UniqueId, new RiserDiagramSchematicElementData( circuit, parentPanel, schematicParentPanel, RiserDiagramUpdateActions.InsertCircuit ) );
					}
				}
				else
				{
					if ( schematicParentPanel == null )
					{
						if ( schematicCircuitsDrawnInDiagram[circuit.UniqueId].Item2.Count > 0 )
						{
							continue;
						}
					}
					else
					{
						if ( !schematicCircuitsDrawnInDiagram[circuit.UniqueId].Item2.Contains( schematicParentPanel.Id.ToString() ) )
						{
							schematicElementsInDiagram.Add( circuit.UniqueId, new RiserDiagramSchematicElementData( circuit, parentPanel, schematicParentPanel, RiserDiagramUpdateActions.InsertCircuit ) );
							continue;
						}
					}
					CheckDevices( parentPanel, schematicParentPanel, circuit, parentPanel.ConnectedDevicesByCircuits[circuitId] );
				}
			}
		}


		/// <summary>
		/// Filters the circuit's devices by the layout options, which also returns the similar
		/// counts per type id and the similar instance ids per type id string. Every device whose
		/// change needs the circuit's attention is gathered into one UpdateCircuit row stored under
		/// the circuit's unique id. A null result means the device groups must be rebuilt, and a
		/// non-null result is a symbol whose paired text note must be rewritten.
		/// </summary>
		void CheckDevices( ElectricalPanel parentPanel, Element schematicParentPanel, Element circuit, List<ElectricalDevice> devices )
		{
			Dictionary<long, int> familySymbols = new Dictionary<long, int>();
			IEnumerable<ElectricalDevice> su = SchematicDeviceNetwork.CollectInstancesByLayoutOptions( devices, settings, ref familySymbols, out Dictionary<string, List<string>> collectSimilar );
			if ( su == null ) return;
			RiserDiagramSchematicElementData newData = null;
			foreach ( var electricalDevice in su )
			{
				RiserDiagramSchematicElementData resultData = CheckDevice( parentPanel, schematicParentPanel, circuit, electricalDevice, familySymbols, collectSimilar, out bool updateCircuitDevicegroups );
				if ( updateCircuitDevicegroups )
				{
					if ( newData == null )
					{
						newData = new RiserDiagramSchematicElementData( circuit, parentPanel, schematicParentPanel, RiserDiagramUpdateActions.UpdateCircuit );
						if ( schematicCircuitsDrawnInDiagram.TryGetValue( circuit.UniqueId, out Tuple<FamilyInstance, List<string>> supplyLineData ) )
						{
							newData.LinkedSchematicCircuits.Add( circuit.UniqueId, supplyLineData.Item1 );
						}
					}
					if ( resultData == null )
					{
						if ( !newData.IsUpdateDevicegroups )
						{
							newData.IsUpdateDevicegroups = true;
						}
					}
					else
					{
						if ( newData.SchematicDevicesToUpdateSimilarCount == null )
						{
							newData.SchematicDevicesToUpdateSimilarCount = new List<RiserDiagramSchematicElementData>();
						}
						newData.SchematicDevicesToUpdateSimilarCount.Add( resultData );
					}
				}
			}
			if ( newData != null )
			{
				schematicElementsInDiagram.Add( circuit.UniqueId, newData );
			}
		}


		/// <summary>
		/// A device that already has a symbol is handed to CheckSchematicDevice. Otherwise a new
		/// InsertDevice row is made with the similar count for its type, or 0 if the type is
		/// absent, and it is attached to the circuit's drawn supply line if one exists. Process
		/// diagrams hold the new row back in newLeadDevicesOfObjectTypeGroups so it can reuse an
		/// orphan symbol. New devices return null with updateCircuit false.
		/// </summary>
		RiserDiagramSchematicElementData CheckDevice( ElectricalPanel parentPanel, Element schematicParentPanel, Element circuit, ElectricalDevice electricalDevice, Dictionary<long, int> familySymbols, Dictionary<string, List<string>> collectSimilar, out bool updateCircuit )
		{
			RiserDiagramSchematicElementData resultData;
			if ( schematicElementsInDiagram.TryGetValue( electricalDevice.Instance.UniqueId, out RiserDiagramSchematicElementData data ) )
			{
				resultData = CheckSchematicDevice( data, parentPanel, schematicParentPanel, circuit, electricalDevice, familySymbols, collectSimilar, out updateCircuit );
			}
			else
			{
				updateCircuit = false;
				if ( circuit == null ) return null;
				RiserDiagramSchematicElementData deviceData;
				if ( familySymbols != null && familySymbols.TryGetValue( ElemId.GetValue( electricalDevice.Instance.Symbol.Id ), out int numberOfSimilar ) )
				{
					deviceData = new RiserDiagramSchematicElementData( electricalDevice, parentPanel, schematicParentPanel, circuit, numberOfSimilar, RiserDiagramUpdateActions.InsertDevice );
				}
				else
				{
					deviceData = new RiserDiagramSchematicElementData( electricalDevice, parentPanel, schematicParentPanel, circuit, 0, RiserDiagramUpdateActions.InsertDevice );
				}
				if ( schematicCircuitsDrawnInDiagram.TryGetValue( circuit.UniqueId, out Tuple<FamilyInstance, List<string>> supplyLineData ) )
				{
					FamilyInstance supplyLine = supplyLineData.Item1;
					deviceData.LinkedSchematicCircuits.Add( circuit.UniqueId, supplyLine );
				}
				if ( settings.ELVDiagramType != TypeOfELVSchematic.Installation_ProcessDiagram )
				{
					schematicElementsInDiagram.Add( electricalDevice.Instance.UniqueId, deviceData );
				}
				else
				{
					if ( newLeadDevicesOfObjectTypeGroups == null )
					{
						newLeadDevicesOfObjectTypeGroups = new Dictionary<RiserDiagramSchematicElementData, List<string>>();
					}
					if ( collectSimilar != null && collectSimilar.TryGetValue( electricalDevice.Instance.Symbol.Id.ToString(), out List<string> similarElements ) )
					{
						newLeadDevicesOfObjectTypeGroups.Add( deviceData, similarElements );
					}
					else
					{
						newLeadDevicesOfObjectTypeGroups.Add( deviceData, null );
					}
				}
				resultData = null;
			}
			return resultData;
		}


		/// <summary>
		/// Updates the row of a device that already has a symbol. A symbol not attached to this
		/// circuit gets a new InsertDevice row under "_2". Otherwise the row becomes Exist, unless
		/// this is a process diagram showing device counts whose count has changed. In that case
		/// the row is handed over to the circuit, and the result is the row itself when a paired
		/// text note was found, or null when the device groups need updating.
		/// </summary>
		RiserDiagramSchematicElementData CheckSchematicDevice( RiserDiagramSchematicElementData data, ElectricalPanel parentPanel, Element schematicParentPanel, Element circuit, ElectricalDevice electricalDevice, Dictionary<long, int> familySymbols, Dictionary<string, List<string>> collectSimilar, out bool updateCircuit )
		{
			if ( data == null )
			{
				updateCircuit = false;
				return null;
			}
			if ( circuit == null )
			{
				updateCircuit = false;
				return null;
			}
			if ( electricalDevice == null )
			{
				updateCircuit = false;
				return null;
			}
			if ( familySymbols == null || !familySymbols.TryGetValue( ElemId.GetValue( electricalDevice.Instance.Symbol.Id ), out int numberOfSimilar ) )
			{
				numberOfSimilar = 0;
			}
			if ( !data.LinkedSchematicCircuits.ContainsKey( circuit.UniqueId ) )
			{
				RiserDiagramSchematicElementData deviceData = new RiserDiagramSchematicElementData( electricalDevice, parentPanel, schematicParentPanel, circuit, numberOfSimilar, RiserDiagramUpdateActions.InsertDevice );
				if ( schematicCircuitsDrawnInDiagram.TryGetValue( circuit.UniqueId, out Tuple<FamilyInstance, List<string>> supplyLiseData ) )
				{
					deviceData.LinkedSchematicCircuits.Add( circuit.UniqueId, supplyLiseData.Item1 );
				}
				schematicElementsInDiagram.Add( electricalDevice.Instance.UniqueId + "_2", deviceData );
				updateCircuit = false;
				return null;
			}
			data.ElectricalElement = electricalDevice.Instance;
			data.NumberOfSimilar = numberOfSimilar;
			if ( settings.ELVDiagramType != TypeOfELVSchematic.Installation_ProcessDiagram || !settings.ShowNumberOfDevices )
			{
				data.Action = RiserDiagramUpdateActions.Exist;
				updateCircuit = false;
				return null;
			}
			if ( !IsUpdateSimilarCount( electricalDevice, data.SchematicElement, collectSimilar, out TextNote pairedTextNote ) )
			{
				data.Action = RiserDiagramUpdateActions.Exist;
				updateCircuit = false;
				return null;
			}
			// NotDefined matches no case in GetChangedElements, so the row is neither listed nor
			// counted. Its change is carried out through the circuit's UpdateCircuit row.
			data.Action = RiserDiagramUpdateActions.NotDefined;
			updateCircuit = true;
			if ( pairedTextNote == null ) return null;
			data.PairedTextNote = pairedTextNote;
			return data;
		}

		/// <summary>
		/// For process diagrams, tries to give each new lead device an orphan symbol that is still
		/// marked Delete, instead of drawing a new one. The first matching symbol takes the
		/// device's data and becomes an UpdateLink row, and the new device row is dropped. The
		/// Delete rows are copied to a list first because the loop adds entries to the dictionary.
		/// </summary>
		void CollectSchematicDevicesToUpdateLink()
		{
			if ( settings.ELVDiagramType != TypeOfELVSchematic.Installation_ProcessDiagram )
			{
				return;
			}
			if ( newLeadDevicesOfObjectTypeGroups == null )
			{
				return;
			}
			List<RiserDiagramSchematicElementData> dummydata = schematicElementsInDiagram.Values.Where( item => item.Action == RiserDiagramUpdateActions.Delete ).ToList();
			foreach ( var item in newLeadDevicesOfObjectTypeGroups )
			{
				RiserDiagramSchematicElementData newDeviceData = item.Key;
				foreach ( RiserDiagramSchematicElementData linkableDevice in dummydata )
				{
					// An earlier lead device may already have claimed this symbol, so each orphan
					// is reused at most once.
					if ( linkableDevice.Action != RiserDiagramUpdateActions.Delete )
					{
						continue;
					}
					if ( linkableDevice.SchematicElement == null )
					{
						continue;
					}
					if ( IsElectricalDeviceAndSchematicDeviceInSameGroup( newDeviceData, linkableDevice, item.Value, out bool isUpdateCircuitDevicegroup ) )
					{
						linkableDevice.ElectricalElementAsElecDevice = newDeviceData.ElectricalElementAsElecDevice;
						linkableDevice.Circuit = newDeviceData.Circuit;
						linkableDevice.ParentPanel = newDeviceData.ParentPanel;
						linkableDevice.NumberOfSimilar = newDeviceData.NumberOfSimilar;
						linkableDevice.Action = RiserDiagramUpdateActions.UpdateLink;
						if ( isUpdateCircuitDevicegroup && newDeviceData.Circuit != null )
						{
							// The device group of the circuit needs rebuilding, and no row for the
							// circuit existed when the match was made, so one is created here.
							RiserDiagramSchematicElementData circuitData = new RiserDiagramSchematicElementData( newDeviceData.Circuit, newDeviceData.ParentPanel, newDeviceData.ParentPanelSymbolElement, RiserDiagramUpdateActions.UpdateCircuit );
							if ( schematicCircuitsDrawnInDiagram.TryGetValue( newDeviceData.Circuit.UniqueId, out Tuple<FamilyInstance, List<string>> supplyLineData ) )
							{
								circuitData.LinkedSchematicCircuits.Add( newDeviceData.Circuit.UniqueId, supplyLineData.Item1 );
							}
							circuitData.IsUpdateDevicegroups = true;
							schematicElementsInDiagram.Add( newDeviceData.Circuit.UniqueId, circuitData );
						}
						newDeviceData.InUse = false;
						break;
					}
				}
				if ( newDeviceData.InUse )
				{
					// No orphan matched, so the new device becomes an ordinary InsertDevice row
					// under its own unique id.
					schematicElementsInDiagram.Add( newDeviceData.ElectricalElementAsElecDevice.Instance.UniqueId, newDeviceData );
				}
			}
		}


		/// <summary>
		/// A symbol matches a new device when it is attached to the same circuit's supply line and
		/// its type is the schematic symbol chosen for the device's product. The out flag asks for
		/// a new circuit row only when counts are shown, the count has changed, the symbol hosts a
		/// tag so device groups decide the change, and no row for the circuit exists yet.
		/// </summary>
		bool IsElectricalDeviceAndSchematicDeviceInSameGroup( RiserDiagramSchematicElementData deviceData, RiserDiagramSchematicElementData schematicDeviceData, List<string> similarTypeDevices, out bool isUpdateCircuitDevicegroup )
		{
			if ( deviceData == null )
			{
				isUpdateCircuitDevicegroup = false;
				return false;
			}
			if ( deviceData.Circuit == null )
			{
				isUpdateCircuitDevicegroup = false;
				return false;
			}
			if ( deviceData.ElectricalElementAsElecDevice == null )
			{
				isUpdateCircuitDevicegroup = false;
				return false;
			}
			if ( !schematicDeviceData.LinkedSchematicCircuits.ContainsKey( deviceData.Circuit.UniqueId ) )
			{
				isUpdateCircuitDevicegroup = false;
				return false;
			}
			FamilyInstance eleDeviceInstance = deviceData.ElectricalElementAsElecDevice.Instance;
			if ( !CollectSymbolByProduct( eleDeviceInstance ) )
			{
				isUpdateCircuitDevicegroup = false;
				return false;
			}
			if ( settings.SchematicSymbols.SymbolByProduct( eleDeviceInstance.Symbol.Id ).FamilySymbol.Id != schematicDeviceData.SchematicElement.Symbol.Id )
			{
				isUpdateCircuitDevicegroup = false;
				return false;
			}
			if ( !settings.ShowNumberOfDevices )
			{
				isUpdateCircuitDevicegroup = false;
				return true;
			}
			if ( !IsUpdateSimilarCount( deviceData.ElectricalElementAsElecDevice, schematicDeviceData.SchematicElement, similarTypeDevices, out TextNote pairedTextNote ) )
			{
				isUpdateCircuitDevicegroup = false;
				return true;
			}
			if ( pairedTextNote != null )
			{
				schematicDeviceData.PairedTextNote = pairedTextNote;
				isUpdateCircuitDevicegroup = false;
				return true;
			}
			// If the circuit already has an entry, its device group update is set on that entry
			// and no second UpdateCircuit entry is asked for; adding one under the same key would clash.
			if ( schematicElementsInDiagram.TryGetValue( deviceData.Circuit.UniqueId, out RiserDiagramSchematicElementData data ) )
			{
				if ( data.Action == RiserDiagramUpdateActions.UpdateCircuit )
				{
					data.IsUpdateDevicegroups = true;
				}
				isUpdateCircuitDevicegroup = false;
				return true;
			}
			isUpdateCircuitDevicegroup = true;
			return true;
		}

		/// <summary>
		/// Finds the similar instance list by the device type's id string. With no list, or no
		/// entry for the type, there is no count to compare, so it reports no change.
		/// </summary>
		bool IsUpdateSimilarCount( ElectricalDevice electricalDevice, FamilyInstance schematicDevice, Dictionary<string, List<string>> collectSimilar, out TextNote pairedTextNote )
		{
			if ( collectSimilar == null )
			{
				pairedTextNote = null;
				return false;
			}
			FamilyInstance instance = electricalDevice.ApiElement as FamilyInstance;
			if ( !collectSimilar.TryGetValue( instance.Symbol.Id.ToString(), out List<string> similarInstances ) )
			{
				pairedTextNote = null;
				return false;
			}
			return IsUpdateSimilarCount( electricalDevice, schematicDevice, similarInstances, out pairedTextNote );
		}

		/// <summary>
		/// A symbol hosting an independent tag is compared through the device groups. Any other
		/// symbol is compared through the text note beside it, searched with the circuit's offset
		/// margin.
		/// </summary>
		bool IsUpdateSimilarCount( ElectricalDevice electricalDevice, FamilyInstance schematicDevice, List<string> similarInstances, out TextNote pairedTextNote )
		{
			pairedTextNote = null;
			if ( electricalDevice == null ) return false;
			if ( schematicDevice == null ) return false;
			if ( similarInstances == null ) return false;
			if ( tagHostSchematicDevies == null )
			{
				tagHostSchematicDevies = GetSchematicDevicesWithPairedTag();
			}
			if ( tagHostSchematicDevies.Contains( ElemId.GetValue( schematicDevice.Id ) ) )
			{
				return IsUpdateDeviceGroup( electricalDevice.ApiElement, similarInstances );
			}
			return IsUpdatePairedTextBox( schematicDevice, similarInstances, GetTextNoteOffsetOfDrawnSchematicCircuitDevices( electricalDevice.Circuit.UniqueId ), out pairedTextNote );
		}

		/// <summary>
		/// The margin is the largest extent of the symbol types attached to the circuit, measured
		/// across the draw direction, plus DefaultExtraGap. For a +X direction (angle to BasisX
		/// below 0.0001) it uses |Max.Y|, otherwise |Min.X|. For example, symbols with Max.Y 0.5
		/// and 0.8 give 0.8 plus the gap. A circuit with no symbols caches 0.
		/// </summary>
		double GetTextNoteOffsetOfDrawnSchematicCircuitDevices( string circuituniqueId )
		{
			if ( string.IsNullOrEmpty( circuituniqueId ) ) return 0;
			if ( textNoteOffsetOfDrawnSchematicCircuitDevices == null )
			{
				textNoteOffsetOfDrawnSchematicCircuitDevices = new Dictionary<string, double>();
			}
			if ( textNoteOffsetOfDrawnSchematicCircuitDevices.ContainsKey( circuituniqueId ) )
			{
				return textNoteOffsetOfDrawnSchematicCircuitDevices[circuituniqueId];
			}
			double offset = 0;
			foreach ( RiserDiagramSchematicElementData schematicElement in schematicElementsInDiagram.Values )
			{
				if ( schematicElement.SchematicElement == null ) continue;
				if ( !schematicElement.LinkedSchematicCircuits.ContainsKey( circuituniqueId ) ) continue;
				if ( schematicElement.SchematicElement.Symbol == null ) continue;
				var boundingBox = schematicElement.SchematicElement.Symbol.get_BoundingBox( Document.ActiveView );
				double tmpOffset;
				if ( settings.DefaultDrawDirection.AngleTo( XYZ.BasisX ) < 0.0001 )
				{
					tmpOffset = Math.Abs( boundingBox.Max.Y ) + SchematicDevice.DefaultExtraGap();
				}
				else
				{
					tmpOffset = Math.Abs( boundingBox.Min.X ) + SchematicDevice.DefaultExtraGap();
				}
				if ( offset < tmpOffset )
				{
					offset = tmpOffset;
				}
			}
			textNoteOffsetOfDrawnSchematicCircuitDevices.Add( circuituniqueId, offset );
			return offset;
		}

		/// <summary>
		/// Collects the first tagged local element of each independent tag in the active view. Tags
		/// without a host are skipped.
		/// </summary>
		List<long> GetSchematicDevicesWithPairedTag()
		{
			FilteredElementCollector tagsInView = new FilteredElementCollector( Document, Document.ActiveView.Id );
			IList<Element> t = tagsInView.OfClass( typeof( IndependentTag ) ).ToElements();
			List<long> tagHostSchematicDevies = new List<long>();
			foreach ( var item in t )
			{
				IndependentTag indTag = (IndependentTag)item;
				ElementId tagHostId = indTag.GetFirstTaggedLocalElementId();
				if ( tagHostId == null ) continue;
				tagHostSchematicDevies.Add( ElemId.GetValue( tagHostId ) );
			}
			return tagHostSchematicDevies;
		}

		/// <summary>
		/// Reports a change when the device has no group, the group size differs, or any group
		/// member is missing from the similar list. For example, a group {a, b} against [a, b, c]
		/// differs in size and returns true, while the same members in any order return false.
		/// </summary>
		bool IsUpdateDeviceGroup( Element instance, List<string> similarInstances )
		{
			if ( instance == null ) return false;
			if ( similarInstances == null ) return false;
			ElementGroup group = settings.DeviceGroups.FindGroup( instance.UniqueId );
			if ( group == null )
			{
				return true;
			}
			if ( group.DeviceList.Count != similarInstances.Count )
			{
				return true;
			}
			foreach ( ElementGroupItem item in group.DeviceList )
			{
				if ( !similarInstances.Contains( item.UniqueId ) )
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Builds the text note map on first use. The first unclaimed note whose box intersects the
		/// symbol's box, within the margin plus DefaultExtraGap, is claimed even when its text
		/// already matches. The note is returned when its trimmed text differs from the similar
		/// count, so 3 similar instances against " 2 " returns true. When no note is close enough,
		/// an error row is added.
		/// </summary>
		bool IsUpdatePairedTextBox( FamilyInstance schematicDevice, List<string> similarInstances, double textNoteOffset, out TextNote pairedTextNote )
		{
			if ( textBoxesInSchematicDiagram == null )
			{
				textBoxesInSchematicDiagram = ElementIter.ElementInstances( Document, new List<BuiltInCategory> { BuiltInCategory.OST_TextNotes }, Document.ActiveView.Id ).ToDictionary( pi => pi.UniqueId, pi => false );
			}
			pairedTextNote = null;
			foreach ( string textNoteId in textBoxesInSchematicDiagram.Keys )
			{
				if ( textBoxesInSchematicDiagram[textNoteId] ) continue;
				Element textNote = Document.GetElement( textNoteId );
				if ( textNote == null ) continue;
				if ( !( textNote is TextNote textElement ) ) continue;
				var tmpBoundingbox = textNote.get_BoundingBox( Document.ActiveView );
				Outline textNoteOutline = new Outline( tmpBoundingbox.Min, tmpBoundingbox.Max );
				tmpBoundingbox = schematicDevice.get_BoundingBox( Document.ActiveView );
				Outline deviceoutline = new Outline( tmpBoundingbox.Min, tmpBoundingbox.Max );
				if ( deviceoutline.Intersects( textNoteOutline, textNoteOffset + SchematicDevice.DefaultExtraGap() ) )
				{
					textBoxesInSchematicDiagram[textNoteId] = true;
					if ( similarInstances.Count.ToString() != textElement.Text.Trim() )
					{
						pairedTextNote = textElement;
						return true;
					}
					return false;
				}
			}
			errorMessages.Add( new SimpleItemVM<Element>( schematicDevice.Name, CRevString.localStr( 75904, "No paired text note" ), schematicDevice ) );
			return false;
		}


		/// <summary>
		/// Every row must be read before the dialog shows it.
		/// </summary>
		void SetDialogVisibleInfo()
		{
			foreach ( RiserDiagramSchematicElementData data in schematicElementsInDiagram.Values )
			{
				data.Read();
			}
		}

		/// <summary>
		/// Checks each insert row's electrical element with CRevSchematicUtils.isLinkValid. When
		/// that returns true, an error row is added pointing at the parent panel's symbol, or at
		/// the device's supply line. The insert row itself stays in the list.
		/// </summary>
		void CheckLinkValidityOnNewInserts()
		{
			foreach ( RiserDiagramSchematicElementData data in schematicElementsInDiagram.Values )
			{
				Element testable = null;
				switch ( data.Action )
				{
					case RiserDiagramUpdateActions.InsertMainPanel:
					case RiserDiagramUpdateActions.InsertSubPanel:
					case RiserDiagramUpdateActions.InsertCircuit:
						testable = data.ElectricalElement;
						break;
					case RiserDiagramUpdateActions.InsertDevice:
						testable = data.ElectricalElementAsElecDevice.Instance;
						break;
				}
				if ( testable == null )
				{
					continue;
				}
				Element existLink = null;
				CRevSchematicUtils.SchematicLinkValidity linkValidity = CRevSchematicUtils.SchematicLinkValidity.linkValidityNoData;
				string existingLinkErrDescription = string.Empty;
				if ( CRevSchematicUtils.isLinkValid( testable, ref existLink, ref linkValidity, ref existingLinkErrDescription ) )
				{
					Element schamticSymbol = null;
					switch ( data.Action )
					{
						case RiserDiagramUpdateActions.InsertMainPanel:
						case RiserDiagramUpdateActions.InsertSubPanel:
						case RiserDiagramUpdateActions.InsertCircuit:
							schamticSymbol = data.ParentPanelSymbolElement;
							break;
						case RiserDiagramUpdateActions.InsertDevice:
							schamticSymbol = data.GetSchematicSupplyLine();
							break;
					}
					errorMessages.Add( new SimpleItemVM<Element>( data.ElementTypeName, CRevString.localStr( 75906, "The element is already linked to another schematic symbol" ), schamticSymbol ) );
				}
			}
		}



		/// <summary>
		/// The counts and the update-all flag are worked out first, then passed to the dialog.
		/// </summary>
		void ShowWDialog()
		{
			List<RiserDiagramSchematicElementData> changedElements = GetChangedElements( out int changedElementCount, out int unchangedElementCount, out bool IsAllowUpdateAll );
			ShowDialog( changedElements, changedElementCount, unchangedElementCount, IsAllowUpdateAll );
		}


		/// <summary>
		/// Shows nothing when the view held no symbols and the walk added no rows. The transaction
		/// group is started before the window opens, and the window's OK and Cancel callbacks
		/// either merge every action run meanwhile into one undo step or roll them all back. Both
		/// callbacks then return focus to Revit.
		/// </summary>
		void ShowDialog( List<RiserDiagramSchematicElementData> changedElements, int changedElementCount, int unchangedElementCount, bool IsAllowUpdateAll )
		{
			MTrace.WriteLine( MTrace.Note, "Show changes between electrical networks and already drawn schematic networks" );
			if ( schematicElementsInDiagram.Count < 1 ) return;
			using ( TransactionGroup transGroup = new TransactionGroup( Document, CRevString.localStr( 75900, "Update diagram" ) ) )
			{
				transGroup.Start();
				UpdateSchematicDiagramWindow dialog = new UpdateSchematicDiagramWindow();
				UpdateSchematicDiagramVM vm = new UpdateSchematicDiagramVM( changedElements, errorMessages, ExecuteAction, UpdateAll, changedElementCount, unchangedElementCount, IsAllowUpdateAll );
				Action exitAction = new Action( () =>
				{
					CRevUtil.setFocusToRevit();
					CRevUtil.sendEscToRevit();
				} );
				dialog.OkAction = ( o ) =>
				{
					transGroup.Assimilate();
					MTrace.WriteLine( MTrace.Note, "Actions done" );
					exitAction.Invoke();
				};
				dialog.CancelAction = ( o ) =>
				{
					transGroup.RollBack();
					exitAction.Invoke();
				};
				WindowManager.Instance.ShowModelessWindow( dialog, vm );
				CRevUtil.waitForWindow( dialog );
			}
		}

		/// <summary>
		/// Collects items for display list
		/// </summary>
		/// <returns>Items for the geometry changed list</returns>
		List<RiserDiagramSchematicElementData> GetChangedElements( out int changedSchematicElemCount, out int unchangedSchematicElemCount, out bool visibleUpdateItem )
		{
			changedSchematicElemCount = 0;
			unchangedSchematicElemCount = 0;
			visibleUpdateItem = false;
			List<RiserDiagramSchematicElementData> changedElements = new List<RiserDiagramSchematicElementData>();
			foreach ( RiserDiagramSchematicElementData data in schematicElementsInDiagram.Values )
			{
				switch ( data.Action )
				{
					case RiserDiagramUpdateActions.Exist:
						++unchangedSchematicElemCount;
						break;
					case RiserDiagramUpdateActions.UpdateCircuit:
					case RiserDiagramUpdateActions.UpdateLink:
						++changedSchematicElemCount;
						changedElements.Add( data );
						if ( !visibleUpdateItem )
						{
							visibleUpdateItem = true;
						}
						break;
					case RiserDiagramUpdateActions.Delete:
					case RiserDiagramUpdateActions.InsertMainPanel:
					case RiserDiagramUpdateActions.InsertSubPanel:
					case RiserDiagramUpdateActions.InsertCircuit:
					case RiserDiagramUpdateActions.InsertDevice:
						++changedSchematicElemCount;
						changedElements.Add( data );
						break;
				}
			}

			return changedElements;
		}


		#endregion


		#region Execution the required update action
		/// <summary>
		/// Runs one dialog row. Anything that is not a row object is ignored. Results are cleared
		/// so that each run reports only its own messages. Products left without a schematic symbol
		/// are reported afterwards. The row is disabled only on success, so a failed or cancelled
		/// action can be retried.
		/// </summary>
		void ExecuteAction( object obj )
		{
			currentExecutingItem = obj as RiserDiagramSchematicElementData;
			if ( currentExecutingItem == null ) return;
			results.Clear();
			List<ElementId> schmaticSymbolFailedProductIds = new List<ElementId>();
			bool executionSucceeded;
			switch ( currentExecutingItem.Action )
			{
				case RiserDiagramUpdateActions.InsertMainPanel:
					executionSucceeded = InsertMainPanelNetwork( ref schmaticSymbolFailedProductIds );
					break;
				case RiserDiagramUpdateActions.InsertSubPanel:
					executionSucceeded = InsertSubPanelNetWork( ref schmaticSymbolFailedProductIds );
					break;
				case RiserDiagramUpdateActions.InsertCircuit:
					executionSucceeded = InsertCircuitNetwork( ref schmaticSymbolFailedProductIds );
					break;
				case RiserDiagramUpdateActions.InsertDevice:
					executionSucceeded = InsertDevice( ref schmaticSymbolFailedProductIds );
					break;
				case RiserDiagramUpdateActions.UpdateCircuit:
					executionSucceeded = UpdateCircuit();
					break;
				case RiserDiagramUpdateActions.UpdateLink:
					executionSucceeded = UpdateLink( currentExecutingItem );
					break;
				case RiserDiagramUpdateActions.Delete:
					executionSucceeded = DeleteElement();
					break;
				default:
					executionSucceeded = false;
					break;
			}
			foreach ( var item in schmaticSymbolFailedProductIds )
			{
				Element product = Document.GetElement( item );
				results.addResultMessage( CRevString.localStr( 70534, "Schematic symbol not found for the product family:" ) + " " + product.Name + " ID : " + ElemId.ValueToStr( item ), 0, CRevResultMessage.ResultType.NORMAL_COMMENT, product );
			}
			if ( results.Count > 0 )
			{
				CRevResultReportView.show( UiApplication, results, true );
			}
			if ( executionSucceeded ) currentExecutingItem.IsEnabled = false;
		}

		/// <summary>
		/// The picked point becomes the main panel start. Cancelling the pick ends the insert
		/// before anything changes. Device groups are refreshed before building, so the network
		/// uses current groups. ELV diagrams must have every symbol loaded and get the device
		/// decorator, and all diagrams are then wrapped in the multi-network decorator before
		/// drawing.
		/// </summary>
		bool InsertMainPanelNetwork( ref List<ElementId> schmaticSymbolFailedProducts )
		{
			MTrace.WriteLine( MTrace.Note, "Start: Insert panel" );
			XYZ point = PickAPlace();
			if ( point == null )
			{
				return false;
			}
			settings.DefaultMainPanelStartX = point.X;
			settings.DefaultMainPanelStartY = point.Y;
			if ( currentExecutingItem == null ) return false;
			if ( currentExecutingItem.ElectricalElement == null ) return false;
			if ( !currentExecutingItem.ElectricalElement.IsValidObject ) return false;
			UpdateDeviceGroups( currentExecutingItem.ElectricalElement );

			ElectricalPanel panelData = new ElectricalPanel( currentExecutingItem.ElectricalElement );
			SchematicNetworkBuilder networkBuilder = new SchematicNetworkBuilder();
			ShematicPanelNetwork network = networkBuilder.Build( panelData, settings );
			if ( network == null )
			{
				return false;
			}
			Diagram diagram = new Diagram();
			diagram.AddFigure( network );
			if ( IsELVDiagram && !AllSchematicSymbolsLoaded( diagram, ref schmaticSymbolFailedProducts ) )
			{
				return false;
			}
			IDiagram deviceDecorator;
			if ( IsELVDiagram )
			{
				deviceDecorator = GetDeviceDecorator( diagram );
			}
			else
			{
				deviceDecorator = diagram;
			}
			IDiagram multiNwDecorator = new DiagramMultiNetworkDecorator( deviceDecorator, settings );
			DrawDiagram( multiNwDecorator );
			MTrace.WriteLine( MTrace.Note, "End: Insert panel" );
			return true;
		}


		/// <summary>
		/// Same steps as the main panel insert, except that the builder is given the sub panel
		/// element while Build receives the parent panel, and both must still be valid objects.
		/// </summary>
		bool InsertSubPanelNetWork( ref List<ElementId> schmaticSymbolFailedProducts )
		{
			MTrace.WriteLine( MTrace.Note, "Start: Insert sub panel" );
			XYZ point = PickAPlace();
			if ( point == null )
			{
				return false;
			}
			settings.DefaultMainPanelStartX = point.X;
			settings.DefaultMainPanelStartY = point.Y;
			if ( currentExecutingItem == null ) return false;
			if ( currentExecutingItem.ElectricalElement == null ) return false;
			if ( !currentExecutingItem.ElectricalElement.IsValidObject ) return false;
			if ( currentExecutingItem.ParentPanel == null ) return false;
			if ( !currentExecutingItem.ParentPanel.Instance.IsValidObject ) return false;
			UpdateDeviceGroups( currentExecutingItem.ElectricalElement );

			SchematicNetworkBuilderForSubPanel networkBuilder = new SchematicNetworkBuilderForSubPanel( currentExecutingItem.ElectricalElement );
			ShematicPanelNetwork network = networkBuilder.Build( currentExecutingItem.ParentPanel, settings );
			if ( network == null )
			{
				return false;
			}
			Diagram diagram = new Diagram();
			diagram.AddFigure( network );
			if ( IsELVDiagram && !AllSchematicSymbolsLoaded( diagram, ref schmaticSymbolFailedProducts ) )
			{
				return false;
			}
			IDiagram deviceDecorator;
			if ( IsELVDiagram )
			{
				deviceDecorator = GetDeviceDecorator( diagram );
			}
			else
			{
				deviceDecorator = diagram;
			}
			IDiagram multiNwDecorator = new DiagramMultiNetworkDecorator( deviceDecorator, settings );
			DrawDiagram( multiNwDecorator );
			MTrace.WriteLine( MTrace.Note, "End: Insert sub panel" );
			return true;
		}


		/// <summary>
		/// Same steps as the panel inserts, but the device groups are refreshed for the circuit,
		/// and the diagram is drawn without the multi-network decorator.
		/// </summary>
		bool InsertCircuitNetwork( ref List<ElementId> schmaticSymbolFailedProducts )
		{
			MTrace.WriteLine( MTrace.Note, "Start: Insert circuit" );
			XYZ point = PickAPlace();
			if ( point == null )
			{
				return false;
			}
			settings.DefaultMainPanelStartX = point.X;
			settings.DefaultMainPanelStartY = point.Y;
			if ( currentExecutingItem == null ) return false;
			if ( currentExecutingItem.ElectricalElement == null ) return false;
			if ( !currentExecutingItem.ElectricalElement.IsValidObject ) return false;
			if ( currentExecutingItem.ParentPanel == null ) return false;
			if ( !currentExecutingItem.ParentPanel.Instance.IsValidObject ) return false;
			UpdateDeviceGroups( currentExecutingItem.ElectricalElement as ElectricalSystem );

			SchematicNetworkBuilderForCircuit networkBuilder = new SchematicNetworkBuilderForCircuit();
			ShematicPanelNetwork network = networkBuilder.Build( currentExecutingItem.ParentPanel, settings );
			if ( network == null )
			{
				return false;
			}
			Diagram diagram = new Diagram();
			diagram.AddFigure( network );
			if ( IsELVDiagram && !AllSchematicSymbolsLoaded( diagram, ref schmaticSymbolFailedProducts ) )
			{
				return false;
			}
			IDiagram deviceDecorator;
			if ( IsELVDiagram )
			{
				deviceDecorator = GetDeviceDecorator( diagram );
			}
			else
			{
				deviceDecorator = diagram;
			}
			DrawDiagram( deviceDecorator );
			MTrace.WriteLine( MTrace.Note, "End: Insert circuit" );
			return true;
		}


		/// <summary>
		/// Unlike the network inserts, everything is validated before the point is picked. A
		/// product without a schematic symbol adds its family id to the failed list. The symbol is
		/// drawn in its own transaction, and the link is created only after that transaction
		/// commits.
		/// </summary>
		bool InsertDevice( ref List<ElementId> schmaticSymbolFailedProducts )
		{
			MTrace.WriteLine( MTrace.Note, "Start: Insert device" );
			if ( currentExecutingItem == null ) return false;
			if ( currentExecutingItem.ElectricalElementAsElecDevice == null ) return false;
			if ( !currentExecutingItem.ElectricalElementAsElecDevice.Instance.IsValidObject ) return false;
			if ( currentExecutingItem.Circuit == null ) return false;
			if ( !currentExecutingItem.Circuit.IsValidObject ) return false;
			if ( currentExecutingItem.ParentPanel == null ) return false;
			if ( !currentExecutingItem.ParentPanel.Instance.IsValidObject ) return false;
			XYZ point = PickAPlace();
			if ( point == null )
			{
				return false;
			}
			UpdateDeviceGroups( currentExecutingItem.Circuit as ElectricalSystem );
			if ( !CollectSymbolByProduct( currentExecutingItem.ElectricalElementAsElecDevice.Instance ) )
			{
				schmaticSymbolFailedProducts.Add( currentExecutingItem.ElectricalElementAsElecDevice.Instance.Symbol.Family.Id );
				return false;
			}
			// Passing false means no wire data and a gap of 0, so the symbol sits exactly at the
			// picked point.
			SchematicDevice schematicDevice = GetNewSchematicDevice( point, false );
			if ( schematicDevice == null ) return false;
			using ( Transaction trans = new Transaction( Document, "Draw Riser" ) )
			{
				trans.Start();
				schematicDevice.Draw( Document.ActiveView, schematicDevice.Location, false );
				trans.Commit();
			}
			CreateLink( schematicDevice );
			MTrace.WriteLine( MTrace.Note, "End: Insert device" );
			return true;
		}


		/// <summary>
		/// Text notes are rewritten first. Device groups are rebuilt only when the row asks for it,
		/// so a row with only note changes succeeds without touching the groups.
		/// </summary>
		bool UpdateCircuit()
		{
			MTrace.WriteLine( MTrace.Note, "Start: Update Circuit" );
			if ( currentExecutingItem == null ) return false;
			UpdateTextNote( currentExecutingItem.SchematicDevicesToUpdateSimilarCount );
			if ( !currentExecutingItem.IsUpdateDevicegroups )
			{
				return true;
			}
			if ( currentExecutingItem.ElectricalElement == null ) return false;
			if ( !currentExecutingItem.ElectricalElement.IsValidObject ) return false;
			if ( !( currentExecutingItem.ElectricalElement is ElectricalSystem circuit ) ) return false;
			CRevDeviceGroupManager deviceGroupMan = new CRevDeviceGroupManager( Document );
			UpdateDeviceGroupList updateDevicegroupList = new UpdateDeviceGroupList( UiApplication, deviceGroupMan, results );
			updateDevicegroupList.Update( new List<ElectricalSystem>( 1 ) { circuit } );
			MTrace.WriteLine( MTrace.Note, "End: Update circuit" );
			return true;
		}


		/// <summary>
		/// Without edit permission on the symbol, the row fails and the result report gets a
		/// message. Otherwise the symbol is deleted in its own transaction.
		/// </summary>
		bool DeleteElement()
		{
			MTrace.WriteLine( MTrace.Note, "Start: Delete element" );
			if ( currentExecutingItem == null ) return false;
			if ( currentExecutingItem.SchematicElement == null ) return false;
			if ( !currentExecutingItem.SchematicElement.IsValidObject ) return false;
			if ( !ElementBase.PermissionToEditElement( Document, currentExecutingItem.SchematicElement.Id ) )
			{
				MTrace.WriteLine( MTrace.Warning, "No permission to edit the element" );
				results.addResultMessage( CRevString.localStr( 66412, "No permission to edit the element" ) + ": " + currentExecutingItem.SchematicElement.Symbol.Name + " ID : " + ElemId.ValueToStr( currentExecutingItem.SchematicElement.Id ), 0, CRevResultMessage.ResultType.NORMAL_COMMENT, currentExecutingItem.SchematicElement );
				return false;
			}
			using ( Transaction trans = new Transaction( Document, "Delete Element" ) )
			{
				MTrace.WriteLine( MTrace.Note, "Delete Element" );
				trans.Start();
				Document.Delete( currentExecutingItem.SchematicElement.Id );
				trans.Commit();
			}
			MTrace.WriteLine( MTrace.Note, "End: Delete element" );
			return true;
		}


		/// <summary>
		/// Updates all geometry changed elements except those required whole diagram update
		/// </summary>
		void UpdateAll()
		{
			// Only enabled UpdateLink and UpdateCircuit rows are handled here. Insert and Delete
			// rows must be run one at a time. Circuits that need their groups rebuilt are gathered
			// and updated in a single call, and those rows are disabled afterwards.
			MTrace.WriteLine( MTrace.Note, "Start: Update all" );
			Dictionary<RiserDiagramSchematicElementData, ElectricalSystem> circuits = new Dictionary<RiserDiagramSchematicElementData, ElectricalSystem>();
			foreach ( RiserDiagramSchematicElementData data in schematicElementsInDiagram.Values )
			{
				if ( !data.IsEnabled )
				{
					continue;
				}
				if ( data.Action == RiserDiagramUpdateActions.UpdateLink )
				{
					UpdateLink( data );
					// The row is disabled whether or not the relink succeeded.
					data.IsEnabled = false;
				}
				else if ( data.Action == RiserDiagramUpdateActions.UpdateCircuit )
				{
					UpdateTextNote( data.SchematicDevicesToUpdateSimilarCount );
					if ( !data.IsUpdateDevicegroups )
					{
						data.IsEnabled = false;
						continue;
					}
					if ( data.ElectricalElement == null )
					{
						data.IsEnabled = false;
						continue;
					}
					if ( !data.ElectricalElement.IsValidObject )
					{
						data.IsEnabled = false;
						continue;
					}
					if ( data.ElectricalElement is ElectricalSystem circuit )
					{
						circuits.Add( data, circuit );
					}
				}
			}
			if ( circuits.Count < 1 ) return;
			CRevDeviceGroupManager groupManager = new CRevDeviceGroupManager( Document );
			UpdateDeviceGroupList updateDevicegroupList = new UpdateDeviceGroupList( UiApplication, groupManager, results );
			updateDevicegroupList.Update( circuits.Values );
			foreach ( var item in circuits.Keys )
			{
				item.IsEnabled = false;
			}
			MTrace.WriteLine( MTrace.Note, "End: Update all" );
		}
		#endregion


		#region Element update methods
		/// <summary>
		/// Relinks the symbol to its new device, then writes the device count into the symbol's
		/// paired text note.
		/// </summary>
		bool UpdateLink( RiserDiagramSchematicElementData schematicdeviceData )
		{
			MTrace.WriteLine( MTrace.Note, "Start: Update link" );
			if ( !UpdateLink( schematicdeviceData.SchematicElement, schematicdeviceData.ElectricalElementAsElecDevice ) )
			{
				return false;
			}
			UpdateTextNote( new List<RiserDiagramSchematicElementData>() { schematicdeviceData } );
			MTrace.WriteLine( MTrace.Note, "End: Update link" );
			return true;
		}


		/// <summary>
		/// Unlink and relink run in one transaction group, so a failed link leaves the old link in
		/// place. The group is rolled back when every unlink fails or when the new link can't be
		/// created.
		/// </summary>
		bool UpdateLink( FamilyInstance schematicdevice, ElectricalDevice electricalDevice )
		{
			if ( schematicdevice == null )
			{
				return false;
			}
			if ( !schematicdevice.IsValidObject )
			{
				return false;
			}
			if ( electricalDevice == null )
			{
				return false;
			}
			if ( !electricalDevice.ApiElement.IsValidObject )
			{
				return false;
			}
			TransactionGroup transGroup = new TransactionGroup( Document, "Update link" );
			transGroup.Start();
			CRevSchematicUnlinker unlinker = new CRevSchematicUnlinker( UiDocument );
			CRevOperationResult cresult = unlinker.unlinkElements( new List<Element>( 1 ) { schematicdevice } );
			results.append( cresult );
			if ( cresult.allFailed )
			{
				transGroup.RollBack();
				return false;
			}
			ObjectId updterSdevId = new ObjectId( string.Empty, schematicdevice.UniqueId );
			ObjectId updterEdevId = new ObjectId( string.Empty, electricalDevice.ApiElement.UniqueId );
			if ( !CreateLink( updterSdevId, updterEdevId ) )
			{
				transGroup.RollBack();
				return false;
			}
			transGroup.Assimilate();
			return true;
		}


		/// <summary>
		/// Writes each row's NumberOfSimilar into its paired note, all in one transaction. Rows
		/// whose note is missing or no longer valid are skipped. A null list starts no transaction.
		/// </summary>
		void UpdateTextNote( List<RiserDiagramSchematicElementData> schematicDevicesToUpdateSimilarCount )
		{
			MTrace.WriteLine( MTrace.Note, "Start: Update textnote" );
			if ( schematicDevicesToUpdateSimilarCount == null ) return;
			using ( Transaction trans = new Transaction( Document, "Update Text Note" ) )
			{
				MTrace.WriteLine( MTrace.Note, "Save updated device group list" );
				trans.Start();
				foreach ( RiserDiagramSchematicElementData schemDevice in schematicDevicesToUpdateSimilarCount )
				{
					if ( schemDevice.PairedTextNote == null || !schemDevice.PairedTextNote.IsValidObject ) continue;
					schemDevice.PairedTextNote.Text = schemDevice.NumberOfSimilar.ToString();
				}
				trans.Commit();
			}
			MTrace.WriteLine( MTrace.Note, "End: Update textnote" );
		}


		/// <summary>
		/// Rebuilds the device groups for a panel, then reloads them into settings so the network
		/// builder sees the new groups. It does nothing when IsUpdateDeviceGroups returns false.
		/// </summary>
		void UpdateDeviceGroups( Element panel )
		{
			MTrace.WriteLine( MTrace.Note, "Start: Update device group list" );
			if ( panel == null ) return;
			if ( !IsUpdateDeviceGroups() )
			{
				return;
			}
			CRevDeviceGroupManager groupManager = new CRevDeviceGroupManager( Document );
			UpdateDeviceGroupList updateDevicegroupList = new UpdateDeviceGroupList( UiApplication, groupManager, results );
			updateDevicegroupList.Do( new List<Element>() { panel }, false );
			settings.DeviceGroups = groupManager.readGroups();
			MTrace.WriteLine( MTrace.Note, "End: Update device group list" );
		}

		/// <summary>
		/// Circuit version of the refresh. A failed ElectricalSystem cast at the call site arrives
		/// here as null and returns early.
		/// </summary>
		void UpdateDeviceGroups( ElectricalSystem circuit )
		{
			MTrace.WriteLine( MTrace.Note, "Start: Update device group list" );
			if ( circuit == null ) return;
			if ( !IsUpdateDeviceGroups() )
			{
				return;
			}
			CRevDeviceGroupManager groupManager = new CRevDeviceGroupManager( Document );
			UpdateDeviceGroupList updateDevicegroupList = new UpdateDeviceGroupList( UiApplication, groupManager, results );
			updateDevicegroupList.Update( new List<ElectricalSystem>() { circuit } );
			settings.DeviceGroups = groupManager.readGroups();
			MTrace.WriteLine( MTrace.Note, "End: Update device group list" );
		}

		/// <summary>
		/// Builds a one-device schematic circuit under a schematic panel, so that Draw and
		/// CreateLink see the device in its place after the supply line. The placement follows the
		/// draw direction: +X shifts right by the gap, +Y moves up and -Y moves down. For example,
		/// point (10, 5) with gap 2 and direction +Y gives up 7, right 10. Any other direction
		/// leaves the orientation unchanged.
		/// </summary>
		SchematicDevice GetNewSchematicDevice( XYZ defaultStartPoint, bool addWireData )
		{
			if ( currentExecutingItem.ElectricalElementAsElecDevice == null ) return null;
			if ( currentExecutingItem.Circuit == null ) return null;
			if ( currentExecutingItem.ParentPanel == null ) return null;
			SchematicPanel schematicPanel = new SchematicPanel( currentExecutingItem.ParentPanel );
			SchematicCircuit schematicCircuit = new SchematicCircuit( currentExecutingItem.Circuit.Id, schematicPanel, settings );
			SchematicDevice schematicDevice = new SchematicDevice( currentExecutingItem.ElectricalElementAsElecDevice, settings );
			schematicDevice.OrderIndexInSchemaCircuit = 1;	//should be the first device after the supply line
			schematicDevice.NumberOfSimilar = currentExecutingItem.NumberOfSimilar;
			double gap;
			if ( addWireData )
			{
				schematicDevice.WireFamilySymbolId = settings.WireFamilySymbolId;
				gap = settings.DefaultDeviceVerticalGap;
			}
			else
			{
				gap = 0;
			}
			if ( Math.Abs( settings.DefaultDrawDirection.X - 1 ) < 0.0001 )
			{
				schematicDevice.Orientation.LocationUp = defaultStartPoint.Y;
				schematicDevice.Orientation.LocationRight = defaultStartPoint.X + gap;
			}
			else if ( Math.Abs( settings.DefaultDrawDirection.Y - 1 ) < 0.0001 )
			{
				schematicDevice.Orientation.LocationUp = defaultStartPoint.Y + gap;
				schematicDevice.Orientation.LocationRight = defaultStartPoint.X;
			}
			else if ( Math.Abs( settings.DefaultDrawDirection.Y + 1 ) < 0.0001 )
			{
				schematicDevice.Orientation.LocationUp = defaultStartPoint.Y - gap;
				schematicDevice.Orientation.LocationRight = defaultStartPoint.X;
			}
			schematicCircuit.SortedDeviceSet.Add( schematicDevice );
			schematicDevice.FeederPanel = schematicPanel;
			schematicDevice.ParentCircuit = schematicCircuit;
			return schematicDevice;
		}

		#endregion


		#region other utility method
		/// <summary>
		/// Callers treat a null point as a cancelled pick and stop before changing anything.
		/// </summary>
		XYZ PickAPlace()
		{
			XYZ point = CRevSelection.selectPoint( UiDocument, CRevString.localStr( 75905, "Pick installation point" ) );
			return point;
		}
		#endregion
	}
}
