/*
 * Creates or reuses a ribbon panel on the Add-Ins tab, and places split buttons and push buttons
 * on it. Each push button is bound to a command class in a given assembly. A caller first gets the
 * panel from GetPluginRibbonPanel, then may add a split button to group commands, then adds push
 * buttons either straight to the panel or into that split button. Bitmaps are converted through
 * BitmapToImageSource for the small and large icons and the tooltip image.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;

using BelviLix.Plugins.Application.Converters;
using BelviLix.Plugins.Models.CustomerData;

namespace BelviLix.Plugins.Revit.Ribbon
{
  public class RibbonApplication
  {
    public RibbonPanel GetPluginRibbonPanel(UIControlledApplication application, string defaultPanelName = "")
    {
      // A null or empty name falls back to the manufacturer name, so plugins that pass nothing
      // share one panel.
      string panelName = string.IsNullOrEmpty(defaultPanelName) ? CustomerSpecificData.ManufacturerName : defaultPanelName;
      RibbonPanel panel;
      try
      {
        panel = application.CreateRibbonPanel(Tab.AddIns, panelName);
      }
      catch (Autodesk.Revit.Exceptions.ArgumentException)
      {
        // Revit throws this exception when a panel with that name already exists on the tab, so
        // the existing panel is looked up instead. The name comparison is case-sensitive, and null
        // is returned if nothing matches.
        List<RibbonPanel> ribbonPanelList = application.GetRibbonPanels(Tab.AddIns);
        foreach (RibbonPanel ribbonPanel in ribbonPanelList)
        {
          if (ribbonPanel.Name.Equals(panelName))
          {
            panel = ribbonPanel;
            return panel;
          }
        }
        panel = null;
      }
      return panel;
    }

    public SplitButton AddPluginSplitButton(RibbonPanel panel, string name, string text)
    {
      try
      {
        // Reuses an item with the same name so repeated calls add no duplicate. If a same-named
        // item is not a split button, the cast throws, and the catch turns that, or any other
        // failure, into null.
        foreach (RibbonItem item in panel.GetItems())
        {
          if (item.Name == null || item.Name != name)
            continue;
          SplitButton button = (SplitButton)item;
          return button;
        }
        SplitButtonData data = new SplitButtonData(name, text);
        return panel.AddItem(data) as SplitButton;
      }
      catch
      {
        return null;
      }
    }

    public void AddPluginButton(
      Assembly assembly,
      RibbonPanel panel,
      string commandName,
      string className,
      Bitmap largeImage = null,
      Bitmap smallImage = null,
      string toolTip = null,
      string longDescription = null,
      Bitmap toolTipImage = null)
    {
      // The internal button name is the command name with all spaces removed, e.g. "Size Duct"
      // becomes "SizeDuct", while the shown text keeps the spaces.
      PushButton button = panel.AddItem(new PushButtonData(commandName.Replace(" ", string.Empty), commandName, assembly.Location, className)) as PushButton;
      button.Image = BitmapToImageSource.Convert(smallImage);
      button.LargeImage = BitmapToImageSource.Convert(largeImage);
      button.ToolTip = toolTip;
      button.LongDescription = longDescription;
      button.ToolTipImage = BitmapToImageSource.Convert(toolTipImage);
    }

    public void AddPluginButton(
      Assembly assembly,
      SplitButton splitButton,
      string commandName,
      string className,
      Bitmap largeImage = null,
      Bitmap smallImage = null,
      string toolTip = null,
      string longDescription = null,
      Bitmap toolTipImage = null,
      bool buttonEnabled = true)
    {
      // Only leading and trailing spaces are trimmed here, so "Size Duct" stays "Size Duct" as the
      // internal name, unlike in the panel overload.
      PushButtonData buttonData = new PushButtonData(commandName.Trim(), commandName, assembly.Location, className)
      {
        ToolTip = toolTip,
        LongDescription = longDescription,
        Image = BitmapToImageSource.Convert(smallImage),
        LargeImage = BitmapToImageSource.Convert(largeImage),
        ToolTipImage = BitmapToImageSource.Convert(toolTipImage)
      };
      splitButton.AddPushButton(buttonData);
      // Enabled is set on the last item of the split button, which is taken to be the button just
      // added.
      splitButton.GetItems().Last().Enabled = buttonEnabled;
    }
  }
}
