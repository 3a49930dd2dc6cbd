// BelviLix element and calculation layer (Welvidor.BelviLix): one value mapped onto a project parameter.
namespace Welvidor.BelviLix
{
    public partial class CRevParameterMappingItem
    {
        public CRevParameterMappingItem(ParameterMappings id, string paramRef)
        {
            this.id = id;
            this.paramRef = paramRef;
        }

        public ParameterMappings id { get; }

        /// <summary>The name of the project parameter the value is written to; empty when unmapped.</summary>
        public string paramRef { get; }
    }
}
