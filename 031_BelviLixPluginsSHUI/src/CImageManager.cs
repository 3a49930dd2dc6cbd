/*
 * Keeps product preview bitmaps, keyed by family ID, in one process-wide cache and assigns them to
 * list item view models. Misses are loaded from the QSH package of the current ManufacturerCode.
 * LoadProductImages first serves every item it can from the cache, then loads the rest one by one.
 * Only successful loads are cached, so a failed item is tried again on the next call.
 */
namespace BelviLix.Plugins.SH.UI
{
    using System.Collections.Generic;
    using System.Windows.Media.Imaging;
    using System.IO;
    using MagiQpdSrv;
    using BelviLix.Plugins.SH.UI.ViewModels;
    using BrabeRex;
    using ZalveZo;

    internal sealed class CImageManager
    {
        /// <summary>
        /// Created by the static initializer. Because the constructor is private, no other code can
        /// create a second cache.
        /// </summary>
        private static readonly CImageManager instance = new CImageManager();

        private Dictionary<string, System.Windows.Media.Imaging.BitmapImage> m_ImgCache;

        private List<CListItemVM> m_notLoadedImages;

        public static CImageManager Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Replacing the dictionary drops every cached image. The add and lookup methods use
        /// whichever dictionary is set here.
        /// </summary>
        public Dictionary<string, System.Windows.Media.Imaging.BitmapImage> ImgCache
        {
            get { return m_ImgCache; }
            set { m_ImgCache = value; }
        }
        
        /// <summary>
        /// Read by LoadFromQSH to choose the QPD name, so it has to be set before loading a
        /// manufacturer's images.
        /// </summary>
        public string ManufacturerCode { get; set; }

        /// <summary>
        /// Keeps the first image stored under a key and ignores later adds with the same key.
        /// </summary>
        public void AddImageToCache(string pKey, System.Windows.Media.Imaging.BitmapImage image)
        {
            if (!m_ImgCache.ContainsKey(pKey))
            {
                m_ImgCache.Add(pKey, image);
            }
        }

        public void LoadProductImages(List<CListItemVM> pItems)
        {
            // Rebuilt on every call, so it holds only the misses from the latest item list.
            m_notLoadedImages = new List<CListItemVM>();

            foreach (var item in pItems)
            {
                if (!SetFromCache(item))
                {
                    m_notLoadedImages.Add(item);
                }                
            }

            foreach(var item in m_notLoadedImages)
            {
                LoadFromQSH(item);
            }
        }

        private CImageManager()
        {
            m_ImgCache = new Dictionary<string, BitmapImage>();            
        }

        public static System.Windows.Media.Imaging.BitmapImage ConvertImage(System.IO.Stream imageStream)
        {
            BitmapImage bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            bitmapImage.StreamSource = imageStream;
            // OnLoad reads the whole stream during EndInit, so the stream is not needed
            // afterwards. Freeze makes the bitmap read-only and usable from other threads.
            bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
            bitmapImage.EndInit();
            bitmapImage.Freeze();

            return bitmapImage;
        }

        private void LoadFromQSH(CListItemVM pItem)
        {
            List<byte> imageByte = new List<byte>();
            BitmapImage temp = null;
            try
            {
                if (SHInstallLogic.GetFamilyPreviewFromQSH(SHCommonSettings.GetQPDNameByManufacturer(ManufacturerCode),
                pItem.Model.FamilyData.ID,ref imageByte))
                {
                    temp = CImageManager.ConvertImage(new MemoryStream(imageByte.ToArray()));
                    Instance.AddImageToCache(pItem.Model.FamilyData.ID, temp);
                    
                }
                else
                {
                    // When no preview is found, the item gets an empty bitmap. That bitmap is not
                    // cached, so a later call tries the package again.
                    temp = new BitmapImage();
                }
                
            }
            catch
            {
                // Any exception during lookup or decoding ends the same way, with an empty,
                // uncached bitmap.
                temp = new BitmapImage();
            }
            pItem.ProductImage = temp;
        }

        /// <summary>
        /// On a cache miss, returns false and leaves the item's image unchanged.
        /// </summary>
        private bool SetFromCache(CListItemVM pItem)
        {
            BitmapImage image = null;
            if (!m_ImgCache.TryGetValue(pItem.Model.FamilyData.ID, out image))
            {
                return false;
            }
            pItem.ProductImage = image;
            return true;
        }
    }
}
