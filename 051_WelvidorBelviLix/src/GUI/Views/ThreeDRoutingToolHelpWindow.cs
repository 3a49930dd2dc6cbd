using System.Windows;
using Welvidor.BelviLix.Features.Common.RoutingTool;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// The introduction to the 3D routing tool, shown from its help button.
    /// </summary>
    public class ThreeDRoutingToolHelpWindow : Window
    {
        public ThreeDRoutingToolHelpWindow(Magi3DRoutingTool tool)
        {
            Tool = tool;
        }

        public Magi3DRoutingTool Tool { get; }
    }
}
