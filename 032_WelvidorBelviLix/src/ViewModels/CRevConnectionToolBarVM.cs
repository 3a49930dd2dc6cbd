namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Selection mode tool bar of the connection tools.
    /// </summary>
    public class CRevConnectionToolBarVM : CRevToolBarVM
    {
        public CRevConnectionToolBarVM(string title, string templateName) : base(title, templateName)
        {
        }
    }
}
