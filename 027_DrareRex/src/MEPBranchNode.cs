/*
 * Describes a tree of MEP branch segments from a Revit model, where each node holds its segment's
 * start and end points, model data and start connector, plus links to its father, its main child
 * and a list of children. ptsAtPipe pairs a pipe's two endpoints with the node types on either
 * side.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using BrabeRex;

namespace DrareRex
{
    public class MEPBranchNode
    {
        public MEPClassType eTypeSelf;
        public ElementId   EleID;
        public Point3D     ptS;           //始点
        public Point3D     ptE;           //终点
        public Point3D     ptEndModify;   //被修改完的端点位置

        public MEPModelData mepdata;
        public MEPConnector connSelf;   //这条线起点上的连接属性

        public bool        bWt;           //判断水
        public bool        bMainBranch;   //是否属于主管段
        public bool        bArrange;      //是否参与排布

        public MEPBranchNode               nodeFather;
        public MEPBranchNode               nodeMainChild;
        public List<MEPBranchNode>         lstChild;

        /// <summary>
        /// The child list starts as null rather than empty, so code that adds a child must create
        /// it first. Every new node takes part in arrangement by default, while the type stays
        /// Unknown until it is set.
        /// </summary>
        public MEPBranchNode()
        {   
            lstChild = null;
            nodeFather = null;
            nodeMainChild = null;
            eTypeSelf = MEPClassType.Unknown;
            connSelf = null;

            bWt = false;
            bMainBranch = false;
            bArrange = true;
        }
    }

    class ptsAtPipe
    {
        public Point3D ptS;         //始点
        public Point3D ptE;         //终点
        public MEPClassType eTypeFront;   //被管段隔断的前节点是干管还是水管
        public MEPClassType eTypeBack;    //被管段隔断的后节点是干管还是水管
    }
}
