// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.Notifying
{
    using System;

    /// <summary>A message raised while a use case runs, tied to a component when it has one.</summary>
    public class LocalizedMessage
    {
        public LocalizedMessage(string identifier, MessageCriticity criticity, MessageType type, string text, Guid componentId)
        {
            Identifier = identifier; Criticity = criticity; MessageType = type; Text = text; SizedElectricalNetworkComponentID = componentId;
        }
        public string Identifier { get; }
        public MessageCriticity Criticity { get; }
        public MessageType MessageType { get; }
        public object Text { get; }
        public Guid SizedElectricalNetworkComponentID { get; }
    }
}
