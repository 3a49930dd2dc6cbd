namespace BelviLix.Plugins.Revit
{
    public class ConnectorCreator
    {
    }
}
