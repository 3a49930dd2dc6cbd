/*
 * Tests how AppendFNODataToProduct combines the server's line item, the product's current state
 * and the locally stored products into the state the list shows. Each case builds a fresh product
 * through StateFor and reads back its state.
 */
using System;
using System.Collections.Generic;
using LicenseCheckUtils;
using LicenseManagementUtility.Models;
using NorroVan;
using Xunit;

namespace LicenseManagementUtility.Tests
{
    /// <summary>
    /// Utils.AppendFNODataToProduct: how the server's line item and the local storage decide the
    /// state the list shows.
    /// </summary>
    public class ProductStateTests
    {
        /// <summary>
        /// Starts a product "ACT-1" in the given local state. It requires AppendFNODataToProduct to
        /// accept the line item and returns the state that results.
        /// </summary>
        private static LicenseState StateFor(FnoLineItem lineItem, LicenseState localState, List<Product> allLocal)
        {
            var product = new StandAloneProduct("ACT-1") { State = localState };
            Assert.True(Utils.Utils.AppendFNODataToProduct(lineItem, product, allLocal));
            return product.State;
        }

        [Fact]
        public void AHeldLicenceIsActivatedHereOrElsewhereAndExpiresByItsDate()
        {
            // No copies remain and nothing is stored locally, so the licence counts as activated
            // elsewhere. The line item's date then decides: yesterday gives
            // ActivatedElsewhereExpired, and thirty days ahead gives ActivatedElsewhere.
            var pastItem = new FnoLineItem { LineItemExists = true, ActivationID = "ACT-1", ProductState = ProductState.ACTIVATABLE, RemainingCopies = 0, ExpirationDate = DateTime.Now.Date.AddDays(-1) };
            Assert.Equal(LicenseState.ActivatedElsewhereExpired, StateFor(pastItem, LicenseState.Unknown, new List<Product>()));

            pastItem.ExpirationDate = DateTime.Now.Date.AddDays(30);
            Assert.Equal(LicenseState.ActivatedElsewhere, StateFor(pastItem, LicenseState.Unknown, new List<Product>()));

            // A local product with the same id takes precedence over the line item's future date.
            // A past local expiration gives Expired, and a permanent local licence gives
            // Activated, even with that past date.
            var local = new List<Product> { new Product { ActivationID = "ACT-1", ExpirationDate = DateTime.Now.AddDays(-1) } };
            Assert.Equal(LicenseState.Expired, StateFor(pastItem, LicenseState.Unknown, local));

            local[0].IsPermanent = true;
            Assert.Equal(LicenseState.Activated, StateFor(pastItem, LicenseState.Unknown, local));
        }

        [Fact]
        public void OnlyACrossUpgradeOfAnActivatedObsoleteLicenceIsOfferedAsUpgrade()
        {
            // A cross-upgrade is offered only when the product is already Activated. In any other
            // state the product is plain Obsolete, and the UPGRADE relation makes it
            // ActivatedObsoleteDeprecated instead.
            var obsolete = new FnoLineItem { LineItemExists = true, ProductState = ProductState.OBSOLETED, HasUpgrade = true, UpdateRelation = UpdateRelations.CROSSUPGRADE, UpgradeProductName = "Next" };
            Assert.Equal(LicenseState.ActivatedObsoleteUpgradeable, StateFor(obsolete, LicenseState.Activated, new List<Product>()));
            Assert.Equal(LicenseState.Obsolete, StateFor(obsolete, LicenseState.Unknown, new List<Product>()));

            obsolete.UpdateRelation = UpdateRelations.UPGRADE;
            Assert.Equal(LicenseState.ActivatedObsoleteDeprecated, StateFor(obsolete, LicenseState.Activated, new List<Product>()));
        }
    }
}
