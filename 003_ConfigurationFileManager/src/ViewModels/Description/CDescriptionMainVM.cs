/*
 * Provides one lazily created main view model for description mode, bound to the description tree
 * singleton. A new tree clears the database path, switches the application mode, installs a
 * freshly created description tree model, and marks the state as saved.
 */
using System.Windows;
using System.Windows.Controls;

using ConfigurationFileManager.Models;

namespace ConfigurationFileManager.ViewModels.Description
{
    public class CDescriptionMainVM : CMainVM
    {
        private static CDescriptionMainVM instance = null;

        /// <summary>
        /// The same tree singleton goes to the base class as a CContentTreeVM and is kept with its
        /// description type in DescTreeVM.
        /// </summary>
        private CDescriptionMainVM() : base( (CContentTreeVM)CDescriptionTreeVM.Instance )
        {
            this.DescTreeVM = CDescriptionTreeVM.Instance;
        }

        public static CDescriptionMainVM Instance
        {
            get
            {
                if( instance == null )
                {
                    instance = new CDescriptionMainVM();
                }

                return instance;
            }
        }

        public CDescriptionTreeVM DescTreeVM
        {
            get
            {
                return this.PropertyValue( () => this.DescTreeVM );
            }
            set
            {
                this.SetPropertyValue( () => this.DescTreeVM, value );
            }
        }

        public override bool IsEmpty
        {
            get
            {
                // Reports false whatever the tree contains.
                return false;
            }
        }

        protected override void CreateNewTree()
        {
            this.DataBasePath = string.Empty;
            App.CurrentApp.SwitchToMode( ApplicationMode.DescriptionMana );
            this.DescTreeVM.Model = ConfigurationFileManager.Models.Description.CDescriptionTree.Create();
            // Cleared last, after the new model is set, so a fresh tree starts out saved.
            this.IsUnsaved = false;
        }
    }
}
