/*
 * Shows a small input window at a screen point, seeded with a rounded number, and reports whether
 * the user confirmed it. The static Show and the ShowOnValue closure both seed the view model
 * through SetValue and then call the instance Show. That method places an InputWidgetWindow at the
 * point and passes it to WindowManager together with the view model and an id. Callers that give
 * no id share one id, generated once when the class is first used.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;

using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.ViewModels;

using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Utility
{
	public class CRevInputWidget
	{
		private static String commonVmId = Guid.NewGuid().ToString();

		private CRevInputWidgetVM viewModel;
		public bool ShowStatus { get; private set; }
		public double InputValue
		{
			get
			{
				return viewModel.InputValue.Value;
			}
		}

		public CRevInputWidget()
		{
			viewModel = new CRevInputWidgetVM();
			ShowStatus = false;
		}

		public static bool Show(ref double value, System.Drawing.Point position, String vmId = null)
		{
			CRevInputWidget inputWidget = new CRevInputWidget();
			inputWidget.SetValue(value);
			if (inputWidget.Show(position, vmId))
			{
				// The value is copied back only on a confirmed result, so a cancelled window
				// leaves the caller's variable unchanged.
				value = inputWidget.viewModel.InputValue.Value;
				return true;
			}
			return false;
		}

		/// <summary>
		/// returns ready to use function to call when keypressed
		/// </summary>
		public Func<double, bool> ShowOnValue(String vmId = null, Action<bool> onExit = null)
		{
			return (v) =>
			{
				SetValue(v);
				System.Drawing.Point point = Cursor.Position;
				// The window opens 25 pixels below the mouse pointer.
				point.Y += 25;
				ShowStatus = Show(point, vmId);
				if (onExit != null)
				{
					onExit(ShowStatus);
				}
				return ShowStatus;
			};
		}

		public bool Show(System.Drawing.Point position, String vmId = null)
		{
			String vmName = vmId == null ? commonVmId : vmId;
			InputWidgetWindow widget = new InputWidgetWindow(false);
			widget.Left = position.X;
			widget.Top = position.Y;
			return WindowManager.Instance.ShowWindow(widget, viewModel, vmName);
		}

		private void SetValue(double val)
		{
			// Math.Round without a mode rounds halves to even, so 2.5 becomes 2, 3.5 becomes 4 and
			// 3.6 becomes 4.
			viewModel.InputValue.Value = Math.Round(val, 0);
		}
	}
}
