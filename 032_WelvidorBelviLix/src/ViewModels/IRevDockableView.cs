/*
 * Pairs a template name with a header text; both are read-write strings.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Welvidor.BelviLix.GUI.Interfaces;
using Welvidor.WPFAPI.Utils;

namespace Welvidor.BelviLix.ViewModels
{
    public interface IRevDockableView
    {
        string TemplateName { get; set; }
        string Header { get; set; }
    }
}
