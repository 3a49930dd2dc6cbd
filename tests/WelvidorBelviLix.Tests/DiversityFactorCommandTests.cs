using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix;
using Welvidor.BelviLix.ViewModels;
using Xunit;

namespace WelvidorBelviLix.Tests
{
    /// <summary>The diversity factor tool: a factor chosen in its dialog, written on the ducts picked after it.</summary>
    public class DiversityFactorCommandTests
    {
        private static double Factor(Document document, long id) => document.GetElement(new ElementId(id)).LookupParameter("DiversityFactor").AsDouble();

        [Fact]
        public void ChosenFactorIsWrittenOnThePickedDucts()
        {
            var document = AddIn.Load("diversity.txt");
            CommandUser.Answer(window =>
            {
                var vm = (DiversityFactorVM)window.DataContext;
                vm.DiversityFactor.Value = 0.8;
                vm.OKCloseCommand.Execute(null);
            });
            CommandUser.Picks(10);

            var (result, message) = AddIn.Run(new CExtDiversityFactors(), document);

            Assert.True(result == Result.Succeeded, message);
            Assert.Equal(0.8, Factor(document, 10));
            Assert.Equal(1, Factor(document, 11));
        }

        /// <summary>The heating and cooling diversity: a supply pipe picked, then its return (by their systems' classifications), both get the factor.</summary>
        [Fact]
        public void HeatingAndCoolingFactorIsWrittenOnThePickedSupplyAndReturnPair()
        {
            var document = AddIn.Load("diversity.txt");
            CommandUser.Answer(window =>
            {
                var vm = (DiversityFactorVM)window.DataContext;
                vm.DiversityFactor.Value = 0.8;
                vm.OKCloseCommand.Execute(null);
            });
            CommandUser.Picks(30, 31);

            var (result, message) = AddIn.Run(new CExtHeatingAndCoolingDiversity(), document);

            Assert.True(result == Result.Succeeded, message);
            Assert.Equal(new[] { 0.8, 0.8 }, new[] { 30L, 31L }.Select(id => document.GetElement(new ElementId(id)).LookupParameter("GasDiversityFactor").AsDouble()));
        }

        /// <summary>A factor typed and then cancelled ends the tool before any duct is picked or changed.</summary>
        [Fact]
        public void CancelledDialogChangesNothing()
        {
            var document = AddIn.Load("diversity.txt");
            CommandUser.Answer(window =>
            {
                var vm = (DiversityFactorVM)window.DataContext;
                vm.DiversityFactor.Value = 0.5;
                vm.CloseCommand.Execute(null);
            });
            CommandUser.Picks(10);

            Assert.NotEqual(Result.Succeeded, AddIn.Run(new CExtDiversityFactors(), document).result);
            Assert.Equal(1, Factor(document, 10));
            CommandUser.Picks();
        }
    }
}
