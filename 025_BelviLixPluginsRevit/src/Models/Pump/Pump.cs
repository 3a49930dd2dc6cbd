namespace BelviLix.Plugins.Models.Pump
{
    public class Pump
    {
    }
}
