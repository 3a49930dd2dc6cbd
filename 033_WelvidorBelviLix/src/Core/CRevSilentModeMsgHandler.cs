namespace Welvidor.BelviLix
{
    /// <summary>
    /// A message handler for batch runs: it shows nothing and collects the messages, with those of
    /// the operations appended to it, as one result.
    /// </summary>
    public class CRevSilentModeMsgHandler : CRevMsgHandler
    {
        private readonly CRevOperationResult result = new CRevOperationResult();

        public override bool showsDialogs => false;

        public override void addMessage(int id, string text)
        {
            result.addResultMessage(text, id, CRevResultMessage.ResultType.error);
        }

        public void append(CRevOperationResult operationResult)
        {
            result.append(operationResult);
        }

        public CRevOperationResult getResult()
        {
            return result;
        }
    }
}
