// Namespaces that the files name in using directives but that hold no type this code base uses;
// declared here so that those directives resolve.
namespace BelviLix.Plugins.ForMCC { }
namespace BelviLix.Plugins.Revit.ForMCC { }
namespace BelviLix.Plugins.Revit.Updater.Sendback { }
namespace DalneNex.Connect.Common.Enum { }
namespace DalneNex.Connect.Json.Data { }
namespace DalneNex.Connect.MCC { }
