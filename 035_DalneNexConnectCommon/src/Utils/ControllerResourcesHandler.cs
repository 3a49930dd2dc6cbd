using RenriRix.Enums;
using RenriRix.Handlers;

namespace DalneNex.Connect.Common.Utils
{
    /// <summary>
    /// Texts of the controller's resources that Connect shows.
    /// </summary>
    public static class ControllerResourcesHandler
    {
        public static string GetInsertCancelled(bool localized) =>
            ResourceHandler.GetTextResource(ResourceCode.InfoInsertCancelled, localized);
    }
}
