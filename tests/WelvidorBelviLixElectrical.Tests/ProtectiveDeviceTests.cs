/*
 * Walks the protective device choice for circuit 30. EcodialProtDeviceData.Init loads the circuit;
 * then, for each parameter in turn, GetProtDeviceParamValues asks the running service for the
 * values allowed by the choices already made, GetValueList returns them and SetParamValue records
 * one. Order matters, since each list depends on the earlier choices. Values shown in the lists
 * are display strings and are turned back into the service's own values when set.
 */
using System.Collections.Generic;
using System.Linq;
using Welvidor.BelviLix.Electrical.Ecodial;
using Xunit;

namespace WelvidorBelviLixElectrical.Tests
{
    public class ProtectiveDeviceTests
    {
        [Fact]
        public void A_circuits_breaker_is_chosen_from_the_lists_the_service_gives_for_the_choices_so_far()
        {
            Electrical.StartService();
            var doc = Electrical.Load("switchboard.txt");
            var circuit = Electrical.MainPanels(doc)[0].SubElements.Single(e => e.ApiElement.Id.Value == 30);
            var calculation = new EcodialCalculation(doc);
            var data = new EcodialProtDeviceData();
            Assert.True(data.Init(circuit).IsSuccess);

            // Asks for, reads and sets one parameter, returning the offered list so the test can
            // check it; data goes by ref, so the call may replace it.
            List<string> Choose(string name, string value)
            {
                Assert.True(calculation.GetProtDeviceParamValues(name, ref data).IsSuccess);
                Assert.True(data.GetValueList(name, out List<string> values));
                data.SetParamValue(name, value);
                return values;
            }

            Assert.Equal(new[] { "MiniRange", "MouldedRange", "AirRange" }, Choose("Range", "MiniRange"));
            Assert.Equal(new[] { "MR25" }, Choose("BreakerDesignation", "MR25"));
            Assert.Equal(new[] { "16.00", "20.00", "25.00", "32.00", "40.00", "50.00", "63.00" }, Choose("Rating", "40.00"));
            Assert.Equal(new[] { "3P3d", "4P4d" }, Choose("Pole", "3P3d"));
            // The chosen "40.00" is stored as "40", and the label "3P3d" as the service name
            // "Poles_3P3d".
            Assert.Equal(new[] { "40", "Poles_3P3d" }, new[] { data.CircuitBreaker.Rating, data.CircuitBreaker.Pole });
        }

        [Fact]
        public void Pole_labels_and_ratings_shown_in_the_lists_go_back_to_the_services_values()
        {
            // No service is used here; the pole list is filled by hand with one service value.
            var data = new EcodialProtDeviceData { PoleValues = new List<Welvidor.BelviLix.Electrical.EcodialService.PoleTypes> { Welvidor.BelviLix.Electrical.EcodialService.PoleTypes.Poles_4P3dNr } };
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            try
            {
                // A comma culture: the shown "12.50" is picked and stored as "12,5".
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("fi-FI");
                // CurrentCulture applies to the whole thread, so it is restored in finally to keep
                // later tests on this thread unaffected.
                data.SetParamValue("Rating", "12.50");
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
            // The list shows the label "4P3d+Nr" for Poles_4P3dNr, and setting that label stores
            // the service name again.
            data.GetValueList("Pole", out List<string> poles);
            data.SetParamValue("Pole", poles[0]);

            Assert.Equal(new[] { "12,5", "4P3d+Nr", "Poles_4P3dNr" }, new[] { data.CircuitBreaker.Rating, poles[0], data.CircuitBreaker.Pole });
        }

        [Fact]
        public void The_curve_solution_is_fetched_for_the_curve_chosen()
        {
            Electrical.StartService();
            var doc = Electrical.Load("switchboard.txt");
            var circuit = Electrical.MainPanels(doc)[0].SubElements.Single(e => e.ApiElement.Id.Value == 30);
            var calculation = new EcodialCalculation(doc);
            var data = new EcodialProtDeviceData();
            Assert.True(data.Init(circuit).IsSuccess);
            // Picks the last offered value of each list in this order, so each request sees all
            // the earlier choices.
            foreach (var name in new[] { "Range", "BreakerDesignation", "Rating", "Pole", "Curve", "TripUnitRating" })
            {
                Assert.True(calculation.GetProtDeviceParamValues(name, ref data).IsSuccess);
                Assert.True(data.GetValueList(name, out List<string> values));
                data.SetParamValue(name, values.Last());
            }

            // CurveSolution is fetched only after the curve and trip unit rating are set, and the
            // chosen curve ends up as CtcDesignation.
            Assert.True(calculation.GetProtDeviceParamValues("CurveSolution", ref data).IsSuccess);
            Assert.Equal(data.CurveValues.Last(), data.CircuitBreaker.CtcDesignation);
        }
    }
}
