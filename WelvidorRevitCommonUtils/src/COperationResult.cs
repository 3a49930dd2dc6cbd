using System.Collections.Generic;

namespace Welvidor.RevitCommonUtils
{
    /// <summary>How an operation (such as building a family) ended, with its messages.</summary>
    public class COperationResult : List<COperationResultMessage>
    {
        public enum ResultType
        {
            Success,
            Failed,
            eError = Failed,
            Error = Failed,
            apiOperationFailure = Failed
        }

        public ResultType result { get; set; } = ResultType.Success;

        /// <summary>Adds a message and marks the operation failed.</summary>
        public void Fail(string objectId, string description)
        {
            Add(new COperationResultMessage(objectId, description));
            result = ResultType.Failed;
        }
    }
}
