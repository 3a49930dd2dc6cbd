using System.Linq;
using Welvidor.BelviLix.Electrical.Ecodial;
using Xunit;

namespace WelvidorBelviLixElectrical.Tests
{
    public class CalculationTests
    {
        [Fact]
        public void The_switchboard_is_calculated_by_the_service_and_each_circuit_gets_its_sizes()
        {
            Electrical.StartService();
            var doc = Electrical.Load("switchboard.txt");
            var panels = Electrical.MainPanels(doc);

            var result = new EcodialCalculation(doc).Calculate(panels);

            var dump = string.Join("\n", result.Messages.Select(m => m.Criticality + " " + m.ComponentName + " " + m.Message))
                + "\n" + string.Join("\n", result.Parameters.SelectMany(p => p.Parameters.Select(t => p.ElemId + " " + t.Item1 + " " + t.Item2 + " " + t.Item3 + "=" + t.Item4)));
            System.IO.File.WriteAllText("/tmp/calc054.txt", dump + "\npanels " + panels.Count);
            Assert.True(result.IsSuccess, dump);
        }
    }
}
