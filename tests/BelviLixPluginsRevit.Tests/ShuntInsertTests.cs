/*
 * Checks that inserting a shunt asks for its primary circuit only among the model's hydronic
 * piping systems. The test loads a small model with one duct system and three piping systems, and
 * sets two of the piping systems' types by reflection. It then starts the application and runs its
 * insert command. The subclass below takes the place of the systems dialog: it records the two
 * lists it is offered and picks the first of each.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using BelviLix.Plugins;
using BelviLix.Plugins.Models.CustomerData;
using Xunit;

namespace BelviLixPluginsRevit.Tests
{
    public class ShuntInsertTests
    {
        /// <summary>The shunt application as the add-in starts it; its systems dialog (WPF) is answered with the first of each list.</summary>
        private class ShuntApplication : BelviLix.Plugins.Revit.Shunt.ShuntRevitApplication
        {
            public ShuntApplication() : base("Shunt") { }

            /// <summary>
            /// Holds both lists of every call, in call order: index 0 is the first list passed,
            /// index 1 the second.
            /// </summary>
            public List<List<BelviLixProjectSystem>> Offered { get; } = new List<List<BelviLixProjectSystem>>();

            public override List<string> PrimarySystemSelection(List<BelviLixProjectSystem> systems1, List<BelviLixProjectSystem> systems2)
            {
                Offered.Add(systems1);
                Offered.Add(systems2);
                // Takes the first item of each list, so an empty list throws here instead of
                // returning a choice.
                return new List<string> { systems1[0].ID, systems2[0].ID };
            }
        }

        [Fact]
        public void InsertOffersTheModelsHydronicSupplyAndReturnSystemsForThePrimaryCircuit()
        {
            var document = Model.Load(
                "1 Level name=\"Level 1\" category=OST_Levels elevation=0",
                "2 ViewPlan name=\"Level 1 plan\" level=1 active",
                "40 MechanicalSystem name=\"Supply air\" category=OST_DuctSystem",
                "41 PipingSystem name=\"Heating supply\" category=OST_PipingSystem",
                "42 PipingSystem name=\"Heating return\" category=OST_PipingSystem",
                "43 PipingSystem name=\"Domestic water\" category=OST_PipingSystem");
            // SystemType is set through reflection: 41 becomes a hydronic supply and 43 a sanitary
            // system, while 42 keeps the type the load gave it.
            var systemType = typeof(PipingSystem).GetProperty(nameof(PipingSystem.SystemType));
            systemType.SetValue(document.GetElement(new ElementId(41L)), PipeSystemType.SupplyHydronic);
            systemType.SetValue(document.GetElement(new ElementId(43L)), PipeSystemType.Sanitary);
            // Customer data is a static shared by the plugins, and it is set before the
            // application is built.
            CustomerSpecificData.Current = new CustomerData { ApplicationName = "BelviLixTests" };
            var application = new ShuntApplication();
            Assert.Equal(0, application.InitCommand(Model.Start(document, application.OnStartup)));

            application.CommandInsert();

            // Only 41 and 42 may appear, one in each list; the duct system 40 and the sanitary 43
            // are left out of both.
            Assert.Equal(new[] { new[] { "Heating supply" }, new[] { "Heating return" } },
                application.Offered.Select(systems => systems.Select(system => system.Name).ToArray()).ToArray());
            // The ID offered for a system is its element's UniqueId.
            Assert.Equal(document.GetElement(new ElementId(41L)).UniqueId, application.Offered[0][0].ID);
        }
    }
}
