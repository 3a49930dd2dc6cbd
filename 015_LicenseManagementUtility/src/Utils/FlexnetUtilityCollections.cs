/*
 * Adapts the list-based query so that bound ObservableCollection targets can receive its results.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace LicenseManagementUtility.Utils
{
    /// <summary>
    /// This program hands its bound collections to FlexnetUtility.TrustedStorageContents, which
    /// fills lists.
    /// </summary>
    internal static class FlexnetUtilityCollections
    {
        public static void TrustedStorageContents(this FlexnetUtility flexnetUtility, ObservableCollection<StandAloneProduct> standAloneProducts, ObservableCollection<NetworkProduct> networkProducts, List<Product> allLocalProducts, bool getAll)
        {
            var standAlone = new List<StandAloneProduct>();
            var network = new List<NetworkProduct>();
            // Results are gathered in fresh lists and then appended with one Add per item, so
            // existing items stay and each addition raises its own change event; allLocalProducts
            // is passed straight through.
            flexnetUtility.TrustedStorageContents(standAlone, network, allLocalProducts, getAll);
            standAlone.ForEach(standAloneProducts.Add);
            network.ForEach(networkProducts.Add);
        }
    }
}
