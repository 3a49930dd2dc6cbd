using System.Windows;

namespace Welvidor.BelviLix.GUI.Views
{
  public partial class MessageBoxWindow
  {
    /// <summary>
    /// A message with no image.
    /// </summary>
    public static void Show(string message, string caption) => Show(message, caption, MessageBoxImage.None);
  }
}
