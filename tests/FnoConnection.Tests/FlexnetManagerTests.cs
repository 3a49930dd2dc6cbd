/*
 * Checks how FlexnetManager derives the licensed Platform from product names, and how activation
 * id validation reports a license server that refuses every request.
 */
using System.Collections.Generic;
using FnoConnection;
using LicenseCheckUtils;
using Xunit;

namespace FnoConnection.Tests
{
    public class FlexnetManagerTests
    {
        /// <summary>
        /// Two products on different platforms, or the suite name alone, give COMBO, while one
        /// product gives its own platform. Lower-case "revit" gives NoPlatform, so the match is
        /// case-sensitive.
        /// </summary>
        [Theory]
        [InlineData("Ventilation for Revit", "Riuska Heating", Platform.COMBO)]
        [InlineData("Ventilation Suite", "", Platform.COMBO)]
        [InlineData("Ventilation for Revit", "", Platform.Revit)]
        [InlineData("Piping for AutoCAD", "", Platform.ACA)]
        [InlineData("Piping for BricsCAD", "", Platform.Brx)]
        [InlineData("Piping for revit", "", Platform.NoPlatform)]
        public void PlatformComesFromTheProductNames(string first, string second, Platform expected)
        {
            Assert.Equal(expected, FlexnetManager.GetPlatformFromProductName(new List<string> { first, second }));
        }

        [Fact]
        public void RefusingEntitlementServiceLeavesTheIdUnvalidated()
        {
            using (var server = new EntitlementServices.EntitlementServices())
            {
                var manager = new FlexnetManager(typeof(FlexnetManagerTests), "user", "password", server.Url + "EntitlementOrderService");

                // The id is passed with spaces around it and comes back trimmed. No line item is
                // found because the server refuses the search, and Refused counts those requests.
                FlexnetItemData data = manager.ValidateActivationId(" ACT-1 ", false);

                Assert.Equal("ACT-1", data.ActivationID);
                Assert.False(data.LineItemExists);
                Assert.Equal("Search for line items failed. No connection to the license server", data.ErrorMessage);
                Assert.True(server.Refused > 0);
            }
        }
    }
}
