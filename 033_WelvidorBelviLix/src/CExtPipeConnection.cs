/*
 * Backs the pipe connection command: it holds the two main pipes, the devices, the selected
 * systems and the connection implementation, decides which system classifications a device's end
 * connectors allow, and runs a modeless selection-mode toolbar. The toolbar buttons only set
 * m_selModeChange and send Escape into Revit to cancel the pick in progress, so the picking code
 * can tell a mode switch (flag true) from the user closing the toolbar (flag false). showToolbar
 * fills m_toolWnd and m_toolVm together, and hideToolbar closes the window and clears it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;


using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.Utils;
using RelayCommand = Welvidor.WPFAPI.Utils.RelayCommand;
using Welvidor.WPFAPI.Views.Utils;
using Welvidor.BelviLix.Common;

namespace Welvidor.BelviLix
{
	[Regeneration(RegenerationOption.Manual)]
	[ARevVirtualDbCategories(BuiltInCategory.OST_PipeInsulations, BuiltInCategory.OST_PipeAccessory)]
	[ARevDatasetDemand(false)]
	[Journaling(JournalingMode.NoCommandData)]
	[Transaction(TransactionMode.Manual)]
	[CommandId(CommandId.PipeCon)]
	[ARevVirtualDbContentId(VirtualDataContentId.Core)]
	public partial class CExtPipeConnection : CExtConnectionBase
	{
		protected int m_connPartElbowCount;
		protected ToolWindow m_toolWnd;
		protected CRevToolBarVM m_toolVm;
		/// <summary>
		/// Set to true by onSelectionModeChange and to false by onUserClose, so after Escape ends a
		/// pick this flag tells whether the user switched mode or left.
		/// </summary>
		protected bool m_selModeChange;
		private protected CRevCurveElement m_mainPipe1;
		private protected CRevCurveElement m_mainPipe2;
		private protected List<CRevProductElement> m_devices;
		private protected CRevPipeConnImp m_pipeConnImp;
		private protected readonly List<CRevSystem> m_selectedSystems = new List<CRevSystem>();
		/// <summary>
		/// Static, so it is shared by every instance and survives between runs of the command in
		/// the same session; true, the default, makes showToolbar start with button 2 pressed,
		/// false with button 1.
		/// </summary>
		private static bool sm_isRectSelectedLast = true;

		public CExtPipeConnection()
		  : base()
		{
			m_cmdDefaultTxt = "Pipe connection";
		}

		/// <summary>
		/// For category -2001140 the result depends on the end connectors: with classification 7 it
		/// is {7, 8} only when 8 is also present, and otherwise empty (7 without 8 does not fall
		/// through to the next test); without 7 it is {8, 19} when both 8 and 19 are present, else
		/// empty. Every other category gets {20, 19, 23} without looking at the connectors.
		/// </summary>
		protected List<MEPSystemClassification> allowedDeviceSystemClassification(CRevProductElement elem)
		{
			List<MEPSystemClassification> mepSystemClassificationList = new List<MEPSystemClassification>();
			if (((CRevElement)elem).category64 == -2001140L)
			{
				if (((CRevElement)elem).endConnectors.hasSystemClassification((MEPSystemClassification)7))
				{
					if (((CRevElement)elem).endConnectors.hasSystemClassification((MEPSystemClassification)8))
					{
						mepSystemClassificationList.Add((MEPSystemClassification)7);
						mepSystemClassificationList.Add((MEPSystemClassification)8);
					}
				}
				else if (((CRevElement)elem).endConnectors.hasSystemClassification((MEPSystemClassification)8) && ((CRevElement)elem).endConnectors.hasSystemClassification((MEPSystemClassification)19))
				{
					mepSystemClassificationList.Add((MEPSystemClassification)8);
					mepSystemClassificationList.Add((MEPSystemClassification)19);
				}
			}
			else
			{
				mepSystemClassificationList.Add((MEPSystemClassification)20);
				mepSystemClassificationList.Add((MEPSystemClassification)19);
				mepSystemClassificationList.Add((MEPSystemClassification)23);
			}
			// Keeps this command object reachable until the list is returned.
			GC.KeepAlive(this);
			return mepSystemClassificationList;
		}

		/// <summary>
		/// For category -2001140, true when the connectors carry both 7 and 8, or both 8 and 19.
		/// For any other category, true when there is exactly one connector of 23 and none of 20 or
		/// 19, or no 23 and exactly one of 20 or of 19. Example: one 20 and one 19 connector with
		/// no 23 passes, while two 20 connectors with no 19 or 23 fail.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		protected bool checkDeviceSystemClassification(CRevDetailedElement elem)
		{
			if (((CRevElement)elem).category64 == -2001140L)
			{
				if (((CRevElement)elem).endConnectors.hasSystemClassification((MEPSystemClassification)7) && ((CRevElement)elem).endConnectors.hasSystemClassification((MEPSystemClassification)8) || ((CRevElement)elem).endConnectors.hasSystemClassification((MEPSystemClassification)8) && ((CRevElement)elem).endConnectors.hasSystemClassification((MEPSystemClassification)19))
				{
					GC.KeepAlive(this);
					return true;
				}
			}
			else
			{
				CRevConnectorSet connectorsBySystemClassification1 = ((CRevElement)elem).endConnectors.connectorsBySystemClassification(20);
				CRevConnectorSet connectorsBySystemClassification2 = ((CRevElement)elem).endConnectors.connectorsBySystemClassification(19);
				CRevConnectorSet connectorsBySystemClassification3 = ((CRevElement)elem).endConnectors.connectorsBySystemClassification(23);
				if (connectorsBySystemClassification3.size == 1 && connectorsBySystemClassification2.size == 0 && connectorsBySystemClassification1.size == 0)
				{
					GC.KeepAlive(this);
					return true;
				}
				else if (connectorsBySystemClassification3.size == 0 && (connectorsBySystemClassification1.size == 1 || connectorsBySystemClassification2.size == 1))
				{
					GC.KeepAlive(this);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Bound to both mode buttons: the flag is set before Escape cancels the running pick, and
		/// focus goes back to Revit so the next pick takes input in the view and not in the toolbar
		/// window.
		/// </summary>
		protected void onSelectionModeChange(object param)
		{
			this.m_selModeChange = true;
			CRevUtil.sendEscToRevit();
			CRevUtil.setFocusToRevit();
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Clears the flag before sending Escape, so the cancelled pick reads as the user leaving
		/// rather than as a mode change.
		/// </summary>
		protected void onUserClose(object param)
		{
			this.m_selModeChange = false;
			CRevUtil.sendEscToRevit();
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Does nothing when no toolbar is open; clearing the field lets a later showToolbar create
		/// a new window.
		/// </summary>
		protected void hideToolbar()
		{
			if (this.m_toolWnd == null)
				return;
			((Window)this.m_toolWnd).Close();
			this.m_toolWnd = null;
		}

		private void showToolbar()
		{
			this.m_toolWnd = new ToolWindow();
			// The toolbar is placed at the top-left corner of the active view's window.
			Rectangle windowRectangle = CRevView.activeView(this.m_document).uiView(this.m_uiDocument).GetWindowRectangle();
			((Window)this.m_toolWnd).Top = (double)windowRectangle.Top;
			((Window)this.m_toolWnd).Left = (double)windowRectangle.Left;
			this.m_toolVm = new CRevToolBarVM(CRevString.localStr(30870, "Selection mode"), "PipeConnectionTemplate");
			Action<object> action = new Action<object>(this.onSelectionModeChange);
			RelayCommand relayCommand = new RelayCommand(action);
			action = new Action<object>(this.onUserClose);
			RelayCommand cmd = new RelayCommand(action);
			// Buttons 1 and 2 share one command, and the close button uses id -1 with its own
			// command.
			this.m_toolVm.AddButton(new CRevToolBarButtonVM(1, (ICommand)relayCommand));
			this.m_toolVm.AddButton(new CRevToolBarButtonVM(2, (ICommand)relayCommand));
			this.m_toolVm.CloseButton = new CRevToolBarButtonVM(-1, (ICommand)cmd);
			// Presses the button that matches the mode last used.
			if (!CExtPipeConnection.sm_isRectSelectedLast)
				this.m_toolVm.ButtonById(1).StaticState = true;
			else
				this.m_toolVm.ButtonById(2).StaticState = true;
			// Modeless, so Revit stays interactive for picking while the toolbar is shown.
			WindowManager.Instance.ShowModelessWindow((Window)this.m_toolWnd, (Welvidor.WPFAPI.ViewModels.VMBase)this.m_toolVm);
			GC.KeepAlive(this);
		}
	}
}
