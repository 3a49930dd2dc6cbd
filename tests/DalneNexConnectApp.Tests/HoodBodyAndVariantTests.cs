using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DalneNex.Connect.Common.Models;
using DalneNex.Connect.Revit;
using RenriRix.Data;
using Xunit;

namespace DalneNexConnectApp.Tests
{
    /// <summary>SymeRel's hoods: one with a body part of its own, one whose extract product is a size variant.</summary>
    public class HoodBodyAndVariantTests
    {
        private static readonly uint ExtractClass = MagiQpdSrv.QpdSrv.pcIdToQpdClassId(MagiQpdSrv.partClassId.dExtractType);

        private static System.IO.MemoryStream Record(string json) => new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(json));

        /// <summary>SymeRel's start, then the hood of the given products inserted at the picked space; returns the extract airflow of each placed hood device (L/s)
        /// and the placed instances' heights (mm).</summary>
        private static List<double> InsertHood(string customData, out List<double> heights, params ProductData[] products)
        {
            var document = Model.Load(
                "1 Level name=\"Level 1\" category=OST_Levels elevation=0",
                "2 ViewPlan name=\"Level 1 plan\" level=1 active",
                "3 Space name=\"Kitchen\" level=1 point=5,2,0");
            var module = new DalneNex.Connect.Revit.SymeRel.MCCApp();
            Assert.Equal(Result.Succeeded, module.InitializeOnStartup(Model.Controlled(document), false));
            var set = new ProductDataSet { ProductDataList = products.ToList(), CustomData = customData };
            var hood = new KitchenHood(set, new List<BelviLix.Plugins.BelviLixProjectSystem>(), "SymeRel");
            Model.Pick(3);
            new ProductCreator(DalneNex.Connect.Revit.SymeRel.MCCApp.AllSettings, document.Application, new UIDocument(document), products[0]).InsertHood(hood);
            var placed = new FilteredElementCollector(document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().ToList();
            heights = placed.Select(i => Math.Round(UnitUtils.ConvertFromInternalUnits(((LocationPoint)i.Location).Point.Z, UnitTypeId.Millimeters), 6)).ToList();
            return placed.Select(i => i.LookupParameter("MC Ventilation Flow")).Where(p => p != null)
                .Select(p => UnitUtils.ConvertFromInternalUnits(p.AsDouble(), UnitTypeId.LitersPerSecond)).ToList();
        }

        [Fact]
        public void AHoodWithItsOwnBodyPartPlacesTheBodyAndItsExtractDeviceWithItsAirflow()
        {
            var body = new ProductData { ProductID = "BODY-1", ClassName = "dOtherPartType", QpdStream = Record("[{\"ClassId\":5724738,\"Id\":\"BODY-1\",\"Attributes\":{}}]") };
            var extract = new ProductData { ProductID = "EXT-1", ClassName = "dExtractType", QpdStream = Record("[{\"ClassId\":" + ExtractClass + ",\"Id\":\"EXT-1\",\"Attributes\":{}}]") };

            var flows = InsertHood("{ \"TopLevelOfTheHood\": 2250, \"Devices\": [ { \"DeviceType\": 0, \"Airflow\": 85 } ] }", out var heights, body, extract);

            Assert.Equal(new[] { 85.0 }, flows.Select(f => System.Math.Round(f, 6)));
            // The extract module stands with the body at the hood's top level.
            Assert.Equal(new[] { 2250.0, 2250.0 }, heights);
        }

        [Fact]
        public void AHoodWhoseExtractProductIsASizeVariantGetsItsAirflow()
        {
            // The family record lists its sizes; the variant has no record of its own.
            var extract = new ProductData
            {
                ProductID = "HOOD-1", VariantID = "HOOD-1-1200", ClassName = "dExtractType",
                QpdStream = Record("[{\"ClassId\":" + ExtractClass + ",\"Id\":\"HOOD-1\",\"Attributes\":{\"1604\":[\"HOOD-1-1000\",\"HOOD-1-1200\"]}}]")
            };

            var flows = InsertHood("{ \"ExtractAirflow\": 120 }", out _, extract);

            Assert.Equal(new[] { 120.0 }, flows.Select(f => System.Math.Round(f, 6)));
        }
    }
}
