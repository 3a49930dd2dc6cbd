/*
 * Checks that the provision reader finds every placed provision instance, turns the non-recess
 * ones into provision data with place kind, size, fire rating and automatic flag, and reports no
 * related elements for a manual provision. Which family is a round opening and which a recess is
 * set through PFVFamilySettings saved on each family.
 */
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BelviLix.Plugins.Revit.ProvisionForVoid;
using Xunit;

namespace BelviLixPluginsRevit.Tests
{
    public class ProvisionTests
    {
        [Fact]
        public void PlacedProvisionsAreReadBackWithTheirPlaceKindAndSizeAndRecessesAreLeftOut()
        {
            // Two provision families (database class 1301, pcProvisionOfVoid): a round horizontal opening and a recess.
            var document = Model.Load(
                "1 Level name=\"Level 1\" category=OST_Levels elevation=0",
                "2 ViewPlan name=\"Level 1 plan\" level=1 active",
                "10 Family name=\"PFV round\" category=OST_MechanicalEquipment",
                "11 FamilySymbol name=\"PFV round 100\" family=10 category=OST_MechanicalEquipment p:magiPartTypeId=i:1301",
                "12 Family name=\"PFV recess\" category=OST_MechanicalEquipment",
                "13 FamilySymbol name=\"PFV recess 100\" family=12 category=OST_MechanicalEquipment p:magiPartTypeId=i:1301",
                "20 FamilyInstance name=\"Opening\" category=OST_MechanicalEquipment type=11 level=1 point=3,4,9 p:MC_INSTANCE_DIAMETER=0.41011 p:MC_INSTANCE_LENGTH=0.98425 p:MC_AUTOMATIC_PROVISION=Yes p:MC_FIRE_RATING=EI60",
                "21 FamilyInstance name=\"Recess\" category=OST_MechanicalEquipment type=13 level=1 point=5,4,9",
                "30 FamilyInstance name=\"Terminal\" category=OST_DuctTerminal level=1 point=1,1,9");
            // Family settings are saved in a transaction because they change the document.
            using (var t = new Transaction(document, "settings"))
            {
                t.Start();
                var round = new PFVFamilySettings(document.GetElement(new ElementId(10L))) { FamilyType = PFVFamilySettings.FamilyTypes.RoundHorizontal };
                round.SaveSettings();
                var recess = new PFVFamilySettings(document.GetElement(new ElementId(12L))) { FamilyType = PFVFamilySettings.FamilyTypes.RoundHorizontalRecess };
                recess.SaveSettings();
                t.Commit();
            }

            var uiApplication = new UIDocument(document).Application;
            var reader = new ProvisionReader(uiApplication);
            var instances = reader.GetAllInstances();
            // The duct terminal is not returned; the ids are sorted so collection order does not
            // matter.
            Assert.Equal(new[] { 20L, 21L }, instances.Select(i => i.Id.Value).OrderBy(v => v));

            var provisions = reader.ReadProvisionData(instances);
            // The recess instance is dropped, leaving the round opening alone.
            var provision = Assert.Single(provisions);
            // The location keeps the model's feet values.
            Assert.Equal((3.0, 4.0, 9.0), (provision.Location.X, provision.Location.Y, provision.Location.Z));
            // The RoundHorizontal family gives the place kind "Horizontal", and
            // MC_AUTOMATIC_PROVISION "Yes" gives true.
            Assert.Equal(("Horizontal", true, "EI60"), (provision.Type, provision.Automatic, provision.FireRating));
            // MC_INSTANCE_DIAMETER 0.41011 ft and MC_INSTANCE_LENGTH 0.98425 ft come back as 125
            // mm and 300 mm.
            Assert.Equal((125.0, 300.0), (provision.Size.DiameterMm, provision.Size.LengthMm));
            // a manual provision (no source elements stored) has no related elements, as InsertForVoid asks before taking one picked
            Assert.False(reader.GetProvisionForVoidRelatedElementsIds((FamilyInstance)instances.First(i => i.Id.Value == 20L), out _, out _));
        }
    }
}
