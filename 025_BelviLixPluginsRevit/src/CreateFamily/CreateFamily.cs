namespace BelviLix.Plugins.Revit.CreateFamily
{
    public class CreateFamily
    {
    }
}
