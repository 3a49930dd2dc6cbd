namespace Welvidor.BelviLix.API.V4
{
    /// <summary>
    /// Access to project information (version 4: as version 3).
    /// </summary>
    public interface IProjectApi : V3.IProjectApi
    {
    }
}
