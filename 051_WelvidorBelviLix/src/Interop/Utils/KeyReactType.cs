// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Utils): managed code over the Revit API, written from its callers.
namespace Welvidor.BelviLix.Interop.Utils
{
    /// <summary>The key transition on which a MagiKeyReact calls its handler.</summary>
    public enum KeyReactType
    {
        KeyUp
    }
}
