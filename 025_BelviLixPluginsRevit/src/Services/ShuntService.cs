namespace BelviLix.Plugins.Services
{
    /// <summary>Platform side of the shunt application.</summary>
    public abstract class ShuntService
    {
    }
}
