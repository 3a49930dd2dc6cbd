// Namespaces that 025's files import and whose types no part holds (nothing in the files names
// them): declared so that their using directives stand.
namespace BelviLix.Plugins.Applications.Spaces
{
}

namespace BelviLix.Plugins.Applications.Common
{
}

namespace BelviLix.Plugins.Extensions
{
}

namespace BelviLix.Plugins.Models.Configurations
{
}

namespace BelviLix.Plugins.Exceptions
{
}

namespace BelviLix.Plugins.Revit.PluginState
{
}

namespace Welvidor.RevitCommonUtils.ParameterUtils
{
}

namespace Welvidor.RevitAPI.Document
{
}

namespace BelviLix.Plugins.Application.Names
{
    /// <summary>Names of the plug-ins' extensible storage (imported statically by the ventilation application; no name is read).</summary>
    public static class ExtensibleStorageNames
    {
    }
}
