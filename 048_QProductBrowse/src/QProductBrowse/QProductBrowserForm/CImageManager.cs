/*
 * Keeps product list previews and wireframe images as PNG files in a per-application temp folder.
 * A single dictionary, guarded by a reader-writer lock, maps each product key to its file. List
 * previews load in one background pass through CThreadManager: each item takes a cached path, or
 * gets a rendered geometry image, a downloaded preview or the embedded placeholder, which is saved
 * and cached before the item's ProductImage is set. Wireframe requests go into a blocking stack
 * that a long-running loop drains, rendering 800x800 images into the cache for
 * SeekProductWireFrameImage to read back. The singleton's constructor clears old files and starts
 * that loop.
 */
using BrowserControlLib.Utils;
using Qdraw;
using QProductBrowse.Common;
using QProductBrowse.Interfaces;
using QProductBrowse.Properties;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Threading;
using System.Threading.Tasks;
using MagiQpdSrv;
using QProductBrowse.QProductBrowserForm.QProductBrowseThreading;


namespace QProductBrowse.QProductBrowserForm
{
    // Class that handles the downloading of product images
    internal sealed class CImageManager
    {
        /// <summary>
        /// Folder every image is saved into; changing it through ImgFolder affects only later
        /// saves, while cached entries keep their old paths.
        /// </summary>
        private string m_ImgFolder;
        /// <summary>
        /// Base URL for preview downloads; empty when the server returns no address.
        /// </summary>
        private string m_imgDownloadAddress;
        /// <summary>
        /// Used by the list loader thread, the wireframe loop and the caller's thread, so every
        /// read or write goes through m_ImgCacheLock. Keys carry a "li_" or "wf_" prefix, so one
        /// product can have both a list preview and a wireframe entry.
        /// </summary>
        private Dictionary<string, string> m_ImgCache; // item_id, img_path
        /// <summary>
        /// Built on first use of the type; its constructor creates the folder and starts the
        /// wireframe loop.
        /// </summary>
        private static readonly CImageManager instance = new CImageManager();
        private ReaderWriterLockSlim m_ImgCacheLock;

        /// <summary>
        /// Backed by a ConcurrentStack, so Take returns the most recently queued item first.
        /// </summary>
        private BlockingCollection<IProductItem> m_wireFrameLoadQueue;
        /// <summary>
        /// The loop reads Token anew on every Take, so a replacement source takes effect at the
        /// next wait.
        /// </summary>
        private CancellationTokenSource m_cancelTs;

        public string ImgFolder
        {
            get => m_ImgFolder;
            set => m_ImgFolder = value;
        }

        public static CImageManager Instance => instance;

        // Loads images that are represented in a list (first level)
        public void LoadProductImages(List<CListItemVM> lItems)
        {
            CThreadManager.instance.loadListPreviewImages(() =>
            {
                foreach (var item in lItems)
                {
                    if (!SetFromCache(item))
                        LoadFromServer(item);
                }
            });
        }

        /// <summary>
        /// A single queued item is served before anything queued earlier.
        /// </summary>
        public void LoadWireFrameImageAsync(IProductItem pi)
        {
            m_wireFrameLoadQueue.Add(pi);
        }

        /// <summary>
        /// The sequence is reversed before pushing onto the stack so items come out in their given
        /// order: for A, B, C the pushes are C, B, A and Take returns A first.
        /// </summary>
        public void LoadWireFrameImageAsync(IEnumerable<IProductItem> pis)
        {
            var pisReversed = pis.Reverse();
            pisReversed.ToList().ForEach((pi) =>
            {
                m_wireFrameLoadQueue.Add(pi);
            });
        }

        /// <summary>
        /// Returns false with img null when no entry exists or its file is gone. Each call loads
        /// the file from disk under the read lock, so the caller gets a new Image; Image.FromFile
        /// keeps the file open until that image is disposed.
        /// </summary>
        public bool SeekProductWireFrameImage(IProductItem pi, out Image img)
        {
            img = null;

            string key = WireframeImageKey(pi.productItem.id);
            m_ImgCacheLock.EnterReadLock();
            try
            {
                if (m_ImgCache.ContainsKey(key) && System.IO.File.Exists(m_ImgCache[key]))
                {
                    string imagePath = m_ImgCache[key];
                    img = Image.FromFile(imagePath);
                }
            }
            finally
            {
                m_ImgCacheLock.ExitReadLock();
            }
            return img != null;
        }
    
        /// <summary>
        /// Only deletes the image files; the wireframe loop keeps running.
        /// </summary>
        public void Close()
        {
            ClearCache();
        }

        /// <summary>
        /// Deletes every file directly in the folder but leaves m_ImgCache untouched; entries
        /// pointing at removed files then count as misses in GetCacheImagePath and
        /// SeekProductWireFrameImage. Files that cannot be deleted, such as ones still held open,
        /// are skipped silently.
        /// </summary>
        public void ClearCache()
        {
            if (Directory.Exists(m_ImgFolder))
            {
                DirectoryInfo di = new DirectoryInfo(m_ImgFolder);
                foreach (FileInfo file in di.GetFiles())
                {
                    try
                    {
                        file.Delete();
                    }
                    catch (Exception) { }
                }
            }
        }

        // Most likely the browser is being closed, so stop the thread which handles wireframe load and cleanup the queue to avoid unnecessary loading
        public void ClearWireFrameLoadingQueue()
        {
            // Cancelling makes the loop's pending Take throw; the loop then drains the queue,
            // installs a new token source and keeps waiting, so later requests are still served.
            if (m_cancelTs != null)
                m_cancelTs.Cancel();
        }

        /// <summary>
        /// Runs once, when Instance is first touched.
        /// </summary>
        private CImageManager() 
        {
            string productSymbol = CBrowserModule.applicationSymbol;
            // An empty symbol adds no suffix; a symbol S makes the folder name end in _S.
            string appSymbolString = string.IsNullOrEmpty(productSymbol) ? "" : $"_{productSymbol}";

            string tempPath = Path.GetTempPath();
            // Removes any path segment shaped like a GUID (32 hex digits, optional hyphens,
            // optional surrounding braces or parentheses) together with its trailing backslash, so
            // the image folder lands in the parent folder rather than inside such a subfolder.
            tempPath = Regex.Replace(tempPath, @"[({]?[a-fA-F0-9]{8}[-]?([a-fA-F0-9]{4}[-]?){3}[a-fA-F0-9]{12}[})]?\\", string.Empty, RegexOptions.IgnoreCase);
            m_ImgFolder = tempPath + @"BelviLix\ProductBrowserImages" + appSymbolString;

            // Old files are removed in the background; the constructor does not wait for it before
            // creating the folder.
            Task.Run(() =>{ ClearCache(); });
            if (!Directory.Exists(m_ImgFolder))
            {
                Directory.CreateDirectory(m_ImgFolder);
            }

            // Obtain the generic download folder
            if (!QpdSrv.getDownloadAddress("mrvPreviews", ref m_imgDownloadAddress))
            {
                m_imgDownloadAddress = string.Empty;
            }

            // Starts empty, so files from earlier runs are never looked up.
            m_ImgCache = new Dictionary<string, string>();
            m_ImgCacheLock = new ReaderWriterLockSlim();

            m_wireFrameLoadQueue = new BlockingCollection<IProductItem>(new ConcurrentStack<IProductItem>());

            // The queue and the lock must exist first, since the loop uses both immediately.
            StartWireFrameLoadQueueHandler();
        }

        /// <summary>
        /// Loops without end on CThreadManager's wireframe worker. Null items, items without a
        /// productItem and products whose wireframe file is already cached are skipped; otherwise
        /// the image is rendered, saved and cached. Any exception other than cancellation is logged
        /// and the loop goes on.
        /// </summary>
        private void StartWireFrameLoadQueueHandler()
        {
            m_cancelTs = new CancellationTokenSource();
            CThreadManager.instance.loadWireFrameImages(() =>
            {
                while (true)
                {
                    try
                    {
                        IProductItem pi = m_wireFrameLoadQueue.Take(m_cancelTs.Token);
                        if (pi == null || pi.productItem == null)
                            continue;

                        Size imgSize = new Size(800, 800);
                        string existingImgPath = string.Empty; ;
                        string key = WireframeImageKey(pi.productItem.id);
                        if (GetCacheImagePath(key, out existingImgPath))
                            continue;

                        Image img = null;
                        if (GetWireFrameImage(pi.productItem, imgSize, out img))
                        {
                            string imgPath = SaveImage(img);
                            AddImageToCache(key, imgPath);
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        // Stop the long time of something (= wireframe load) task and pick up a new task
                        IProductItem pi = null;
                        // Discards everything still queued so requests made before the
                        // cancellation are dropped; the new token source lets the next Take wait
                        // again.
                        while (m_wireFrameLoadQueue.TryTake(out pi)) { }
                        m_cancelTs = new CancellationTokenSource();
                    }
                    catch (Exception e)
                    {
                        CCommonUtils.logException(e);
                    }
                }
            });
        }

        /// <summary>
        /// Returns false for a path whose file does not exist; otherwise stores or overwrites the
        /// key under the write lock.
        /// </summary>
        private bool AddImageToCache(string pKey, string pPath)
        {
            if (!System.IO.File.Exists(pPath))
                return false;

            m_ImgCacheLock.EnterWriteLock();
            try
            {
                m_ImgCache[pKey] = pPath;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {          
                m_ImgCacheLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Tries a 100x100 geometry render first, then a preview downloaded from
        /// m_imgDownloadAddress, and falls back to the embedded no-preview image resized to
        /// 100x100. Only AccessViolationException is caught here; other exceptions reach the
        /// caller.
        /// </summary>
        static private Image GetImageFromServer(CProductSearchItem pPsi)
        {
            bool bFetched = false;
            Image geomImg = null;

            Size geomImgSize = new Size(100, 100);
            try
            {
                if (GetGeometryImage(pPsi, geomImgSize, out geomImg))
                {
                    bFetched = true;
                }
                else
                {                    
                    // The file name from CProductItemUtils.previewFileName is joined to the base
                    // address with a single slash.
                    string url = Instance.m_imgDownloadAddress + "/" + CProductItemUtils.previewFileName(pPsi);

                    MemoryStream data = new MemoryStream();
                    if (QpdSrv.downloadFile(url, ref data))
                    {
                        geomImg = Image.FromStream(data);
                        bFetched = true;
                    }
                }
            }
            catch (System.AccessViolationException)
            {
            }

            if (!bFetched)
            {
                geomImg = Images.no_preview_available; // Not found online - image is from embedded resources
                geomImg = ImageUtils.CreateResizedBitmap(geomImg, geomImgSize.Width, geomImgSize.Height, Color.Transparent);
            }

            return geomImg;
        }

        static private bool GetGeometryImage(CProductSearchItem pPsi, Size picSize, out Image img)
        {
            img = null;
            try
            {
                // The searcher is looked up for the calling thread, so which searcher serves the
                // request depends on the thread running this.
                var ps = CThreadManager.instance.productSearcherByThread(Thread.CurrentThread);
                C3dGeometry newGeo = new C3dGeometry();
                if (ps.getProductGeometry(ref pPsi, ref newGeo))
                {
                    MemoryStream data = new MemoryStream();

                    // Renders on the background colour that CGeometryControl.gmBackgroundColor
                    // reports.
                    Color bgColor = BrowserControlLib.CGeometryControl.gmBackgroundColor();
                    newGeo.setRenderBkgColor(bgColor.R, bgColor.G, bgColor.B);

                    // Width and height are cast to short before drawing.
                    bool b = newGeo.drawPng(ref data, (short)picSize.Width, (short)picSize.Height);
                    
                    img = b ? Image.FromStream(data) : null;
                    return b;
                }
                return false;
            }
            catch (System.AccessViolationException)
            {
                return false;
            }
        }
        /// <summary>
        /// Like GetGeometryImage but switches the view mode before drawing and keeps the default
        /// background; it catches nothing, so errors reach the wireframe loop, which logs them.
        /// </summary>
        static private bool GetWireFrameImage(CProductSearchItem pPsi, Size picSize, out Image img)
        {
            img = null;

            var ps = CThreadManager.instance.productSearcherByThread(Thread.CurrentThread);
            C3dGeometry newGeo = new C3dGeometry();
            if (ps.getProductGeometry(ref pPsi, ref newGeo))
            {
                MemoryStream data = new MemoryStream();

                newGeo.setViewMode((viewMode)2);    
                if (newGeo.drawPng(ref data, (short)picSize.Width, (short)picSize.Height))
                {
                    img = Image.FromStream(data);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Saves the fetched or placeholder image, caches it under the list key and then sets
        /// ProductImage, which raises PropertyChanged for the row.
        /// </summary>
        private void LoadFromServer(CListItemVM pItem)
        {
            Image img = GetImageFromServer(pItem.Model.productItem);
            string imgPath = SaveImage(img);
            string key = ListItemImageKey(pItem.Model.productItem.id);
            AddImageToCache(key, imgPath);

            pItem.ProductImage = imgPath;
        }

        /// <summary>
        /// Each call uses a new random name with a .png extension, so loading the same product
        /// again writes a new file instead of overwriting.
        /// </summary>
        private string SaveImage(Image img)
        {
            string fileName = "";
            fileName = ImgFolder + "\\" + Path.GetRandomFileName() + ".png";
            img.Save(fileName);
            return fileName;
        }
        private bool SetFromCache(CListItemVM pItem)
        {
            string path = string.Empty;
            string key = ListItemImageKey(pItem.Model.productItem.id);
            if (!GetCacheImagePath(key, out path))
                return false;

            pItem.ProductImage = path;
            return true;
        }

        /// <summary>
        /// A key is a hit only if it is present and its file still exists; on a miss path is set to
        /// an empty string.
        /// </summary>
        private bool GetCacheImagePath(string key, out string path)
        {
            m_ImgCacheLock.EnterReadLock();
            try
            {
                if (!m_ImgCache.TryGetValue(key, out path) || !System.IO.File.Exists(path))
                {
                    path = string.Empty;
                    return false;
                }

                return true;
            }
            finally
            {
                m_ImgCacheLock.ExitReadLock();
            }
        }

        /// <summary>
        /// For id 42 this gives wf_42, while ListItemImageKey gives li_42, keeping both kinds apart
        /// in m_ImgCache.
        /// </summary>
        private static string WireframeImageKey(string productId)
        {
            return "wf_" + productId;
        }

        private static string ListItemImageKey(string productId)
        {
            return "li_" + productId;
        }
    }   
}
