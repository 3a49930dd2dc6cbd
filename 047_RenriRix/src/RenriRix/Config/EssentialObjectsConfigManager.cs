namespace RenriRix.Config
{
    /// <summary>
    /// Settings of the embedded browser: the name of its worker process.
    /// </summary>
    public class EssentialObjectsConfigManager
    {
        internal EssentialObjectsConfigManager() { }

        public string EOWPNamePrefix { get; set; } = "eowp";
    }
}
