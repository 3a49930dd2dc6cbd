// Namespaces of the BelviLix plug-ins that ProductSelectionBase imports and whose types no part holds
// (nothing in it names them): declared so that its using directives stand.
namespace BelviLix.Plugins.MagiUtils
{
}

namespace BelviLix.Plugins.Utils.RevitUtils
{
}

namespace BelviLix.Plugins.Utils.UnitConvert
{
}
