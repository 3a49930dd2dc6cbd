// Namespaces that the files name in using directives but that hold no type this code base uses;
// declared here so that those directives resolve.
namespace BelviLix.Orders.User_workflow.Channel { }
namespace BelviLix.Plugins.ForMCC { }
namespace BelviLix.Plugins.Revit.ForMCC.Hood { }
namespace BelviLix.Plugins.Revit.ForMCC.Utility { }
namespace DalneNex.Connect.Common.Utilities { }
namespace DalneNex.Connect.Revit.SymeRel.Forms { }
namespace DalneNex.Connect.Revit.SymeRel.Managers { }
namespace DalneNex.Connect.Revit.Selection { }
