/*
 * Decimal exponents of SI prefixes, for example Kilo is 3 for 10^3, and None shares 0 with Unit.
 */
namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    public enum Power10RatioEnumeration
    {
        Pico = -12,
        Nano = -9,
        Micro = -6,
        Milli = -3,
        Centi = -2,
        Deci = -1,
        Unit = 0,
        Deca = 1,
        Hecto = 2,
        Kilo = 3,
        Mega = 6,
        Giga = 9,
        Tera = 12,
        None = 0,

    }
}
