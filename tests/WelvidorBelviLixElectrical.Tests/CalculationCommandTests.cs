using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Microsoft.Win32;
using Welvidor.BelviLix.Electrical.Ecodial;
using Xunit;

namespace WelvidorBelviLixElectrical.Tests
{
    public class CalculationCommandTests
    {
        private static object Get(object o, string name) => o.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        /// <summary>
        /// The add-in's calculation command, as Revit runs it on a project with a dataset and the calculation engine
        /// installed (its registry entry names the service): the user calculates the main panel in the window and
        /// updates the project, which stores each circuit's current, breaker, cable and voltage drop.
        /// </summary>
        [Fact]
        public void The_calculation_command_stores_motor_feeders_that_grow_with_load_and_length()
        {
            Electrical.StartService();
            // Revit starts the add-in before any of its commands (its start-up and shut-down leave its settings made).
            if (Welvidor.BelviLix.BelviLixforRevit.instance == null)
            {
                var application = (Autodesk.Revit.ApplicationServices.Application)Activator.CreateInstance(typeof(Autodesk.Revit.ApplicationServices.Application), true);
                var controlled = (UIControlledApplication)Activator.CreateInstance(typeof(UIControlledApplication), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { new UIApplication(application) }, null);
                var addIn = new Welvidor.BelviLix.BelviLixforRevit();
                try { addIn.OnStartup(controlled); }
                finally { addIn.OnShutdown(controlled); }
            }
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\Welvidor Oy\BelviLix-RS\ElectricalCalculation\IEC"))
            {
                key.SetValue("ExcludeApp", "ACD");
                key.SetValue("ServiceAddress", Electrical.ServiceAddress);
                key.SetValue("Name", "IEC engine");
                key.SetValue("Language", "en-GB");
            }
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(dir, "BelviLix"));
            File.WriteAllText(Path.Combine(dir, "dataset.mrv"), string.Empty);
            var doc = Electrical.Load("motors.txt", l => l.StartsWith("2 ViewPlan")
                ? l + Environment.NewLine + "5 ProjectInfo name=\"Project Information\" category=OST_ProjectInformation p:Dataset_ReferenceString=\"" + dir + "/dataset.mrv\"" : l);
            // The user's steps on the window (the WPF stand-in's queue of them).
            string[] nodes = null;
            var user = (System.Collections.Generic.Queue<Action<System.Windows.Window>>)typeof(System.Windows.Window).GetField("UserActions").GetValue(null);
            user.Enqueue(window =>
            {
                var vm = window.DataContext;
                var tree = Get(vm, "NetworkTree");
                var panel = ((IEnumerable)Get(tree, "Items")).Cast<object>().First();
                nodes = ((IEnumerable)Get(panel, "Nodes")).Cast<object>().Select(n => (string)Get(n, "Text1")).ToArray();
                // The user selects the panel (its circuits' rows are not shown).
                tree.GetType().GetProperty("SelectedItem").SetValue(tree, panel);
                var panels = ((IEnumerable)Get(vm, "ToolPanels")).Cast<object>().ToList();
                ((Action<int>)Get(panels[1], "ButtonClicked"))(4);
                ((Action<int>)Get(panels[0], "ButtonClicked"))(1);
            });
            var data = (ExternalCommandData)Activator.CreateInstance(typeof(ExternalCommandData), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { new UIDocument(doc).Application }, null);
            string message = "";

            Result result = new Welvidor.BelviLix.CExtElectricalCalculationWithCircuits().Execute(data, ref message, new ElementSet());

            Assert.True(result == Result.Succeeded, message);
            // The tree names the circuits as their components are: owner and circuit number.
            Assert.Equal(new[] { "-1", "-2" }, nodes);
            var circuits = Electrical.MainPanels(doc).Single().SubElements;
            double Stored(long id, EcodialParameterGroupId group, ComponentTypeId type, string name)
            {
                EcodialParameter p = null;
                Assert.True(circuits.Single(c => c.ApiElement.Id.Value == id).ParameterGroups.Single(g => g.GroupId == group).GetParameter(name, type, ref p));
                return double.Parse(p.Value, CultureInfo.InvariantCulture);
            }
            // 7.5 kW on 40 m, 30 kW on 60 m; the cable's design current is its load's: 7.5 kW / (√3 · 400 V · 0.8).
            Assert.Equal(13.53, Stored(30, EcodialParameterGroupId.Cable, ComponentTypeId.NetCable, "Ib"), 2);
            Assert.True(Stored(31, EcodialParameterGroupId.ProtectiveDevice, ComponentTypeId.NetCircuitBreaker, "Rating") > Stored(30, EcodialParameterGroupId.ProtectiveDevice, ComponentTypeId.NetCircuitBreaker, "Rating"));
            Assert.True(Stored(31, EcodialParameterGroupId.Cable, ComponentTypeId.NetCable, "PhaseConductorCrossSectionArea") > Stored(30, EcodialParameterGroupId.Cable, ComponentTypeId.NetCable, "PhaseConductorCrossSectionArea"));
            Assert.InRange(Stored(31, EcodialParameterGroupId.Cable, ComponentTypeId.NetCable, "Deltau"), 0.1, 5);
        }
    }
}
