// BelviLix element and calculation layer (Welvidor.BelviLix): the properties an API caller predefines for the product it
// has installed, as they are exchanged in XML: name and value pairs.
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    public class MCREVAPIProductPropertiesItem
    {
        public string name { get; set; }

        public string value { get; set; }
    }

    public class MCREVAPIProductPropertiesItemArray
    {
        public List<MCREVAPIProductPropertiesItem> productPropertiesItemSet { get; set; } = new List<MCREVAPIProductPropertiesItem>();
    }
}
