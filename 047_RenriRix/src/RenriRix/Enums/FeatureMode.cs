namespace RenriRix.Enums
{
    /// <summary>
    /// Represents what mode the RenriRix currently is in.
    /// </summary>
    public enum FeatureMode
    {
        /// <summary>
        /// Unknown is the default value for an unset mode.
        /// </summary>
        Unknown = 0,
        Normal = 1,
        Controller = 2,
        MultiInsert = 3,
        KeepOpen = 4,
        Connect = 5,
        DownloadAndBrowse = 6
    }
}
