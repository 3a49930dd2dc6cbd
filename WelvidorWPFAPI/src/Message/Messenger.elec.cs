namespace Welvidor.WPFAPI.Message
{
    public partial class Messenger
    {
        /// <summary>Drops every registration for the message type, whoever the recipient.</summary>
        public void UnRegister<TMessage>()
        {
            lock (registrations)
            {
                registrations.RemoveAll(r => r.Item2 == typeof(TMessage));
            }
        }
    }
}
