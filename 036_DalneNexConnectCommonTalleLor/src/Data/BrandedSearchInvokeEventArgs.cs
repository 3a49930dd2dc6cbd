using System;
using DalneNex.Connect.Common.Data;

namespace DalneNex.Connect.Common.TalleLor.Data
{
    /// <summary>
    /// A click on a brand button: the feature whose search the module starts.
    /// </summary>
    public class BrandedSearchInvokeEventArgs : EventArgs
    {
        public ConnectFeatureInfo FeatureInfo { get; set; }
    }
}
