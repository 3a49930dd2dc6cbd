/*
 * Orders nodes, loads and elements by position, treating coordinates within 0.1 of each other as
 * equal. Nodes and loads sort by higher Y first and then by lower X. Elements sort real before
 * virtual, then by direction rank, then by their midpoints. MEPLoadSortComparer does not declare
 * IComparer, so it can be passed only through its Compare method, for example as a Comparison
 * delegate.
 */
using System.Collections.Generic;
using BrabeRex;

namespace QuanoZo.f
{
    class NodeDataSortComparer : IComparer<NodeData>
    {
        private double m_tol;
        public NodeDataSortComparer() {
            m_tol = 0.1;
        }
        /// <summary>
        /// Coordinates within 0.1 count as equal. Nodes at Y 5.0 and 4.95 tie on Y and are ordered
        /// by X, while Y 5.0 against 4.8 puts the first node earlier. A null on either side returns
        /// 0.
        /// </summary>
        public virtual int Compare(NodeData node1, NodeData node2)
        {
            int ret;
            if (node1 == null || node2 == null)
                ret = 0;

            else if (node1.NodePos.Y - node2.NodePos.Y > m_tol)
                ret = -1;
            else if (node1.NodePos.Y - node2.NodePos.Y < -m_tol)
                ret = 1;
            else if (node1.NodePos.X - node2.NodePos.X < -m_tol)
                ret = -1;
            else if (node1.NodePos.X - node2.NodePos.X > m_tol)
                ret = 1;
            else
                ret = 0;

            return ret;
        }         
    }

    class MEPLoadSortComparer
    {
        private double m_tol;
        public MEPLoadSortComparer() {
            m_tol = 0.1;
        }
        /// <summary>
        /// Applies the node rule to LoadPos: higher Y first, then lower X, with the same 0.1
        /// tolerance and 0 for a null argument.
        /// </summary>
        public virtual int Compare(MEPLoad load1, MEPLoad load2)
        {
            int ret;
            if (load1 == null || load2 == null)
                ret = 0;

            else if (load1.LoadPos.Y - load2.LoadPos.Y > m_tol)
                ret = -1;
            else if (load1.LoadPos.Y - load2.LoadPos.Y < -m_tol)
                ret = 1;
            else if (load1.LoadPos.X - load2.LoadPos.X < -m_tol)
                ret = -1;
            else if (load1.LoadPos.X - load2.LoadPos.X > m_tol) 
                ret = 1;
            else
                ret = 0;

            return ret;
        }
    }

    class ElementSortComparer : IComparer<CalModelElementLocal>
    {
        private double m_tol;
        public ElementSortComparer() {
            m_tol = 0.1;
        }
        public virtual int Compare(CalModelElementLocal ele1, CalModelElementLocal ele2)
        {
            int ret;
            if (ele1 == null || ele2 == null)
                ret = 0;
            else
            {
                // The direction ranks are rebuilt on every comparison. A direction outside these
                // four would make the lookups below throw KeyNotFoundException.
                Dictionary<ElementDiretion, int> DirType = new Dictionary<ElementDiretion, int>();
                DirType.Add(ElementDiretion.VertiEle, 1);
                DirType.Add(ElementDiretion.HoriEle, 2);
                DirType.Add(ElementDiretion.ObliqueEle, 3);
                DirType.Add(ElementDiretion.SpaceEle, 4);

                // A virtual element sorts after a real one, and this check comes
                // before the direction ranks.
                if (ele1.BusiEle.IsVirtualEle() && !ele2.BusiEle.IsVirtualEle())
                    ret = 1;
                else if (ele2.BusiEle.IsVirtualEle() && !ele1.BusiEle.IsVirtualEle())
                    ret = -1;
                else if (DirType[ele1.ElementDir] < DirType[ele2.ElementDir])
                    ret = -1;
                else if (DirType[ele1.ElementDir] > DirType[ele2.ElementDir])
                    ret = 1;
                else
                {
                    // These are the midpoints of the original start and end nodes: nodes at
                    // (0,0,0) and (0,4,0) give (0,2,0).
                    Point3D fPos3D = new Point3D((ele1.OriStartNode.NodePos.X + ele1.OriEndNode.NodePos.X) / 2,
                        (ele1.OriStartNode.NodePos.Y + ele1.OriEndNode.NodePos.Y) / 2,
                        (ele1.OriStartNode.NodePos.Z + ele1.OriEndNode.NodePos.Z) / 2);
                    Point3D sPos3D = new Point3D((ele2.OriStartNode.NodePos.X + ele2.OriEndNode.NodePos.X) / 2,
                        (ele2.OriStartNode.NodePos.Y + ele2.OriEndNode.NodePos.Y) / 2,
                        (ele2.OriStartNode.NodePos.Z + ele2.OriEndNode.NodePos.Z) / 2);
                    // Only ele1's direction picks the branch; the rank checks above already ensure
                    // both elements have the same direction here.
                    switch (ele1.ElementDir)
                    {
                        // Vertical elements order by X first, from left to right, and then by
                        // higher Y first.
                        case ElementDiretion.VertiEle:
                            if (fPos3D.X - sPos3D.X < -m_tol)
                                ret = -1;
                            else if (fPos3D.X - sPos3D.X > m_tol)
                                ret = 1;
                            else if (fPos3D.Y - sPos3D.Y > m_tol)
                                ret = -1;
                            else if (fPos3D.Y - sPos3D.Y < -m_tol)
                                ret = 1;
                            else 
                                ret = 0;
                            break;
                        // Horizontal elements order by higher Y first, and then by lower X.
                        case ElementDiretion.HoriEle:
                            if (fPos3D.Y - sPos3D.Y > m_tol)
                                ret = -1;
                            else if (fPos3D.Y - sPos3D.Y < -m_tol)
                                ret = 1;
                            else if (fPos3D.X - sPos3D.X < -m_tol)
                                ret = -1;
                            else if (fPos3D.X - sPos3D.X > m_tol)
                                ret = 1;
                            else 
                                ret = 0;
                            break;
                        // Oblique and space elements compare by midpoint Y only, so two at the
                        // same height with different X return 0.
                        default:
                            if (fPos3D.Y - sPos3D.Y > m_tol)
                                ret = -1;
                            else if (fPos3D.Y - sPos3D.Y < -m_tol)
                                ret = 1;
                            else 
                                ret = 0;
                            break;
                    }
                }
            }
            return ret;
        }
    }

}
