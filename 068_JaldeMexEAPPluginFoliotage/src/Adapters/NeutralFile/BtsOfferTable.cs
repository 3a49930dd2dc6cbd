/*
 * Maps a product designation string to a fixed numeric string through a hard-coded table. The only
 * method builds a Dictionary of every known designation on each call, then indexes it with the
 * caller's key and returns the matching value as text. No state is kept between calls, so
 * concurrent calls each work on their own table. An unknown, differently cased or null designation
 * is not resolved to any default: the indexer throws instead, so callers must pass an exact key or
 * catch the exception.
 */
using System.Collections.Generic;

namespace JaldeMex.EAP.Plugin.Foliotage.Adapters.NeutralFile
{
    /// <summary>
    /// Holds no fields, so every call to GetRating is independent and gives the same result whether
    /// an instance is reused or created per call.
    /// </summary>
    class BtsOfferTable
    {
        /// <summary>
        /// Looks up Designation by exact, case-sensitive ordinal match against the keys below and
        /// returns the paired string unchanged; for example "KRC6300" returns "6300". The result is
        /// text, so callers needing a number must parse it themselves; every value in the table is
        /// a plain digit string, so an integer parse succeeds for any value returned.
        /// </summary>
        public string  GetRating(string Designation)
        {
            // A new dictionary with the default string comparer is built per call, so matching is
            // ordinal and case-sensitive: "kta1250", or "KTA1250 " with a trailing space, finds
            // nothing. Every key added below is distinct, so none of the Add calls throws for a
            // duplicate; adding an entry whose key already exists would throw ArgumentException on
            // every call, before any lookup happens.
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            // The B-prefixed families BFC, BPC and BRC each have two nine-entry groups, 23xx and
            // 25xx, and within a family both groups map to the same value list; BFC2308 and
            // BFC2508 both return "800".
            dictionary.Add("BFC2308", "800");
            dictionary.Add("BFC2310", "1000");
            dictionary.Add("BFC2312", "1250");
            dictionary.Add("BFC2313", "1350");
            dictionary.Add("BFC2316", "1600");
            dictionary.Add("BFC2320", "2000");
            dictionary.Add("BFC2325", "2500");
            dictionary.Add("BFC2330", "3000");
            dictionary.Add("BFC2340", "4000");
            dictionary.Add("BFC2508", "800");
            dictionary.Add("BFC2510", "1000");
            dictionary.Add("BFC2512", "1250");
            dictionary.Add("BFC2513", "1350");
            dictionary.Add("BFC2516", "1600");
            dictionary.Add("BFC2520", "2000");
            dictionary.Add("BFC2525", "2500");
            dictionary.Add("BFC2530", "3000");
            dictionary.Add("BFC2540", "4000");
            dictionary.Add("BPC2308", "800");
            dictionary.Add("BPC2310", "1000");
            dictionary.Add("BPC2312", "1250");
            dictionary.Add("BPC2313", "1350");
            dictionary.Add("BPC2316", "1600");
            dictionary.Add("BPC2320", "2000");
            dictionary.Add("BPC2325", "2500");
            dictionary.Add("BPC2330", "3000");
            dictionary.Add("BPC2340", "4000");
            dictionary.Add("BPC2508", "800");
            dictionary.Add("BPC2510", "1000");
            dictionary.Add("BPC2512", "1250");
            dictionary.Add("BPC2513", "1350");
            dictionary.Add("BPC2516", "1600");
            dictionary.Add("BPC2520", "2000");
            dictionary.Add("BPC2525", "2500");
            dictionary.Add("BPC2530", "3000");
            dictionary.Add("BPC2540", "4000");
            dictionary.Add("BRC2308", "800");
            dictionary.Add("BRC2310", "1000");
            dictionary.Add("BRC2312", "1250");
            dictionary.Add("BRC2313", "1350");
            dictionary.Add("BRC2316", "1600");
            dictionary.Add("BRC2320", "2000");
            dictionary.Add("BRC2325", "2500");
            dictionary.Add("BRC2330", "3000");
            dictionary.Add("BRC2340", "4000");
            dictionary.Add("BRC2508", "800");
            dictionary.Add("BRC2510", "1000");
            dictionary.Add("BRC2512", "1250");
            dictionary.Add("BRC2513", "1350");
            dictionary.Add("BRC2516", "1600");
            dictionary.Add("BRC2520", "2000");
            dictionary.Add("BRC2525", "2500");
            dictionary.Add("BRC2530", "3000");
            dictionary.Add("BRC2540", "4000");
            // The C-prefixed families go further than the B families and are not uniform: CFC has
            // 2350 and 2360 in its 23 group and 2632, 2650 and 2660 in its 26 group, while CPC and
            // CRC have 2332 and 2360 but neither 2350 nor 2650. A key such as "CPC2350" therefore
            // throws although "CFC2350" returns "5000".
            dictionary.Add("CFC2308", "800");
            dictionary.Add("CFC2310", "1000");
            dictionary.Add("CFC2312", "1250");
            dictionary.Add("CFC2313", "1350");
            dictionary.Add("CFC2316", "1600");
            dictionary.Add("CFC2320", "2000");
            dictionary.Add("CFC2325", "2500");
            dictionary.Add("CFC2330", "3000");
            dictionary.Add("CFC2340", "4000");
            dictionary.Add("CFC2350", "5000");
            dictionary.Add("CFC2360", "6000");
            dictionary.Add("CFC2608", "800");
            dictionary.Add("CFC2610", "1000");
            dictionary.Add("CFC2612", "1250");
            dictionary.Add("CFC2613", "1350");
            dictionary.Add("CFC2616", "1600");
            dictionary.Add("CFC2620", "2000");
            dictionary.Add("CFC2625", "2500");
            dictionary.Add("CFC2630", "3000");
            dictionary.Add("CFC2632", "3200");
            dictionary.Add("CFC2640", "4000");
            dictionary.Add("CFC2650", "5000");
            dictionary.Add("CFC2660", "6000");
            dictionary.Add("CPC2308", "800");
            dictionary.Add("CPC2310", "1000");
            dictionary.Add("CPC2312", "1250");
            dictionary.Add("CPC2313", "1350");
            dictionary.Add("CPC2316", "1600");
            dictionary.Add("CPC2320", "2000");
            dictionary.Add("CPC2325", "2500");
            dictionary.Add("CPC2330", "3000");
            dictionary.Add("CPC2332", "3200");
            dictionary.Add("CPC2340", "4000");
            dictionary.Add("CPC2360", "6000");
            dictionary.Add("CPC2608", "800");
            dictionary.Add("CPC2610", "1000");
            dictionary.Add("CPC2612", "1250");
            dictionary.Add("CPC2613", "1350");
            dictionary.Add("CPC2616", "1600");
            dictionary.Add("CPC2620", "2000");
            dictionary.Add("CPC2625", "2500");
            dictionary.Add("CPC2630", "3000");
            dictionary.Add("CPC2632", "3200");
            dictionary.Add("CPC2640", "4000");
            dictionary.Add("CPC2660", "6000");
            dictionary.Add("CRC2308", "800");
            dictionary.Add("CRC2310", "1000");
            dictionary.Add("CRC2312", "1250");
            dictionary.Add("CRC2313", "1350");
            dictionary.Add("CRC2316", "1600");
            dictionary.Add("CRC2320", "2000");
            dictionary.Add("CRC2325", "2500");
            dictionary.Add("CRC2330", "3000");
            dictionary.Add("CRC2332", "3200");
            dictionary.Add("CRC2340", "4000");
            dictionary.Add("CRC2360", "6000");
            dictionary.Add("CRC2608", "800");
            dictionary.Add("CRC2610", "1000");
            dictionary.Add("CRC2612", "1250");
            dictionary.Add("CRC2613", "1350");
            dictionary.Add("CRC2616", "1600");
            dictionary.Add("CRC2620", "2000");
            dictionary.Add("CRC2625", "2500");
            dictionary.Add("CRC2630", "3000");
            dictionary.Add("CRC2632", "3200");
            dictionary.Add("CRC2640", "4000");
            dictionary.Add("CRC2660", "6000");
            // From here on, keys are no longer fixed-length codes; several carry a space and a
            // suffix, and the suffix is part of the key, so "KBB25 PEI" must be passed whole.
            dictionary.Add("KBA25", "25");
            dictionary.Add("KBA40", "40");
            dictionary.Add("KBB25", "25");
            // A suffix can change the value: "KBB25" returns "25" but "KBB25 2x20A" returns "20",
            // and "KBB40 2x32A" returns "32" rather than "40", so stripping suffixes before the
            // lookup would give a different result.
            dictionary.Add("KBB25 2x20A", "20");
            dictionary.Add("KBB25 PEI", "25");
            dictionary.Add("KBB40", "40");
            dictionary.Add("KBB40 2x32A", "32");
            dictionary.Add("KBB40 PEI", "40");
            dictionary.Add("KDP20", "20");
            dictionary.Add("KLF14", "1000");
            dictionary.Add("KLF16", "1200");
            dictionary.Add("KLF18", "1450");
            dictionary.Add("KLF26", "2200");
            // The " 1/2N" variant of each KLF key returns the same value as its base key, so
            // "KLF26 1/2N" and "KLF26" both return "2200"; KLF14, KLF16 and KLF18 have no such
            // variant, and their suffixed forms throw.
            dictionary.Add("KLF26 1/2N", "2200");
            dictionary.Add("KLF28", "2500");
            dictionary.Add("KLF28 1/2N", "2500");
            dictionary.Add("KLF36", "3000");
            dictionary.Add("KLF36 1/2N", "3000");
            dictionary.Add("KLF38", "3400");
            dictionary.Add("KLF38 1/2N", "3400");
            dictionary.Add("KLF46", "4000");
            dictionary.Add("KLF46 1/2N", "4000");
            dictionary.Add("KLF48", "4500");
            dictionary.Add("KLF48 1/2N", "4500");
            dictionary.Add("KLF56", "5000");
            dictionary.Add("KLF56 1/2N", "5000");
            dictionary.Add("KLF58", "5500");
            dictionary.Add("KLF58 1/2N", "5500");
            // The KNA, KNT and KSA keys appear in text order rather than numeric order ("KNA100"
            // before "KNA40"); the order of the Add calls has no effect on lookups.
            dictionary.Add("KNA100", "100");
            dictionary.Add("KNA160", "160");
            dictionary.Add("KNA40", "40");
            dictionary.Add("KNA63", "63");
            dictionary.Add("KNT100", "100");
            dictionary.Add("KNT40", "40");
            dictionary.Add("KNT63", "63");
            dictionary.Add("KSA100", "100");
            dictionary.Add("KSA1000", "1000");
            dictionary.Add("KSA160", "160");
            dictionary.Add("KSA250", "250");
            dictionary.Add("KSA400", "400");
            dictionary.Add("KSA500", "500");
            dictionary.Add("KSA630", "630");
            dictionary.Add("KSA800", "800");
            dictionary.Add("KTA0800", "800");
            // Each KTA and KTC base key comes with " PER" and " PER + ICC" variants that return
            // the base value; for example all three KTA1250 keys give "1250". The spacing around
            // "+" must match exactly.
            dictionary.Add("KTA0800 PER", "800");
            dictionary.Add("KTA0800 PER + ICC", "800");
            dictionary.Add("KTA1000", "1000");
            dictionary.Add("KTA1000 PER", "1000");
            dictionary.Add("KTA1000 PER + ICC", "1000");
            dictionary.Add("KTA1250", "1250");
            dictionary.Add("KTA1250 PER", "1250");
            dictionary.Add("KTA1250 PER + ICC", "1250");
            dictionary.Add("KTA1600", "1600");
            dictionary.Add("KTA1600 PER", "1600");
            dictionary.Add("KTA1600 PER + ICC", "1600");
            dictionary.Add("KTA2000", "2000");
            dictionary.Add("KTA2000 PER", "2000");
            dictionary.Add("KTA2000 PER + ICC", "2000");
            dictionary.Add("KTA2500", "2500");
            dictionary.Add("KTA2500 PER", "2500");
            dictionary.Add("KTA2500 PER + ICC", "2500");
            dictionary.Add("KTA3200", "3200");
            dictionary.Add("KTA3200 PER", "3200");
            dictionary.Add("KTA3200 PER + ICC", "3200");
            dictionary.Add("KTA4000", "4000");
            dictionary.Add("KTA4000 PER", "4000");
            dictionary.Add("KTA4000 PER + ICC", "4000");
            dictionary.Add("KTC1000", "1000");
            dictionary.Add("KTC1000 PER", "1000");
            dictionary.Add("KTC1000 PER + ICC", "1000");
            dictionary.Add("KTC1350", "1350");
            dictionary.Add("KTC1350 PER", "1350");
            dictionary.Add("KTC1350 PER + ICC", "1350");
            dictionary.Add("KTC1600", "1600");
            dictionary.Add("KTC1600 PER", "1600");
            dictionary.Add("KTC1600 PER + ICC", "1600");
            dictionary.Add("KTC2000", "2000");
            dictionary.Add("KTC2000 PER", "2000");
            dictionary.Add("KTC2000 PER + ICC", "2000");
            dictionary.Add("KTC2500", "2500");
            dictionary.Add("KTC2500 PER", "2500");
            dictionary.Add("KTC2500 PER + ICC", "2500");
            dictionary.Add("KTC3200", "3200");
            dictionary.Add("KTC3200 PER", "3200");
            dictionary.Add("KTC3200 PER + ICC", "3200");
            dictionary.Add("KTC4000", "4000");
            dictionary.Add("KTC4000 PER", "4000");
            dictionary.Add("KTC4000 PER + ICC", "4000");
            dictionary.Add("KTC5000", "5000");
            dictionary.Add("KTC5000 PER", "5000");
            dictionary.Add("KTC5000 PER + ICC", "5000");
            // The KRA and KRC keys have no suffixed variants, so "KRA1250 PER" throws even though
            // "KTA1250 PER" resolves. KRC6300 is the only key that returns "6300".
            dictionary.Add("KRA0800", "800");
            dictionary.Add("KRA1000", "1000");
            dictionary.Add("KRA1250", "1250");
            dictionary.Add("KRA1600", "1600");
            dictionary.Add("KRA2000", "2000");
            dictionary.Add("KRA2500", "2500");
            dictionary.Add("KRA3200", "3200");
            dictionary.Add("KRA4000", "4000");
            dictionary.Add("KRA5000", "5000");
            dictionary.Add("KRC1000", "1000");
            dictionary.Add("KRC1350", "1350");
            dictionary.Add("KRC1600", "1600");
            dictionary.Add("KRC2000", "2000");
            dictionary.Add("KRC2500", "2500");
            dictionary.Add("KRC3200", "3200");
            dictionary.Add("KRC4000", "4000");
            dictionary.Add("KRC5000", "5000");
            dictionary.Add("KRC6300", "6300");
            // The indexer throws KeyNotFoundException for a designation not in the table and
            // ArgumentNullException for null. It never returns null or an empty string, so the
            // exception is the only signal of an unknown designation.
            return dictionary[Designation];
        }
    }
}
