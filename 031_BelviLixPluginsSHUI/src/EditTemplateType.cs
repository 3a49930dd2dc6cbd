namespace BelviLix.Plugins.SH.UI
{
    /// <summary>Which dialog opened the report-template editor.</summary>
    public enum EditTemplateType
    {
        FromSettingDlg, ReportTemplateDlg, Export2DrawingDlg
    }
}
