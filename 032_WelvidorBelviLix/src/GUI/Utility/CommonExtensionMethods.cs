using System;
using System.Windows;
using System.Windows.Threading;

namespace Welvidor.BelviLix.GUI.Utility
{

  public static class CommonExtensionMethods
  {
    private static Action emptyDelegate = delegate() { };

    /// <summary>
    /// Invoking an empty delegate at Render priority waits until queued work of higher priority,
    /// including layout and render, has run, so the element redraws now.
    /// </summary>
    public static void Refresh(this UIElement uiElement)
    {
      uiElement.Dispatcher.Invoke(DispatcherPriority.Render, emptyDelegate);
    }

    /// <summary>
    /// An input that is null throws here; any existing underscore, even a non-leading one, leaves
    /// the text unchanged.
    /// </summary>
    public static String AddKeyboardAccellerator(this String input)
    {
      // If the input string already contains underscore character
      // that is used in decorating its next character to be a keyboard shortcut,
      // then return input string unchanged
      if (input.Contains("_"))
        return input;

      return "_" + input;
    }
  }
}
