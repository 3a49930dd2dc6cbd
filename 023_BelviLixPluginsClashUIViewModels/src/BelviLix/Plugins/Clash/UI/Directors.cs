/*
 * Smaller settings dialogs, each wrapped by a director that shows its window through DialogHost.
 * Only when the user confirms does the director copy the view model's result into its public
 * field. After a false return that field keeps its earlier value, or null if no dialog was ever
 * confirmed. The data passed in only seeds each dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BelviLix.Plugins.Clash.UI.ViewModels;
using BelviLix.Plugins.Clash.UI.Views;
using RalreRen;

namespace BelviLix.Plugins.Clash.UI
{
    /// <summary>
    /// Shows a dialog window over a native owner window and tells whether it was confirmed.
    /// </summary>
    internal static class DialogHost
    {
        /// <summary>
        /// DataContext is set before showing so the bindings see the view model from the start.
        /// ShowDialog returns a nullable bool, and only true counts as confirmed.
        /// </summary>
        public static bool ShowDialog(Window window, object viewModel, IntPtr owner)
        {
            window.DataContext = viewModel;
            // IntPtr.Zero means no owner, and the window is then shown unowned.
            if (owner != IntPtr.Zero)
            {
                new WindowInteropHelper(window).Owner = owner;
            }
            return window.ShowDialog() == true;
        }
    }

    /// <summary>
    /// The views the clashes are shown in: the checked views of the tree, by id.
    /// </summary>
    public class ClashViewRangeDirector
    {
        private readonly UIDocument m_uiDoc;
        public List<long> m_viewRangeIds;

        public ClashViewRangeDirector(UIDocument uiDoc)
        {
            m_uiDoc = uiDoc;
        }

        /// <summary>
        /// Walks the view model's tree with an explicit stack and collects the ids of nodes that
        /// carry a view and are checked. Other nodes are only walked through to reach their
        /// children.
        /// </summary>
        public bool showDialog(List<long> viewRangeIds, IntPtr owner)
        {
            ClashViewRangeVM vm = new ClashViewRangeVM(viewRangeIds, m_uiDoc.Document);
            if (!DialogHost.ShowDialog(new ClashViewRangeUI(), vm, owner))
            {
                return false;
            }
            m_viewRangeIds = new List<long>();
            // A null root list gives an empty result instead of failing.
            Stack<TreeNodeModel> nodes = new Stack<TreeNodeModel>(vm.RootNode ?? new List<TreeNodeModel>());
            while (nodes.Count > 0)
            {
                TreeNodeModel node = nodes.Pop();
                // IsSelected is compared with true, so a null value is not counted.
                if (node.CView != null && node.IsSelected == true)
                {
                    // The list follows the stack walk, with the last root's branch first, not the
                    // tree's display order.
                    m_viewRangeIds.Add(node.CView.Id.IntegerValue);
                }
                foreach (TreeNodeModel child in node.Children)
                {
                    nodes.Push(child);
                }
            }
            return true;
        }
    }

    /// <summary>
    /// The clash colours and tolerances.
    /// </summary>
    public class ClashConfigureDirector
    {
        private readonly UIDocument m_uiDoc;
        public ConfigureData m_configureData;

        public ClashConfigureDirector(UIDocument uiDoc)
        {
            m_uiDoc = uiDoc;
        }

        /// <summary>
        /// Returns false and leaves m_configureData as it was when the dialog is not confirmed.
        /// </summary>
        public bool showDialog(ConfigureData configureData, IntPtr owner)
        {
            ClashConfigureUI window = new ClashConfigureUI();
            ClashConfigureVM vm = new ClashConfigureVM(configureData, window, m_uiDoc.Document);
            if (!DialogHost.ShowDialog(window, vm, owner))
            {
                return false;
            }
            m_configureData = vm.m_configureData;
            return true;
        }
    }

    /// <summary>
    /// The expected clearance height and the colours of the height ranges.
    /// </summary>
    public class ClearanceConfigureDirector
    {
        public ClearanceConfigureData m_clearanceConfigureData;

        public bool showDialog(ClearanceConfigureData clearanceConfigureData, IntPtr owner)
        {
            ClearanceConfigureUI window = new ClearanceConfigureUI();
            ClearanceConfigureVM vm = new ClearanceConfigureVM(clearanceConfigureData, window);
            if (!DialogHost.ShowDialog(window, vm, owner))
            {
                return false;
            }
            m_clearanceConfigureData = vm.m_clearanceConfigureData;
            return true;
        }
    }

    /// <summary>
    /// The levels that bound the clearance analysis.
    /// </summary>
    public class ClearanceFloorSettingDirector
    {
        public Dictionary<string, bool> m_levelIdAndCheckStatusDic;

        /// <summary>
        /// The level map given here seeds the check boxes; the edited map replaces
        /// m_levelIdAndCheckStatusDic only on confirmation.
        /// </summary>
        public bool showDialog(Document doc, Dictionary<string, bool> levelIdAndCheckStatusDic, IntPtr owner)
        {
            FloorSettings window = new FloorSettings();
            FloorSettingsVM vm = new FloorSettingsVM(doc, levelIdAndCheckStatusDic, window);
            if (!DialogHost.ShowDialog(window, vm, owner))
            {
                return false;
            }
            m_levelIdAndCheckStatusDic = vm.m_levelIdAndCheckStatusDic;
            return true;
        }
    }
}
