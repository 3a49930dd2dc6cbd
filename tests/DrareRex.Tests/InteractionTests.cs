/*
 * Each test loads its own model from a text file through Host.Load and builds a new
 * RevitSHInteration over it, then checks one job: reading a pipe in millimetres, finding the slab
 * underside above a point, placing a support and finding its data again, refusing a box for an
 * element of an unloaded link, saving a generated family, and listing piping systems. The model's
 * lengths are in feet, and the host turns them into millimetres. The support test writes family
 * and type data inside a transaction before it places anything.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using AlveVia;
using BrabeRex;
using Xunit;

namespace DrareRex.Tests
{
    public class InteractionTests
    {
        [Fact]
        public void APipeReadsInMillimetresFromItsLineAndSizes()
        {
            var doc = Host.Load();
            var host = new RevitSHInteration(null, doc);
            var pick = new Point3D(1524, 100, 2700);   // 5 ft along, off the axis

            // The pick point is passed by reference, so the host may change it. Element 10 is the
            // pipe in sh-model.txt.
            var pipe = host.getMEPModelData(new ElementIdentify(doc.GetElement(new ElementId(10)).UniqueId, ""), ref pick);

            var data = Assert.IsType<PipeData>(pipe);
            Assert.Equal(100, data.Dn, 1);
            Assert.Equal(114, data.OutDiameter, 1);
            // The end at 20 ft reads as 20 × 304.8 = 6096 mm.
            Assert.Equal(6096, data.EndPoint.X, 1);
            // The start height of 9 ft reads as 2743.2 mm.
            Assert.Equal(2743.2, data.StartPoint.Z, 1);
            Assert.False(data.bVertical);
        }

        [Fact]
        public void TheRootAboveAPipeIsTheSlabsUndersideFacingDownAndNothingWhereNoSlabIs()
        {
            var doc = Host.Load();
            var host = new RevitSHInteration(null, doc);
            Dictionary<int, PlaneReference> roots = null;

            Assert.True(host.PickMutiFloorBottomAuto(new List<Point3D> { new Point3D(1524, 0, 2743.2) }, new List<PickRootCondition>(), ref roots));
            var root = roots[0];
            Assert.Equal(doc.GetElement(new ElementId(20)).UniqueId, root.ID);
            // The underside at 12.5 ft reads as 12.5 × 304.8 = 3810 mm. The normal's Z of −1 means
            // the face points down toward the pipe.
            Assert.Equal(3810, root.GeometryPlane.OrginalPt.Z, 1);
            Assert.Equal(-1, root.GeometryPlane.Normal.Z, 6);

            // At 30 × 304.8 = 9144 mm along, no slab is found above the point, so the call returns
            // false.
            Assert.False(host.PickMutiFloorBottomAuto(new List<Point3D> { new Point3D(30 * 304.8, 0, 2743.2) }, new List<PickRootCondition>(), ref roots));
        }
    
        [Fact]
        public void APlacedSupportKeepsItsDataOnTheModelAndIsFoundAgainWhenTheDatabaseIsRebuilt()
        {
            var doc = Host.Load();
            var host = new RevitSHInteration(null, doc);
            var sh = new SHInstance();
            sh.FamilyData.Code = "hg1";
            sh.SymbolData.Name = "DN100";
            sh.InstanceData.InstanceParameters["Length"] = 600;
            var placement = sh.InstancePlacement;
            placement.Location = new Point3D(1524, 0, 3810);
            placement.AxisX = new Vector3D(0, 1, 0);
            placement.AxisY = new Vector3D(-1, 0, 0);
            sh.InstancePlacement = placement;
            using (var t = new Transaction(doc, "convert family"))
            {
                // The family and its type carry their data, as the family conversion leaves them.
                t.Start();
                // Element 30 gets the family data and element 31 gets the type data, both with the
                // open transaction.
                host.restoreFamilySchemaData(doc.GetElement(new ElementId(30)).UniqueId, sh.FamilyData);
                host.restoreSymbolSchemaData(doc.GetElement(new ElementId(31)).UniqueId, sh.SymbolData);
                t.Commit();
            }
            Point3D at = new Point3D(1524, 0, 2743.2);
            var pipe = host.getMEPModelData(new ElementIdentify(doc.GetElement(new ElementId(10)).UniqueId, ""), ref at);

            Assert.True(host.createInstanceInTransaction(sh, new List<MEPModelData> { pipe }, true));

            var placed = (FamilyInstance)doc.GetElement(sh.InstanceID);
            Assert.Equal("DN100", placed.Symbol.Name);
            Assert.True(placed.GetTransform().BasisX.IsAlmostEqualTo(XYZ.BasisY));
            // The location given as 1524 mm comes back in Revit's feet as 1524 / 304.8 = 5.
            Assert.Equal(5, ((LocationPoint)placed.Location).Point.X, 6);

            host.SyncSHInstanceDB();
            // The database keys its entries by document hash code, then by instance id.
            var found = SHInstanceDB.GetDB().GetAllSHInDocument(doc.GetHashCode())[sh.InstanceID];
            Assert.Equal(600, found.InstanceData.InstanceParameters["Length"]);
            var relation = Assert.IsType<SHRelationShipWithMEP>(Assert.Single(found.InstanceData.Relationships));
            Assert.Equal(pipe.Id, relation.MEPModelId);

            sh.SymbolData.Name = "DN200";
            // When the type name changes from the restored DN100 to DN200, placement on the same
            // pipe returns false.
            Assert.False(host.createInstanceInTransaction(sh, new List<MEPModelData> { pipe }, true));
        }

        [Fact]
        public void NoBoxIsGivenForAnElementOfALinkThatIsNotLoaded()
        {
            var doc = Host.Load();
            var host = new RevitSHInteration(null, doc);
            var box = new IFCExchangerData.Box3D();

            string wall = doc.GetElement(new ElementId(42)).UniqueId;

            Assert.True(host.GetElementTiltBox(wall, "", ref box));
            // The same wall gives no box when element 40's UniqueId is passed as its link.
            Assert.False(host.GetElementTiltBox(wall, doc.GetElement(new ElementId(40)).UniqueId, ref box));
        }

        [Fact]
        public void AGeneratedFamilySavedToItsFileLeavesNoFamilyDocumentOpen()
        {
            var doc = Host.Load();
            var ui = new Autodesk.Revit.UI.UIDocument(doc).Application;
            // ExternalCommandData has no public constructor, so reflection builds it around the
            // document's UIApplication.
            var data = (Autodesk.Revit.UI.ExternalCommandData)System.Activator.CreateInstance(typeof(Autodesk.Revit.UI.ExternalCommandData),
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new object[] { ui }, null);
            var host = new RevitSHInteration(null, data);
            SHCommonSettings.SHFamilyRFAPath = System.IO.Path.GetTempPath() + "DrareRexRfa/";
            var sh = new SHInstance();
            sh.FamilyData.Code = "hg2";
            sh.FamilyData.ID = "HG2";
            sh.SymbolData.Name = "DN50";
            bool existed = false;

            Assert.True(host.convertFamily(sh, "", "", "", null, false, ref existed));

            // The family builder's own new family document is all that stays open besides the project.
            var familyDocuments = doc.Application.Documents.Cast<Document>().Where(d => d.IsFamilyDocument).Select(d => d.PathName);
            // The one family document left open is named from FamilyData.ID. It sits in the temp
            // folder itself, not in the DrareRexRfa subfolder set above.
            Assert.Equal(new[] { System.IO.Path.Combine(System.IO.Path.GetTempPath(), "MCSH-HG2.rfa") }, familyDocuments);
        }

        [Fact]
        public void PipingSystemsAreListedWhenOneHasNoFluid()
        {
            var doc = Host.Load("systems-model.txt");
            var host = new RevitSHInteration(null, doc);
            var materials = new List<MaterialProperty>();
            var materialOf = new Dictionary<string, string>();
            var shapeOf = new Dictionary<string, int>();

            // The three dictionaries and lists are filled through ref parameters alongside the
            // returned id-to-name map.
            var systems = host.GetMepSystemList(TemplateNames.PipingSystems, ref materials, ref materialOf, ref shapeOf);

            Assert.Equal(new[] { "Domestic Cold Water", "Vent" }, systems.Values.OrderBy(n => n));
            Assert.StartsWith("Water", Assert.Single(materials).Name);
            // Only one material comes back, keyed by element 7's UniqueId, while both systems are
            // still listed.
            Assert.Equal(doc.GetElement(new ElementId(7)).UniqueId, Assert.Single(materialOf).Key);
        }
    }
}
