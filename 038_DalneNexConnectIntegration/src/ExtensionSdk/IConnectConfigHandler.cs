namespace DalneNex.Connect.Extension.Internal.Interfaces
{
    /// <summary>
    /// Connect's settings that extensions may read.
    /// </summary>
    public interface IConnectConfigHandler
    {
        string TempPath { get; }
        string DialogTitle { get; }
        string BelviLixUserIDHash { get; }
    }
}
