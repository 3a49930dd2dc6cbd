/*
 * Checks how CRevOperationResult turns its messages into an outcome. A warning keeps overall
 * success, and a disruptive error turns the outcome into FAIL. Appending a part whose only
 * operation failed makes the whole count as all failed, while its references are kept.
 */
using Welvidor.BelviLix;
using Xunit;

namespace WelvidorBelviLix.Tests
{
    /// <summary>How an operation's messages decide its outcome.</summary>
    public class ResultTests
    {
        [Fact]
        public void WarningsSucceedErrorsFail()
        {
            var result = new CRevOperationResult { totalOperationCount = 2 };
            result.addResultMessage("check the flow", 1, CRevResultMessage.ResultType.RESULT_WARNING);
            Assert.True(result.isOverallSuccess);
            Assert.Equal(CRevOperationResult.OperationResultCode.Warning, result.overAllResult);

            result.addResultMessage("no fitting", 2, CRevResultMessage.ResultType.rtDisruptiveError);
            Assert.False(result.isOverallSuccess);
            Assert.Equal(CRevOperationResult.OperationResultCode.FAIL, result.overAllResult);
            // Only one of the two operations failed, so not all failed; lastResultMessage is the
            // message added last, with code 2.
            Assert.False(result.allFailed);
            Assert.Equal(2, result.lastResultMessage.code);
        }

        [Fact]
        public void AllFailedWhenEveryPartFailed()
        {
            var part = new CRevOperationResult { totalOperationCount = 1 };
            part.addResultMessage("failed", 3, CRevResultMessage.ResultType.Error, "element");
            var whole = new CRevOperationResult();
            whole.append(part);
            Assert.True(whole.allFailed);
            Assert.True(whole.containsReferences(new object[] { "element" }));
        }
    }
}
