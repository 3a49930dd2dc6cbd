/// <summary>
/// The native C runtime's start-up state, as the module tracks it.
/// </summary>
internal enum __scrt_native_startup_state
{
    uninitialized,
    initializing,
    initialized
}
