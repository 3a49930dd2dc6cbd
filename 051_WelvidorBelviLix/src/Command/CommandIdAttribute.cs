using System;

namespace Welvidor.BelviLix.Command
{
    /// <summary>
    /// CommandId is a unique key associated with commands. 
    /// Id is required for all the commands.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class CommandIdAttribute : Attribute
    {
        /// <summary>
        /// Marks a command class with the id its telemetry is logged under.
        /// </summary>
        public CommandIdAttribute(CommandId id)
        {
            CommandId = id;
        }

        public CommandIdAttribute(int id)
            : this((CommandId)id)
        {
        }

        public CommandId CommandId { get; set; }
    }    
}
