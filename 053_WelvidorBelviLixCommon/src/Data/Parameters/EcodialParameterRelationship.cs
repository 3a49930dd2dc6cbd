namespace Welvidor.BelviLix.Common.Data.Parameters
{
    /// <summary>
    /// A related Ecodial parameter, as listed in a parameter reference ("Name|Type").
    /// </summary>
    public class EcodialParameterRelationship
    {
        public EcodialParameterRelationship(string targetParameter, RelationshipType type)
        {
            TargetParameter = targetParameter;
            Type = type;
        }

        public string TargetParameter { get; private set; }

        public RelationshipType Type { get; private set; }
    }
}
