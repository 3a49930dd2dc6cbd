/*
 * Measurement units for properties, each with a DescriptionAttribute that holds its display label,
 * and a label can differ from the member name, as KA shows kA.
 */
using System.ComponentModel;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    public enum PropertyUnitEnum
    {
        [Description("None")]
        None=0,
        [Description("Percent")]
        Percent = 1,
        [Description("A")]
        A = 2,
        [Description("kA")]
        KA = 3,
        [Description("s")]
        S = 4,
        [Description("mm2")]
        mm2 = 5,
        [Description("m")]
        m = 6,
        [Description("VA")]
        VA = 7,
        [Description("KVA")]
        KVA = 8,
        /// <summary>
        /// 13 is declared out of order, so sorting by value places MVA after KW (12).
        /// </summary>
        [Description("MVA")]
        MVA = 13,
        [Description("V")]
        V = 9,
        [Description("KV")]
        KV = 10,
        [Description("W")]
        W = 11,
        [Description("kW")]
        KW = 12,
        [Description("Ks: ")]
        KS = 14,
        [Description("mΩ")]
        mohms=15
    }
}
