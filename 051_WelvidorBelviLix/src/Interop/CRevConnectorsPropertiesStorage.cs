// BelviLix element and calculation layer (Welvidor.BelviLix): the connector properties (shape and size) of an element, kept to give them to another element.
using Welvidor.RevitAPI.Common;

namespace Welvidor.BelviLix
{
    public class CRevConnectorsPropertiesStorage
    {
        public CRevConnectorsPropertiesStorage(CRevDetailedElement source)
        {
            size = source.size;
        }

        /// <summary>The size (and shape) of the source's first end.</summary>
        public DimensionData size { get; }

        public static implicit operator DimensionData(CRevConnectorsPropertiesStorage storage) => storage.size;
    }
}
