using System.Globalization;
using System.Linq;
using Welvidor.BelviLix.Electrical.Ecodial;
using Xunit;

namespace WelvidorBelviLixElectrical.Tests
{
    public class Run38Tests
    {
        /// <summary>A circuit's calculated value, as a number.</summary>
        internal static double Value(EcodialResult result, long circuitId, EcodialParameterGroupId group, ComponentTypeId type, string name)
            => double.Parse(result.Parameters.Single(p => p.ElemId.Value == circuitId).ParametersOfComponent(group, type)[name], CultureInfo.InvariantCulture);

        [Fact]
        public void Motor_feeders_grow_with_load_and_length_within_the_projects_voltage_drop()
        {
            Electrical.StartService();
            var doc = Electrical.Load("motors.txt");

            var result = new EcodialCalculation(doc).Calculate(Electrical.MainPanels(doc));

            Assert.True(result.IsSuccess, string.Join("; ", result.Messages.Select(m => m.Message)));
            // 7.5 kW on 40 m and 30 kW on 60 m, at 400 V and cos φ 0.8: 13.5 A and 54.1 A.
            double Rating(long id) => Value(result, id, EcodialParameterGroupId.ProtectiveDevice, ComponentTypeId.NetCircuitBreaker, "Rating");
            double Cable(long id, string name) => Value(result, id, EcodialParameterGroupId.Cable, ComponentTypeId.NetCable, name);
            Assert.True(Rating(31) > Rating(30));
            Assert.True(Cable(31, "PhaseConductorCrossSectionArea") > Cable(30, "PhaseConductorCrossSectionArea"));
            // The project's maximum voltage drop (5 %) holds at the end of the longer feeder.
            Assert.InRange(Cable(31, "Deltau"), 0.1, 5);
            Assert.DoesNotContain(result.Messages, m => m.Message.Contains("Voltage drop"));
        }
    }
}
