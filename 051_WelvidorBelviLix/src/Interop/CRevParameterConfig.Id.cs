// BelviLix element and calculation layer (Welvidor.BelviLix): a parameter configuration's id.
namespace Welvidor.BelviLix
{
    public partial class CRevParameterConfig
    {
        public string id { get; set; }
    }
}
