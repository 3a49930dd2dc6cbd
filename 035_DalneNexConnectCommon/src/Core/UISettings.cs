namespace DalneNex.Connect.Common
{
    /// <summary>
    /// Where a module's buttons go: the ribbon tab and panel, and the assembly holding the commands.
    /// </summary>
    public class UISettings
    {
        public string TabName { get; set; }

        public string PanelName { get; set; }

        public string AssemblyName { get; set; }
    }
}
