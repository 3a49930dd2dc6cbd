namespace Welvidor.WPFAPI.Message
{
    /// <summary>
    /// A message sent through the <see cref="Messenger"/>; knows who sent it.
    /// </summary>
    public class MessageBase
    {
        public MessageBase(object sender)
        {
            Sender = sender;
        }

        public object Sender { get; }
    }
}
