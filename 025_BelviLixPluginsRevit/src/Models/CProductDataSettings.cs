namespace BelviLix.Plugins.Models
{
    public class CProductDataSettings
    {
    }
}
