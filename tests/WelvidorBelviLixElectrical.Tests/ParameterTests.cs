/*
 * Reads circuit 30's Ecodial parameters from the switchboard model, changes two of them in a
 * transaction and reads them back from freshly built panels. Length lives in the Revit circuit
 * length parameter, while CosPhiRated lives in the circuit's Ecodial storage, which
 * SaveEcodialData must write before the commit.
 */
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Electrical.Ecodial;
using Xunit;

namespace WelvidorBelviLixElectrical.Tests
{
    public class ParameterTests
    {
        /// <summary>
        /// Single throws if circuit 30, the group or the parameter is missing or repeated.
        /// </summary>
        private static EcodialParameter Parameter(EcodialPanel panel, EcodialParameterGroupId group, string name)
        {
            var circuit = panel.SubElements.Single(e => e.ApiElement.Id.Value == 30);
            return circuit.ParameterGroups.Single(g => g.GroupId == group).Parameters.Single(p => p.Name == name);
        }

        [Fact]
        public void Values_set_go_to_the_revit_parameter_or_the_elements_storage_and_read_back()
        {
            var doc = Electrical.Load("switchboard.txt");
            var panel = Electrical.MainPanels(doc)[0];
            var length = Parameter(panel, EcodialParameterGroupId.Cable, "Length");
            var cosPhi = Parameter(panel, EcodialParameterGroupId.Load, "CosPhiRated");
            Assert.Equal(new[] { "30", "0.8" }, new[] { length.Value, cosPhi.Value });

            using (var t = new Transaction(doc, "Update"))
            {
                t.Start();
                length.Value = "45";
                cosPhi.Value = "0.95";
                // SetValue takes the parameter's own Target and pushes the new Value there.
                Assert.Equal(ParameterOperationStatus.Success, EcodialParameterManager.Instance.SetValue(length.Target, length));
                Assert.Equal(ParameterOperationStatus.Success, EcodialParameterManager.Instance.SetValue(cosPhi.Target, cosPhi));
                cosPhi.Target.Storage.SaveEcodialData();
                t.Commit();
            }

            // 45 m is kept in feet on the circuit; the power factor in the circuit's own storage.
            Assert.Equal(147.6378, doc.GetElement(new ElementId(30L)).get_Parameter(BuiltInParameter.RBS_ELEC_CIRCUIT_LENGTH_PARAM).AsDouble(), 4);
            // MainPanels is called again so the values come from the document and not from the
            // objects changed above.
            panel = Electrical.MainPanels(doc)[0];
            Assert.Equal(new[] { "45", "0.95" }, new[] { Parameter(panel, EcodialParameterGroupId.Cable, "Length").Value, Parameter(panel, EcodialParameterGroupId.Load, "CosPhiRated").Value });
        }
    }
}
