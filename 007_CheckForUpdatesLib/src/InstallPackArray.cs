/*
 * The root object that XmlSerializer fills from an install feed.
 */
namespace CheckForUpdatesLib
{
    public class InstallPackArray
    {
        public InstallPack[] products { get; set; }
    }
}
