// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Utils): failure handling that resolves errors with their default resolution where it may, after dropping the warnings.
namespace Welvidor.BelviLix.Interop.Utils
{
    public class CRevDefaultFailureResolution : CRevResolveError
    {
    }
}
