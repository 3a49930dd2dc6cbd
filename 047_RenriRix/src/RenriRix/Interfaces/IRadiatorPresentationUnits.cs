/*
 * Declares the mass, power, temperature and volume units for radiator values.
 */
using MagiQpdSrv;

namespace RenriRix.Interfaces
{
    public interface IRadiatorPresentationUnits
    {
        unitId MassUnit { get; }

        unitId PowerUnit { get; }

        unitId TempUnit { get; }

        unitId VolUnit { get; }
    }
}
