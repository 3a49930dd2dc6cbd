namespace BelviLix.Plugins.BrowserControls
{
    /// <summary>One entry of a picture product list: the product it stands for and its preview.</summary>
    public class CListItemVM : CBaseViewModel
    {
        private System.Windows.Media.ImageSource m_preview;

        public CListItemVM(object model)
        {
            Model = model;
        }

        public object Model { get; }

        public string Name => Model?.ToString();

        public System.Windows.Media.ImageSource Preview
        {
            get { return m_preview; }
            set { m_preview = value; OnPropertyChanged("Preview"); }
        }
    }
}
