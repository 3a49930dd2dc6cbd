using MagiQpdSrv;

namespace QpdBrowserAPI.Utils
{
    /// <summary>
    /// Maps the native product database's unit codes to the managed unit ids. Both sides number their
    /// units alike, so a code maps when the managed enum defines it.
    /// </summary>
    internal static class CUnitTypeMapper
    {
        /// <summary>
        /// Sets unit to the managed id of nativeUnit and returns true; an unknown code leaves unit as
        /// it was and returns false.
        /// </summary>
        internal static bool tryFromNative(int nativeUnit, ref unitId unit)
        {
            if (!System.Enum.IsDefined(typeof(unitId), nativeUnit))
                return false;

            unit = (unitId)nativeUnit;
            return true;
        }
    }
}
