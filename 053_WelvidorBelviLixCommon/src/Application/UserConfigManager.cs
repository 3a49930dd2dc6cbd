/*
 * Holds one process-wide user configuration, loaded from an XML file, and lets view models store
 * and restore their dialog settings in it. ReadFile must run first: it sets the file path and the
 * in-memory config that every other method reads. It falls back to a new default config when the
 * file is missing or can't be read. Saving a view model turns its state into a DialogConfig of
 * string items plus one level of nested configs, replaces or appends it by id, and rewrites the
 * whole file.
 */
using Welvidor.BelviLix.Common.Utility.IO;
using Welvidor.RevitCommonUtils.Interfaces;
using Welvidor.RevitCommonUtils.Trace;
using Welvidor.WPFAPI.Utils.Interfaces;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using Welvidor.WPFAPI.ViewModels.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.Common.Data;

namespace Welvidor.BelviLix.Common.Application
{
    public class UserConfigManager : IVMStateProvider
    {
        #region Fields

        /// <summary>
        /// Created on the first read of Instance and kept from then on.
        /// </summary>
        private static UserConfigManager instance;

        /// <summary>
        /// Set by ReadFile and reused by SaveDialogConfig, so every save writes back to the path
        /// last read.
        /// </summary>
        private string userConfigPath;

        private UserConfig userConfig;

        #endregion

        #region Constructors

        private UserConfigManager() { }

        #endregion

        #region Properties

        public static UserConfigManager Instance
        {
            get
            {
                if ( instance == null )
                {
                    instance = new UserConfigManager();
                }
                return instance;
            }
        }

        #endregion

        #region Public methods

        public bool ReadFile( string configFilePath )
        {
            // Cleared first so that a failed parse leaves null and triggers the default below; the
            // path is stored even when the file does not exist, so later saves create it.
            userConfig = null;
            this.userConfigPath = configFilePath;
            if ( System.IO.File.Exists ( configFilePath ) )
            {
                try
                {
                    userConfig = SerializeXmlBase.FromXmlFile<UserConfig>(configFilePath);
                }
                catch ( Exception ex )
                {
                    MTrace.WriteLine(MTrace.Error, "UserConfig file open failed: " + ex.Message);
                }
            }
            // Reached when the file was missing or failed to load; the default is written at once,
            // and a write failure is only traced.
            if ( userConfig == null )
            {
                userConfig = new UserConfig ( "MRV", "211" );
                try
                {
                    userConfig.SaveToFile ( configFilePath );
                }
                catch ( Exception ex )
                {
                    MTrace.WriteLine(MTrace.Error, "UserConfig file initialization failed: " + ex.Message);
                }
            }
            // Always true: load and write errors are logged, never reported to the caller.
            return true;
        }

        public bool GetDialogConfig( string id, out DialogConfig dialogConfig )
        {
            // The first entry whose Id equals id wins; when none matches, dialogConfig is null and
            // the result is false.
            dialogConfig = userConfig.DialogConfigs.Where(x => x.Id.Equals(id)).FirstOrDefault();
            if ( dialogConfig != null )
            {
                return true;
            }
            return false;
        }

        public bool SaveDialogConfig( DialogConfig dialogConfig )
        {
            DialogConfig usedDialogConfig = userConfig.DialogConfigs.Where(x => x.Id.Equals(dialogConfig.Id)).FirstOrDefault();
            // IndexOf on the found entry gives its slot, or -1 when the lookup found nothing, in
            // which case the config is appended.
            int dialogConfigIndex = userConfig.DialogConfigs.IndexOf(usedDialogConfig);
            if ( dialogConfigIndex != -1 )
            {
                userConfig.DialogConfigs[ dialogConfigIndex] = dialogConfig;
            }
            else
            {
                userConfig.DialogConfigs.Add(dialogConfig);
            }

            // The whole config, not just this dialog, is rewritten to the path stored by ReadFile.
            FileStatus status = userConfig.SaveToFile(userConfigPath);
            if ( status != FileStatus.Success )
            {
                MTrace.WriteLine(MTrace.Error, "UserConfig file save failed: " + status);
                return false;
            }
            return true;
        }

        #endregion

        #region IVMStateProvider Methods

        public bool HasStateForVm( string vmId )
        {
            // Null or empty ids return false without a lookup.
            if ( string.IsNullOrEmpty ( vmId ))
            {
                return false;
            }
            DialogConfig config;
            return this.GetDialogConfig ( vmId, out config );
        }

        public bool GetRestorableState( IRestorableVM vm, string vmId, out string restoredVersion, out VMState state)
        {
            restoredVersion = string.Empty;
            state = new VMState();
            DialogConfig config;
            if ( !GetDialogConfig ( vmId, out config ) )
            {
                return false;
            }
            //Convert Dialogconfig to a dictionary
            Dictionary<string, Object> itemsForState = config.Items.ToDictionary(x => x.Id, x => (Object)x.Value);
            restoredVersion = config.Version;
            //Add data for nested configs
            if ( config.NestedConfigs != null )
            {
                foreach ( DialogConfig nested in config.NestedConfigs )
                {
                    Dictionary<string, Object> nestedItemsDict = nested.Items.ToDictionary(x => x.Id, x => (Object)x.Value);
                    // Each nested config goes in as a dictionary under its own id, the same shape
                    // SaveState reads; Add throws if that id also names a top-level item.
                    itemsForState.Add(nested.Id, nestedItemsDict);
                }
            }
            // vm is cast with as, so a view model that is not a VMBase is passed as null.
            state.InitFromConfig(vm as VMBase, new RestorableStringValueBuilder(), itemsForState);
            return true;
        }

        public bool SaveState( IRestorableVM vm, string vmId, VMState state)
        {
            // The view model's version is stored here and returned later by GetRestorableState as
            // restoredVersion.
            DialogConfig config = new DialogConfig(vmId, vm.RestorableUserConfigVersion);
            Dictionary<string, Object> values = state.ValuesForConfig(vm as VMBase, new RestorableStringValueBuilder());
            foreach (KeyValuePair<string, Object> pair in values)
            {
                // Only string values and dictionaries are kept; values of any other type are
                // dropped.
                if ( pair.Value is string textValue )
                {
                    config.Items.Add(new DialogConfigItem(pair.Key, textValue));
                }
                else if ( pair.Value is Dictionary<string, Object> )
                {
                    //A dictionary value contains values for a nested dialog config
                    if ( config.NestedConfigs == null )
                    {
                        config.NestedConfigs = new List<DialogConfig>();
                    }
                    DialogConfig nestedConfig = new DialogConfig();
                    nestedConfig.Id = pair.Key;
                    Dictionary<string, Object> nestedvalues = pair.Value as Dictionary<string, Object>;
                    foreach (KeyValuePair<string, Object> nestedValue in nestedvalues)
                    {
                        // Nested values must also be strings, so deeper dictionaries are skipped
                        // and nesting stays one level deep.
                        if ( nestedValue.Value is string value )
                        {
                            nestedConfig.Items.Add( new DialogConfigItem(nestedValue.Key, value));
                        }
                    }
                    // A nested config with no string items is not stored, though the NestedConfigs
                    // list may already have been created.
                    if ( nestedConfig.Items.Count > 0 )
                    {
                        config.NestedConfigs.Add(nestedConfig);
                    }
                }
            }
            // Replaces or appends by vmId and writes the file, returning false if the write fails.
            return SaveDialogConfig(config);
        }
        #endregion
    }
}
