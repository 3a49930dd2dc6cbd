using System.Linq;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command.Batch;
using Welvidor.BelviLix;
using Xunit;

namespace WelvidorBelviLix.Tests
{
    /// <summary>What the command base checks before a command runs, through real commands.</summary>
    public class CommandTests
    {
        public CommandTests() { StartedSession.Start(); }

        [Fact]
        public void DatasetDemandRefusesAProjectWithoutDataset()
        {
            var (result, message) = AddIn.Run(new CExtBillOfMaterial(), AddIn.Load("plan.txt"));
            Assert.Equal(Result.Cancelled, result);
            Assert.Contains("dataset", message);
        }

        [Fact]
        public void ThreeDViewDemandRefusesAPlan()
        {
            var (result, message) = AddIn.Run(new CExtShowOperationArea(), AddIn.Load("plan.txt"));
            Assert.Equal(Result.Cancelled, result);
            Assert.Contains("3D view", message);
        }

        /// <summary>A command with no task of its own and no feature for its id says so.</summary>
        [Fact]
        public void CommandWithoutTaskSaysSo()
        {
            var (result, message) = AddIn.Run(new CExtAboutBelviLix(), AddIn.Load("plan.txt"));
            Assert.Equal(Result.Failed, result);
            Assert.Contains("not available", message);
        }
    
        /// <summary>In a batch run the refusal shows no dialog: it is collected in the run's result.</summary>
        [Fact]
        public void BatchRunCollectsTheRefusal()
        {
            var document = AddIn.Load("plan.txt");
            BatchCommandContext context = new CExtBillOfMaterial().GetBatchExecutionContext();
            var result = new CRevOperationResult();
            Assert.False(context.Run(new BatchCommandData(new UIDocument(document).Application), result));
            Assert.Contains(result, m => m.message.Contains("dataset"));
        }
    }
}
