/*
 * Checks the shared product insertion flow of ProductSelectionBase through a test platform that
 * records each insert call instead of placing anything. The test sets BrowseResult, reads the
 * products back through ProductDataSet, calls InsertProducts, and then compares the recorded calls
 * and each product's InsertState.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Common.Models;
using DalneNex.Connect.Common.Product;
using RenriRix.Data;
using RenriRix.Enums;
using Xunit;

namespace DalneNexConnectCommon.Tests
{
    public class ProductSelectionTests
    {
        /// <summary>
        /// Initialize does nothing, so building the platform needs no configuration and no update
        /// check.
        /// </summary>
        private class Settings : CommonSettings
        {
            public override void Initialize(bool checkForUpdates, params object[] parameters) { }
        }

        /// <summary>
        /// A platform that records what the shared flow asks of it. (The hood and ceiling models hold
        /// WPF points, which Mono can't load: their flows are followed through the code, not run here.)
        /// </summary>
        private class Platform : ProductSelectionBase
        {
            public Platform() : base(new Settings { ManufacturerName = "Maker" }, new ConnectFeatureInfo()) { }

            /// <summary>
            /// Each insert override appends one entry here, in call order, so a test can compare
            /// the exact sequence, such as "insert A1" or "package 2".
            /// </summary>
            public readonly List<string> Calls = new List<string>();
            public readonly Dictionary<string, object> OperationData = new Dictionary<string, object>();

            protected override DalneNexConnectionInfo ConnectionInfo { get; } = new DalneNexConnectionInfo();
            protected override void SetOperationData(string operationName, object operationData) => OperationData[operationName] = operationData;
            /// <summary>
            /// This insert fails only for the product code "BAD", which lets one test mix
            /// successful and failed inserts.
            /// </summary>
            protected override bool InsertProduct(ProductData productData) { Calls.Add("insert " + productData.ProductCode); return productData.ProductCode != "BAD"; }
            protected override bool InsertProduct(ProductDataSet productDataSet) { Calls.Add("package " + productDataSet.ProductDataCount()); return true; }
            protected override void InsertHood(KitchenHood kitchenHood, bool isImport = false) => Calls.Add("hood");
            protected override bool InsertVentilationCeilingProductGroup(VentCeilingProductGroup productGroup) => true;
            protected override void FinalizeProductDataDataStream(ProductData productData) { }
            protected override void UpdateConnectionInfo() { }
            protected override void UpdateHood(KitchenHood oldHood, KitchenHood newHood) => Calls.Add("update hood");
            protected override void ReplaceHood(KitchenHood oldHood, KitchenHood newHood) => Calls.Add("replace hood");
            /// <summary>
            /// Returning false and a null stream keeps the flow from using any dataset information.
            /// </summary>
            protected override bool TryGetAndSetDatasetInfoToConnectionInfo() => false;
            protected override MemoryStream GetBelviLixDatasetStream() => null;
        }

        /// <summary>
        /// Builds a product set from (code, class name) pairs and keeps their order; the class name
        /// may be null.
        /// </summary>
        private static ProductDataSet Products(params (string code, string cls)[] products) =>
            new ProductDataSet { ProductDataList = products.Select(p => new ProductData { ProductCode = p.code, ClassName = p.cls }).ToList() };

        [Fact]
        public void BrowsedProductsAreInsertedOneByOneWithTheirStatesOrAsOnePackage()
        {
            // These are three single products with a failing one in the middle. The test expects
            // all three to be attempted, InsertProducts to return false, and InsertFailed to be
            // set only on "BAD".
            var platform = new Platform { BrowseResult = new BrowseResult { ProductDataSet = Products(("A1", null), ("BAD", null), ("C3", null)) } };

            Assert.False(platform.InsertProducts());
            Assert.Equal(new[] { "insert A1", "insert BAD", "insert C3" }, platform.Calls);
            Assert.Equal(new[] { InsertState.Inserted, InsertState.InsertFailed, InsertState.Inserted },
                platform.ProductDataSet.ProductDataList.Select(p => p.InsertState).ToArray());

            platform = new Platform { BrowseResult = new BrowseResult { ProductDataSet = Products(("A1", null), ("B2", null)) } };
            // A package goes to the set overload once, with the count of its two products, instead
            // of one insert per product.
            platform.ProductDataSet.IsProductPackage = true;
            Assert.True(platform.InsertProducts());
            Assert.Equal(new[] { "package 2" }, platform.Calls);
        }
    }
}
