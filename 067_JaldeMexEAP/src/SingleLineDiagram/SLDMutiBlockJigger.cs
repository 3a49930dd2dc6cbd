/*
 * Drags a group of existing block references, drawing them shifted by the vector from a base point
 * to the cursor, and returns the picked point. GetDroppedPoint opens the references in a
 * transaction, and Drag then stores them and runs the editor drag. The drag alternates between
 * Sampler, which reads the cursor, and WorldDraw, which draws the shifted preview. A point monitor
 * also writes dragPoint from the snapped cursor position, so both feed the same field that is
 * finally returned.
 */
namespace JaldeMex.EAP.SingleLineDiagram
{
    using System.Collections.Generic;

    using Autodesk.AutoCAD.ApplicationServices.Core;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.EditorInput;
    using Autodesk.AutoCAD.Geometry;
    using Autodesk.AutoCAD.GraphicsInterface;

    using JaldeMex.EAP.FunctionalBlockBuilder;
    using JaldeMex.EAP.Plugin.Resources;

    public class SLDMutiBlockJigger : DrawJig
    {
        /// <summary>
        /// basePoint is the fixed origin of the displacement and of the rubber-band line. dragPoint
        /// is the latest cursor position and becomes the dropped point.
        /// </summary>
        private Point3d basePoint;
        private Point3d dragPoint;

        /// <summary>
        /// References drawn in the preview, set by Drag before the drag starts.
        /// </summary>
        private IEnumerable<BlockReference> ents;

        protected override bool WorldDraw(WorldDraw draw)
        {
            var geometry = draw.Geometry;
            // Each reference is drawn at its own position plus the base-to-cursor offset, e.g.
            // base (0,0,0) and cursor (10,5,0) shift every block by (10,5,0).
            var transform = Matrix3d.Displacement(basePoint.GetVectorTo(dragPoint));

            geometry.PushModelTransform(transform);
            foreach (var entity in ents)
            {
                geometry.Draw(entity);
            }

            // Popping the transform keeps later drawing from being displaced.
            geometry.PopModelTransform();
            geometry.Dispose();
            return true;
        }

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            JigPromptPointOptions promptoptions = new JigPromptPointOptions
            {
                Message = "\n " + CompositeApplicationResource.resSelectaPoint,
                BasePoint = basePoint,
                UseBasePoint = true,
                Cursor = CursorType.RubberBand,
                UserInputControls = UserInputControls.Accept3dCoordinates
            };

            var promptpositionresult = prompts.AcquirePoint(promptoptions);


            // Only an accepted point moves the preview, and any other status ends the drag as
            // cancelled.
            if (promptpositionresult.Status == PromptStatus.OK)
            {
                if (promptpositionresult.Value.DistanceTo(dragPoint) < 1)
                {
                    // When a mouse moving distance is too small. Don' consider this moving
                    return SamplerStatus.NoChange;
                }
                dragPoint = promptpositionresult.Value;
                return SamplerStatus.OK;
            }

            return SamplerStatus.Cancel;
        }

        public PromptResult GetDroppedPoint(List<ObjectId> blockIds, Point3d basePoint, out Point3d point)
        {
            this.basePoint = basePoint;
            PromptResult pr = null;

            // Get editor object
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            Database db = ed.Document.Database;

            // Add point monitor when pick a point
            ed.PointMonitor -= GetPointMonitor;
            // Removing the handler first keeps repeated calls from attaching it twice.
            ed.PointMonitor += GetPointMonitor;

            var blockReferences = new List<BlockReference>();
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                foreach (var blockId in blockIds)
                {
                    var reference = (BlockReference)trans.GetObject(blockId, OpenMode.ForRead);
                    blockReferences.Add(reference);
                }

                // The drag runs before the transaction commits, so the references are still open
                // while they are drawn.
                pr = this.Drag(blockReferences, out point);
                trans.Commit();
            }

            // The references are disposed only after the transaction has ended.
            blockReferences.ForEach(x => x.Dispose());
            return pr;
        }

        // Event of point monitor 
        private void GetPointMonitor(object sender, PointMonitorEventArgs e)
        {
            dragPoint = e.Context.ComputedPoint;
        }

        /// <summary>
        /// Drag a block
        /// </summary>
        public PromptResult Drag(IEnumerable<BlockReference> i_blockId, out Point3d o_pnt)
        {
            // Drag object on screen
            ents = i_blockId;
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            PromptResult pr = ed.Drag(this);

            // dragPoint is returned even when the drag was cancelled, so pr.Status tells whether
            // the point was accepted.
            o_pnt = dragPoint;
            return pr;
        }

    }
}
