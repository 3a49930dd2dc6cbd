using JaldeMex.EAP.Plugin.Helpers;

namespace JaldeMex.EAP.Plugin.ViewModels
{
    public class AboutViewModel : BaseViewModel
    {
        /// <summary>The plug-in version the About window shows.</summary>
        public string Version
        {
            get { return LazySingleton<EAPSettings>.Instance.Version; }
        }
    }
}
