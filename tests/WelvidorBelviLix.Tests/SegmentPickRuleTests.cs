using Autodesk.Revit.DB;
using Welvidor.BelviLix.Modify;
using Xunit;

namespace WelvidorBelviLix.Tests
{
    public class SegmentPickRuleTests
    {
        /// <summary>
        /// The segment tools' pick rule with only pipes asked for refuses the duct and takes the pipe.
        /// </summary>
        [Fact]
        public void SegmentPickRuleRefusesADuctWhenOnlyPipesAreAskedFor()
        {
            var document = AddIn.Load("duct-and-pipe.txt");
            var onlyPipes = new SegmentCategoryFileterFilterValidation(false, true, false, false);
            Assert.False(onlyPipes.IsValid(document.GetElement(new ElementId(40L))));
            Assert.True(onlyPipes.IsValid(document.GetElement(new ElementId(41L))));
        }
    }
}
