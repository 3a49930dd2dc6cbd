using System;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Parameter;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    public partial class ParameterReference
    {
        /// <summary>
        /// The reference of a model's parameter: a built-in one by its id, a shared one by its
        /// GUID, each with its name and whether it is an instance parameter.
        /// </summary>
        public static ParameterReference FromRevitParameter(Autodesk.Revit.DB.Parameter parameter)
        {
            var builtIn = (parameter.Definition as InternalDefinition)?.BuiltInParameter ?? BuiltInParameter.INVALID;
            return new ParameterReference
            {
                Id = builtIn == BuiltInParameter.INVALID ? 0 : (int)builtIn,
                Name = parameter.Definition.Name,
                IsInstance = !(parameter.Element is ElementType),
                IsShared = parameter.IsShared,
                GuidStr = parameter.IsShared ? parameter.GUID.ToString() : null,
            };
        }

        /// <summary>The reference of a named parameter: shared when its identifier is a GUID.</summary>
        public static ParameterReference FromParameter(IParameter parameter)
        {
            bool shared = Guid.TryParse(parameter.IdentifierString, out _);
            return new ParameterReference
            {
                Name = parameter.Name,
                IsInstance = true,
                IsShared = shared,
                GuidStr = shared ? parameter.IdentifierString : null,
            };
        }
    }
}
