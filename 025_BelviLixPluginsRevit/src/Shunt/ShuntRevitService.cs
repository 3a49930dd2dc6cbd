using BelviLix.Plugins.Services;

namespace BelviLix.Plugins.Revit.Shunt
{
    public class ShuntRevitService : ShuntService
    {
    }
}
