using System.Windows;
using Welvidor.BelviLix.Features.Common.BranchTools;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// The introduction to the branch tools, shown from the copy branch tool's help button.
    /// </summary>
    public class BranchToolsHelpWindow : Window
    {
        public BranchToolsHelpWindow(CopyBranchTool tool)
        {
            Tool = tool;
        }

        public CopyBranchTool Tool { get; }
    }
}
