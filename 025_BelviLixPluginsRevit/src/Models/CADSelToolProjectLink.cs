namespace BelviLix.Plugins.Models
{
    public class CADSelToolProjectLink
    {
    }
}
