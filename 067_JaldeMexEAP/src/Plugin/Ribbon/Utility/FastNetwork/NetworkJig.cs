/*
 * An AutoCAD DrawJig that lets the user move the network genie with the cursor. Sampler reads each
 * new cursor point and WorldDraw hands it to the draw handler, which also owns the mouse-message
 * filter. GetDroppedPoint runs the drag loop and always removes the filter afterwards, whatever
 * the prompt status.
 */
using System;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;

namespace JaldeMex.EAP.Plugin.Ribbon.Utility.FastNetwork
{
    internal class NetworkJig : DrawJig
    {
        private Point3d basePoint;
        private Point3d dragPoint;
        private Point3d _point = new Point3d();

        NetworkDrawHandler drawHandler = null;

        /// <summary>
        /// True while the handler is drawing; Sampler reports NoChange then, so sampling does not
        /// run into a drawing still in progress.
        /// </summary>
        bool bGrDrawInProcess = false;
        public NetworkJig(NetworkDrawHandler drawHandler, Point3d basePoint)
        {
            this.drawHandler = drawHandler;
            this.basePoint = basePoint;
        }
        /// <summary>
        /// Returns the last sampled point through point together with the drag result.
        /// </summary>
        public PromptResult GetDroppedPoint(out Point3d point)
        {
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            PromptResult rz = ed.Drag(this);
            point = dragPoint;
            drawHandler.RemoveFilter();
            return rz;
        }
        /// <summary>
        /// Any drawing exception removes the filter so later mouse input is no longer intercepted.
        /// It still returns true.
        /// </summary>
        protected override bool WorldDraw(WorldDraw draw)
        {
            try
            {
                bGrDrawInProcess = true;
                drawHandler.Draw(draw, dragPoint);
                bGrDrawInProcess = false;
            }
            catch(Exception)
            {
                //if something wrong with dwg, re-zoom won't work, so remove filter
                drawHandler.RemoveFilter();
                bGrDrawInProcess = false;
            }
            return true;
        }

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            //important to wait until graw jig finished.
            //to avoid a lock on graw jig which can come from 
            //drawHandler.Draw(draw, dragPoint); in draw, that comes from global mouse wheel catch
            if (bGrDrawInProcess)
                return SamplerStatus.NoChange;


            JigPromptPointOptions jigOpts = new JigPromptPointOptions("\nBusbar base point: ");
            // NullResponseAccepted lets Enter end the drag without picking a point.
            jigOpts.UserInputControls = (UserInputControls.Accept3dCoordinates | UserInputControls.NullResponseAccepted);
            //trigger sampler has the graph be updated
            PromptPointResult res = prompts.AcquirePoint(jigOpts);
            // An unchanged point returns NoChange, which avoids a redraw.
            if (res.Value.IsEqualTo(dragPoint))
                return SamplerStatus.NoChange;

            dragPoint = res.Value;
            return SamplerStatus.OK;
        }
    }
}
