namespace BelviLix.Plugins.Models
{
    public class KeyValueItem
    {
    }
}
