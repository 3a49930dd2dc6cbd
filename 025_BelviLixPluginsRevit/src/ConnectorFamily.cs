using System.Linq;
using Autodesk.Revit.DB;

namespace BelviLix.Plugins.Revit
{
    /// <summary>
    /// The connector families placed beside products (a drainage or water connection): one family
    /// per kind, named "Connector_" and the kind, loaded in the project.
    /// </summary>
    public static class ConnectorFamily
    {
        public enum ConnectorType
        {
            Sewer,
            ColdWater
        }

        public static string FamilyName(ConnectorType type) => "Connector_" + type;

        /// <summary>The type of the kind's connector family in the document, or null when it is not loaded.</summary>
        public static FamilySymbol Symbol(Document document, ConnectorType type)
        {
            return new FilteredElementCollector(document).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>()
                .FirstOrDefault(symbol => symbol.Family?.Name == FamilyName(type));
        }
    }
}
