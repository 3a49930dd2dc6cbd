/*
 * Declares an empty UserControl subclass with a parameterless constructor and nothing else.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
    public class CRevBaseToolBarUC : UserControl
    {
        public CRevBaseToolBarUC()
        {
        }
    }
}
