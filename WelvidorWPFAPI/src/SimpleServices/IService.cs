namespace Welvidor.WPFAPI.SimpleServices
{
    /// <summary>
    /// A service found by name through <see cref="ServiceProvider"/>; it answers a request.
    /// </summary>
    public interface IService
    {
        bool CanExecute(object request);

        object Execute(object request);
    }
}
