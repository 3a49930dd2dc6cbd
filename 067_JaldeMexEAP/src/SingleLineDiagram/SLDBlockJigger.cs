namespace JaldeMex.EAP.SingleLineDiagram
{
    using Autodesk.AutoCAD.ApplicationServices.Core;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.EditorInput;
    using Autodesk.AutoCAD.Geometry;
    using Autodesk.AutoCAD.GraphicsInterface;

    using Plugin.Resources;

    /// <summary>
    /// Jig that drags a preview of one block definition and returns the point the user picked.
    /// </summary>
    public class SLDBlockJigger : DrawJig
    {
        private ObjectId _blockId = ObjectId.Null;

        private Point3d _jigPosPt;
        private Point3d _point;

        private void SetSystemVariables()
        {
        }

        /// <summary>
        /// Lets the user drag the block of the given functional block and pick a point for it.
        /// </summary>
        public PromptResult GetDroppedPoint(FunctionalBlockEnumerator funcBlock, out Point3d point)
        {
            PromptResult pr = null;

            // Get editor object
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            Database db = ed.Document.Database;

            // Add point monitor when pick a point
            ed.PointMonitor -= GetPointMonitor;
            ed.PointMonitor += GetPointMonitor;

            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                // Get all Block definitions in block table
                BlockTable bt = (BlockTable)trans.GetObject(db.BlockTableId, OpenMode.ForRead);
                // Throws if no block definition has the name of the functional block.
                BlockTableRecord btr = (BlockTableRecord)trans.GetObject(bt[funcBlock.ToString()], OpenMode.ForRead);

                // Start drag 
                pr = Drag(btr.ObjectId, out point);
                trans.Commit();
            }
            return pr;
        }

        // Event of point monitor 
        private void GetPointMonitor(object sender, PointMonitorEventArgs e)
        {
            // The monitor's computed point, not the sampled one, is used for the preview,
            // so snapping and ortho are applied.
            _point = e.Context.ComputedPoint;
        }

        /// <summary>
        /// Drag a block
        /// </summary>
        public PromptResult Drag(ObjectId i_blockId, out Point3d o_pnt)
        {
            // Drag object on screen
            _blockId = i_blockId;
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            PromptResult pr = ed.Drag(this);

            o_pnt = _jigPosPt;
            return pr;
        }

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            // Ask user point coordinate by mouse
            JigPromptPointOptions jigOpts = new JigPromptPointOptions();
            jigOpts.UserInputControls = (
                UserInputControls.Accept3dCoordinates |
                UserInputControls.NullResponseAccepted);
            jigOpts.Message = "\n " + CompositeApplicationResource.resSelectaPoint;
            PromptPointResult ppr = prompts.AcquirePoint(jigOpts);

            Point3d position = ppr.Value;
            // An unchanged position skips a redraw.
            if (position == _jigPosPt)
            {
                return SamplerStatus.NoChange;
            }

            _jigPosPt = position;
            if (ppr.Status == PromptStatus.OK) return SamplerStatus.OK;

            return SamplerStatus.Cancel;
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            // A temporary reference is built only to draw the preview and is disposed right after;
            // nothing is added to the drawing.
            BlockReference br = new BlockReference(_point, _blockId);

            draw.Geometry.Draw(br);

            br.Dispose();
            return true;
        }
    }
}
