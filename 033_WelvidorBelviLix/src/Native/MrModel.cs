// The BelviLix native core's model settings (C++/CLI); its functions are in the native core's stand-in, stubs/BelviLixNative.
internal static unsafe class MrModel
{
    /// <summary>The folder of the product's shared design files.</summary>
    internal static CWsz serverPath() => new CWsz(NativeModule.serverPath());
}
