/*
 * Code-behind for a window built on WindowBase; its constructor only loads the window's markup and
 * adds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.Views.Interfaces;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
  public partial class SpecificHeatWindow :WindowBase
  {

    public SpecificHeatWindow() : base()
    {
      InitializeComponent();
    }
  }
}
