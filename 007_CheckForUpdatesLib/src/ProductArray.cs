/*
 * Wraps an array of FileUpdate entries in a single settable property named products.
 */
namespace CheckForUpdatesLib
{
    public class ProductArray
    {
        public FileUpdate[] products { get; set; }
    }
}
