using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace DrareRex
{
    /// <summary>Window-tree searches for the host's pick dialog buttons, and a box grown to a point.</summary>
    internal static class MyFunc
    {
        /// <summary>
        /// The buttons of the first "#32770" dialog found depth first that holds exactly three
        /// button windows, from the left.
        /// </summary>
        private static List<WindowTreeNode> FindPickDialogButtons(WindowTreeNode inNode)
        {
            if (inNode == null)
                return null;
            if (inNode.Nodes.Count == 3 && (inNode.WindowClassName ?? "").ToUpper().Contains("#32770")
                && inNode.Nodes.All(n => (n.WindowClassName ?? "").ToUpper().Contains("BUTTON")))
                return inNode.Nodes.OrderBy(n => n.WindowRec.left).ToList();
            foreach (WindowTreeNode child in inNode.Nodes)
            {
                List<WindowTreeNode> found = FindPickDialogButtons(child);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>Finish is the second button from the left; finishNode is left as it is when there is no dialog.</summary>
        public static void FindFinishButtonNode(WindowTreeNode inNode, ref WindowTreeNode finishNode)
        {
            List<WindowTreeNode> buttons = FindPickDialogButtons(inNode);
            if (buttons != null)
                finishNode = buttons[1];
        }

        /// <summary>Cancel is the third button from the left.</summary>
        public static void FindCancelButtonNode(WindowTreeNode inNode, ref WindowTreeNode cancelNode)
        {
            List<WindowTreeNode> buttons = FindPickDialogButtons(inNode);
            if (buttons != null)
                cancelNode = buttons[2];
        }

        /// <summary>Grows the box so that it holds the point.</summary>
        public static void ExtendBoundingBox(BoundingBoxXYZ box, XYZ pt)
        {
            box.Min = new XYZ(Math.Min(box.Min.X, pt.X), Math.Min(box.Min.Y, pt.Y), Math.Min(box.Min.Z, pt.Z));
            box.Max = new XYZ(Math.Max(box.Max.X, pt.X), Math.Max(box.Max.Y, pt.Y), Math.Max(box.Max.Z, pt.Z));
        }
    }
}
