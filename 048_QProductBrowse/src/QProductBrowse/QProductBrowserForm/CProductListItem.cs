/*
 * Wraps a product search result as a list view row that carries its own product data, processing
 * info and draft flag. The row text is the product code, or the description when the code is
 * empty, and the row key is the product id. Preview images are rendered on demand from geometry
 * fetched through the calling thread's searcher; when that fails, a resized placeholder is used.
 * Equality and hashing use the product id only.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using QProductBrowse.Interfaces;
using QProductBrowse.Common;
using MagiQpdSrv;
using BrowserControlLib.Utils;
using QProductBrowse.QProductBrowserForm.QProductBrowseThreading;
using Qdraw;

namespace QProductBrowse.QProductBrowserForm
{
    /// <summary>
    /// Interface type CProductSearchItem used for controls of type ProductListView.
    /// </summary>
    public class CProductListItem:ListViewItem,IProductListItem
    {
        /// <summary>
        /// For example, an empty code with desc "Valve" gives the row text "Valve", while code "V1"
        /// gives "V1".
        /// </summary>
        public CProductListItem(CProductSearchItem psItem):
            base(String.IsNullOrEmpty(psItem.code)?psItem.desc:psItem.code)
        {
            Name = psItem.id;
            m_psItem = psItem;
            
            draft = false;

            m_processInfo = new CProductProcessInfo(this,CProcessInfo.empty);
        }

        /// <summary>
        /// Copies the cached image field and the search item from another list item. The row text,
        /// name, preview and process info stay unchanged.
        /// </summary>
        public void copyFrom(IProductItem pi)
        {
            CProductListItem pOther = pi as CProductListItem;
            m_pImage = pOther.m_pImage;
            m_psItem = pOther.m_psItem;
        }

        /// <summary>
        /// Renders the product geometry as a preview image.
        /// </summary>
        public Image productImage
        {
            // Each read builds a new 128 by 128 image. The geometry is fetched and drawn as PNG
            // into a memory stream, with a fixed background colour set before drawing.
            get
            {
                MemoryStream memStream = new MemoryStream();

                C3dGeometry geom = new C3dGeometry();
                Size imageSize = new Size(128,128);

                CProductSearch pSearcher = CThreadManager.instance.productSearcherByThread(System.Threading.Thread.CurrentThread);

                bool success = false;
                if( pSearcher.getProductGeometry(ref m_psItem, ref geom) )
                {
                    geom.setRenderBkgColor(140, 215, 240);
                    success = geom.drawPng(ref memStream, (short)imageSize.Width, (short)imageSize.Height);
                }

                Image nextImage = null;

                // If either the geometry fetch or the PNG drawing fails, the bundled no-preview
                // image is scaled to the same 128 by 128 size on a transparent background.
                if( success )
                {
                    nextImage = Image.FromStream(memStream);
                }
                else
                {
                    nextImage = QProductBrowse.Properties.Images.no_preview_available;
                    nextImage = ImageUtils.CreateResizedBitmap(nextImage,imageSize.Width,imageSize.Height,Color.Transparent);
                }
                return nextImage;
            }
        }
        /// <seealso cref="IProductItem"/>
        public IProductItem owner{get;set;}

        private Image m_pImage;

        /// <summary>
        /// The preview image of the item.
        /// </summary>
        public Image previewImage{get;set;}

        /// <seealso cref="CProductSearchItem"/>
        public CProductSearchItem productItem{get{return m_psItem;}}

        private CProductSearchItem m_psItem;

        private CProductProcessInfo m_processInfo;

        /// <seealso cref="IProductItem.processInfo"/>
        public CProductProcessInfo processInfo { get { return m_processInfo; } }

        /// <seealso cref="IProductItem.draft"/>
        public bool draft { get; set; }

        public void onPreviewUpdateRequest(Object sender , EventArgs e)
        {
            var view = sender as ListView;
            // Replaces this row's slot in the view's large image list with the current preview.
            // The count check skips the replacement when the index lies past the end of the list.
            if( view.LargeImageList.Images.Count > this.ImageIndex ) view.LargeImageList.Images[this.ImageIndex] = this.previewImage;
        }

        public override bool Equals(object obj)
        {
            if(obj is CProductListItem)
            {
                CProductListItem pOther = obj as CProductListItem;
                return pOther.productItem.id == this.m_psItem.id;
            }
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return m_psItem.id.GetHashCode();
        }
    }
}
