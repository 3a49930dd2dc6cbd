using System;

namespace JaldeMex.EAP.Plugin.Views
{
    /// <summary>
    /// Enum of the types of message events that can occur
    /// Multiple values are useful for filtering log messages (Use '|' character to concat the values).
    /// </summary>
    [Flags]
    public enum MsgType
    {
        /// <summary>
        /// Values are single bits so they can be combined with '|' for filtering; a new member
        /// needs the next unused power of two, which would be 32.
        /// </summary>
        None = 0,

        /// <summary>A message with no type: shown without an icon.</summary>
        Plain = None,

        Warning = 2,

        Information = 4,

        Error = 8,

        /// <summary>
        /// for UI only...will actually be logged as information message
        /// </summary>
        Question = 16
    }
}
