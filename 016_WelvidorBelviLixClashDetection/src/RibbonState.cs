/*
 * Enables or disables all ribbon panels, and does nothing if no ribbon exists.
 */
using Autodesk.Windows;

internal static class RibbonState
{
	internal static void SetPanelsEnabled(bool bEnable)
	{
		RibbonControl ribbon = ComponentManager.Ribbon;
		if (ribbon != null)
		{
			ribbon.IsPanelEnabled = bEnable;
		}
	}
}
