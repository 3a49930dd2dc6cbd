/*
 * Declares the three unit identifiers an application presents values in.
 */
using MagiQpdSrv;

namespace RenriRix.Interfaces
{
    public interface IPresentationUnits
    {
        unitId QvUnit { get; }

        unitId DpUnit { get; }

        unitId VeUnit { get; }
    }
}
