/*
 * Copies five switches from a SchematicSettingsDefinition into bindable properties when
 * constructed, lets the settings window edit them, and writes them back into that same definition
 * object when GetSettings is called. Turning off symbol parameter inheritance also turns off its
 * automatic variant, so the two switches stay consistent while the user edits.
 */
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// View model for Settings window.
    /// </summary>
    public class SchematicSettingsVM : WindowVM
    {
        /// <summary>
        /// Definition passed in by the caller; GetSettings updates this instance in place, so the
        /// caller's object sees the edited values.
        /// </summary>
        private SchematicSettingsDefinition settingsDef;

        //=====================================================================
        public SchematicSettingsVM(SchematicSettingsDefinition settings)
        {
            settingsDef = settings;

            // Initialize properties
            EnableInheritSymbolParameters = settingsDef.InheritSymbolParameters;
            // Assigned after EnableInheritSymbolParameters, so a stored true is kept even when
            // inheritance is false; the clearing in that setter only reacts to later edits.
            EnableAutoInheritSymbolParameters = settingsDef.AutoInheritSymbolParameters;
            EnableInheritLineParameters = settingsDef.InheritLineParameters;
            IsLinkedObjectDeletedAutomatically = settingsDef.DeleteLinkedObjects;
            EnableAutoSplit = settingsDef.AutoSplit;
        }

        //=====================================================================
        public bool EnableInheritSymbolParameters
        {
            get { return PropertyValue(() => EnableInheritSymbolParameters); }
            set 
            { 
                SetPropertyValue(() => EnableInheritSymbolParameters, value);
                // Automatic inheritance depends on inheritance being enabled: switching this from
                // true to false also sets EnableAutoInheritSymbolParameters to false, while
                // switching it on leaves the automatic switch unchanged.
                if (value == false)
                {
                    EnableAutoInheritSymbolParameters = false;
                }
            }
        }

        //=====================================================================
        public bool EnableAutoInheritSymbolParameters
        {
            get { return PropertyValue(() => EnableAutoInheritSymbolParameters); }
            set { SetPropertyValue(() => EnableAutoInheritSymbolParameters, value); }
        }

        //=====================================================================
        public bool EnableInheritLineParameters
        {
            get { return PropertyValue(() => EnableInheritLineParameters); }
            set { SetPropertyValue(() => EnableInheritLineParameters, value); }
        }

        //=====================================================================
        public bool IsLinkedObjectDeletedAutomatically
        {
            get { return PropertyValue(() => IsLinkedObjectDeletedAutomatically); }
            set { SetPropertyValue(() => IsLinkedObjectDeletedAutomatically, value); }
        }

        //=====================================================================
        public bool EnableAutoSplit
        {
            get { return PropertyValue(() => EnableAutoSplit); }
            set { SetPropertyValue(() => EnableAutoSplit, value); }
        }

        //=====================================================================
        public SchematicSettingsDefinition GetSettings()
        {
            // A new definition is created only when none is held, so the returned object is
            // normally the one given to the constructor.
            if (settingsDef == null)
            {
                settingsDef = new SchematicSettingsDefinition();
            }

            // Update settings based on ui modifications
            settingsDef.InheritSymbolParameters = EnableInheritSymbolParameters;
            settingsDef.AutoInheritSymbolParameters = EnableAutoInheritSymbolParameters;
            settingsDef.InheritLineParameters = EnableInheritLineParameters;
            settingsDef.DeleteLinkedObjects = IsLinkedObjectDeletedAutomatically;
            settingsDef.AutoSplit = EnableAutoSplit;

            // Same reference as settingsDef, now holding the current UI values.
            return settingsDef;
        }
    }
}
