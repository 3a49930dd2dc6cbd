namespace BelviLix.Plugins.Services
{
    /// <summary>Platform side of the piping products (pumps).</summary>
    public abstract class PipingService
    {
    }
}
