namespace BelviLix.Plugins.Revit
{
    public class RevitParameterSet
    {
    }
}
