// BelviLix element and calculation layer (Welvidor.BelviLix): the elements a parameter merge configuration writes to: a category and a part class (0: any).
namespace Welvidor.BelviLix
{
    public class CRevParameterConfigTarget
    {
        /// <summary>The built-in category's number.</summary>
        public int category { get; set; }

        public int partClass { get; set; }
    }
}
