/*
 * Declares the four directions a list box item can slide toward.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Point=System.Windows.Point;

namespace BelviLix.Plugins.Clash.UI.Controls
{
  public enum ListBoxItemSlideDirection { Right, Left, Up, Down }
}
