using System;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Unit.ForgeSupport;

namespace Welvidor.RevitCommonUtils
{
    /// <summary>
    /// Shared parameter definitions looked up by their Guid, and family parameter values written from text.
    /// </summary>
    public static class SharedParameterExtensions
    {
        /// <summary>The definition with the Guid in the group (any group when the group is missing), or null.</summary>
        public static ExternalDefinition GetParameterDefinition(this DefinitionFile file, string guid, string groupName)
        {
            if (file == null || !Guid.TryParse(guid, out var id))
                return null;

            var groups = file.Groups.Cast<DefinitionGroup>().ToList();
            var group = groups.FirstOrDefault(g => g.Name == groupName);
            return (group != null ? new[] { group } : groups.ToArray())
                .SelectMany(g => g.Definitions.OfType<ExternalDefinition>())
                .FirstOrDefault(d => d.GUID == id);
        }

        /// <summary>The definition's data type as the old type name ("Text", "Length", ...).</summary>
        public static string GetParameterType(this ExternalDefinition definition)
        {
            return FParameterType.GetName(definition.GetDataType());
        }

        /// <summary>
        /// Sets the parameter of the family's current type from text: a number for number and id
        /// parameters (invariant culture), the text itself for text parameters. False when the text
        /// does not convert.
        /// </summary>
        public static bool SetFamilyParameterValue(this FamilyParameter parameter, string value, Document familyDocument)
        {
            var manager = familyDocument.FamilyManager;
            switch (parameter.StorageType)
            {
                case StorageType.Double:
                    if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
                        return false;
                    manager.Set(parameter, number);
                    return true;
                case StorageType.Integer:
                    if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var integer))
                        return false;
                    manager.Set(parameter, integer);
                    return true;
                case StorageType.ElementId:
                    if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var id))
                        return false;
                    manager.Set(parameter, new ElementId(id));
                    return true;
                default:
                    manager.Set(parameter, value ?? string.Empty);
                    return true;
            }
        }
    }
}
