namespace Welvidor.RevitCommonUtils
{
    /// <summary>One message of an operation: the object it is about and what happened.</summary>
    public class COperationResultMessage
    {
        public COperationResultMessage(string objectId, string description)
        {
            this.objectId = objectId;
            this.description = description;
        }

        public string objectId { get; }

        public string description { get; }
    }
}
