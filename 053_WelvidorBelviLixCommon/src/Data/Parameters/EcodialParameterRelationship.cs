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

        /// <summary>The target takes the source's value while it still has its default.</summary>
        public bool IsDataOverride => Type == RelationshipType.DataOverride;

        /// <summary>The target is an installation or reference method that the source decides.</summary>
        public bool IsInstallationMethodUpdate => Type == RelationshipType.InstallationMethodUpdate;

        /// <summary>The source selects a product; no value is changed.</summary>
        public bool IsProductSelection => Type == RelationshipType.ProductSelection;
    }
}
