namespace BelviLix.Plugins.Clash.UI
{
    /// <summary>
    /// How a settings dialog was closed. The clash dialog's view model sets the eUIReturnType names and its
    /// director hands them on as Update (save) and UpdateAndBCF (export); the clearance dialog's view model
    /// sets DoOK or DoCancel and its director hands on ApplySettings or ApplySettingsAndExport.
    /// </summary>
    public enum UIReturnType
    {
        eUIReturnTypeInit,
        eUIReturnTypeSave,
        eUIReturnTypeExportBCFC,
        eUIReturnTypeCancel,
        DoNothing,
        DoOK,
        DoCancel,
        Update,
        UpdateAndBCF,
        ApplySettings,
        ApplySettingsAndExport,
    }
}
