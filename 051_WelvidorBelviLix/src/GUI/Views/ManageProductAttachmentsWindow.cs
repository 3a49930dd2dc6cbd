using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// The manage product attachments dialog (its view model holds what it shows).
    /// </summary>
    public class ManageProductAttachmentsWindow : WindowBase
    {
    }
}
