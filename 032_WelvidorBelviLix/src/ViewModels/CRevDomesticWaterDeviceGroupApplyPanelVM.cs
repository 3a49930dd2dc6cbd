/*
 * A toolbar panel view model whose only behaviour is returning a fixed option template name.
 */
namespace Welvidor.BelviLix.ViewModels
{
    public class CRevDomesticWaterDeviceGroupApplyPanelVM : CRevToolbarPanelVM
    {
        public override string OptionTemplateName()
        {
            return "DomesticGroupApplyPanel";
        }
    }
}
