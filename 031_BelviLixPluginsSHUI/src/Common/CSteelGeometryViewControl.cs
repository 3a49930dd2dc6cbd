/*
 * Shows a steel section geometry in a product view's 3D control, either as a shaded, rotatable 3D
 * model or as a fixed 2D wireframe on a white background. display stores the geometry, sets up the
 * Geometry3D or Geometry2D model that IsGeometry3D selects through CurShowingGeometry, adds red,
 * green and blue X, Y and Z axis markers, and draws it. resetZoom, the solid-dimension handler and
 * the mode switch all act on that stored geometry, and reset disposes it.
 */
using System;
using System.Drawing;
using BelviLix.Plugins.SH.UI.Views;
using RenroTix;
using BrabeRex;
using System.Windows.Forms;
using BrowserControlLib;

namespace BelviLix.Plugins.SH.UI.Common
{
    class CSteelGeometryViewControl : winQpd.CQmdControl
    {
        private CProductView m_control;
        private CSteelGeometry m_pGeom;
        private bool m_isGeoetry3D;

        /// <summary>
        /// Get whether is 3d geometry mode.  Set the set 2d geometry in 2d mode default.
        /// </summary>
        public bool IsGeometry3D
        {
            get { return m_isGeoetry3D; }
            // Expects display to have stored a geometry already, because a mode change sets its
            // RestZoom, which display later passes to viewModel. Setting the current mode again
            // changes nothing.
            set
            {
                if (value != m_isGeoetry3D)
                { 
                    m_isGeoetry3D = value;
                    m_pGeom.RestZoom = true;
                }
            }
        }

        public CSteelGeometryViewControl(CProductView control)
            : base(control.view3DControl)
        {
            m_pGeom = null;

            m_control = control;           
            
            // Toggling dimension values on the product view rebuilds the axes and redraws whatever
            // geometry is shown.
            m_control.solidDimStateChanged += new EventHandler(m_control_solidDimStateChanged);

        }

        public void display(CSteelGeometry geom)
        {
            // A null geometry clears the view through reset instead of drawing.
            if (geom != null)
            {
                // Stored first, because CurShowingGeometry and AddCoordinateAxisModel both read
                // m_pGeom.
                m_pGeom = geom;

                m_control.temporary3DImageVisible = false;

                if (IsGeometry3D)
                {
                    Qdraw.viewMode vm = Qdraw.viewMode.SHADED;
                    // Dimensioned shading follows the view's dimValuesForSolid flag, and the same
                    // choice is made again when that flag changes.
                    if (m_control.dimValuesForSolid)
                    {
                        vm = Qdraw.viewMode.SHADED_DIMENSIONED;
                    }
                    CurShowingGeometry.setViewMode(vm);
                    CurShowingGeometry.setDefaultViewDirection();

                    enableTextInRenderedMode();

                    float fAngle1 = 160;
                    float fAngle2 = 10;
                    CurShowingGeometry.setViewAngle(fAngle1, fAngle2);

                    AddCoordinateAxisModel(vm);
                    enableLeftBtnRotate();

                    viewModel(CurShowingGeometry, geom.RestZoom, false);
                }
                else
                {
                    CurShowingGeometry.setViewMode(Qdraw.viewMode.WIREFRAME);

                    enableTextInRenderedMode();

                    CurShowingGeometry.setWireframeBkgColor(255, 255, 255);
                    CurShowingGeometry.usePenDefinitionsByQmodel();
                    CurShowingGeometry.useAllDimtextSettingsByQmodel();

                    float fAngle1 = 180;
                    float fAngle2 = 0;
                    CurShowingGeometry.setViewAngle(fAngle1, fAngle2);

                    AddCoordinateAxisModel(Qdraw.viewMode.WIREFRAME);
                    disableLeftBtnRotate();

                    viewModel(CurShowingGeometry, geom.RestZoom, false);

                    // Applied after viewModel, so it acts on the view that call has just set up.
                    zoom(0.7f);
                }        
                
            }
            else
            {
                this.reset();
            }

        }

        /// <summary>
        /// Does nothing until a geometry is stored. With resetDir it passes the 3D model to
        /// viewModel with true, even in 2D mode; otherwise it sets the zoom back to 1.0.
        /// </summary>
        public void resetZoom(bool resetDir)
        {
            if (m_pGeom == null)
            {
                return;
            }
            if (resetDir)
            {
                viewModel(m_pGeom.Geometry3D, true, false);
            }
            else
            {
                this.zoom(1.0f);
            }
        }

        /// <summary>
        /// Both models are disposed before the reference is dropped, then the product view and the
        /// base control are reset.
        /// </summary>
        public override void reset()
        {
            if (m_pGeom != null)
            {
                m_pGeom.Geometry3D.Dispose();
                m_pGeom.Geometry2D.Dispose();
            }

            m_pGeom = null;

            m_control.reset();
            base.reset();
        }

        /// <summary>
        /// Both branches take the axis origin from the section's CToL and CToB values and edit the
        /// picture model of Geometry3D. vm is used only in 3D mode.
        /// </summary>
        private void AddCoordinateAxisModel(Qdraw.viewMode vm)
        {

            double dCenterLinePosH = m_pGeom.ShSteel.SymbolData.SectionData.CToL;
            double dCenterLinePosV = m_pGeom.ShSteel.SymbolData.SectionData.CToB;

            if (IsGeometry3D)
            {
                m_pGeom.Geometry3D.setViewMode(vm);

                m_pGeom.Geometry3D.updateQmodelCalculations();
                m_pGeom.Geometry3D.calculatePictureModel();
                Qdraw.C3dGmodel pictureModel = new Qdraw.C3dGmodel();
                m_pGeom.Geometry3D.getPictureModel(ref pictureModel);

                Qdraw.C3dPoint lowerLeft = new Qdraw.C3dPoint();
                Qdraw.C3dPoint upperRight = new Qdraw.C3dPoint();
                pictureModel.getBoundingBox(ref lowerLeft, ref upperRight);

                double dHeight = upperRight.y - lowerLeft.y;
                double dLength = upperRight.z - lowerLeft.z;
                // The larger of the y and z extents maps to 100: a 200 by 50 box gives kv = 100 /
                // 200 = 0.5. A box with no y or z extent keeps kv at 1, which avoids dividing by
                // zero.
                double dMaxKV = dHeight > dLength ? dHeight : dLength;
                double kv = 1; //k*v=100  transform float to percentage.
                if (dMaxKV > 0)
                {
                    kv = 100 / dMaxKV;
                }
                // The three calls are joined with &&, so one failure skips the remaining axes and
                // the picture model is not stored back.
                if (RenroTix.SHModelUitl.AddCoordinateAxisModel(
                    new Point3D(0, dCenterLinePosH, dCenterLinePosV), new Vector3D(1, 0, 0), 5, "X", Color.Red, kv, true, ref pictureModel)
                    && RenroTix.SHModelUitl.AddCoordinateAxisModel(
                    new Point3D(0, dCenterLinePosH, dCenterLinePosV), new Vector3D(0, 1, 0), 5, "Y", Color.Green, kv, true, ref pictureModel)
                    && RenroTix.SHModelUitl.AddCoordinateAxisModel(
                    new Point3D(0, dCenterLinePosH, dCenterLinePosV), new Vector3D(0, 0, 1), 5, "Z", Color.Blue, kv, true, ref pictureModel))
                {
                    m_pGeom.Geometry3D.setPictureModel(pictureModel);
                }
            }
            else
            {
                m_pGeom.Geometry3D.updateQmodelCalculations();
               
                Qdraw.C3dGmodel pictureModel = new Qdraw.C3dGmodel();
                m_pGeom.Geometry3D.getPictureModel(ref pictureModel);

                Qdraw.C3dPoint lowerLeft = new Qdraw.C3dPoint();
                Qdraw.C3dPoint upperRight = new Qdraw.C3dPoint();
                pictureModel.getBoundingBox(ref lowerLeft, ref upperRight);

                double dHeight = upperRight.y - lowerLeft.y;
                double dLength = upperRight.z - lowerLeft.z;
                double dMaxKV = dHeight > dLength ? dHeight : dLength;
                double kv = 1; //k*v=100  transform float to percentage.
                if (dMaxKV > 0)
                {
                    kv = 100 / dMaxKV;
                }

                // The picture model is fetched again before the axes are added. In this branch
                // calculatePictureModel runs only after the result has been stored.
                m_pGeom.Geometry3D.getPictureModel(ref pictureModel);
                if (RenroTix.SHModelUitl.AddCoordinateAxisModel(
                    new Point3D(0, dCenterLinePosH, dCenterLinePosV), new Vector3D(1, 0, 0), 5, "X", Color.Red, kv, true, ref pictureModel)
                    && RenroTix.SHModelUitl.AddCoordinateAxisModel(
                    new Point3D(0, dCenterLinePosH, dCenterLinePosV), new Vector3D(0, 1, 0), 5, "Y", Color.Green, kv, true, ref pictureModel)
                    && RenroTix.SHModelUitl.AddCoordinateAxisModel(
                    new Point3D(0, dCenterLinePosH, dCenterLinePosV), new Vector3D(0, 0, 1), 5, "Z", Color.Blue, kv, true, ref pictureModel))
                {
                    m_pGeom.Geometry3D.setPictureModel(pictureModel);
                }

                m_pGeom.Geometry3D.calculatePictureModel();
            }
        }

        private void m_control_solidDimStateChanged(object sender, EventArgs e)
        {
            if (m_pGeom != null)
            {
                // Always picks a shaded mode, and that mode only matters in 3D. The redraw passes
                // false where display passes RestZoom.
                AddCoordinateAxisModel(m_control.dimValuesForSolid ? Qdraw.viewMode.SHADED_DIMENSIONED : Qdraw.viewMode.SHADED);
                viewModel(CurShowingGeometry, false, false);
            }
        }

        /// <summary>
        /// Reads m_pGeom without a null check, so it is only usable while a geometry is stored.
        /// </summary>
        private Qdraw.C3dGeometry CurShowingGeometry
        {
            get
            {
                if (m_isGeoetry3D)
                {
                    return m_pGeom.Geometry3D;
                }
                else
                {
                    return m_pGeom.Geometry2D;
                }
            }
        }
    }
}
