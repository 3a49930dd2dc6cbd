using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using BrowserControlLib;
using QProductBrowse.Interfaces;
using QProductProperties;

namespace QProductBrowse.Common
{
  /// <summary>
  /// Utility container class for grouping all of the tab control diagram presentation, tab control
  /// title management AND controls used for the product info display.
  /// </summary>
  class CProductTabControl: IPresentationControl 
  {
    public CProductTabControl(CProductView pv)
    {
      m_prView   = pv;
      m_diagrCtrl = null;
    }
		
    public void display(IProductItem pi)
    {
        CPropertyProduct productProps = new CPropertyProduct();

        // Get product properties from the library, response properties are included in this product info.
        MagiQpdSrv.CProductSearchItem psi = pi.productItem;
        MagiQpdSrv.CPropertyItem[] prItems = new MagiQpdSrv.CPropertyItem[]{};
        // The searcher is tied to the calling thread; when there is none, the grid gets an empty
        // property set.
        MagiQpdSrv.CProductSearch psr = QProductBrowserForm.QProductBrowseThreading.CThreadManager.instance.productSearcherByThread(System.Threading.Thread.CurrentThread);

        if (psr != null && psr.getProductPropertiesInfo(ref psi, ref prItems))
        {
            List<MagiQpdSrv.CPropertyItem> prLst = new List<MagiQpdSrv.CPropertyItem>(prItems);
            productProps.addProperties(prLst);
        }

        m_prView.propertyGrid.SelectedObject = productProps;

        // The diagram control is recreated only when the current one cannot show this product
        // type; otherwise it is reused.
        if (m_diagrCtrl == null || !m_diagrCtrl.supportsItem(pi)) // Existing diagram ctrl cannot present the current product
        {
            if (m_diagrCtrl != null)
            {
                m_diagrCtrl.Dispose();
            }
        
            m_diagrCtrl = CDiagramPicControlFactory.createDiagramPicControl(m_prView.tabControl, pi);
        }
        
        m_diagrCtrl.display(pi);
        
        m_prView.Visible    = true;
    }

    public void reset()
    {
        if (m_diagrCtrl != null)
        {
            m_diagrCtrl.reset();
        }
        m_prView.propertyGrid.SelectedObject = null;
    }

    private CProductView m_prView;
    private CDiagramPicControl m_diagrCtrl;
  }

    /// <summary>
    /// Handles the presentational logic for the product 3D geometry.
    /// </summary>
    class CGeometryViewControl: BrowserControlLib.CQmdControl, IPresentationControl
    {
        public CGeometryViewControl(CGeometryControl control): base(control.view3DControl)
        {
            m_pGeom  = null;
            m_control = control;
            // The view mode follows the solid or dimension toggle; see
            // m_control_solidDimStateChanged.
            m_control.solidDimStateChanged += m_control_solidDimStateChanged;
        }

        public void display(IProductItem pi)
        {
            display(pi, null);
        }

        public void display(IProductItem pi, System.Drawing.Image fallbackImage)
        {
            if (pi == null)
            {
                throw new ArgumentNullException("pi");
            }

            // cancel wireframe pic load task
            if (m_wireFramePicTask != null && m_wireFramePicCancel != null && !m_wireFramePicTask.IsCompleted)
            {
                m_wireFramePicCancel.Cancel();
            }

            m_control.reset();

            m_currentItem  = pi;
            MagiQpdSrv.CProductSearchItem psi = m_currentItem.productItem;
            if (psi == null)
            {
                throw new ArgumentNullException("psi");
            }

            if (m_pGeom != null)
            {
                m_pGeom.Dispose();
            }

            // The previous geometry is disposed first so that only one native geometry stays
            // alive.
            m_pGeom = new Qdraw.C3dGeometry();
            if (CProductSearchManager.instance.productSearcher.getProductGeometry(ref psi, ref m_pGeom)) // Got 3d search info from QPD lib
            {
                m_control.temporary3DImageVisible = false;

                Qdraw.viewMode viewMode = Qdraw.viewMode.C3DVIEW_WIREFRAME;
                if (m_control.dimValuesForSolid)
                {
                    viewMode = Qdraw.viewMode.C3DVIEW_SOLID;
                }

                m_pGeom.setViewMode(viewMode);
                viewModel(m_pGeom, true);

                // Try to find from cache or load a wireframe geometry image
                // present as a search result side product
                loadWireFrameCachedImageAsync(m_currentItem);
            }
            else // No information from QPD lib
            {
                // Clears the view so that no geometry from the previous product remains visible.
                reset();

                if (fallbackImage != null)
                {
                    m_control.temporary3DImage = fallbackImage;
                }
            }
        }

        public void resetZoom(bool resetDir)
        {
            if (m_currentItem == null || m_pGeom == null)
            {
                return;
            }

            if (resetDir)
            {
                // Re-fitting the view direction also resets the zoom.
                viewModel(m_pGeom, true); // Resetting dir also means zoom.
            }
            else
            {
                zoom(1.0F);
            }
        }

        public override void reset()
        {
            if (m_pGeom != null)
            {
                m_pGeom.Dispose();
            }

            m_pGeom = null;

            m_control.reset();

            base.reset();
        }

        private void loadWireFrameCachedImageAsync(IProductItem pi)
        {
            // Each call gets a new token source; the earlier one is cancelled in display before
            // this runs.
            m_wireFramePicCancel = new CancellationTokenSource();
            CancellationToken cancelToken = m_wireFramePicCancel.Token;

            try
            {
                // try to seek product wireframe immage from cache:
                // 1) try it at once
                // 2) delay the task to allow of possible background loading progress
                // 3) if image still not present, initiate new wireframe pic loading
                m_wireFramePicTask = Task.Run(async () =>
                {
                    System.Drawing.Image wfImage = null;
                    int tryCount = 1;
                    while (!QProductBrowserForm.CImageManager.Instance.SeekProductWireFrameImage(pi, out wfImage))
                    {
                        // Polls the cache: the first three retries wait 50 ms and later ones 200
                        // ms. After the third failed retry a load is started once, and polling
                        // then continues until the image appears or the token is cancelled.
                        await Task.Delay((tryCount++ <= 3)? 50: 200);
                        if (cancelToken.IsCancellationRequested)
                        {
                            break;
                        }
                        if (tryCount == 4)
                        {
                            QProductBrowserForm.CImageManager.Instance.LoadWireFrameImageAsync(pi);
                        }
                    }
                    // Turns a cancelled loop into a cancelled task, so the continuation skips it.
                    cancelToken.ThrowIfCancellationRequested();
                    return wfImage;
                }, cancelToken).ContinueWith((task) => 
                {
                    // The continuation runs on the UI context. For a faulted task, reading Result
                    // throws inside the continuation.
                    if (!task.IsCanceled && task.Result != null)
                    {
                        m_control.wireFrameImage = task.Result;
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext()); // call back method invoked from parent thread 
            }
            catch (OperationCanceledException)
            {                
            }
        }

        void m_control_solidDimStateChanged(object sender, EventArgs e)
        {
          if (m_pGeom != null)
          {
            m_pGeom.setViewMode((m_control.dimValuesForSolid) ? Qdraw.viewMode.C3DVIEW_SOLID : Qdraw.viewMode.C3DVIEW_WIREFRAME);
            viewModel(m_pGeom, false);
          }
        }

        private BrowserControlLib.CGeometryControl m_control;
        private Qdraw.C3dGeometry m_pGeom;
        private IProductItem m_currentItem;

        private System.Threading.CancellationTokenSource m_wireFramePicCancel;
        private System.Threading.Tasks.Task              m_wireFramePicTask;
    }
}
