// BelviLix element and calculation layer (Welvidor.BelviLix): an object that carries named data properties.
namespace Welvidor.BelviLix
{
    public interface IRevPropertyObject
    {
        CRevPropertyContainer dataProperties { get; }
    }
}
