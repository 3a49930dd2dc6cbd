using BelviLix.Plugins.Services;

namespace BelviLix.Plugins.Revit.Piping
{
    public class PipingRevitService : PipingService
    {
    }
}
