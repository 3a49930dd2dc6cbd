
/*
 * Maps a manufacturer name to MEPPartManufacturerId: any name containing LINDAB in any letter case
 * gives LINDAB, every other name gives MCGENERIC, and a null name throws.
 */
namespace Welvidor.BelviLix.Common.Product
{
    public class MEPPartManufacturer
    {
        public static MEPPartManufacturerId ManufactuereId(string manufactuereName)
        {
            if (manufactuereName.ToUpper().Contains("LINDAB"))
            {
                return MEPPartManufacturerId.LINDAB;
            }
            else
            {
                return MEPPartManufacturerId.MCGENERIC;
            }
        }    
    }
}
