using System;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.SingleLineDiagram.Graphics;

namespace JaldeMex.EAP.SingleLineDiagram
{
    /// <summary>
    /// Describes a defect navigator
    /// </summary>
    public class DefectNavigator
    {
        /// <summary>
        /// Zeros in on the defect based on the location information in the defect instance
        /// </summary>
        /// <param name="defect">Defect instance</param>
        public void ZoomTo(Defect defect)
        {
            if (defect == null)
            {
                throw new GenericException(Plugin.Resources.CompositeApplicationResource.resDefectInputObjectIsNull);
            }

            TriggerZoomTo(defect.Handle, defect.Location);
        }

        /// <summary>
        /// Zeros in on the defect based on the location information in the defect instance
        /// </summary>
        /// <param name="netDefect">Network defect</param>
        public void ZoomTo(NetworkDefect netDefect)
        {
            if (netDefect == null)
            {
                throw new GenericException(Plugin.Resources.CompositeApplicationResource.resDefectInputObjectIsNull);
            }

            // An empty handle means there is nothing to locate, so no zoom happens; the text is
            // otherwise parsed as hexadecimal.
            if (!string.Equals(netDefect.Handle, string.Empty))
            {
                var h = Convert.ToInt64(netDefect.Handle, 16);
                var handle = new Autodesk.AutoCAD.DatabaseServices.Handle(h);
                TriggerZoomTo(handle, new Point3d(0, 0, 0));
            }
        }

        /// <summary>
        /// Triggers AutoCAD zoom based on the defect handle and point
        /// </summary>
        /// <param name="defectHandle">Defect handle</param>
        /// <param name="defectLocation">Defect location</param>
        private void TriggerZoomTo(Autodesk.AutoCAD.DatabaseServices.Handle defectHandle, Point3d defectLocation)
        {
            Autodesk.AutoCAD.EditorInput.Editor ed = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;
            Autodesk.AutoCAD.DatabaseServices.Database db = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;
            Autodesk.AutoCAD.DatabaseServices.ObjectId? objId = null;

            try
            {
                // A handle that is not in the drawing throws, and the catch then centres the view
                // on the defect location.
                objId = db.GetObjectId(false, defectHandle, 0);

                if (objId != null)
                {
                    using (Autodesk.AutoCAD.DatabaseServices.Transaction tr = db.TransactionManager.StartTransaction())
                    {
                        var obj = tr.GetObject(objId.Value, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);

                        if (!(obj is Autodesk.AutoCAD.DatabaseServices.Entity))
                        {
                            // Objects that are not entities have no extents to zoom to, so the
                            // view is centred on the stored point.
                            obj.Dispose();
                            ZoomToCenter(ed, defectLocation);
                            return;
                        }
                    }
                }
            }
            catch
            {
                ZoomToCenter(ed, defectLocation);
                return;
            }

            if (objId != null)
            {
                Autodesk.AutoCAD.DatabaseServices.Extents3d ext = Utils.Instance.Dwg.GetExtent(db, objId.Value);

                //add some offset
                var xOffset = ext.MaxPoint.X - ext.MinPoint.X;
                var yOffset = ext.MaxPoint.Y - ext.MinPoint.Y;
                var min = new Point3d(ext.MinPoint.X - xOffset, ext.MinPoint.Y - yOffset, 0);
                var max = new Point3d(ext.MaxPoint.X + xOffset, ext.MaxPoint.Y + yOffset, 0);

                ZoomWindow(ed, min, max);

                Highlight(db, objId.Value);

                var rect = new Rectangle(ext);
                rect.Draw(ed, 1);

                Autodesk.AutoCAD.ApplicationServices.Application.UpdateScreen();
            }
        }

        /// <summary>
        /// Blinks an entity for 10 times for very quick
        /// </summary>
        /// <param name="db">AutoCAD Database</param>
        /// <param name="objId">Entity to blink</param>
        private void Highlight(Autodesk.AutoCAD.DatabaseServices.Database db, Autodesk.AutoCAD.DatabaseServices.ObjectId objId)
        {
            Autodesk.AutoCAD.Internal.Utils.SetFocusToDwgView();

            //highlight
            for (int count = 0; count < 10; count++)
            {
                using (Autodesk.AutoCAD.DatabaseServices.Transaction tr = db.TransactionManager.StartTransaction())
                {
                    var e = tr.GetObject(objId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.Entity;
                    e.Highlight();
                    tr.Commit();
                }

                Autodesk.AutoCAD.ApplicationServices.Application.UpdateScreen();
                System.Threading.Thread.Sleep(50);

                using (Autodesk.AutoCAD.DatabaseServices.Transaction tr = db.TransactionManager.StartTransaction())
                {
                    var e = tr.GetObject(objId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.Entity;
                    e.Unhighlight();
                    tr.Commit();
                }

                Autodesk.AutoCAD.ApplicationServices.Application.UpdateScreen();
                System.Threading.Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Zooms the AutoCAD to the center of the point in world space
        /// </summary>
        /// <param name="ed">Editor to operate on</param>
        /// <param name="pt">Point in world coordinate</param>
        private void ZoomToCenter(Autodesk.AutoCAD.EditorInput.Editor ed, Point3d pt)
        {
            var view = new Autodesk.AutoCAD.DatabaseServices.ViewTableRecord();
            view.CenterPoint = new Point2d(pt.X, pt.Y);
            // The current view's height and width are kept, so only the centre moves and the zoom
            // level stays the same.
            view.Height = ed.GetCurrentView().Height;
            view.Width = ed.GetCurrentView().Width;
            ed.SetCurrentView(view);
        }

        /// <summary>
        /// Zooms the AutoCAD view to the drawing window
        /// </summary>
        /// <param name="ed">Editor to operate on</param>
        /// <param name="min">Bottom left of the window</param>
        /// <param name="max">Top right of the window</param>
        private void ZoomWindow(Autodesk.AutoCAD.EditorInput.Editor ed, Point3d min, Point3d max)
        {
            var minPoint = new Point2d(min.X, min.Y);
            var maxPoint = new Point2d(max.X, max.Y);

            var v = new Autodesk.AutoCAD.DatabaseServices.ViewTableRecord();
            // The window is centred on the midpoint of its corners, e.g. (-10,-4) and (20,8) give
            // a centre of (5,2).
            v.CenterPoint = minPoint + (maxPoint - minPoint) / 2.0;
            v.Height = maxPoint.Y - minPoint.Y;
            v.Width = maxPoint.X - minPoint.X;

            ed.SetCurrentView(v);
        }
    }
}
