// BelviLix element and calculation layer (Welvidor.BelviLix): which neighbours of a connector are looked for.
namespace Welvidor.BelviLix
{
    public enum CRevNeighbourFlags
    {
        ANY_ELEMENT = 0,
        eCurveNeighbour = 1,
        kNeighbourParts = 2,
    }
}
