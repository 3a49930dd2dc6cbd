namespace Welvidor.WPFAPI.Message
{
    /// <summary>
    /// Answers requests sent through <see cref="Messenger.TryRequest{TRequest, TResult}"/>.
    /// </summary>
    public interface IProvider<TResult, TRequest>
    {
        TResult Provide(TRequest request);
    }
}
