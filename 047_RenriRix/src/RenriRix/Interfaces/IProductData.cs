/*
 * Describes a browsed product: its identifiers, code, class, device type, sizing mode, and QPD and
 * MRV streams. Only the part class ID, class name and QPD stream are settable.
 */
using System.IO;

namespace RenriRix.Interfaces
{
    public interface IProductData
    {
        string ProductID { get; }

        string VariantID { get; }

        string Code { get;}

        uint PartClassID { get; set; }

        string ClassName { get; set; }

        string DeviceType { get; }

        short SizingMode { get; }

        MemoryStream QpdStream { get; set; }

        MemoryStream MrvStream { get; }

        bool IsVariantInsert { get; }
    }
}
