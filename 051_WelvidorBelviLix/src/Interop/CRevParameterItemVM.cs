// BelviLix element and calculation layer (Welvidor.BelviLix): managed code over the Revit API, written from its callers.
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Parameter;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// A parameter in a parameter list: its name (Text1), the identifier that parameter maps
    /// store, and the Revit parameter where there is one.
    /// </summary>
    public class CRevParameterItemVM : SimpleItemVM, IParameter
    {
        private CRevParameterItemVM(string name, string identifier, Parameter parameter) : base(name)
        {
            IdentifierString = identifier;
            Parameter = parameter;
        }

        public string Name => Text1;

        public string IdentifierString { get; }

        public Parameter Parameter { get; }

        public static CRevParameterItemVM create(string identifier, Parameter parameter)
        {
            return new CRevParameterItemVM(parameter?.Definition?.Name ?? identifier, identifier, parameter);
        }

        public static CRevParameterItemVM create(IParameter identifier, Parameter parameter)
        {
            return new CRevParameterItemVM(identifier.Name, identifier.IdentifierString, parameter);
        }

        public static CRevParameterItemVM create(IParameter identifier)
        {
            return create(identifier, null);
        }
    }
}
