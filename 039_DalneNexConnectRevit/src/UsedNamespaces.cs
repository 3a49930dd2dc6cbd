// Namespaces that the files name in using directives but that hold no type this code base uses;
// declared here so that those directives resolve. (MCREV_API is the host add-in's API, named only
// in using directives.)
namespace MCREV_API { }
namespace MCREV_API.APIs { }
namespace MCREV_API.Models { }
namespace MeldaBex.MCCs.Entities { }
namespace BelviLix.Plugins.ForMCC { }
namespace BelviLix.Plugins.Revit.ForMCC { }
namespace BelviLix.Plugins.Properties { }
namespace BelviLix.Plugins.UI.Views { }
namespace BelviLix.Plugins.Views { }
namespace DalneNex.Connect.Common.HTTP.Requests { }
namespace DalneNex.Connect.Common.Logbook { }
namespace DalneNex.Connect.Common.SelectionTool { }
namespace DalneNex.Connect.Common.Handlers { }
namespace DalneNex.Connect.Common.Services { }
namespace DalneNex.Connect.Revit.UiLogic { }
namespace DalneNex.Connect.Revit.AutodeskWindows { }
namespace DalneNex.Connect.Revit.MCREVAPI { }
namespace DalneNex.Connect.Revit.UI { }
namespace DalneNex.Connect.Revit.Product.Ducts { }
namespace DalneNex.Connect.Revit.Product.Product.ClearanceVolume { }
namespace DalneNex.Connect.Revit.Product.VentilationCeiling.VentilationCeilingDevices { }
namespace Welvidor.Revit.ComponentData { }
namespace WelvidorRevitAPI.R2024 { }
