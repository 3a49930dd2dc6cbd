using System.Collections.Generic;

namespace Welvidor.RevitCommonUtils
{
    /// <summary>
    /// The attributes of a product for the dataset, as they are exchanged in XML.
    /// </summary>
    public class CRevDatasetAttributeItemArray
    {
        public List<CRevDatasetAttributeItem> datasetAttributeItemSet { get; set; }
    }
}
