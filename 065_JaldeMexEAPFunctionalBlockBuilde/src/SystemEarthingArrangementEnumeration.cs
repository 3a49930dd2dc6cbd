/*
 * Earthing arrangements, with Undefined first so that the default value is Undefined (0).
 */
namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    public enum SystemEarthingArrangementEnumeration
    {
        Undefined,
        TNS,
        TNC,
        TT,
        IT
    }
}
