/// <summary>
/// Stage of the native C runtime's start-up in this module, as Module1.ip and ji read and reset it.
/// </summary>
internal enum __scrt_native_startup_state
{
    uninitialized,
    initializing,
    initialized
}
