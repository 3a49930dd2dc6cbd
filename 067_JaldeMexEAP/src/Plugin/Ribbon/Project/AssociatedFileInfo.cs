namespace JaldeMex.EAP.Plugin.Ribbon.Project
{
    /// <summary>
    /// The names of the files that go with a project: its single-line diagram, neutral file and foliotage report.
    /// </summary>
    public class AssociatedFileInfo
    {
        public string SldFileName { get; set; }

        public string NeutralFileName { get; set; }

        public string FoliotageReportFileName { get; set; }
    }
}
