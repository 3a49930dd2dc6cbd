namespace Welvidor.WPFAPI.ViewModels
{
    /// <summary>
    /// Checks an input value; on failure gives the message to show.
    /// </summary>
    public delegate bool InputValidator<T>(T value, out string error);
}
