#if (INTEROP)
using Welvidor.BelviLix.Interop;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.Features.Common.Utils;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;
using Welvidor.WPFAPI.Utils;
using RelayCommand = Welvidor.WPFAPI.Utils.RelayCommand;
using Welvidor.WPFAPI.Views.Utils;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Welvidor.BelviLix
{
	[Autodesk.Revit.Attributes.Journaling(Autodesk.Revit.Attributes.JournalingMode.NoCommandData),
	Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual),
	Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual),
	CommandId(Command.CommandId.ConnectionStandard),
	ARevDatasetDemand(false)]
	public partial class CExtSpecialConnections : CExtConnectionBase
	{


		#region members
		protected unsafe CStandardRouteWizard* m_scWizard;
		protected unsafe CConnectionHostArray* m_hostArray;
		protected CRevPreviewControl m_previewController;

		#region multi-standard impl
		private unsafe CStandardRouteWizard* m_normalWizard;
		private unsafe CScMultiConDecorator* m_multiWizard;
		#endregion


		#region forms & view models
		private StandardConnectionWindow m_standardWnd;
		private StandardConnectionVM m_standardVm;
		#endregion

		private bool m_closeRequested;
		private bool m_okRequested;
		// transition events
		protected enum StandardCommandEvents
		{
			None = 0,
			drawNetwork,
			angleChanged,
			confChanged,
			referencePair,
			viewChanged,
			zoom
		}
		private StandardCommandEvents m_eventId;

		private static string m_VmId = Guid.NewGuid().ToString();
		private bool m_selModeChange;
		private static int sm_lastUsedSelMode = 0;


		private unsafe CRoutePartSpacingArray* m_junctionSpacingArray;

		private string m_errorMsg;

		private string m_settingsErrorMsg;
		private ConnectionToolSettings m_connectionSettings;
		#endregion

		#region construction
		public CExtSpecialConnections()
		{
			m_cmdDefaultTxt = CRevString.localStr(21380 /*Standard<MCREV>|Standard connection*/, "Standard connection");
			m_eventId = StandardCommandEvents.None;
		}
		#endregion

		#region properties
		[System.Runtime.CompilerServices.IndexerName("connectorById")]
		protected unsafe CRevConnector this[CConnectionId* id]
		{
			get
			{
				if ((Int64)(id->m_reference64) == 0)
				{ GC.KeepAlive(this);
					return null;
				}
				if ((id->m_conIndex) < 0)
				{ GC.KeepAlive(this);
					return null;
				}
				var el = new CRevElement(m_document, ElemId.Create((Int64)(id->m_reference64)));
				var o = el.endConnectors.connectorById(id->m_conIndex);
				GC.KeepAlive(this);
				return o;
			}
		}

		
		protected virtual List<double> defaultStandardAngles
		{
			get
			{
				var a = new List<double>();
				a.Add(15);
				a.Add(20);
				a.Add(30);
				a.Add(45);
				a.Add(60);
				a.Add(90);
				GC.KeepAlive(this);
				return a;
			}
		}


		protected virtual ConnectionToolSettings connectionSettings
		{
			get
			{
				if (m_connectionSettings != null)
				{
					return m_connectionSettings;
				}
				var s = CRevConnectionUtils.readConnectionToolSettings(m_document, DataStorageNames.StandardConnectionSettings);
				if (s == null)
				{
					s = new ConnectionToolSettings();
					s.ElbowAnglesDoubleList = defaultStandardAngles;
				}
				GC.KeepAlive(this);
				return s;
			}
			set
			{
				CRevConnectionUtils.saveConnectionToolSettings(m_document, DataStorageNames.StandardConnectionSettings, value);
				if (m_connectionSettings == null)
				{
					m_connectionSettings = new ConnectionToolSettings();
				}
				else
				{
					m_connectionSettings.Clear();
				}
				m_connectionSettings.ElbowAngles.AddRange(value.ElbowAngles);
				GC.KeepAlive(this);
			}
		}
		#endregion


		#region methods
		protected CRevCurveElement curveByCurvePart(CRevDetailedElement curvePart)
		{
			if (curvePart.isCurve())
			{
				var a = new CRevCurveElement(curvePart.element);
				GC.KeepAlive(this);
				return a;
			}
			var b = CRevConnectionUtils.fittingNeighbourCurve(curvePart);
			GC.KeepAlive(this);
			return b;
		}

		protected override unsafe void init()
		{
			m_closeRequested = false;
			if (m_standardWnd != null)
			{
				var a = m_standardWnd as IDisposable;
				if (a != null) { a.Dispose(); }
				m_standardWnd = null;
			}
			if (m_standardVm != null)
			{
				var a = m_standardVm as IDisposable;
				if (a != null) { a.Dispose(); }
				m_standardVm = null;
			}
			if (m_junctionSpacingArray != null)
			{
				var a = m_junctionSpacingArray;
				if (a != null) { ((CObjArray*)a)->destroy(1); }
				m_junctionSpacingArray = null;
			}
		}

		protected void onSelectionModeChange(object param)
		{
			m_selModeChange = true;
			CRevUtil.sendEscToRevit();
			CRevUtil.setFocusToRevit();
			GC.KeepAlive(this);
		}

		protected void onViewChanged(Object param, EventArgs e)
		{
			m_eventId = StandardCommandEvents.viewChanged;
			CRevUtil.setFocusToRevit();
			CRevUtil.sendEscToRevit();
			GC.KeepAlive(this);
		}


		protected void onToolbarUserClose(object param)
		{
			m_selModeChange = false;
			CRevUtil.sendEscToRevit();
			GC.KeepAlive(this);
		}

		protected void showSelectionToolbar(ref ToolWindow toolWnd, ref CRevConnectionToolBarVM toolVm)
		{
			Autodesk.Revit.DB.Rectangle winRectangle = null;
			CRevSelection selection = null;
			CRevCategoryFilterRule rule = null;
			Welvidor.WPFAPI.Utils.RelayCommand cmdSelectionMode = null;
			Welvidor.WPFAPI.Utils.RelayCommand cmdClose = null;
			List<Element> selectedElements = null;

			var onCmd = new System.Action<Object>(onSelectionModeChange);

			cmdSelectionMode = new RelayCommand(onCmd);

			cmdClose = new Welvidor.WPFAPI.Utils.RelayCommand(
				new System.Action<Object>(this.onToolbarUserClose));

			toolWnd = new ToolWindow();
			winRectangle = CRevView.activeView(this.m_document).uiView(this.m_uiDocument).GetWindowRectangle();
			toolWnd.Top = winRectangle.Top;
			toolWnd.Left = winRectangle.Left;
			toolVm = new CRevConnectionToolBarVM(CRevString.localStr(30870, "Selection mode"), "DuctConnectionTemplate");
			toolVm.AddButton(new CRevToolBarButtonVM(0, cmdSelectionMode, CRevString.localStr(49158, "Single stardard connection")));
			toolVm.AddButton(new CRevToolBarButtonVM(1, cmdSelectionMode, CRevString.localStr(49160, "Multi stardard connection.")));
			toolVm.AddButton(new CRevToolBarButtonVM(2, cmdSelectionMode, CRevString.localStr(49162, "Multi stardard connection by using rectangle selection.")));
			toolVm.AddButton(new CRevToolBarButtonVM(3, cmdSelectionMode, CRevString.localStr(61026, "Settings")));
			toolVm.CloseButton = new CRevToolBarButtonVM(-1, cmdClose);


			using (selection = new CRevSelection(m_uiDocument))
			{
				rule = new CRevCategoryFilterRule();
				rule.addCondition(BuiltInCategory.OST_PipeCurves);
				rule.addCondition(BuiltInCategory.OST_DuctCurves);
				rule.addCondition(BuiltInCategory.OST_Conduit);
				selection.filter.addRule(rule);
				selectedElements = new List<Element>();
				selection.checkPreSelection(selectedElements);
				if (selectedElements.Count > 1)
				{
					toolVm.ButtonById(2).StaticState = true;
				}
				else
				{
					toolVm.ButtonById(sm_lastUsedSelMode).StaticState = true;
				}
				WindowManager.Instance.ShowModelessWindow(toolWnd, toolVm);
			}
			GC.KeepAlive(this);
		}

		protected unsafe void addSelectedElementsToPreview()
		{
			if (m_hostArray == null)
			{
				return;
			}
			for (Int32 idx = 0; idx < m_hostArray->number; idx++)
			{
				// elements can be removed with fitting
				var obj = m_hostArray->array[idx];
				if (obj != null)
				{
					var dRevitElem = m_document.GetElement(ElemId.Create((Int64)(obj->m_elementId64)));
					if (dRevitElem != null && true == dRevitElem.IsValidObject)
						m_previewController.sectionBoxElements.Add(dRevitElem);
				}
			}
			GC.KeepAlive(this);
		}

		private void showAndUpdateWindow(StandardConnectionModelData modelData)
		{
			WindowConfiguration winConf = null;
			if (m_standardWnd == null)
			{
				m_standardWnd = new StandardConnectionWindow();

				m_standardWnd.CancelAction = OnWindowClosed;
				m_standardWnd.OkAction = OnOkClicked;

				m_standardVm = new StandardConnectionVM(modelData);

				m_standardVm.ConfChanged += OnConfChanged;
				m_standardVm.AngleChanged += OnAngleChanged;
				m_standardVm.InterruptExecutedAction = OnInterruptOccured;

				m_previewController = new CRevPreviewControl(m_document, m_standardWnd, m_standardVm.PreviewVm, true);

				// Create temporary view on demand
				m_previewController.createTemporary3DView();

				// MUST be created to enable handling of delayed preview.
				m_previewController.createViewList(ElementIter.ViewInstances(m_document, BuiltInCategory.OST_Views,
					ViewType.ThreeD));

				m_previewController.sectionBoxElements.Clear();

				m_standardVm.PreviewVm.ViewChanged += onViewChanged;
				m_previewController.delayedPreviewLoaded += onPreviewLoaded;

				m_previewController.previewCategories = getPreviewCategories();

				winConf = WindowConfiguration.Create(m_standardVm, m_VmId, WindowConfigurationFLags.RestoreWindowSize);

				WindowManager.Instance.ShowModelessWindow(m_standardWnd, winConf);
				m_previewController.initViewForConnectionTool();
			}
			else
			{
				if (m_standardVm != null)
				{
					m_standardVm.UpdateAngleList(modelData.Angles);
				}
				m_previewController.sectionBoxElements.Clear();
			}
			if (m_standardVm != null)
			{
				m_standardVm.ErrorMsg = m_errorMsg;
				m_standardVm.WarningMsg = string.Empty;
			}
			GC.KeepAlive(this);
		}

		private DimensionData partDimension(CRevDetailedElement curvePart)
		{
			CRevCurveElement fittingNeighbour = null;
			if (curvePart.isFitting() && curvePart.endConnectors.hasOpenConnector())
			{
				var dim = curvePart.endConnectors.connectorsByConnectionState(CRevConnectionState.Open).biggestConnector();
				if ((bool)dim)
				{
					var o = dim.size;
					GC.KeepAlive(this);
					return o;
				}
			}
			fittingNeighbour = null;
			if (curvePart.isFitting())
			{
				fittingNeighbour = CRevConnectionUtils.fittingNeighbourCurve(curvePart);
			}
			else
			{
				fittingNeighbour = new CRevCurveElement(curvePart.element);
			}
			var o2 = fittingNeighbour.dimensions;
			GC.KeepAlive(this);
			return o2;
		}

		private Double fittingConnectionReducerSpace(CRevDetailedElement fitting, CRevDetailedElement curvePart2)
		{
			CRevCurveElement fittingNeighbour1 = null;
			if (fitting.isFitting())
			{
				fittingNeighbour1 = CRevConnectionUtils.fittingNeighbourCurve(fitting);
			}
			else
			{
				fittingNeighbour1 = new CRevCurveElement(fitting.element);
			}
			var curve2Dimensions = new List<DimensionData>();
			if (curvePart2.isFitting())
			{
				curve2Dimensions = fittingDimensions(curvePart2);
			}
			else
			{
				var curve2 = new CRevCurveElement(curvePart2.element);
				curve2Dimensions.Add(curve2.dimensions);
			}
			var maxSpace = 0.0;
			using (var tr = new Transaction(m_document, "Temporarily stuff"))
			{
				tr.Start();
				if (fitting.endConnectors.hasOpenConnector())
				{
					foreach (CRevConnector conn in fitting.endConnectors.connectorsByConnectionState(CRevConnectionState.Open))
					{
						var dim = conn.size;
						foreach (DimensionData dim2 in curve2Dimensions)
						{
							if (dim2.Equals(dim))
							{
								continue;
							}
							var space = fittingNeighbour1.curveType.maxReducerSpace(dim, dim2);
							if (space > maxSpace)
							{
								maxSpace = space;
							}
						}
					}
				}
				else if (fitting.isElbow())
				{
					foreach (CRevConnector conn2 in fitting.endConnectors)
					{
						var neighbour = CRevCurveElement.neighbourCurve(conn2);
						if (neighbour == null)
						{
							continue;
						}
						var dim2 = neighbour.dimensions;
						foreach (DimensionData dim3 in curve2Dimensions)
						{
							if (dim3.Equals(dim2))
							{
								continue;
							}
							var space = fittingNeighbour1.curveType.maxReducerSpace(dim2, dim3);
							if (space > maxSpace)
							{
								maxSpace = space;
							}
						}
					}
				}
				else
				{
					foreach (DimensionData dim4 in curve2Dimensions)
					{
						if (dim4.Equals(fittingNeighbour1.dimensions))
						{
							continue;
						}
						var space = fittingNeighbour1.curveType.maxReducerSpace(fittingNeighbour1.dimensions, dim4);
						if (space > maxSpace)
						{
							maxSpace = space;
						}
					}
				}
				tr.RollBack();
				GC.KeepAlive(this);
				return maxSpace;
			}
		}

		private List<DimensionData> fittingDimensions(CRevDetailedElement fittingPart)
		{
			var fittingSizes = new List<DimensionData>();
			CRevCurveElement curve = null;
			if (fittingPart.endConnectors.hasOpenConnector())
			{
				foreach (CRevConnector conn in fittingPart.endConnectors.connectorsByConnectionState(CRevConnectionState.Open))
				{
					if (!fittingSizes.Contains(conn.size))
					{
						fittingSizes.Add(conn.size);
					}
				}
			}
			else
			{
				foreach (CRevConnector conn2 in fittingPart.endConnectors)
				{
					curve = CRevCurveElement.neighbourCurve(conn2);
					if (curve == null)
					{
						continue;
					}
					if (!fittingSizes.Contains(curve.dimensions))
					{
						fittingSizes.Add(curve.dimensions);
					}
				}
			}
			GC.KeepAlive(this);
			return fittingSizes;
		}

		private unsafe void getJunctionSpacesByConnectionId(CConnectionId* conId, Double* teeMainSpace_m, Double* teeBranchSpace_m)
		{
			*teeMainSpace_m = 0;
			*teeBranchSpace_m = 0;
			if (m_scWizard != null)
			{
				var o = m_junctionSpacingArray->findSpacing(conId, false);
				if (o != null)
				{
					*teeMainSpace_m = o->m_preSpace;
					*teeBranchSpace_m = o->m_postSpace;
				}
			}
			GC.KeepAlive(this);
		}

		protected unsafe List<BuiltInCategory> getPreviewCategories()
		{
			var categoryTypes = new List<BuiltInCategory>();
			BuiltInCategory curCategory;
			CRevElement el = null;
			for (Int32 idx = 0; idx < m_hostArray->number; idx++)
			{
				var obj = m_hostArray->array[idx];
				el = null;
				if (obj != null && (Int64)(obj->m_elementId64) != 0)
				{
					el = new CRevElement(m_document, ElemId.Create((Int64)(obj->m_elementId64)));
				}
				if (el == null || !el.isValid)
				{
					continue;
				}
				curCategory = (BuiltInCategory)el.Category64;
				if (curCategory == BuiltInCategory.OST_PipeCurves || curCategory == BuiltInCategory.OST_PipeFitting)
				{
					if (!categoryTypes.Contains(curCategory))
					{
						categoryTypes.Add(BuiltInCategory.OST_PipeCurves);
						categoryTypes.Add(BuiltInCategory.OST_PipeFitting);
					}
				}
				else if (curCategory == BuiltInCategory.OST_DuctCurves || curCategory == BuiltInCategory.OST_DuctFitting)
				{
					if (!categoryTypes.Contains(curCategory))
					{
						categoryTypes.Add(BuiltInCategory.OST_DuctCurves);
						categoryTypes.Add(BuiltInCategory.OST_DuctFitting);
					}
				}
				else if (curCategory == BuiltInCategory.OST_Conduit || curCategory == BuiltInCategory.OST_ConduitFitting)
				{
					if (!categoryTypes.Contains(curCategory))
					{
						categoryTypes.Add(BuiltInCategory.OST_Conduit);
						categoryTypes.Add(BuiltInCategory.OST_ConduitFitting);
					}
				}
				else if (curCategory == BuiltInCategory.OST_CableTray || curCategory == BuiltInCategory.OST_CableTrayFitting)
				{
					if (!categoryTypes.Contains(curCategory))
					{
						categoryTypes.Add(BuiltInCategory.OST_CableTray);
						categoryTypes.Add(BuiltInCategory.OST_CableTrayFitting);
					}
				}
			}
			GC.KeepAlive(this);
			return categoryTypes;
		}
		#endregion

		#region static constructor
		static CExtSpecialConnections()
		{
			sm_lastUsedSelMode = 0;
		}
		#endregion
	}
}
#endif
