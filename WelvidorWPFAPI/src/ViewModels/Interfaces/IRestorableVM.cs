namespace Welvidor.WPFAPI.ViewModels.Interfaces
{
    /// <summary>
    /// A view model whose [RestorableProperty] values are kept in the user's configuration.
    /// </summary>
    public interface IRestorableVM
    {
        /// <summary>Version of the stored values; a stored state of another version is not restored.</summary>
        string RestorableUserConfigVersion { get; }
    }
}
