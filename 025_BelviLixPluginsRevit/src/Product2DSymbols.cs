using System.IO;

namespace BelviLix.Plugins.Revit
{
    /// <summary>
    /// The 2D symbol families of products. The symbol server of the project client can't be had:
    /// the symbols are taken from the symbol library folder (CustomerSpecificData.SymbolDbPath), one
    /// subfolder per series.
    /// </summary>
    public static class Product2DSymbols
    {
        /// <summary>
        /// The 2D symbol file of the series, copied to the application's temp folder; empty when the
        /// library has none.
        /// </summary>
        public static string Download2DSymbolRfaFile(string rfaFilename, string seriesId, Autodesk.Revit.ApplicationServices.Application application, string applicationName)
        {
            var library = Models.CustomerData.CustomerSpecificData.SymbolDbPath;
            var source = string.IsNullOrEmpty(library) ? null : Path.Combine(library, seriesId, rfaFilename);
            if (source == null || !File.Exists(source))
                return string.Empty;

            var target = Models.CustomerData.CustomerSpecificData.GetApplicationTempFilePath(rfaFilename);
            File.Copy(source, target, true);
            return target;
        }
    }
}
