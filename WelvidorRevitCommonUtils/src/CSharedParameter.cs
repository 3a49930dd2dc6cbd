using Autodesk.Revit.DB;

namespace Welvidor.RevitCommonUtils
{
    /// <summary>
    /// A shared parameter of an element, found by its definition's GUID.
    /// </summary>
    public class CSharedParameter : CParameter
    {
        private readonly CSharedParamDef definition;

        public CSharedParameter(CSharedParamDef definition, Autodesk.Revit.DB.Element element)
            : base(element?.get_Parameter(definition.guid))
        {
            this.definition = definition;
        }

        public override CSharedParamDef magiDefinition => definition;
    }
}
