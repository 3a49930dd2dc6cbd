/*
 * Tests the wrapper around the host's product API. It checks which API version the wrapper picks,
 * how calls pass through, and how status codes map to the wrapper's own enum and to the result
 * type. The XML helper's formatting of attributes is checked as well. One private fake implements
 * the version 1 and version 2 interfaces at once, records each product class it is asked to add,
 * and refuses one class.
 */
using System.Collections.Generic;
using System.IO;
using DalneNex.Connect.Revit.Enums;
using DalneNex.Connect.Revit.Extensions;
using DalneNex.Connect.Revit.Product;
using Welvidor.BelviLix.API.V1;
using Xunit;
using V2 = Welvidor.BelviLix.API.V2;

namespace DalneNexConnectApp.Tests
{
    public class BelviLixApiTests
    {
        /// <summary>The host's BelviLix API as a version 2 access hands it over: products of one class are refused.</summary>
        private sealed class AccessV2 : IApiAccess, V2.IApiAccess, IApi, V2.IApi, V2.IProductApi, IMcInfo
        {
            /// <summary>
            /// AddProductToDataset answers ProductClassNotSupported for this class and Succeed for
            /// every other.
            /// </summary>
            public int RefusedClass;
            /// <summary>
            /// The product classes in call order, so the test sees each call reach the fake once.
            /// </summary>
            public List<int> Calls = new List<int>();
            public IMcInfo Info => this;
            /// <summary>
            /// Each interface property returns this, so the one object serves as access, API and
            /// product API at either version.
            /// </summary>
            IApi IApiAccess.Api => this;
            V2.IApi V2.IApiAccess.Api => this;
            IProductApi IApi.ProductManagement => this;
            V2.IProductApi V2.IApi.ProductManagement => this;
            public List<int> SupportedProductClasses => new List<int>();
            /// <summary>
            /// productId is set to "ds-" plus the class, for example "ds-3", even when the class is
            /// refused.
            /// </summary>
            public ApiStatusCode AddProductToDataset(MemoryStream qpdFile, int productClass, string deviceType, ref string productId)
            {
                Calls.Add(productClass);
                productId = "ds-" + productClass;
                return productClass == RefusedClass ? ApiStatusCode.ProductClassNotSupported : ApiStatusCode.Succeed;
            }
            public ApiStatusCode StartProductInstallation(int productClass, string preSel) => ApiStatusCode.Succeed;
            public V2.ApiStatusCode AddFamilyToDatasetAndReload(string familyName, int productClass, string deviceType, ref string productId) => V2.ApiStatusCode.Succeed;
            public V2.ApiStatusCode AddFamilyToDataset(string familyName, int productClass, string deviceType, ref string productId) => V2.ApiStatusCode.Succeed;
            public string BelviLixVersion => "2024";
            public string UiLanguage => "en";
            public string MarketArea => "FI";
            public McUnitInfo ActiveUnits() => default;
        }

        [Fact]
        public void TheNewestApiVersionOfferedIsUsedAndItsStatusIsMapped()
        {
            var access = new AccessV2 { RefusedClass = 7 };
            var wrapper = new BelviLixAPIAccessWrapper(access);
            // Offered both version 1 and version 2, the wrapper reports major version 2.
            Assert.Equal(2, wrapper.ApiVersion.Major);

            string id = null;
            Assert.Equal(MCREVApiStatusCode.Succeed, wrapper.AddProductToDataset(new MemoryStream(), 3, "device", ref id));
            Assert.Equal("ds-3", id);
            // The same ref id is reused. Class 7 is refused, and the code is then mapped on to the
            // result type.
            var refused = wrapper.AddProductToDataset(new MemoryStream(), 7, "device", ref id);
            Assert.Equal(MCREVApiStatusCode.ProductClassNotSupported, refused);
            Assert.Equal(RenriRix.Enums.BelviLixApiResultType.ProductClassNotSupported, refused.ToBelviLixApiResultType());
            // Class 3 and then class 7 each reached the fake once.
            Assert.Equal(new[] { 3, 7 }, access.Calls);

            // A null access leaves the wrapper without valid access, and the constructor does not
            // throw.
            Assert.False(new BelviLixAPIAccessWrapper(null).HasValidAccess);
        }

        [Fact]
        public void ANotFoundAbortedOrFailedStatusIsReportedAsSuch()
        {
            Assert.Equal(RenriRix.Enums.BelviLixApiResultType.NotFound, MCREVApiStatusCode.NotFound.ToBelviLixApiResultType());
            Assert.Equal(RenriRix.Enums.BelviLixApiResultType.Aborted, MCREVApiStatusCode.OperationAborted.ToBelviLixApiResultType());
            Assert.Equal(RenriRix.Enums.BelviLixApiResultType.Failed, MCREVApiStatusCode.OperationFailed.ToBelviLixApiResultType());
            // A code from the version 4 enum maps to the same result type.
            Assert.Equal(RenriRix.Enums.BelviLixApiResultType.NotFound, Welvidor.BelviLix.API.V4.ApiStatusCode.NotFound.ToBelviLixApiResultType());
        }

        [Fact]
        public void TheAttributesHandedToBelviLixKeepAnAmpersandAndAPointDecimal()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // Finnish culture writes decimals with a comma, so 1.5 must still appear as "1.5". The
            // previous culture is restored in finally.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("fi-FI");
            try
            {
                var xml = new System.Xml.XmlDocument();
                // LoadXml fails on a bare ampersand, so the helper has to escape it. InnerText
                // then gives back the plain "&".
                xml.LoadXml(new DalneNex.Connect.Revit.Utils.MCRevApiXMLHelper { Description = "Fire & smoke damper", DeviceInstallationLevel = 1.5f }.ToString());
                Assert.Equal("Fire & smoke damper", xml.SelectSingleNode("//attributeValueString").InnerText);
                Assert.Equal("1.5", xml.SelectSingleNode("//attributeValueFloat").InnerText);
            }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
        }
    }
}
