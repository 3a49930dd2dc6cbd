/*
 * Covers importing devices from a zipped project file, installing them with a usage-statistics
 * record, and the view models that offer project systems to a device and check that the user has
 * picked them. A small device type and device plug-in are declared here, so that import and
 * install run on a known type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using BelviLix.Plugins;
using BelviLix.Plugins.Application.Device;
using BelviLix.Plugins.Application.ViewModels;
using BelviLix.Plugins.Common;
using BelviLix.Plugins.Models.CustomerData;
using BelviLix.Plugins.Models.Device;
using BelviLix.Plugins.Models.Ventilation;
using MagiDefines;
using Utils;
using Xunit;

namespace BelviLixPluginsApplication.Tests
{
    public class TestDevice : PluginDevice
    {
        /// <summary>
        /// Install succeeds only when the device has a product code, which the import fills from
        /// product_code.
        /// </summary>
        public override bool Install() => ProductCode != null;
    }

    public class TestDevicePlugin : DevicePluginApplication
    {
        /// <summary>
        /// The name passed to the base appears in the recorded statistics line.
        /// </summary>
        public TestDevicePlugin() : base("Test devices")
        {
        }

        public override DeviceProject CommandInsertDevice(ref bool validateSystems, CustomerData customerData) => null;
    }

    public class PluginApplicationTests
    {
        [Fact]
        public void DevicesAreImportedFromAnMdeArchiveAndInstalledWithStatistics()
        {
            string mde = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".mde");
            // The archive holds a single project.xml entry, whose xsi:type names the device class
            // that the import must resolve from the type list passed in.
            using (ZipArchive archive = ZipFile.Open(mde, ZipArchiveMode.Create))
            using (var writer = new StreamWriter(archive.CreateEntry("project.xml").Open(), Encoding.UTF8))
                writer.Write("<device_project xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"><devices>" +
                             "<device xsi:type=\"TestDevice\"><product_code>HX-200</product_code><class>dHeatRecovery</class></device>" +
                             "</devices></device_project>");

            DeviceProject project;
            using (ZipArchive archive = ZipFile.OpenRead(mde))
                project = DeviceProject.ConvertXmlToProject(null, archive.GetEntry("project.xml").Open(), new List<Type> { typeof(TestDevice) }, new CustomerData());
            File.Delete(mde);

            var device = Assert.IsType<TestDevice>(Assert.Single(project.Devices));
            Assert.Equal("HX-200", device.ProductCode);

            var plugin = new TestDevicePlugin();
            Assert.True(plugin.InstallProduct(device));
            // Only the end of the single statistics line is checked, so any fields before it may
            // vary.
            Assert.EndsWith(";Test devices;BasePluginDevice;HX-200;HX-200;dHeatRecovery;", Assert.Single(plugin.RecordedStatistics));
        }

        [Fact]
        public void MissingProjectFileGivesNoProject()
        {
            // A null stream yields null rather than an empty project.
            Assert.Null(DeviceProject.ConvertXmlToProject("", null, new List<Type>(), new CustomerData()));
        }

        [Fact]
        public void PackageViewModelOffersSystemsByTypeAndNeedsTheirSelection()
        {
            // One exhaust-type device whose only variant has an airflow of 120.
            var package = new AirDevicePackage
            {
                UserCode = "RH1",
                Devices = new List<AirDevice>
                {
                    new AirDevice { Class = "dExhaustType", Variants = { new AirDeviceVariant { AirFlow = 120 } } }
                }
            };
            var systems = new List<BelviLixProjectSystem>
            {
                new BelviLixProjectSystem { ID = "7", SystemTypeID = EWA_SystemType.ewa_systype_exhair },
                new BelviLixProjectSystem { ID = "8", SystemTypeID = EWA_SystemType.ewa_systype_suppair }
            };

            var viewModel = new AirDevicePackageViewModel(package, systems);
            string message = string.Empty;

            // The exhaust airflow comes from that variant: 120.
            Assert.Equal(120, viewModel.ExhaustAirflow);
            // Of the two systems, only the exhaust-air one, ID 7, is offered for the exhaust
            // device.
            Assert.Equal("7", Assert.Single(viewModel.ExhaustSystems).ID);
            // Validation fails with this message until an exhaust system is chosen.
            Assert.False(viewModel.Validate(ref message));
            Assert.Equal("System selection missing.", message);

            viewModel.ExhaustSystem = viewModel.ExhaustSystems[0];
            Assert.True(viewModel.Validate(ref message));
        }

        [Fact]
        public void PipingSystemsAreSortedIntoHeatingAndCoolingSupplyAndReturn()
        {
            // PlatformSettings is global and the piping view model reads it, which is why
            // RevitPlatform is true below.
            PlatformSettings.Set(new PlatformSettings { IsRevitWithMc = true });
            var both = new BelviLixProjectSystem { ID = "1", SystemTypeID = EWA_SystemType.ewa_systype_pipeair, PipeSystemType = PipeSystemType.Heating_Cooling };
            var coolReturn = new BelviLixProjectSystem { ID = "2", SystemTypeID = EWA_SystemType.ewa_systype_hotair, PipeSystemType = PipeSystemType.Cooling };

            var viewModel = new AirDevicePipingSystemsSelectionViewModel(true, new List<BelviLixProjectSystem> { both, coolReturn }, null);

            Assert.True(viewModel.RevitPlatform);
            // Each list starts with an entry of ID -1, and a Heating_Cooling system appears in
            // both the heating and the cooling supply lists.
            Assert.Equal(new[] { "-1", "1" }, viewModel.HeatingSupplySystems.ConvertAll(s => s.ID));
            Assert.Equal(new[] { "-1", "1" }, viewModel.CoolingSupplySystems.ConvertAll(s => s.ID));
            Assert.Equal(new[] { "-1", "2" }, viewModel.CoolingReturnSystems.ConvertAll(s => s.ID));
            // No system goes to heating return, so that list holds only its first entry.
            Assert.Single(viewModel.HeatingReturnSystems);

            viewModel.SelectedCoolingSupplySystem = both;
            viewModel.SelectedCoolingReturnSystem = viewModel.CoolingReturnSystems[0];
            // Picking the first entry for the return counts as no selection, so the cooling pair
            // is not complete.
            Assert.False(viewModel.IsCoolingSystemSelected());
            viewModel.SelectedCoolingReturnSystem = coolReturn;
            Assert.True(viewModel.IsCoolingSystemSelected());
        }

        [Fact]
        public void PostRequestFieldWithAnEmptyValueKeepsTheOtherPairs()
        {
            // An empty value after = is kept as an empty string, and the pairs after it are still
            // read.
            var namesAndValues = BelviLix.Plugins.Application.ConnectionModule.ExtensionView.GetNamesAndValuesForPostRequest("code=HX-200&note=&qty=2");

            Assert.Equal(new Dictionary<string, string> { { "code", "HX-200" }, { "note", "" }, { "qty", "2" } }, namesAndValues);
        }
    }
}
