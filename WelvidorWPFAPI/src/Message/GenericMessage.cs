namespace Welvidor.WPFAPI.Message
{
    /// <summary>
    /// A message carrying one value.
    /// </summary>
    public class GenericMessage<T> : MessageBase
    {
        public GenericMessage(object sender, T content) : base(sender)
        {
            Content = content;
        }

        public T Content { get; }
    }
}
