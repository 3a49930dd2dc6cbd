/*
 * Selects a transformer value or list, and the four explicit values run 0 to 3, so
 * GetInsulationList is 4 and GetSeconadryConnectionList is 7.
 */
namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    public enum GetTransformerValuesEnum
    {
        GetInsulation=0,
        GetLosses = 1,
        GetPrimaryConnection = 2,
        GetSecondaryConnection =3,
        // Names the calculation engine (063) reads.
        GetInsulationList,
        GetLossesTypeList,
        GetPrimaryConnectionList,
        GetSeconadryConnectionList,
    }
}
