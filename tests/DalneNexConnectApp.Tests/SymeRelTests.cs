/*
 * Starts the SymeRel module on a model with one mechanical system and one piping system, then runs
 * SelectHood's pre-operation twice: first while the feature is disabled, then once it is enabled.
 * The enabled run must hand both systems, in model order, to the product selection.
 */
using System.Linq;
using Autodesk.Revit.UI;
using DalneNex.Connect.Revit.SymeRel.Commands;
using Xunit;

namespace DalneNexConnectApp.Tests
{
    public class SymeRelTests
    {
        [Fact]
        public void SelectHoodGathersTheModelsSystemsBeforeTheHoodIsChosen()
        {
            var document = Model.Load(
                "1 Level name=\"Level 1\" category=OST_Levels elevation=0",
                "2 ViewPlan name=\"Level 1 plan\" level=1 active",
                "20 MechanicalSystem name=\"Kitchen extract\"",
                "21 PipingSystem name=\"Heating\"");
            var module = new DalneNex.Connect.Revit.SymeRel.MCCApp();
            Assert.Equal(Result.Succeeded, module.InitializeOnStartup(Model.Controlled(document), false));

            var disabled = new SelectHood();
            // The feature stays disabled until the configuration enables it, so pre-operation
            // refuses to start.
            Assert.False(disabled.TryStartPreOperation(Model.CommandData(document)));

            // The configuration enables the feature.
            SelectHood.FeatureInfo.IsEnabled = true;
            var command = new SelectHood();
            Assert.True(command.TryStartPreOperation(Model.CommandData(document)));
            var systems = ((DalneNex.Connect.Revit.ProductSelection)command.GetProductSelectionBase()).BelviLixSystems;
            Assert.Equal(new[] { "Kitchen extract", "Heating" }, systems.Select(s => s.Name));
        }
    }
}
