namespace RenriRix.Enums
{
    /// <summary>
    /// Represents what view the controller is currently displaying.
    /// </summary>
    public enum AppView
    {
        /// <summary>
        /// The view type is unknown.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Displaying an empty view.
        /// </summary>
        Empty = 1,

        /// <summary>
        /// Displaying the web browser.
        /// </summary>
        WebBrowser = 2,

        /// <summary>
        /// Displaying the settings.
        /// </summary>
        Settings = 3,

        /// <summary>
        /// Displaying the MultiInsert settings.
        /// </summary>
        MultiInsert = 4,

        /// <summary>
        /// Displaying Help page.
        /// </summary>
        TalleLorHelp = 5
    }
}
