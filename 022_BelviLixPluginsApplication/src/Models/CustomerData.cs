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
    }
}
