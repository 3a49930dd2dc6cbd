/*
 * Gives extensions host configuration values through IConnectConfigHandler, as one shared
 * instance.
 */
using DalneNex.Connect.Extension.Internal.Interfaces;
using System.IO;

namespace DalneNex.Connect.Integration.Handlers
{
    public class ConfigHandler : IConnectConfigHandler
    {
        /// <summary>
        /// An "Extensions" subfolder of the host temp path. The constructor creates it if it is
        /// missing.
        /// </summary>
        public string TempPath { get; } = $"{RenriRix.ConfigManager.Path.MCCTempPath}\\Extensions";

        private ConfigHandler()
        {
            if (!Directory.Exists(TempPath))
            {
                Directory.CreateDirectory(TempPath);
            }
        }

        /// <summary>
        /// Gets the main dialog title
        /// </summary>
        public string DialogTitle => RenriRix.ConfigManager.DialogTitle;

        /// <summary>
        /// Gets the user identifier hash
        /// </summary>
        public string BelviLixUserIDHash => RenriRix.ConfigManager.UserIdHash;

        /// <summary>
        /// Created when the type is first used, so that first use also creates TempPath.
        /// </summary>
        public static ConfigHandler Instance { get; } = new ConfigHandler();
    }
}
