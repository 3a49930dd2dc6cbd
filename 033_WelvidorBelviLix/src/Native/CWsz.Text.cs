// Layout of the BelviLix native core's CWsz (C++/CLI): a native text; its functions are in the native core's stand-in, stubs/BelviLixNative.
unsafe public partial struct CWsz
{
    internal CWsz(char* chars)
    {
        ptr = (long)chars;
    }

    /// <summary>The text's characters (UTF-16, zero-terminated).</summary>
    public char* chars => (char*)ptr;

    public string GetString() => ptr == 0 ? "" : new string(chars);
}
