/*
 * Binds one toolbar button: the base class's property helpers store its text, image path, tooltip
 * and its enabled, visible and static-state flags, while Id and Cmd are plain auto-properties. A
 * button built from text alone gets a RelayCommand that raises Clicked, so callers subscribe to
 * that event. A button given an ICommand runs that command instead. Every constructor chains to
 * the protected id constructor, which makes the button enabled and visible.
 */
using System;

using System.Windows;
using System.Windows.Input;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Utils;

namespace Welvidor.BelviLix.ViewModels
{
	public class CRevToolBarButtonVM : VMBase
	{
		public event EventHandler Clicked;

		/* constructors */

		#region constructors

		public CRevToolBarButtonVM(int id, string buttonText) : this(id)
		{
			Text = buttonText;
			StaticState = false;
			Cmd = new RelayCommand(p => { this.SendClickedEvent(); });
			IsEnabled = true;
		}

		public CRevToolBarButtonVM(int id, ICommand buttonCommand) : this(id)
		{
			Cmd = buttonCommand;
			Text = string.Empty;
			IsEnabled = true;
		}

		/// <summary>
		/// The chained constructor first points Cmd at a command that raises Clicked. Assigning
		/// buttonCommand here replaces it, so Cmd runs buttonCommand and does not raise Clicked.
		/// </summary>
		public CRevToolBarButtonVM(int id, string buttonText, ICommand buttonCommand) : this(id, buttonText)
		{
			Cmd = buttonCommand;
			IsEnabled = true;
		}

		public CRevToolBarButtonVM(int id, ICommand buttonCommand, string toolTip) : this(id, buttonCommand)
		{
			ToolTip = toolTip;
		}

		protected CRevToolBarButtonVM(int id) : base()
		{
			Id = id;
			IsEnabled = true;
			IsVisible = true;
		}

		#endregion

		/* properties */

		#region properties

		public int Id { get; set; }

		public string ImagePath
		{
			get { return PropertyValue<string>(() => ImagePath); }
			set { SetPropertyValue<string>(() => ImagePath, value); }
		}

		public string Text
		{
			get { return PropertyValue<string>(() => Text); }
			set { SetPropertyValue<string>(() => Text, value); }
		}

		public bool StaticState
		{
			get { return PropertyValue<bool>(() => StaticState); }
			set { SetPropertyValue<bool>(() => StaticState, value); }
		}

		public string ToolTip
		{
			get { return PropertyValue<string>(() => ToolTip); }
			set { SetPropertyValue<string>(() => ToolTip, value); }
		}

		public bool IsEnabled
		{
			get { return PropertyValue<bool>(() => IsEnabled); }
			set { SetPropertyValue<bool>(() => IsEnabled, value); }
		}

		public bool IsVisible
		{
			get { return PropertyValue<bool>(() => IsVisible); }
			set { SetPropertyValue<bool>(() => IsVisible, value); }
		}

		public ICommand Cmd { get; set; }

		#endregion
		/* event senders */

		#region event senders

		protected void SendClickedEvent()
		{
			// Returns without raising the event when nothing has subscribed.
			if (Clicked == null) return;

			Clicked(this, new EventArgs());
		}

		#endregion
	}
}
