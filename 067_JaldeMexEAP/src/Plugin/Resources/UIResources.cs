// The texts of the plug-in's buttons and keyword prompts, in the form of the strongly typed resource class the
// files use; the texts are in UIResources.resx beside this file (the code base holds neither).
namespace JaldeMex.EAP.Plugin.Resources {
    /// <summary>
    /// All members are static, and the internal constructor keeps code outside the assembly from
    /// creating instances.
    /// </summary>
    public class UIResources {

        /// <summary>
        /// Created on the first read of ResourceManager and reused afterwards.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Null until set; GetString then uses the current UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal UIResources() {
        }

        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must match the namespace-qualified name of the embedded
                    // resources, which are looked up in this type's assembly.
                    resourceMan = new global::System.Resources.ResourceManager("JaldeMex.EAP.Plugin.Resources.UIResources", typeof(UIResources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Static, so setting it changes the language of every later text lookup for all callers.
        /// </summary>
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Each property looks up the key equal to its own name on every read. GetString gives null
        /// if the key is absent.
        /// </summary>
        public static string txtOK {
            get {
                return ResourceManager.GetString("txtOK", resourceCulture);
            }
        }

        public static string txtPassive {
            get {
                return ResourceManager.GetString("txtPassive", resourceCulture);
            }
        }

        public static string txtSocket {
            get {
                return ResourceManager.GetString("txtSocket", resourceCulture);
            }
        }

        public static string txtCB_Cable_Passive_Load {
            get {
                return ResourceManager.GetString("txtCB_Cable_Passive_Load", resourceCulture);
            }
        }

        public static string txtCB_Cable_Socket_Load {
            get {
                return ResourceManager.GetString("txtCB_Cable_Socket_Load", resourceCulture);
            }
        }
    }
}
