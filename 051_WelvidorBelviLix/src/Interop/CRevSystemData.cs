// BelviLix element and calculation layer (Welvidor.BelviLix): managed code over the Revit API, written from its callers.
namespace Welvidor.BelviLix
{
    /// <summary>An electrical or communication system of the dataset: its code and name.</summary>
    public class CRevSystemData
    {
        public string code { get; set; }

        public string name { get; set; }
    }
}
