using System;

namespace Welvidor.BelviLix
{
	public partial class CExtSpecialConnections
	{
		// The connection window's events: each records what happened, then gives the focus back to
		// Revit and sends Escape so that the running pick ends and the command's loop handles it.

		private void OnWindowClosed()
		{
			m_closeRequested = true;
			endPick();
		}

		private void OnOkClicked()
		{
			m_okRequested = true;
			m_eventId = StandardCommandEvents.drawNetwork;
			endPick();
		}

		private void OnConfChanged(object sender, EventArgs e)
		{
			m_eventId = StandardCommandEvents.confChanged;
			endPick();
		}

		private void OnAngleChanged(object sender, EventArgs e)
		{
			m_eventId = StandardCommandEvents.angleChanged;
			endPick();
		}

		/// <summary>Once the preview has loaded, it is zoomed to the connection's elements.</summary>
		private void onPreviewLoaded(object sender, EventArgs e)
		{
			m_eventId = StandardCommandEvents.zoom;
			endPick();
		}

		/// <summary>The window broke off for a pick in the model: the reference pair is picked next.</summary>
		private void OnInterruptOccured()
		{
			m_eventId = StandardCommandEvents.referencePair;
			endPick();
		}

		private void endPick()
		{
			CRevUtil.setFocusToRevit();
			CRevUtil.sendEscToRevit();
			GC.KeepAlive(this);
		}
	}
}
