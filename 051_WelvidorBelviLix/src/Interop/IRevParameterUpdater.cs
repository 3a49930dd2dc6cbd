// BelviLix element and calculation layer (Welvidor.BelviLix): one kind of parameter update run on elements (area, elevation, insulation, codes, ...). Its implementers' members are called by no code here, so it names none.
namespace Welvidor.BelviLix
{
    public interface IRevParameterUpdater
    {
    }
}
