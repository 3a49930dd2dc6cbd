namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// The tool bar's help button, shown beside the close button.
    /// </summary>
    public partial class CRevToolBarVM
    {
        public CRevToolBarButtonVM HelpButton
        {
            get { return PropertyValue(() => HelpButton); }
            set { SetPropertyValue(() => HelpButton, Track(value)); }
        }
    }
}
