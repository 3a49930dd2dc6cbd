/*
 * Sets up and tears down the sewer connection command. init makes sure an editable 3D view exists
 * and, when none does, creates a temporary isometric view in its own transaction. finishCommand
 * disposes the connection implementation, deletes that view and then runs the base cleanup. The
 * selection toolbar has four buttons, all sharing one mode-change command, and they use
 * m_selModeChange with Escape sent to Revit. Connection settings (elbow and branch angles) are
 * read from document storage under the drainage key, default angle lists are used when nothing is
 * stored, and assigning new settings both saves them and caches a copy.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Element;
using Welvidor.WPFAPI.Utils;
using RelayCommand = Welvidor.WPFAPI.Utils.RelayCommand;
using Welvidor.WPFAPI.Views.Utils;
using Autodesk.Revit.DB;
using Welvidor;

namespace Welvidor.BelviLix
{
	[ARevDatasetDemand(false)]
	[Regeneration(RegenerationOption.Manual)]
	[Transaction(TransactionMode.Manual)]
	[Journaling(JournalingMode.NoCommandData)]
	[CommandId(CommandId.SewerDeviceCon)]
	public partial class CExtSewerConnection : CExtConnectionBase
	{
		private unsafe global::CStandardRouteWizard* m_scWizard;
		private CRevSewerConnImp m_sewerConnImp;
		/// <summary>
		/// Set only when init creates a view; finishCommand tests it to decide whether there is a
		/// view to delete.
		/// </summary>
		private CRevElement m_temporary3DView;
		private bool m_selModeChange;
		private ConnectionToolSettings m_connectionSettings;

		public unsafe CExtSewerConnection()
		  : base()
		{
			m_cmdDefaultTxt = CRevString.localStr(61010, "Sewer connection");
			m_scWizard = null;
		}

		protected override void init()
		{
			Transaction transaction = null;
			ViewFamilyType viewFamilyType = null;
			List<View> views = ElementIter.ViewInstances(this.m_document, BuiltInCategory.OST_Views, ViewType.ThreeD);
			bool hasEditableView = false;
			// A view counts as editable only if it is a 3D view that is neither perspective nor
			// locked and that the user has permission to edit.
			foreach (View current in views)
			{
				View3D view3D = current as View3D;
				if (view3D != null && !view3D.IsPerspective && !view3D.IsLocked)
				{
					CRevElement revElement = CRevElementFactory.instance.createDetailedElement((Element)current);
					if (revElement.PermissionToEdit)
						hasEditableView = true;
				}
			}
			// A temporary view is created when there are no 3D views at all or none of them passes
			// the test above.
			if (views.Count == 0 || !hasEditableView)
			{
				IList<ViewFamilyType> viewFamilyTypeList = ElementIterGeneric.Elements<ViewFamilyType>(this.m_document);
				foreach (ViewFamilyType current in viewFamilyTypeList)
				{
					viewFamilyType = current;
					// Stops at the first view family type whose family is three-dimensional, and
					// its id is used for the new view.
					if (viewFamilyType.ViewFamily == ViewFamily.ThreeDimensional)
						break;
				}

				Transaction createTransaction = new Transaction(this.m_document, "Create 3D View");
				bool committed = false;
				// If Start, the view creation, the rename or Commit throws, the finally block
				// disposes the transaction and the exception propagates; on success the dispose
				// after the block runs instead.
				try
				{
					transaction = createTransaction;
					transaction.Start();
					View3D isometricView = View3D.CreateIsometric(this.m_document, viewFamilyType.Id);
					int viewNameId = 61011;
					string localStr = CRevString.localStr(viewNameId, "Temporary 3D View");
					((Element)isometricView).Name = localStr;
					transaction.Commit();
					// Wrapped only after the commit, so the field stays null if anything failed
					// and finishCommand then deletes nothing.
					this.m_temporary3DView = CRevElementFactory.instance.createDetailedElement((Element)isometricView);
					committed = true;
				}
				finally
				{
					if (!committed)
						transaction.Dispose();
				}
				transaction.Dispose();
			}
			GC.KeepAlive(this);
		}

		private protected override void finishCommand()
		{
			Element element = null;
			Transaction transaction = null;
			// The connection implementation is disposed first, before the view deletion opens its
			// own transaction.
			if (m_sewerConnImp != null)
			{
				CRevSewerConnImp sewerConnImp = this.m_sewerConnImp;
				if (sewerConnImp != null)
					((IDisposable)sewerConnImp).Dispose();
			}
			// Proceeds only when the temporary view field tests true through its bool conversion.
			if ((bool)this.m_temporary3DView)
			{
				Transaction deleteTransaction = new Transaction(this.m_document, "Delete temporary 3D View");
				bool committed = false;
				try
				{
					transaction = deleteTransaction;
					transaction.Start();
					element = null;
					Element viewElement;
					// If the wrapped element is no longer valid, the view is looked up again by
					// its stored id; when that lookup returns null, nothing is deleted but the
					// transaction still commits.
					if (!this.m_temporary3DView.element.IsValidObject)
						viewElement = this.m_document.GetElement(ElemId.Create(this.m_temporary3DView.Id64));
					else
						viewElement = this.m_temporary3DView.element;
					element = viewElement;
					if (element != null)
						this.m_document.Delete(element.Id);
					transaction.Commit();
					// Cleared after the commit so a second finish does not try to delete the view
					// again.
					this.m_temporary3DView = null;
					committed = true;
				}
				finally
				{
					if (!committed)
						transaction.Dispose();
				}
				transaction.Dispose();
			}
			// Base cleanup runs last, after the temporary view has been removed.
			base.finishCommand();
		}

		protected void onSelectionModeChange(object param)
		{
			this.m_selModeChange = true;
			CRevUtil.sendEscToRevit();
			CRevUtil.setFocusToRevit();
			GC.KeepAlive(this);
		}

		protected void onToolbarUserClose(object param)
		{
			this.m_selModeChange = false;
			CRevUtil.sendEscToRevit();
			GC.KeepAlive(this);
		}

		/// <summary>
		/// The window and view model are returned through ref so the caller keeps and later closes
		/// them. Button 0 starts pressed, buttons 1 and 2 are added hidden, and button 3 opens the
		/// settings. All four share the mode-change command, and only the close button (id -1) uses
		/// onToolbarUserClose.
		/// </summary>
		protected void showSelectionToolbar(ref ToolWindow toolWnd, ref CRevConnectionToolBarVM toolVm)
		{
			Rectangle windowRectangle = null;
			Action<object> action = null;
			RelayCommand selectionModeCommand = null;
			RelayCommand closeCommand = null;
			toolWnd = new ToolWindow();
			windowRectangle = CRevView.activeView(this.m_document).uiView(this.m_uiDocument).GetWindowRectangle();
			((Window)toolWnd).Top = (double)windowRectangle.Top;
			((Window)toolWnd).Left = (double)windowRectangle.Left;
			toolVm = new CRevConnectionToolBarVM(CRevString.localStr(30870, "Selection mode"), "DuctConnectionTemplate");
			action = new Action<object>(this.onSelectionModeChange);
			selectionModeCommand = new RelayCommand(action);
			action = new Action<object>(this.onToolbarUserClose);
			closeCommand = new RelayCommand(action);
			((CRevToolBarVM)toolVm).AddButton(new CRevToolBarButtonVM(0, (ICommand)selectionModeCommand, CRevString.localStr(61024, "Drainage connection")));
			CRevToolBarButtonVM button1 = new CRevToolBarButtonVM(1, (ICommand)selectionModeCommand, CRevString.localStr(global::Module1.flz, "Continous"));
			button1.IsVisible = false;
			((CRevToolBarVM)toolVm).AddButton(button1);
			CRevToolBarButtonVM button2 = new CRevToolBarButtonVM(2, (ICommand)selectionModeCommand, CRevString.localStr(global::Module1.flz, "rectangle selection"));
			button2.IsVisible = false;
			((CRevToolBarVM)toolVm).AddButton(button2);
			((CRevToolBarVM)toolVm).AddButton(new CRevToolBarButtonVM(3, (ICommand)selectionModeCommand, CRevString.localStr(61026, "Settings")));
			((CRevToolBarVM)toolVm).CloseButton = new CRevToolBarButtonVM(-1, (ICommand)closeCommand);
			((CRevToolBarVM)toolVm).ButtonById(0).StaticState = true;
			WindowManager.Instance.ShowModelessWindow((Window)toolWnd, (Welvidor.WPFAPI.ViewModels.VMBase)toolVm);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Builds a new list on each call, so the caller may change it; the defaults are 15, 30,
		/// 45, 60 and 90.
		/// </summary>
		protected List<double> defaultStandardAngles
		{
			get
			{
				List<double> angles = new List<double>();
				angles.Add(15.0);
				angles.Add(30.0);
				angles.Add(45.0);
				angles.Add(60.0);
				angles.Add(90.0);
				GC.KeepAlive(this);
				return angles;
			}
		}

		/// <summary>
		/// New list on each call with the default branch angles 45, 67.3 and 88.
		/// </summary>
		protected List<double> defaultBranchAngles
		{
			get
			{
				List<double> angles = new List<double>();
				angles.Add(45.0);
				angles.Add(67.3);
				angles.Add(88.0);
				GC.KeepAlive(this);
				return angles;
			}
		}

		/// <summary>
		/// Once the setter has run, the getter returns the cached object. Before that, each get
		/// reads the settings from the document again without caching them, and builds defaults
		/// when nothing is stored.
		/// </summary>
		protected ConnectionToolSettings connectionSettings
		{
			get
			{
				ConnectionToolSettings connectionToolSettings = null;
				if (this.m_connectionSettings != null)
					return this.m_connectionSettings;
				connectionToolSettings = CRevConnectionUtils.readConnectionToolSettings(this.m_document, DataStorageNames.DrainageConnectionSettings);
				if (connectionToolSettings == null)
				{
					connectionToolSettings = new ConnectionToolSettings();
					connectionToolSettings.ElbowAnglesDoubleList = this.defaultStandardAngles;
					connectionToolSettings.BranchAnglesDoubleList = this.defaultBranchAngles;
				}
				GC.KeepAlive(this);
				return connectionToolSettings;
			}
			set
			{
				// Saves to the document first, then rebuilds the cached object by clearing it, or
				// creating it the first time, and copying the elbow and branch angles from the
				// given value.
				CRevConnectionUtils.saveConnectionToolSettings(this.m_document, DataStorageNames.DrainageConnectionSettings, value);
				if (this.m_connectionSettings == null)
					this.m_connectionSettings = new ConnectionToolSettings();
				else
					this.m_connectionSettings.Clear();
				this.m_connectionSettings.ElbowAngles.AddRange((IEnumerable<Angle>)value.ElbowAngles);
				this.m_connectionSettings.BranchAngles.AddRange((IEnumerable<Angle>)value.BranchAngles);
				GC.KeepAlive(this);
			}
		}
	}
}
