/*
 * Holds the six assembly texts that AboutAppBox reads when it builds the about box.
 */
namespace RenriRix.Data
{
    /// <summary>
    /// The texts of the about box.
    /// </summary>
    public class AboutAppInfo
    {
        public string AssemblyTitle { get; set; }
        public string AssemblyVersion { get; set; }
        public string AssemblyDescription { get; set; }
        public string AssemblyProduct { get; set; }
        public string AssemblyCopyright { get; set; }
        public string AssemblyCompany { get; set; }
    }
}
