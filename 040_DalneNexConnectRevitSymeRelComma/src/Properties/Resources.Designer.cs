namespace DalneNex.Connect.Revit.SymeRel.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("DalneNex.Connect.Revit.SymeRel.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static System.Drawing.Bitmap Insert_16x16 {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Insert_16x16", resourceCulture); }
        }

        internal static System.Drawing.Bitmap Insert_32x32 {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Insert_32x32", resourceCulture); }
        }

        internal static System.Drawing.Bitmap logo_symerel {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("logo_symerel", resourceCulture); }
        }
    }
}
