// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Utils): the failure handling most tools use: warnings dropped.
namespace Welvidor.BelviLix.Interop.Utils
{
    public class CRevCommonFailPreprocessor : CRevFailPreprocessor
    {
    }
}
