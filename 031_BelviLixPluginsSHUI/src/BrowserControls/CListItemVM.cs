using System.Windows.Media.Imaging;
using BrabeRex;

namespace BelviLix.Plugins.BrowserControls
{
    /// <summary>One entry of a picture product list: the family it stands for and its preview.</summary>
    public class CListItemVM : CBaseViewModel
    {
        private BitmapImage m_productImage;

        public CListItemVM(SHFamily model)
        {
            Model = model;
        }

        public SHFamily Model { get; }

        public string Name => Model?.ToString();

        /// <summary>The family's preview picture (from the image manager's cache or the product library).</summary>
        public BitmapImage ProductImage
        {
            get { return m_productImage; }
            set { m_productImage = value; OnPropertyChanged("ProductImage"); }
        }
    }
}
