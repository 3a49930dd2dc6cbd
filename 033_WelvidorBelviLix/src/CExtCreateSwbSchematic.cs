/*
 * Shows a settings window for creating switchboard schematic sheets, either as model sheets or as
 * printouts. showDialog first collects the title, feeder-block and data-block templates for the
 * given panels. It then picks a title and a settings key by mode and loads the last settings saved
 * under that key, falling back to built-in defaults when none exist. Everything is passed to
 * CreateSchematicSheetVM together with the save and read callbacks, and the view model is handed
 * back through ref so the caller can read the choices made in the window.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Command for opening Create SWBoard schematic dialog
    /// </summary>
    [CommandId(CommandId.CreateSwbSchematic)]
    [Transaction(TransactionMode.Manual)]
    [ARevDatasetDemand(false)]
    [ARevIgnoreViewChecking(true)]
    [Journaling(JournalingMode.NoCommandData)]
    public class CExtCreateSwbSchematic : CExtBaseCommand
    {
        /// <summary>
        /// Set to a fresh GUID string once, by the static constructor.
        /// </summary>
        static private string m_vmId;

        /// <summary>
        /// vm is replaced on every call, and the return value is ShowWindow's result for the window
        /// built around it.
        /// </summary>
        protected bool showDialog(List<string> panelsInDoc, ref CreateSchematicSheetVM vm, string vmId, bool createModelSheet)
        {
            bool bRet = true;
            // Get templates
            List<WPFAPI.ViewModels.SimpleItemVM> titleTemplates = null;
            List<WPFAPI.ViewModels.SimpleItemVM> feederBlockTemplates = null;
            List<WPFAPI.ViewModels.SimpleItemVM> dataBlockTemplates = null;
            // Both lists must exist before the call, because getSheetTemplates fills them through
            // ref while returning the title templates on their own.
            feederBlockTemplates = new List<WPFAPI.ViewModels.SimpleItemVM>();
            dataBlockTemplates = new List<WPFAPI.ViewModels.SimpleItemVM>();
            titleTemplates = CRevSwbSchematicSheets.getSheetTemplates(m_document, panelsInDoc, ref feederBlockTemplates, ref dataBlockTemplates);
            string title = null;
            string keyName = null;

            if (createModelSheet)
            {
                title = CRevString.localStr(74821, "Create Switchboard Schematic sheet(s) - model");
                // Model and printout settings are stored under separate keys, so each mode
                // restores its own last values.
                keyName = CRevSettingNames.SchematicModelSheetCreationSettings;
            }
            else
            {
                title = CRevString.localStr(74826, "Create Switchboard Schematic sheet(s) - printout");
                keyName = CRevSettingNames.SchematicPrintoutsCreationSettings;
            }

            // Get latest saved settings.
            SchematicSheetCreationSettings data = CRevSwbSchematicSheets.readSheetCreationSettings(m_document, keyName);
            if (data == null)
            {
                // bRet is still true here, so the comparison equals createModelSheet. For example,
                // false selects printout defaults.
                data = createModelSheet == bRet ? getDefModelSheetCreationSettings() : getDefPrintoutsCreationSettings();
            }

            // Create settings dialog
            vm = new CreateSchematicSheetVM(m_document, title, keyName, data, titleTemplates, feederBlockTemplates, dataBlockTemplates, CRevSwbSchematicSheets.saveSheetCreationSettings, CRevSwbSchematicSheets.readSheetCreationSettings);
            WindowConfiguration windowConfig = WindowConfiguration.Create(vm, vmId, WindowConfigurationFLags.SaveState);
            CreateSchematicSheetWindow view = new CreateSchematicSheetWindow();
            return WindowManager.Instance.ShowWindow(view, windowConfig);
        }

        /// <summary>
        /// Model defaults select a template only for the feeder block. Sheet numbers start with the
        /// "MODEL-" prefix and names start with "SLD(MODEL)", and these sheets are kept off the
        /// sheet list. The numeric ids are passed on as strings.
        /// </summary>
        private SchematicSheetCreationSettings getDefModelSheetCreationSettings()
        {
            int nameSuffixId;
            int textId;
            SchematicSheetCreationSettings schematicSheetCreationSettings = new SchematicSheetCreationSettings();
            schematicSheetCreationSettings.TitleSheetTemplate = new SchematicSheetTemplateSelection(false, null);
            schematicSheetCreationSettings.FeederBlockSheetTemplate = new SchematicSheetTemplateSelection(true, null);
            schematicSheetCreationSettings.DataBlockSheetTemplate = new SchematicSheetTemplateSelection(false, null);
            int numberSuffixId = 74823;
            textId = 74822;
            schematicSheetCreationSettings.SheetNumbering = new SchematicSheetNaming("MODEL-", textId.ToString(), "-", numberSuffixId.ToString(), null);
            nameSuffixId = 42020;
            textId = 42020;
            schematicSheetCreationSettings.SheetNaming = new SchematicSheetNaming("SLD(MODEL)", textId.ToString(), null, nameSuffixId.ToString(), null);
            schematicSheetCreationSettings.AppearOnSheetList = false;
            GC.KeepAlive(this);
            return schematicSheetCreationSettings;
        }

        /// <summary>
        /// Differs from the model defaults as follows: all three template selections get true,
        /// numbering has a null prefix, naming starts with "SLD", and AppearOnSheetList is true.
        /// </summary>
        private SchematicSheetCreationSettings getDefPrintoutsCreationSettings()
        {
            int nameSuffixId;
            int textId;
            SchematicSheetCreationSettings schematicSheetCreationSettings = new SchematicSheetCreationSettings();
            schematicSheetCreationSettings.TitleSheetTemplate = new SchematicSheetTemplateSelection(true, null);
            schematicSheetCreationSettings.FeederBlockSheetTemplate = new SchematicSheetTemplateSelection(true, null);
            schematicSheetCreationSettings.DataBlockSheetTemplate = new SchematicSheetTemplateSelection(true, null);
            int numberSuffixId = 74823;
            textId = 74822;
            schematicSheetCreationSettings.SheetNumbering = new SchematicSheetNaming(null, textId.ToString(), "-", numberSuffixId.ToString(), null);
            nameSuffixId = 42020;
            textId = 42020;
            schematicSheetCreationSettings.SheetNaming = new SchematicSheetNaming("SLD", textId.ToString(), null, nameSuffixId.ToString(), null);
            schematicSheetCreationSettings.AppearOnSheetList = true;
            GC.KeepAlive(this);
            return schematicSheetCreationSettings;
        }

        /// <summary>
        /// Runs once before the type is first used.
        /// </summary>
        static CExtCreateSwbSchematic()
        {
            Guid guid = System.Guid.NewGuid();
            m_vmId = guid.ToString();
        }
    }
}
