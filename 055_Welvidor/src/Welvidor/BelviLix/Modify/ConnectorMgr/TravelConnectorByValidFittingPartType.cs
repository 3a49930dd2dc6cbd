using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Modify.ConnectorMgr
{
    internal partial class TravelConnectorByValidFitting
    {
        /// <summary>The part type of the instance's family (Undefined when the family has none).</summary>
        private static PartType GetFamilySubType(FamilyInstance fi)
        {
            Parameter partType = fi.Symbol?.Family?.get_Parameter(BuiltInParameter.FAMILY_CONTENT_PART_TYPE);
            return partType == null ? PartType.Undefined : (PartType)partType.AsInteger();
        }
    }
}
