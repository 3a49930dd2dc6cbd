namespace Welvidor.BelviLix.API.V5
{
    /// <summary>
    /// Access to project information (version 5: as version 4).
    /// </summary>
    public interface IProjectApi : V4.IProjectApi
    {
    }
}
