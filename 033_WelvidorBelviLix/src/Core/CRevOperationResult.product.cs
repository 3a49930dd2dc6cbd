using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    public partial class CRevOperationResult
    {
        /// <summary>Adds the messages, in their order.</summary>
        public void append(IEnumerable<CRevResultMessage> messages)
        {
            AddRange(messages);
        }
    }
}
