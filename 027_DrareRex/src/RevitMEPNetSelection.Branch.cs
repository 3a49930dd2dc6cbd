using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using BrabeRex;

namespace DrareRex
{
    public partial class RevitMEPNetSelection
    {
        /// <summary>A drag of 5 pixels or more between press and release is a box selection.</summary>
        public static void PickMouseUpEventHandler(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (!bMouseDown)
                return;
            bMouseDown = false;
            boxEndPt = System.Windows.Forms.Cursor.Position;
            if (boxStartPt is System.Drawing.Point start && boxEndPt is System.Drawing.Point end)
                bBoxSelectMode = Math.Abs(end.X - start.X) >= 5 || Math.Abs(end.Y - start.Y) >= 5;
        }

        public static void PickMouseMoveEventHandler(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (bMouseDown)
                boxEndPt = System.Windows.Forms.Cursor.Position;
        }

        /// <summary>The network from the picked run: the root node is that run, its children every run, fitting and device connected on.</summary>
        private static void TraverseMEPBranch()
        {
            if (m_pipedataStart == null)
                return;
            Document doc = UIDoc.Document;
            Transform transform = Transform.Identity;
            Element element = GetEleByElementIdentify(new ElementIdentify(m_pipedataStart.Id, m_pipedataStart.LinkInstanceID), ref doc, ref transform);
            if (element == null)
                return;
            Vector3D normal = new Vector3D();
            Point3D s = new Point3D(), e = new Point3D();
            m_pipedataStart.GetInternalNormal(ref normal, ref s, ref e);
            m_Branch.EleID = element.Id;
            m_Branch.eTypeSelf = GetMepClassType(element);
            m_Branch.mepdata = m_pipedataStart;
            m_Branch.ptS = s;
            m_Branch.ptE = e;
            m_Branch.ptEndModify = e;
            m_Branch.bMainBranch = true;
            TraverseMEPBranchInner(ref element, transform, m_Branch, new HashSet<ElementId>());
        }

        /// <summary>From the picked point on (way 1): the first run starts where it was picked.</summary>
        private static void ModifyBranchStart()
        {
            if (m_Branch != null)
                m_Branch.ptS = m_startPoint;
        }

        private static void ModifyNodeStartEnd(MEPBranchNode node)
        {
            RevitMEPLoop.ModifyNodeStartEndAt(node);
        }

        /// <summary>A branch off the path between the picks keeps supports only when the whole network is taken (way 0).</summary>
        private static bool JudgeChildNeedSH(MEPBranchNode child, MEPBranchNode node, MEPBranchNode pathChild)
        {
            return m_iSelectedWay == 0;
        }

        /// <summary>The network cut to the path from the first pick to the second, and the highlight lists filled again.</summary>
        private static void ModifyPipeDatasSelRange()
        {
            m_bFindEnd = false;
            if (m_Branch == null)
                return;
            TraverseBranchToFindEndNode(m_Branch);
            if (m_bFindEnd)
                ModifNeedSH();
            m_lstPt = new List<Point3D>();
            m_lstData = new MEPDataList();
            HilineElement(m_Branch);
        }
    }
}
