// BelviLix element and calculation layer (Welvidor.BelviLix): thrown when an operation on a cable packet can't be done; it names the elements in conflict.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welvidor.BelviLix
{
    public class ERevCablePacketInvalidOperationException : InvalidOperationException
    {
        public ERevCablePacketInvalidOperationException(string message, int messageCode, IEnumerable<long> elementIds)
            : base(elementIds == null || !elementIds.Any() ? message : message + " (" + string.Join(", ", elementIds) + ")")
        {
            MessageWithoutElementIds = message;
            messageWithoutElementIdsCode = messageCode;
            this.elementIds = elementIds?.ToList();
        }

        /// <summary>The text of the fault, without the ids of the elements.</summary>
        public string MessageWithoutElementIds { get; }

        public int messageWithoutElementIdsCode { get; }

        /// <summary>The ids of the elements in conflict.</summary>
        public List<long> elementIds { get; }
    }
}
