using Autodesk.Revit.UI;
using Welvidor.BelviLix;
using Xunit;

namespace WelvidorBelviLix.Tests
{
    public class RefusalTextTests
    {
        public RefusalTextTests() { StartedSession.Start(); }

        /// <summary>
        /// A command's message is looked up by its id in the text table the start loads into
        /// PmResources; the table lacks it, so the English default is shown.
        /// </summary>
        [Fact]
        public void RefusalTextIsLookedUpInPmResources()
        {
            Assert.Null(PmResources.PmResources.getResText(21030));
            var (result, message) = AddIn.Run(new CExtBillOfMaterial(), AddIn.Load("plan.txt"));
            Assert.Equal(Result.Cancelled, result);
            Assert.Equal("This command needs a BelviLix dataset. Connect the project to a dataset first.", message);
        }
    }
}
