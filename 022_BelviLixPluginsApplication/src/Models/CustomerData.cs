using System.Collections.Generic;
using System.IO;

namespace BelviLix.Plugins.Models.CustomerData
{
    /// <summary>
    /// The plug-in application's name and version, and its folder for temporary files.
    /// </summary>
    public class CustomerData
    {
        public string ApplicationName { get; set; } = string.Empty;

        public string ApplicationVersion { get; set; } = string.Empty;

        public string ManufacturerName { get; set; } = string.Empty;

        public string ModuleName { get; set; } = string.Empty;

        /// <summary>Key under which product data is stored on the model elements (and on the application's records).</summary>
        public string XRecordApplicationName { get; set; } = string.Empty;

        public string XRecordVariableName { get; set; } = string.Empty;

        /// <summary>Shared parameter file and the group the product parameters are added under.</summary>
        public string SharedParamFilename { get; set; } = string.Empty;

        public string SharedParamGroupName { get; set; } = string.Empty;

        /// <summary>Folder of the 2D symbol database.</summary>
        public string SymbolDbPath { get; set; } = string.Empty;

        public bool UseNewInsertProductsView { get; set; }

        /// <summary>Whether products of the MagiCAD database are handled besides the application's own.</summary>
        public bool SupportMcDatabaseProducts { get; set; }

        /// <summary>Part classes handled, by manufacturer; a manufacturer not listed is not supported.</summary>
        public Dictionary<string, List<string>> SupportedDbProductClasses { get; set; } = new Dictionary<string, List<string>>();

        /// <summary>Deletes the temporary files the application wrote.</summary>
        public void ApplicationTempFilesClear()
        {
            foreach (var file in Directory.GetFiles(GetApplicationTempFilePath(string.Empty)))
                File.Delete(file);
        }

        /// <summary>
        /// The path of a file in the application's temp folder, which is created when missing;
        /// an empty name gives the folder itself.
        /// </summary>
        public string GetApplicationTempFilePath(string fileName)
        {
            string folder = Path.Combine(Path.GetTempPath(), ApplicationName);
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, fileName);
        }
    }

    /// <summary>
    /// The customer data of the running plug-in application.
    /// </summary>
    public static class CustomerSpecificData
    {
        public static CustomerData Current { get; set; } = new CustomerData();

        public static string ApplicationName => Current.ApplicationName;

        public static string ApplicationNameAndVersion => (Current.ApplicationName + " " + Current.ApplicationVersion).Trim();

        public static string GetApplicationTempFilePath(string fileName) => Current.GetApplicationTempFilePath(fileName);

        public static string ManufacturerName => Current.ManufacturerName;

        public static string ModuleName => Current.ModuleName;

        public static string XRecordApplicationName => Current.XRecordApplicationName;

        public static string XRecordVariableName => Current.XRecordVariableName;

        public static string SharedParamFilename => Current.SharedParamFilename;

        public static string SharedParamGroupName => Current.SharedParamGroupName;

        public static string SymbolDbPath => Current.SymbolDbPath;

        public static bool UseNewInsertProductsView => Current.UseNewInsertProductsView;

        public static bool SupportMcDatabaseProducts => Current.SupportMcDatabaseProducts;

        public static bool IsDBProductSupportedByPlugin(string manufacturer, string partClassName) =>
            manufacturer != null && Current.SupportedDbProductClasses.TryGetValue(manufacturer, out var classes) && classes.Contains(partClassName);
    }
}
