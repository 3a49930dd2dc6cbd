namespace Welvidor.WPFAPI.Message
{
    /// <summary>
    /// Marks a class that registers with the <see cref="Messenger"/> to receive messages.
    /// </summary>
    public interface IMessageTarget
    {
    }
}
