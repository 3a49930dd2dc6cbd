// BelviLix element and calculation layer (Welvidor.BelviLix): one piece of a merged value: a fixed text, or the value of a
// parameter of the element (or of its type), given by the parameter's identifier.
namespace Welvidor.BelviLix
{
    public class CRevParameterConfigItem
    {
        public string name { get; set; } = string.Empty;

        /// <summary>The fixed text; used when no source parameter is given.</summary>
        public string text { get; set; } = string.Empty;

        /// <summary>The identifier of the source parameter (a built-in parameter's name, a shared parameter's GUID or a parameter's name).</summary>
        public string sourceId { get; set; } = string.Empty;
    }
}
