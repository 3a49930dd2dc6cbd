// BelviLix element and calculation layer (Welvidor.BelviLix): the descriptions of the product types, for the description tool.
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public class CRevDescriptionValueProvider : CRevTypeValueProvider
    {
        public static CRevDescriptionValueProvider instance { get; } = new CRevDescriptionValueProvider();

        protected override string read(ElementType type) => type.get_Parameter(BuiltInParameter.ALL_MODEL_DESCRIPTION)?.AsString();
    }
}
