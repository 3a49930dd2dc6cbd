namespace Welvidor.WPFAPI.Message
{
    /// <summary>
    /// Tells the recipients of type <typeparamref name="T"/> whether the sender is busy with them.
    /// </summary>
    public class InUseStateMessage<T> : MessageBase
    {
        public InUseStateMessage(object sender, bool inUseState) : base(sender)
        {
            InUseState = inUseState;
        }

        public bool InUseState { get; }
    }
}
