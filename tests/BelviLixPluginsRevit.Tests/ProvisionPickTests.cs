/*
 * Checks that the provision service accepts a picked provision and rejects a picked duct terminal.
 */
using Autodesk.Revit.DB;
using BelviLix.Plugins.Revit.ProvisionForVoid;
using Xunit;

namespace BelviLixPluginsRevit.Tests
{
    public class ProvisionPickTests
    {
        [Fact]
        public void AProvisionIsPickedThroughTheProvisionFilterAndATerminalIsNot()
        {
            // A provision is mechanical equipment whose type carries the provision's database class (magiPartTypeId).
            var provisionClass = BelviLix.Plugins.QPD.QPDManager.MagiQpdSrvClassIdWithName("pcProvisionOfVoid");
            var document = Model.Load(
                "1 Level name=\"Level 1\" category=OST_Levels elevation=0",
                "2 ViewPlan name=\"Level 1 plan\" level=1 active",
                "10 Family name=\"PFV round\" category=OST_MechanicalEquipment",
                "11 FamilySymbol name=\"PFV round 100\" family=10 category=OST_MechanicalEquipment p:magiPartTypeId=i:" + provisionClass,
                "20 FamilyInstance name=\"Opening\" category=OST_MechanicalEquipment type=11 level=1 point=3,4,9",
                "30 FamilyInstance name=\"Terminal\" category=OST_DuctTerminal level=1 point=1,1,9");
            var application = new ProvisionRevitApplication("Provision");
            Assert.Equal(0, application.InitCommand(Model.Start(document, application.OnStartup)));

            // Each Pick stages the element the next selection prompt returns, so every
            // GetProvisions call sees one pick.
            Model.Pick(20);
            Assert.NotNull(application.ProvisionService.GetProvisions(true));
            Model.Pick(30);
            // The terminal is refused by the provision filter, and the call returns null.
            Assert.Null(application.ProvisionService.GetProvisions(true));
        }
    }
}
