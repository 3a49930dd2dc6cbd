namespace BelviLix.PluginManager.PluginManagerWPF.Properties {
    /// <summary>
    ///   The plug-in manager's texts (Resources.resx); LocalString reads them by key.
    /// </summary>
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal Resources() {
        }
        
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("BelviLix.PluginManager.PluginManagerWPF.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        public static string ApplicationName {
            get { return ResourceManager.GetString("ApplicationName"); }
        }
        
        public static string RevitToolTip {
            get { return ResourceManager.GetString("RevitToolTip"); }
        }
    }
}
