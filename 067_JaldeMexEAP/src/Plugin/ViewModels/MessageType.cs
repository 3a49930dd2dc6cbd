/*
 * Lists message kinds with fixed values; Error is zero, so an unset value reads as Error.
 */
namespace JaldeMex.EAP.Plugin.ViewModels
{
    public enum MessageType
    {
        Error = 0x0,
        Info = 0x1,
        Warning = 0x2,
        Question = 0x3
    }
}
