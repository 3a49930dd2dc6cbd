/*
 * Deserializes ventilation models from XML and checks how an air device picks its selected variant
 * and reads values from it, how a climate beam variant derives its system temperatures, and how a
 * package builds its statistics text.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using BelviLix.Plugins;
using BelviLix.Plugins.Models.Ventilation;
using MagiDefines;
using Xunit;

namespace BelviLixPluginsModelsVentilation.Tests
{
    public class VentilationModelTests
    {
        /// <summary>
        /// Two variants: V2 is marked selected; V1 has product codes for areas SE and ALL and the
        /// collar length 45 in its CL entry.
        /// </summary>
        private const string AirDeviceXml =
            "<air_device><class>dSupplyType</class><variants>" +
            "<variant><id>V1</id><selected>0</selected><user_code>S1</user_code>" +
            "<product_codes><product_code area=\"SE\">SE-100</product_code><product_code area=\"ALL\">AD-100</product_code></product_codes>" +
            "<geometry_model_params>D=100;CL=45</geometry_model_params><airflow_ls>20</airflow_ls></variant>" +
            "<variant><id>V2</id><selected>1</selected><user_code>S2</user_code>" +
            "<product_codes><product_code area=\"ALL\">AD-125</product_code></product_codes>" +
            "<geometry_model_params>D=125;CL=60</geometry_model_params><airflow_ls>35</airflow_ls></variant>" +
            "</variants></air_device>";

        [Fact]
        public void AirDeviceVariantIsSelectedAndItsCollarLengthAndProductCodeRead()
        {
            var device = (AirDevice)new XmlSerializer(typeof(AirDevice)).Deserialize(new StringReader(AirDeviceXml));

            Assert.Equal("V2", device.GetSelectedVariantId());
            // Switching to the first variant moves the selection, so every later read comes from
            // V1.
            device.SetSelectedVariantWithIndex(0);

            Assert.Equal(0, device.GetSelectedVariantIndex());
            Assert.Equal("S1", device.GetSelectedVariantUserCode());
            // The ALL-area code is returned, not the SE one listed before it.
            Assert.Equal("AD-100", device.GetSelectedVariantProductCodeAll());
            // 45 is read from the CL=45 entry of V1's geometry_model_params.
            Assert.Equal(45, device.GetCollarLengthFromQmodelParams());
            Assert.Equal(new List<string> { "V1", "V2" }, device.GetDatabaseVariantIdList());
        }

        [Fact]
        public void CollarLengthIsZeroWithoutASelectedVariant()
        {
            var device = (AirDevice)new XmlSerializer(typeof(AirDevice)).Deserialize(new StringReader(AirDeviceXml));
            // With every selection cleared, the collar length comes back as 0 instead of failing.
            device.ClearSelectedVariantSelections();

            Assert.Equal(0, device.GetCollarLengthFromQmodelParams());
        }

        [Fact]
        public void ClimateBeamReturnTemperaturesFallBackToTheSupplySystem()
        {
            var supply = new BelviLixProjectSystem { ID = "1", SystemTypeID = EWA_SystemType.ewa_systype_pipeair, Temp1 = 14, Temp2 = 17 };
            var variant = new ClimateBeamVariant { CoolingSupplySystem = supply };

            Assert.Equal(14, variant.CoolingSysTempSupply);
            // With no return system, the return temperature is the supply system's Temp2, 17.
            Assert.Equal(17, variant.CoolingSysTempReturn);

            variant.CoolingReturnSystem = new BelviLixProjectSystem { ID = "2", SystemTypeID = EWA_SystemType.ewa_systype_hotair, Temp1 = 18 };
            // Once a return system is set, its Temp1 (18) is used instead.
            Assert.Equal(18, variant.CoolingSysTempReturn);

            Assert.Equal(0, variant.HeatingSysTempSupply);
            Assert.Equal(0, variant.HeatingSysTempReturn);
            Assert.False(variant.HasHeatingFeature());
        }

        [Fact]
        public void PackageStatisticsTextJoinsTheDistinctDeviceClasses()
        {
            var package = new AirDevicePackage
            {
                Devices = new List<AirDevice>
                {
                    new AirDevice { Class = "dExhaustType" },
                    new AirDevice { Class = "dOutdoorType" },
                    new AirDevice { Class = "dExhaustType" }
                }
            };

            // Duplicate classes are dropped and the rest joined with semicolons in first-seen
            // order.
            Assert.Equal("dExhaustType;dOutdoorType", package.StatisticsProductClass());
            Assert.Equal("roofHood", package.StatisticsCustomClass());
            // The outdoor device is second in the list, so its index is 1.
            Assert.Equal(1, package.OutdoorDeviceIndex);
        }
    }
}
