using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.Utils;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Communication;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Data;

namespace Welvidor.BelviLix.Features.Common
{
	/// <summary>
	/// Command run logic
	/// </summary>
	public class SchematicInstallation : IRevitCommand
	{
		/// <summary>
		/// Construcor
		/// </summary>
		/// <param name="uiApp"></param>
		public SchematicInstallation(UIApplication uiApp)
		{
			this.UIApp		= uiApp;
			this.InteropPart = new CRevSchematicInstallation( uiApp );
			this.labelFilter = null;
			this.schematicView = null;
		}

		/// <summary>
		/// Gets the UIApplication
		/// </summary>
		public UIApplication UIApp { get; set; }

		/// <summary>
		/// Return the CommandId
		/// </summary>
		public CommandId Id
		{
			get { return CurrentCommand; }
		}

		/// <summary>
		/// Class that contains the Interop part.
		/// </summary>
		private CRevSchematicInstallation InteropPart { get; set; }

		/// <summary>
		/// Gets or sets the current command.
		/// </summary>
		private CommandId CurrentCommand { get; set; }

		/// <summary>
		/// Gets or sets the current item.
		/// </summary>
		private string CurrentItem { get; set; }

		/// <summary>
		/// Gets or sets the reference instance.
		/// </summary>
		private FamilyInstance ReferenceInstance { get; set; }

		/// <summary>
		/// Gets or sets whether window errors should be shown.
		/// </summary>
		bool hideErrorMsg;

		/// <summary>
		/// Filter that handles the labels.
		/// </summary>
		CRevLabelSelectorVM labelFilter;

		/// <summary>
		/// ViewModel containing all the line, product and assembly data
		/// </summary>
		CRevDockableSchematicView			schematicView		= null;

		/// <summary>
		/// Update an opened window(s).
		/// </summary>
		/// <param name="uiApp">The UI application.</param>
		/// <returns>true on success, otherwise false.</returns>
		public static bool UpdateWindow(UIApplication uiApp)
		{
			using (new MTraceFunc(MethodBase.GetCurrentMethod()))
			{
				SchematicInstallation command = new SchematicInstallation(uiApp);
				return command.UpdateWindow();
			}
		}

		/// <summary>
		/// Create a family instance symbol.
		/// The returned instance is not put into the model.
		/// </summary>
		/// <param name="uiDoc">The UI document.</param>
		/// <param name="symbolId">The symbol Id.</param>
		/// <returns>Created FamilySymbol, otherwise nullptr.</returns>
		public static FamilySymbol CreateSymbol(UIDocument uiDoc, string symbolId)
		{
			FamilySymbol symbol = null;
			SchematicInstallation command = new SchematicInstallation(uiDoc.Application);
			command.CreateSymbol(uiDoc,symbolId, ref symbol);
			return symbol;
		}

		/// <summary>
		/// Get the Line families.
		/// </summary>
		/// <param name="uiApp">The UI application.</param>
		/// <param name="command">The current command.</param>
		/// <returns>List of Line families.</returns>
		public static List<Family> GetLineFamilies(UIApplication uiApp, CommandId command, bool hideErrors)
		{
			SchematicInstallation cmd = new SchematicInstallation(uiApp);
			cmd.hideErrorMsg = hideErrors;
			return cmd.GetLineFamilies(command);
		}

		/// <summary>
		/// Get the Line families.
		/// </summary>
		/// <param name="uiApp">The UI application.</param>
		/// <param name="command">The current command.</param>
		/// <returns>List of Line families.</returns>
		public static List<Family> GetLineFamilies(UIApplication uiApp, CommandId command)
		{
			return GetLineFamilies(uiApp, command, false);
		}

		/// <summary>
		/// Wire has unique parameter.
		/// </summary>
		/// <param name="param">Element that is checked for the property.</param>
		/// <returns>true if the type of the line is Wire, false if the type of the line is not wire.</returns>
		public static bool IsWireLineType(CElementParameters param)
		{
			if (param == null) return false;
			return param.paramExists("Wire Line Type");
		}

		/// <summary>
		/// Start execution of the command
		/// </summary>
		/// <returns>true on success otherwise false</returns>
		public bool Run()
		{
			using (new MTraceFunc(MethodBase.GetCurrentMethod()))
			{
				if (string.IsNullOrEmpty(CurrentItem))
				{
					MTrace.WriteLine(MTrace.Error, "CurrentItem is null");
					return false;
				}

				// The queued task carries CurrentItem as its argument and calls RunCommand with it
				// and a one-second timeout; Run returns true once the task is queued, not once the
				// item is placed.
				TimeSpan timeout = new TimeSpan(0, 0, 0, 1);
				Action<UIDocument, string> delegateAction = this.RunCommand;
				GenericTaskWithTimeout<string> task = new GenericTaskWithTimeout<string>(CurrentItem, delegateAction, timeout);
				MCREVInteropModule.activeAddIn.taskManager.ExecuteTask(task);
				MTrace.WriteLine(MTrace.Note, "Task queued, symbol: " + CurrentItem);
				return true;
			}
		}

		/// <summary>
		/// Start execution of the Draw Similar command
		/// </summary>
		public void CreateSimilar(FamilyInstance reference)
		{
			using (new MTraceFunc(MethodBase.GetCurrentMethod()))
			{
				this.ReferenceInstance	= reference;
				// The command is derived from the reference family's type parameters, so Draw
				// Similar draws a duct, pipe or wire line when the symbol carries that line-type
				// parameter, and installs a symbol otherwise.
				this.CurrentCommand		= GetCommandIdOfFamily(this.ReferenceInstance.Symbol.Family);
				// An empty symbol id is passed because, with ReferenceInstance set, the symbol is
				// taken from the reference and the id is never read.
				RunCommand(UIApp.ActiveUIDocument, string.Empty);
			}
		}

		/// <summary>
		/// Show the window.
		/// </summary>
		/// <returns>true on success otherwise false</returns>
		public bool ShowWindow(CommandId command)
		{
			using (new MTraceFunc(MethodBase.GetCurrentMethod()))
			{
				return InitDockableWindow(command, true);
			}
		}

		/// <summary>
		/// Create a family instance symbol.
		/// The returned instance is not put into the model.
		/// </summary>
		/// <param name="uiDoc">The UI document.</param>
		/// <param name="symbolId">The symbol Id.</param>
		/// <param name="symbol">Returns or sets the created family symbol.</param>
		/// <returns>true on success, otherwise false.</returns>
		public bool CreateSymbol(UIDocument uiDoc, string symbolId, ref FamilySymbol symbol)
		{
			CurrentCommand = CommandId.SchematicSymbolInstallation;

			// Get symbol, load if needed.
			if (this.ReferenceInstance == null)
				symbol = GetFamilySymbol(uiDoc,symbolId);
			else
				symbol = this.ReferenceInstance.Symbol;

			// true no additional work needed
			if (this.ReferenceInstance != null) return true;

			return false;
		}

		/// <summary>
		/// Get the Line families.
		/// </summary>
		/// <param name="command">The current command.</param>
		/// <returns>List of Line families.</returns>
		public List<Family> GetLineFamilies(CommandId command)
		{
			List<Family> families = new List<Family>();
			List<Family> loadedFamilies = new List<Family>();

			// First try to find from project file.
			loadedFamilies = LineFamiliesFromProject(command);
			// Disk loading happens only when the project has no family for this command; if one
			// line family of the kind is present, none of the missing ones are loaded.
			if (loadedFamilies.Count == 0)
			{
				// Not loaded, try to load from disk.
				loadedFamilies = this.LoadLineFamiliesFromDisk(command);
			}
			families.AddRange(loadedFamilies);
			
			return families;
		}

		/// <summary>
		/// Gets CommandId of Family.
		/// </summary>
		/// <param name="family">The family.</param>
		/// <returns>The result CommandId type.</returns>
		private static CommandId GetCommandIdOfFamily(Family family)
		{
			FamilySymbol symbol = family.LookupSymbol();
			if (symbol != null)
			{
				CElementParameters symbolparams = new CElementParameters(symbol);
				// The order of these checks decides the command when a type has several line-type
				// parameters: duct wins over pipe, and pipe over wire.
				if (symbolparams.paramExists("Duct Line Type"))
				{
					return CommandId.SchematicDuctDrawing;
				}
				else if (symbolparams.paramExists("Pipe Line Type"))
				{
					return CommandId.SchematicPipeDrawing;
				}
				else if (IsWireLineType(symbolparams))
				{
					return CommandId.SchematicWireDrawing;
				}
			}
			// Families without a line-type parameter, or without any symbol, count as symbol
			// installation, so they never appear on a line tab.
			return CommandId.SchematicSymbolInstallation;
		}

		/// <summary>
		/// Update window contents.
		/// </summary>
		/// <returns>true on success, otherwise false.</returns>
		private bool UpdateWindow()
		{
			using (new MTraceFunc(MethodBase.GetCurrentMethod()))
			{
				return InitDockableWindow(CommandId.SchematicSymbolInstallation, false);
			}
		}

		/// <summary>
		/// Runs external command.
		/// </summary>
		/// <param name="command">command run.</param>
		/// <param name="symbolId">The symbol Id.</param>
		private void OnRunCommand(int command, string symbolId)
		{
			using (new MTraceFunc(MethodBase.GetCurrentMethod()))
			{
				CurrentCommand		= (CommandId) command;
				CurrentItem			= symbolId;
				// Clearing the reference makes the chosen id, not a previous Draw Similar
				// reference, select the symbol and decide whether parameters are copied.
				this.ReferenceInstance = null;	// normal operation
				CommandExecuter.Instance.ExecuteCommand(this, UIApp.ActiveUIDocument.Document);
			}
		}

		/// <summary>
		/// Run the command
		/// </summary>
		/// <param name="uiDoc">UI document</param>
		/// <param name="symbolId">symbol id</param>
		private void RunCommand(UIDocument uiDoc, string symbolId)
		{
			using (new MTraceFunc(MethodBase.GetCurrentMethod()))
			{
				try
				{
					if (this.ReferenceInstance != null)
						MTrace.WriteLine(MTrace.Note, "Current symbol: " + ElemId.ValueToStr(ReferenceInstance.Symbol.Id));
					else
						MTrace.WriteLine(MTrace.Note, "Current symbol: " + symbolId);

					if (!CheckEnvironmentDemands())
					{
						MTrace.WriteLine(MTrace.Note, "CheckEnvironmentDemands failed");
						return;
					}

					// The panel stays disabled while the user places items; every branch below
					// must enable it again, directly, in a finally block, or, for line drawing, in
					// DrawLinePostOperation.
					DockableWindowManager.Instance.EnableWindow(false);

					if (CurrentCommand == CommandId.SchematicAssemblyInstallation)
					{
						try
						{
							this.InstallAssembly(uiDoc, symbolId);
						}
						finally
						{
							DockableWindowManager.Instance.EnableWindow(true);
						}
						// Assemblies are handled before symbol lookup because their id is an
						// assembly definition number, not an element id.
						return;
					}

					FamilySymbol symbol = null;

					// Get symbol, load if needed.
					if (this.ReferenceInstance == null)
						symbol = this.GetFamilySymbol(uiDoc, symbolId);
					else
						symbol = this.ReferenceInstance.Symbol;

					if (symbol != null)
					{
						if (CurrentCommand == CommandId.SchematicSymbolInstallation)
						{
							try
							{
								this.InstallSymbol(uiDoc, symbol);
							}
							finally
							{
								DockableWindowManager.Instance.EnableWindow(true);
							}
						}
						else
						{
							// Line drawing is posted to the application and finishes later, so the
							// panel is not enabled here; DrawLinePostOperation enables it when the
							// placement returns.
							this.DrawLine(uiDoc, symbol);
						}
					}
					else
					{
						MTrace.WriteLine(MTrace.Note, "Symbol not found");

						// Show error.
						if (CurrentCommand != CommandId.SchematicSymbolInstallation)
						{
							CRevUIUtils.errMsg(62314, "Selected line type was not found from project");
						}
						// Update window.
						this.InitDockableWindow(CurrentCommand, true);
						DockableWindowManager.Instance.EnableWindow(true);
						MTrace.WriteLine(MTrace.Note, "Window updated");
					}
				}
				catch (Exception e)
				{
					CRevReporter.instance.reportException(e, true);
				}
			}
		}

		/// <summary>
		/// Check environment demands
		/// </summary>
		/// <returns>true if environment is ok for the command</returns>
		private bool CheckEnvironmentDemands()
		{
			CRevMCEnvironmentManager envManager = new CRevMCEnvironmentManager(UIApp.ActiveUIDocument.Document);
			// The three steps run in this order and stop at the first failure; the demands are
			// built twice, once for the application and once for the operation.
			if (!envManager.initApplication(GetEnvironmentDemands()))
			{
				MTrace.WriteLine(MTrace.Error, "CRevMCEnvironmentManager.initApplication failed");
				return false;
			}
			else if (!envManager.initProject())
			{
				MTrace.WriteLine(MTrace.Error, "CRevMCEnvironmentManager.initProject failed");
				return false;
			}
			else if (!envManager.initOperation(GetEnvironmentDemands()))
			{
				MTrace.WriteLine(MTrace.Error, "CRevMCEnvironmentManager.initOperation failed");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Get environment demands
		/// </summary>
		/// <returns>the demands</returns>
		private Welvidor.BelviLix.Interfaces.IRevEnvironmentDemandProvider GetEnvironmentDemands()
		{
			CRevDefaultEnvDemandProvider demandProvider = new CRevDefaultEnvDemandProvider();
			// Only symbol and assembly installation need the dataset and the pipe property array;
			// line drawing only needs a supported view type.
			if (CurrentCommand == CommandId.SchematicSymbolInstallation || CurrentCommand == CommandId.SchematicAssemblyInstallation)
			{

				Welvidor.BelviLix.Interfaces.IRevEnvironmentDemand datasetDemand = CRevDatasetDemand.create(true, false);
				demandProvider.environmentDemands.Add(datasetDemand);

				CRevPropertyArrayDemand peDemand = new CRevPropertyArrayDemand();
				peDemand.requiredArrays.Add(PropertyArrayId.PIPES_ID);
				demandProvider.environmentDemands.Add(peDemand);
			}

			CRevViewDemand viewDemand = new CRevViewDemand();
			viewDemand.validViewTypes.Add(ViewType.FloorPlan);
			viewDemand.validViewTypes.Add(ViewType.CeilingPlan);
			viewDemand.validViewTypes.Add(ViewType.EngineeringPlan);
			viewDemand.validViewTypes.Add(ViewType.AreaPlan);
			viewDemand.validViewTypes.Add(ViewType.Elevation);
			viewDemand.validViewTypes.Add(ViewType.Section);
			viewDemand.validViewTypes.Add(ViewType.DraftingView);
			viewDemand.validViewTypes.Add(ViewType.Legend);
			viewDemand.validViewTypes.Add(ViewType.Detail);
			demandProvider.environmentDemands.Add(viewDemand);

			return demandProvider;
		}

		/// <summary>
		/// Initializes the docking window.
		/// </summary>
		/// <param name="command">Command id used when initializing.</param>
		/// <param name="showWindow">true if the window should be shown, false if window shouldn't be shown but tabs should be initialized.</param>
		/// <returns>true on success, otherwise false.</returns>
		private bool InitDockableWindow(CommandId command, bool showWindow)
		{
			using (new MTraceFunc(MethodBase.GetCurrentMethod()))
			{
				// The view is cleared first so a label change during the rebuild does not refresh
				// the old tabs.
				this.schematicView		= null; 
				List<CRevDockableTabItemVM> tabItemList = new List<CRevDockableTabItemVM>();

				// --------------------------------------
				// Init line items.
				// --------------------------------------

				List<CRevDockableTabItemVM> lineItems = InitLineItems(command);
				tabItemList.AddRange(lineItems);

				// --------------------------------------
				// Init symbol items.
				// --------------------------------------

				List<CRevDockableTabItemVM> symbolItems = InitSymbolItems(command);
				tabItemList.AddRange(symbolItems);

				// --------------------------------------
				// Init assembly items.
				// --------------------------------------

				List<CRevDockableTabItemVM> assemblyItems = InitAssemblyItems(command);
				tabItemList.AddRange(assemblyItems);

				// All three lists share one label filter, created on the first call, so choosing a
				// label filters every tab alike.
				InitLabelFilter(lineItems);
				InitLabelFilter(symbolItems);
				InitLabelFilter(assemblyItems);

				// --------------------------------------
				// Init window VM.
				// --------------------------------------

				CRevDockableSchematicView schematicView = new CRevDockableSchematicView();
				schematicView.Header = CRevString.localStr(62316, "Schematics");
				schematicView.Tabs = new ListCollectionView(tabItemList);

				// Store registration of one time  clean up purpose
				this.schematicView = schematicView;  

				// Hide empty tabs.
				schematicView.Tabs.Filter = delegate (object item)
				{
					CRevDockableTabItemVM tabItem = item as CRevDockableTabItemVM;
					// Show only tabs that have items.
					return (tabItem.Groups.Count > 0);
				};

				// Init symbols items. They need initialized after the tabs have been initialized, since this will update the similar content list.
				schematicView.InitSymbolItems();

				// Set selected tab.
				foreach (CRevDockableTabItemVM tabItem in schematicView.Tabs)
				{
					if (tabItem.IsSelected)
					{
						schematicView.SelectedTab = tabItem;
						break;
					}
				}
				// If selected tab didn't exist, try to set the first tab.
				if (schematicView.SelectedTab == null && schematicView.Tabs.Count > 0)
				{
					schematicView.SelectedTab = schematicView.Tabs.GetItemAt(0) as CRevDockableTabItemVM;
				}

				// Show the window.
				if (showWindow)
					DockableWindowManager.Instance.Show(schematicView);
				else
					DockableWindowManager.Instance.Update(schematicView);
	
				return true;
			}
		}

		/// <summary>
		/// Gets Line families that are already loaded to project
		/// </summary>
		/// <param name="command">Command to indentif families for.</param>
		/// <returns>Line families that were loaded in the project</returns>
		private List<Family> LineFamiliesFromProject(CommandId command)
		{
			// Bake this list for comparison later.
			List<Family> families = ElementIter.Families(this.UIApp.ActiveUIDocument.Document, BuiltInCategory.OST_DetailComponents);
		
			IEnumerable<Family> list = from f in families
									   where GetCommandIdOfFamily(f) == command
									   select f;
			return list.ToList<Family>();
		}

		/// <summary>
		/// Gets all Line families
		/// </summary>
		/// <param name="command">Command to indentif families for.</param>
		/// <param name="families">Line families to return</param>
		/// <returns>true on success, otherwise faise.</returns>
		private bool GetLineFamilies(CommandId command, ref List<Family> families)
		{
			List<Family> loadedFamilies = new List<Family>();
			// Try duct family
			loadedFamilies = LineFamiliesFromProject(CommandId.SchematicDuctDrawing);
			if (loadedFamilies.Count == 0 && command == CommandId.SchematicDuctDrawing)
			{
				// Duct family is not loaded, load it.
				loadedFamilies = this.LoadLineFamiliesFromDisk(CommandId.SchematicDuctDrawing);
			}
			families.AddRange(loadedFamilies);

			// Try pipe families
			loadedFamilies = LineFamiliesFromProject(CommandId.SchematicPipeDrawing);
			if (loadedFamilies.Count == 0 && command == CommandId.SchematicPipeDrawing)
			{
				// Pipe family is not loaded, load it.
				loadedFamilies = this.LoadLineFamiliesFromDisk(CommandId.SchematicPipeDrawing);
			}
			families.AddRange(loadedFamilies);

			// Try wire families
			loadedFamilies = LineFamiliesFromProject(CommandId.SchematicWireDrawing);
			if (loadedFamilies.Count == 0 && command == CommandId.SchematicWireDrawing)
			{
				// Wire family is not loaded, load it.
				loadedFamilies = this.LoadLineFamiliesFromDisk(CommandId.SchematicWireDrawing);
			}
			families.AddRange(loadedFamilies);

			// Returns false only when no kind has any family, which leaves the line tabs out of
			// the panel.
			if (families.Count == 0)
			{
				MTrace.WriteLine(MTrace.Note, "Line family loading failed");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Load the Line family
		/// </summary>
		/// <param name="contentFolder">Family location.</param>
		/// <param name="rfaName">Family name.</param>
		/// <param name="loadedFamilies">List to store loaded families.</param>
		private void LoadLineFamily(string contentFolder, string rfaName, ref List<Family> loadedFamilies)
		{
			Family tmpFamily = CRevFamilyLoader.loadFamily(this.UIApp.ActiveUIDocument.Document, Path.Combine(contentFolder, rfaName));
			// A file that fails to load is skipped, so the result may hold fewer families than the
			// names listed.
			if (tmpFamily != null)
			{
				loadedFamilies.Add(tmpFamily);
			}
		}

		/// <summary>
		/// Gets Line families from disk, loads them into the project.
		/// </summary>
		/// <param name="command">Command to indentif families for.</param>
		/// <returns>Line families that were loaded into the project</returns>
		private List<Family> LoadLineFamiliesFromDisk(CommandId command)
		{
			List<Family> families = new List<Family>();

			using (Transaction trans = new Transaction(this.UIApp.ActiveUIDocument.Document, CRevString.localStr(62310, "Load line family")))
			{
				trans.Start();

				// Load duct families
				if (command == CommandId.SchematicDuctDrawing)
				{
					string contentFolder = Path.Combine(CRevAppUtils.contentFolder(), "Design");
					LoadLineFamily(contentFolder, "MC Supply Air.rfa", ref families);
					LoadLineFamily(contentFolder, "MC Exhaust Air.rfa", ref families);
					LoadLineFamily(contentFolder, "MC Outdoor Air.rfa", ref families);
					LoadLineFamily(contentFolder, "MC Extract Air.rfa", ref families);
				}
				// Load pipe families
				else if (command == CommandId.SchematicPipeDrawing)
				{
					string contentFolder = Path.Combine(CRevAppUtils.contentFolder(), "Design");
					LoadLineFamily(contentFolder, "MC Cooling Supply.rfa", ref families);
					LoadLineFamily(contentFolder, "MC Cooling Return.rfa", ref families);
					LoadLineFamily(contentFolder, "MC Heating Supply.rfa", ref families);
					LoadLineFamily(contentFolder, "MC Heating Return.rfa", ref families);
					LoadLineFamily(contentFolder, "MC Floor Heating Supply.rfa", ref families);
					LoadLineFamily(contentFolder, "MC Floor Heating Return.rfa", ref families);
					LoadLineFamily(contentFolder, "MC Domestic Water Cold.rfa", ref families);
					LoadLineFamily(contentFolder, "MC Domestic Water Hot.rfa", ref families);
					LoadLineFamily(contentFolder, "MC Domestic Water Circulation.rfa", ref families);
					LoadLineFamily(contentFolder, "MC Drainage.rfa", ref families);
					LoadLineFamily(contentFolder, "MC Sprinkler Wet.rfa", ref families);
					LoadLineFamily(contentFolder, "MC Sprinkler Dry.rfa", ref families);
				}
				// Load wire families
				else if (command == CommandId.SchematicWireDrawing)
				{
					string contentFolder = Path.Combine(CRevAppUtils.contentFolder(), "Design");
					LoadLineFamily(contentFolder, "MC Power Cable.rfa", ref families);
					LoadLineFamily(contentFolder, "MC Data Cable.rfa", ref families);
					LoadLineFamily(contentFolder, "MC Control Cable.rfa", ref families);
				}

				// With nothing loaded the transaction is disposed uncommitted and so rolled back;
				// when errors are hidden the empty transaction is committed instead.
				if (families.Count == 0 && !this.hideErrorMsg)
				{
					CRevUIUtils.errMsg(62326, "Line families could not be loaded");
					return families;
				}

				trans.Commit();
			}
			return families;
		}

		/// <summary>
		/// Initialize line items used in the dialog
		/// </summary>
		/// <param name="command">Selected command</param>
		/// <returns>Done initializing</returns>
		private List<CRevDockableTabItemVM> InitLineItems(CommandId command)
		{
			List<CRevDockableTabItemVM> tabItemList = new List<CRevDockableTabItemVM>();

			// Get list of families.
			List<Family> families = new List<Family>();
			// Returns an empty list, meaning no line tabs, when no line family exists or can be
			// loaded.
			if (!this.GetLineFamilies(command, ref families)) return tabItemList;

			// Create vm for each expander.
			List<CRevCommandItemExpanderVM> ductExpanderVMList = new List<CRevCommandItemExpanderVM>();
			List<CRevCommandItemExpanderVM> pipeExpanderVMList = new List<CRevCommandItemExpanderVM>();
			List<CRevCommandItemExpanderVM> wireExpanderVMList = new List<CRevCommandItemExpanderVM>();

			// Iterate every families for each tab.
			foreach (Family family in families)
			{
				CommandId commandId = GetCommandIdOfFamily(family);

				// Create the item list.
				List<CRevCommandItemVM> itemVmList = new List<CRevCommandItemVM>();

				// Iterate every item for the current expander.
				foreach (FamilySymbol symbol in family.Symbols())
				{
					// Get type comments.
					string typeComments = string.Empty;
					// A symbol without type comments keeps the empty string as its second text.
					if (CElementParameters.tryGetValue<string>(symbol, BuiltInParameter.ALL_MODEL_TYPE_COMMENTS, out var comments)) typeComments = comments;
					// Create item.
					itemVmList.Add(
						new CRevCommandItemVM(
							symbol.Name, typeComments, (int)commandId, ElemId.ValueToStr(symbol.Id),
							this.OnRunCommand));
				}

				// Create expander.
				CRevCommandItemExpanderVM expanderVM = new CRevCommandItemExpanderVM(family.Name);
				expanderVM.Items = new ListCollectionView(itemVmList);
				// Items sort by Text1, which holds the symbol name passed first to the item.
				expanderVM.Items.SortDescriptions.Add(new SortDescription("Text1", ListSortDirection.Ascending));
				expanderVM.ItemsExpanded = true;

				// Add expander to correct tab.
				switch (commandId)
				{
				case CommandId.SchematicDuctDrawing:
					ductExpanderVMList.Add(expanderVM);
					break;
				case CommandId.SchematicPipeDrawing:
					pipeExpanderVMList.Add(expanderVM);
					break;
				case CommandId.SchematicWireDrawing:
					wireExpanderVMList.Add(expanderVM);
					break;
				}
			}

			// Create ducts tab.
			if (ductExpanderVMList.Count > 0)
			{
				CRevDockableTabItemVM tabItemVM = new CRevDockableTabItemVM(CRevString.localStr(62318, "Ducts"));
				tabItemVM.Groups = new ListCollectionView(ductExpanderVMList);
				tabItemVM.Groups.SortDescriptions.Add(new SortDescription("Header", ListSortDirection.Ascending));
				// Set first tab selected.
				if (command == CommandId.SchematicDuctDrawing)
				{
					tabItemVM.IsSelected = true;
				}
				tabItemList.Add(tabItemVM);
			}

			// Create pipes tab.
			if (pipeExpanderVMList.Count > 0)
			{
				CRevDockableTabItemVM tabItemVM = new CRevDockableTabItemVM(CRevString.localStr(62320, "Pipes"));
				tabItemVM.Groups = new ListCollectionView(pipeExpanderVMList);
				tabItemVM.Groups.SortDescriptions.Add(new SortDescription("Header", ListSortDirection.Ascending));
				// Set first tab selected.
				if (command == CommandId.SchematicPipeDrawing)
				{
					tabItemVM.IsSelected = true;
				}
				tabItemList.Add(tabItemVM);
			}

			// Create wires tab.
			if (wireExpanderVMList.Count > 0)
			{
				CRevDockableTabItemVM tabItemVM = new CRevDockableTabItemVM(CRevString.localStr(62322, "Wires"));
				tabItemVM.Groups = new ListCollectionView(wireExpanderVMList);
				tabItemVM.Groups.SortDescriptions.Add(new SortDescription("Header", ListSortDirection.Ascending));
				// Set first tab selected.
				if (command == CommandId.SchematicWireDrawing)
				{
					tabItemVM.IsSelected = true;
				}
				tabItemList.Add(tabItemVM);
			}

			return tabItemList;
		}

		/// <summary>
		/// Initialize symbol items used in the dialog
		/// </summary>
		/// <param name="command">Selected command</param>
		/// <returns>Done initializing</returns>
		private List<CRevDockableTabItemVM> InitSymbolItems(CommandId command)
		{
			// Get symbol items.
			List<CRevDockableTabItemVM> tabItemList = this.InteropPart.initSymbols(
				1225, this.OnRunCommand);

			// Set first tab selected.
			if (command == CommandId.SchematicSymbolInstallation && tabItemList.Count > 0)
			{
				// The first symbol tab is chosen only when it has groups, since the tab filter
				// hides empty tabs.
				if (tabItemList[0].Groups.Count > 0)
				{
					tabItemList[0].IsSelected = true;
				}
			}
						
			return tabItemList;
		}

		/// <summary>
		/// Initialize assembly items used in the dialog
		/// </summary>
		/// <param name="command">Selected command</param>
		/// <returns>Done initializing</returns>
		private List<CRevDockableTabItemVM> InitAssemblyItems(CommandId command)
		{
			// Get assembly items.
			List<CRevDockableTabItemVM> tabItemList = this.InteropPart.initAssemblies(
				1254, this.OnRunCommand);
						
			// ---------------------------------------
			// Set selection.
			// ---------------------------------------

			if (tabItemList.Count > 0)
			{
				if (tabItemList[0].Groups.Count > 0)
				{
					tabItemList[0].IsSelected = true;
				}
			}
			
			return tabItemList;
		}
				
		/// <summary>
		/// Initializes the label filter.
		/// </summary>
		/// <param name="tabItemList">The tab item list the items should be added to.</param>
		void InitLabelFilter(List<CRevDockableTabItemVM> tabItemList)
		{
			if (this.labelFilter == null)
			{
				this.labelFilter = new CRevLabelSelectorVM(
					this.InteropPart.initLabelList(), 
					CRevSchematicInstallation.filterText);
				this.labelFilter.FilterLabels.CurrentChanged += new EventHandler(onLabelSelectionChanged);
			}

			// Add the filter to all tab items.
			tabItemList.ForEach(item => item.FilterLabels = this.labelFilter);
		}

		/// <summary>
		/// Get FamilySymbol
		/// </summary>
		/// <param name="symbolId">FamilySymbol id</param>
		/// <returns></returns>
		private FamilySymbol GetFamilySymbol(UIDocument uiDoc, string symbolId)
		{
			using (new MTraceFunc(MethodBase.GetCurrentMethod()))
			{
				if (this.ReferenceInstance != null)
				{
					return this.ReferenceInstance.Symbol;
				}

				if (CurrentCommand == CommandId.SchematicSymbolInstallation)
				{
					FamilySymbol symbol = null;
					if (this.InteropPart.loadSymbolToProject(uiDoc, symbolId, ref symbol))
					{
						return symbol;
					}
				}
				else
				{
					// For line commands the id is an element id; a non-numeric id makes
					// Convert.ToInt64 throw, and RunCommand reports that exception.
					Element element = uiDoc.Document.GetElement(ElemId.Create(Convert.ToInt64(symbolId)));
					if (element != null)
					{
						FamilySymbol symbol = element as FamilySymbol;
						if (symbol != null)
						{
							return symbol;
						}
					}
				}
				MTrace.WriteLine(MTrace.Note, "Symbol not found");
			}
			return null;
		}


		/// <summary>
		/// Install symbol | assembly to project to current view
		/// </summary>
		/// <param name="uiDoc">current document</param>
		/// <param name="symbol">symbol</param>
		private void InstallSymbol(UIDocument uiDoc, FamilySymbol symbol)
		{
			using (new MTraceFunc(MethodBase.GetCurrentMethod()))
			{
				if (symbol != null)
				{
					MTrace.WriteLine(MTrace.Note, "Place instances");

					CRevProductInstaller ci = new CRevProductInstaller(uiDoc);
					List<Element> allElements = new List<Element>();
					// The prompt repeats until it returns null, so the user can place several
					// instances in one run; each batch is post-processed straight away.
					while (true)
					{
						List<Element> elements = ci.promptToInstall(symbol, true);
						if (elements == null)
						{
							MTrace.WriteLine(MTrace.Note, "Instance list is null");
							break;
						}
						// Bake the id list.
						List<ElementId> instanceIdList = new List<ElementId>();
						foreach (Element element in elements)
						{
							instanceIdList.Add(element.Id);
						}
						// Apply post installation operations.
						this.SymbolPostOperations(instanceIdList, false);

						allElements.AddRange(elements);
					}
					List<ElementId> ids = new List<ElementId>();
					foreach (Element e in allElements)
					{
						ids.Add(e.Id);
					}
					// All instances placed over the loop end up selected together.
					uiDoc.Selection.SetElementIds(ids);
				}
			}
		}

		private bool InstallAssembly(UIDocument uiDoc, string assemblyId)
		{
			using (new MTraceFunc(MethodBase.GetCurrentMethod()))
			{
				int assemblyDefinitionId = 0;
				// A non-numeric id ends the install with false before anything opens.
				if (!Int32.TryParse(assemblyId, out assemblyDefinitionId)) return false;

				SchematicAssemblyManager manager =
					new SchematicAssemblyManager(this.UIApp, assemblyDefinitionId, this.InteropPart);

				bool runLoop = true;
				try 
                {
					while (runLoop)
					{					
						// Do operation in its own transaction group. User may cancel the operation in the middle of the process. 
						// If cancelled, must wipe everything done in the transaction group.
						using (TransactionGroup group = new TransactionGroup(UIApp.ActiveUIDocument.Document, CRevString.localStr(66288, "Install assembly")))
						{
							group.Start();
							// A false result ends the loop; that group is disposed without
							// Assimilate, so what the cancelled round did is rolled back.
							runLoop = manager.PromptForInstallation();
							if (runLoop)
							{
								// Commited, do postoperations.
								this.DrawLinePostOperation(manager.InstalledMCLineIds);
								this.SymbolPostOperations(manager.InstalledSymbolIds, true);

								// Assimilate and commit the transaction group.
								group.Assimilate();
							}
						}
					}
				}
				catch (Exception ex) 
				{
					// An exception ends the install without setting the selection.
					MTrace.WriteLine(MTrace.Error, "InstallAssembly/Installation failed, exception: " + ex.Message);
					return false;
				}
				// Set selection.
				uiDoc.Selection.SetElementIds(manager.AllInstalledIds);
				return true;
			}
		}

		/// <summary>
		/// Draw line
		/// </summary>
		/// <param name="uiDoc">Current document.</param>
		/// <param name="symbol">FamilySymbol to draw.</param>
		private void DrawLine(UIDocument uiDoc, FamilySymbol symbol)
		{
			using (new MTraceFunc(MethodBase.GetCurrentMethod()))
			{
				if (symbol != null)
				{
					CRevPostRequestForElementTypePlacement postRequest = new CRevPostRequestForElementTypePlacement(uiDoc);
					postRequest.postRequest(symbol, this.DrawLinePostOperation);
				}
			}
		}

		/// <summary>
		/// Draw line post operations
		/// </summary>
		/// <param name="addedInstances">instances that were placed</param>
		private void DrawLinePostOperation(List<ElementId> addedInstances)
		{
			using (new MTraceFunc(MethodBase.GetCurrentMethod()))
			{
				if (addedInstances == null)
				{
					MTrace.WriteLine(MTrace.Note, "Instance list is null");
					return;
				}
				try 
				{					
					MTrace.WriteLine(MTrace.Note, string.Format("DrawLinePostOperation: {0} instances",addedInstances.Count));
					if (addedInstances.Count > 0)
					{
						// Set parameters.
						this.SetParameters(addedInstances);

						// Auto split.
						Welvidor.BelviLix.Common.Data.Serialization.SchematicSettingsDefinition settings =
							SchematicSettingsManager.GetSettings(this.UIApp.ActiveUIDocument.Document);
						if (settings.AutoSplit)
						{
							this.AutoSplit(addedInstances);
						}
						this.UIApp.ActiveUIDocument.Selection.SetElementIds(addedInstances);
					}
					// This runs even when no instances were placed, so the panel returns after a
					// cancelled drawing.
					DockableWindowManager.Instance.EnableWindow(true);
				}
				catch (Exception e)
				{
					CRevReporter.instance.reportException(e, true);
				}
			}
		}

		/// <summary>
		/// Set parameters
		/// </summary>
		/// <param name="addedInstances">Instances that were placed.</param>
		private void SetParameters(List<ElementId> addedInstances)
		{
			using (new MTraceFunc(MethodBase.GetCurrentMethod()))
			{
				if (addedInstances.Count == 0) return;

				// If have reference, copy reference params.
				if (this.ReferenceInstance != null)
				{
					using (Transaction transaction = new Transaction(this.UIApp.ActiveUIDocument.Document, CRevString.localStr(62324, "Set Parameters") ))
					{
						transaction.Start();

						foreach (ElementId instance in addedInstances)
						{
							Element element = this.UIApp.ActiveUIDocument.Document.GetElement(instance);
							FamilyInstance familyInstance = element as FamilyInstance;
							if (familyInstance != null)
							{
								CElementParameters instanceParams = new CElementParameters(familyInstance);
								// Bake the parameter list.
								IEnumerable<Parameter> list = from p in this.ReferenceInstance.Parameters.Cast<Parameter>()
															  where !p.IsReadOnly &&
																	p.HasValue &&
																	ElemId.GetValue(p.Id) != -1001203 &&
																	(!p.IsShared || (p.IsShared && p.UserModifiable))
															  select p;
								// Values are copied by parameter name, so a parameter with no
								// match of that name on the new instance cannot take the value.
								list.ToList<Parameter>().ForEach(p => { instanceParams.copyValueFrom(p.Definition.Name, this.ReferenceInstance); });
							}
						}

						transaction.Commit();
					}
				}
				else
				{
					// Without a reference the interop part sets the parameters, and no transaction
					// is opened here.
					this.InteropPart.setParameters(this.UIApp.ActiveUIDocument.Document, addedInstances);
				}
			}
		}

		/// <summary>
		/// Handles split operations.
		/// </summary>
		/// <param name="addedInstances">The created family instances.</param>
		private void AutoSplit(List<ElementId> addedInstances)
		{
			using (new MTraceFunc(MethodBase.GetCurrentMethod()))
			{
				Document doc = this.UIApp.ActiveUIDocument.Document;
				SchematicSplit splitCommand = new SchematicSplit(this.UIApp);
				foreach (ElementId id in addedInstances)
				{
					Element element = doc.GetElement(id);
					if (element != null)
					{
						// Bake list so we don't iterate both list and the document.
						List<Element> intersectedElements = CRevElementIter.getIntersectedElements(
							element,
							BuiltInCategory.OST_DetailComponents, this.UIApp.ActiveUIDocument.ActiveView.Id);

						FamilyInstance product = element as FamilyInstance;
						foreach (Element e in intersectedElements)
						{
							// Yes, we double check this, but we don't want to split mccross nor mcpoint.
							if (e.Location is LocationCurve)
							{
								splitCommand.DoSplit(e as FamilyInstance, product);
							}
						}
					}
				}
				// One result window covers the splits of all added lines.
				splitCommand.ShowResultWindow();
			}
		}

		/// <summary>
		/// Symbol, and assembly symbol post operations
		/// </summary>
		/// <param name="instanceIdList">Instances that were installed</param>
		private void SymbolPostOperations(List<ElementId> instanceIdList, bool isAssemblyInstallation)
		{
			using (new MTraceFunc(MethodBase.GetCurrentMethod()))
			{
				if (instanceIdList == null)
				{
					MTrace.WriteLine(MTrace.Note, "Instance list is null");
					return;
				}
				if (instanceIdList.Count < 1)
				{
					MTrace.WriteLine(MTrace.Note, "No symbols installed");
					return;
				}
				MTrace.WriteLine(MTrace.Note, string.Format("SymbolPostOperations: {0} instances", instanceIdList.Count));

				// Set parameters.
				this.SetParameters(instanceIdList);

				UIDocument uiDoc = this.UIApp.ActiveUIDocument;
				Welvidor.BelviLix.Common.Data.Serialization.SchematicSettingsDefinition settings =
					SchematicSettingsManager.GetSettings(uiDoc.Document);

				// Inherite parameters.
				if (settings.InheritSymbolParameters)
				{
					MTrace.WriteLine(MTrace.Note, "Start: InheritSymbolParameters");
					// In assembly installs the first inherited symbol may ask the user, and later
					// ones then inherit without asking; firstInherited tracks which case applies.
					bool firstInherited = true;

					foreach (ElementId id in instanceIdList)
					{
						Element el = uiDoc.Document.GetElement(id);
						if (el != null && el.IsValidObject)
						{
							MTrace.WriteLine(MTrace.Note, string.Format("InheritSymbolParameters element {0}  {1}", id, el.Name));

							// Get intersecting lines.
							// Bake the list so we don't iterate both the list and the document.
							List<Element> intersectedElements = CRevElementIter.getIntersectedElements(
								el,
								BuiltInCategory.OST_DetailComponents,
								this.UIApp.ActiveUIDocument.ActiveView.Id);
							if (intersectedElements.Count == 0)
							{
								// Do an additional section box search for families.
								LocationPoint point = el.Location as LocationPoint;
								intersectedElements = CRevElementIter.getIntersectedElements(el.Document, point.Point,
									BuiltInCategory.OST_DetailComponents,
									this.UIApp.ActiveUIDocument.ActiveView.Id);
							}
							Element intersectingLine = null;

							if (intersectedElements.Count > 0)
							{
								// Get selected line.
								intersectingLine = intersectedElements[0];
							}
							else 
							{
								MTrace.WriteLine(MTrace.Note, "InheritSymbolParameters: No intersection found");
							}

							// With no line, only the first assembly symbol goes on, so the user is
							// still asked once and can choose automatic inheriting for the rest.
							if (intersectingLine != null || (isAssemblyInstallation && firstInherited))
							{
								InheriteParameterManager inheriteParams;

								if (intersectingLine != null)
								{
									// Inherite parameters from intersecting lines.
									if (settings.AutoInheritSymbolParameters || (isAssemblyInstallation && firstInherited == false))
									{
										MTrace.WriteLine(MTrace.Note, "InheritSymbolParameters: AutoInheritSymbolParameters");
										List<Tuple<Parameter, Parameter>> list =
											InheriteParameterManager.GetCommonInstanceParametersWithDifferentValue(intersectingLine, el, true);
										inheriteParams = new InheriteParameterManager(this.UIApp, list);
									}
									else
									{
										MTrace.WriteLine(MTrace.Note, "InheritSymbolParameters: Inherite parameters (with user interaction)");
										// We have to select the symbol, if it is possible, since Autodesk has decided to hide the unselected symbols in the model. 
										if (isAssemblyInstallation)
										{
											List<ElementId> selectedEl = new List<ElementId>();
											selectedEl.Add(el.Id);
											uiDoc.Selection.SetElementIds(selectedEl);
										}
										// Ask or overwrite...
										inheriteParams = new InheriteParameterManager(
											this.UIApp,
											intersectingLine,
											el, ParameterFetchingMethod.allCommonInstanceParametersWithDifferentValue,
											CRevString.localStr(62330, "Current values"), CRevString.localStr(62332, "Value from the line"), CRevString.localStr(62334, "Instance parameters"),
											isAssemblyInstallation);
									}
								}
								else
								{
									if (settings.AutoInheritSymbolParameters)
									{
										MTrace.WriteLine(MTrace.Note, "InheritSymbolParameters: AutoInheritSymbolParameters");
										List<Tuple<Parameter, Parameter>> list =
											InheriteParameterManager.GetCommonInstanceParametersWithDifferentValue(intersectingLine, el, true);
										inheriteParams = new InheriteParameterManager(this.UIApp, list);
									}
									else
									{
										// We have to select the symbol, if it is possible, since Autodesk has decided to hide the unselected symbols in the model. 
										MTrace.WriteLine(MTrace.Note, "InheritSymbolParameters: Inherite parameters for Assembly (user interaction although no intersecting line)");
										List<ElementId> selectedEl = new List<ElementId>();
										selectedEl.Add(el.Id);
										uiDoc.Selection.SetElementIds(selectedEl);

										// Ask or overwrite..., empty properties.
										List<Tuple<Parameter, Parameter>> list =
											new List<Tuple<Parameter, Parameter>>();
										inheriteParams = new InheriteParameterManager(this.UIApp, list,
											CRevString.localStr(62330, "Current values"), CRevString.localStr(62332, "Value from the line"), CRevString.localStr(62334, "Instance parameters"),
											isAssemblyInstallation);
									}
								}
								inheriteParams.Do();

								if (isAssemblyInstallation)
								{
									if (inheriteParams.InheritAutomaticToAll == true)
									{
										firstInherited = false;
									}
									else 
									{
										// If the user does not pick automatic inheriting for all,
										// the remaining assembly symbols are left unchanged.
										break; // don't continue to other installed symbols
									}
								}
							}
						}
					}
					MTrace.WriteLine(MTrace.Note, "End: InheritSymbolParameters");
				}
			}
		}

		/// <summary>
		/// A new item was selected in the label selection box.
		/// </summary>
		/// <param name="sender">unused</param>
		/// <param name="args">unused</param>
		void onLabelSelectionChanged(object sender, EventArgs args)
		{
			Welvidor.WPFAPI.ViewModels.SimpleItemVM item = this.labelFilter?.SelectedFilterLabel;
			if (item != null)
			{
				string labelName = item.Text1;
				// Id 0 clears the filter; any other label filters by its text, and a null text
				// keeps the filter as it was.
				if (item.Id == 0)
					CRevSchematicInstallation.filterText = string.Empty;
				else if (labelName != null)
					CRevSchematicInstallation.filterText = labelName;

				// Each tab is refreshed before the tab view, so the empty-tab filter sees updated
				// group counts.
				this.schematicView?.Tabs?.SourceCollection
					?.Cast<CRevDockableTabItemVM>()
					.ToList()
					?.ForEach(tab => tab?.RefreshAll());

				this.schematicView?.Tabs?.Refresh();


			}
		}
	}
}
