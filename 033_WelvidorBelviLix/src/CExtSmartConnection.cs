/*
 * Extends the pipe connection command into a smart connection and adds temporary 3D view handling.
 * init runs the base setup and then, when no editable 3D view exists, creates a temporary
 * isometric view in its own transaction. finishCommand runs the base cleanup first and then
 * deletes that view. Closing the toolbar forwards to the inherited close handler.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Element;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix
{
	[Regeneration(RegenerationOption.Manual)]
	[CommandId(CommandId.SprinklerCon)]
	[Transaction(TransactionMode.Manual)]
	[Journaling(JournalingMode.NoCommandData)]
	[ARevDatasetDemand(true)]
	[ARevVirtualDbCategories(BuiltInCategory.OST_FlexPipeCurves, BuiltInCategory.OST_PipeCurves)]
	public class CExtSmartConnection : CExtPipeConnection
	{
		private int m_conType;
		private unsafe global::CNetworkRouteWizard* m_pipeWizard;
		private CRevElement m_temporary3DView;
		private double m_settingsLevelOffset;

		public CExtSmartConnection()
		  : base()
		{
			m_cmdDefaultTxt = "Smart connection";
			// Starts with no toolbar, so hideToolbar does nothing until one has been shown.
			this.m_toolVm = null;
			this.m_toolWnd = null;
			this.m_temporary3DView = null;
		}

		protected override void init()
		{
			Transaction transaction = null;
			ViewFamilyType viewFamilyType = null;

			// The base setup runs before the 3D view check.
			base.init();
			List<View> views = ElementIter.ViewInstances(this.m_document, BuiltInCategory.OST_Views, ViewType.ThreeD);
			bool hasEditableView = false;
			foreach (View current in views)
			{
				View3D view3D = current as View3D;
				if (view3D != null && !view3D.IsPerspective && !view3D.IsLocked)
				{
					CRevElement crevElement = CRevElementFactory.instance.createDetailedElement(current);
					if (crevElement.PermissionToEdit)
						hasEditableView = true;
				}
			}
			// A view is created when no 3D view exists or none is a non-perspective, unlocked view
			// that the user may edit; the first three-dimensional view family type supplies its
			// type.
			if (views.Count == 0 || !hasEditableView)
			{
				IList<ViewFamilyType> viewFamilyTypeList = ElementIterGeneric.Elements<ViewFamilyType>(this.m_document);
				foreach (ViewFamilyType current in viewFamilyTypeList)
				{
					viewFamilyType = current;
					if (viewFamilyType.ViewFamily == ViewFamily.ThreeDimensional)
						break;
				}
				Transaction newTransaction = new Transaction(this.m_document, "Create 3D View");
				bool committed = false;
				// On failure the finally block disposes the transaction and the exception
				// propagates; the field is only set after the commit.
				try
				{
					transaction = newTransaction;
					transaction.Start();
					View3D newView = View3D.CreateIsometric(this.m_document, viewFamilyType.Id);
					string localStr = CRevString.localStr(61011, "Temporary 3D View");
					newView.Name = localStr;
					transaction.Commit();
					this.m_temporary3DView = CRevElementFactory.instance.createDetailedElement(newView);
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
			// The base cleanup runs before the temporary view is deleted, the opposite order from
			// the sewer command.
			base.finishCommand();
			if ((bool)this.m_temporary3DView)
			{
				Transaction newTransaction = new Transaction(this.m_document, "Delete temporary 3D View");
				bool committed = false;
				try
				{
					transaction = newTransaction;
					transaction.Start();
					element = null;
					Element foundElement;
					// A wrapped element that is no longer valid is fetched again by its stored id;
					// if nothing is found, the delete is skipped but the transaction still
					// commits.
					if (!this.m_temporary3DView.element.IsValidObject)
						foundElement = this.m_document.GetElement(ElemId.Create(this.m_temporary3DView.Id64));
					else
						foundElement = this.m_temporary3DView.element;
					element = foundElement;
					if (element != null)
						this.m_document.Delete(element.Id);
					transaction.Commit();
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
		}

		/// <summary>
		/// Forwards to onUserClose, which clears the mode-change flag and sends Escape.
		/// </summary>
		private void onToolbarClose(object param)
		{
			this.onUserClose(param);
		}
	}
}
