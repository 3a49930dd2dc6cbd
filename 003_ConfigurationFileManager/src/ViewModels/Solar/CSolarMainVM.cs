/*
 * Supplies the single main view model for solar mode. It is bound to the one shared solar tree
 * view model: the constructor passes that tree to the base class and also exposes it through
 * SolarTreeVM. CreateNewTree clears the database path and switches the application to solar mode.
 * It then gives the tree a freshly created code tree and clears the unsaved flag.
 */
namespace ConfigurationFileManager.ViewModels.Solar
{
    using global::ConfigurationFileManager.ViewModels;
    using global::ConfigurationFileManager.Views.Description;
    using Microsoft.Win32;
    using System.IO;
    using System.Windows;

    /// <summary>
    /// ViewModel for depiction tree implemented as a Singleton
    /// </summary>
    public class CSolarMainVM : CMainVM
    {
        /// <summary>
        /// Initializer
        /// </summary>
        private CSolarMainVM() : base(CSolarTreeVM.Instance)
        {
            SolarTreeVM = CSolarTreeVM.Instance;
        }

        #region Singleton
        private static CSolarMainVM instance;
        public static CSolarMainVM Instance
        {
            get 
            {
                if (instance == null)
                {
                    instance = new CSolarMainVM();
                }

                return instance;
            }
        }
        #endregion

        /// <summary>
        /// Always reports false, whatever the tree currently holds.
        /// </summary>
        override public bool IsEmpty
        {
            get { return false; }
        }

        public CSolarTreeVM SolarTreeVM
        {
            get { return this.PropertyValue(() => SolarTreeVM); }
            set { this.SetPropertyValue(() => SolarTreeVM, value); }
        }

        protected override void CreateNewTree()
        {
            DataBasePath = string.Empty;
            App.CurrentApp.SwitchToMode(ApplicationMode.SolarMana);
            SolarTreeVM.TreeModel = Models.Solar.CSolarCodeTree.Create();
            IsUnsaved = false;
        }
    }
}
