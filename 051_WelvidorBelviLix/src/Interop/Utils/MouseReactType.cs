// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Utils): managed code over the Revit API, written from its callers.
namespace Welvidor.BelviLix.Interop.Utils
{
    /// <summary>The mouse messages of the thread hook that a MagiMouseReact passes on.</summary>
    public enum MouseReactType
    {
        MouseMove
    }
}
