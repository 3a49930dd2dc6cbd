using CheckForUpdatesLib;
using System.Windows.Media.Imaging;

namespace CheckForUpdates.Models
{
    public class LocalizationDisplayModel
    {
        public BitmapImage LocalizationIcon { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Date { get; set; }

        public string Size { get; set; }

        public string CPU { get; set; }

        /// <summary>
        /// True for entries built from updated packs and false for new packs. BelviLixUpdates sets
        /// it.
        /// </summary>
        public bool IsReplace { get; set; }

        public InstallPack LocalizationInstallPack { get; set; }
    }
}
