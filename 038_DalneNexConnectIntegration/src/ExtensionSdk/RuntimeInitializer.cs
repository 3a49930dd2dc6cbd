using DalneNex.Connect.Extension.Internal.Interfaces;

namespace DalneNex.Connect.Extension.Internal
{
    /// <summary>
    /// Hands Connect's config and error handlers to the extensions; Connect sets them once before
    /// it loads any extension.
    /// </summary>
    public static class RuntimeInitializer
    {
        public static IConnectConfigHandler Config { get; private set; }

        public static IConnectErrorHandler ErrorHandler { get; private set; }

        public static void InitializeConfig(IConnectConfigHandler config) => Config = config;

        public static void InitializeErrorHandler(IConnectErrorHandler errorHandler) => ErrorHandler = errorHandler;
    }
}
