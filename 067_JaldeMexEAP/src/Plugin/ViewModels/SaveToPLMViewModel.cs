using JaldeMex.EAP.Plugin.Helpers;

namespace JaldeMex.EAP.Plugin.ViewModels
{
    public class SaveToPLMViewModel : BaseViewModel
    {
    }
}
