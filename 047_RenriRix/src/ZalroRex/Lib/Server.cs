/*
 * Lists telemetry server environments; Production is the zero default.
 */
namespace ZalroRex.Lib
{
    public enum Server
    {
        Production = 0,
        QA = 1,
        Development = 2,
        Local = 3
    }
}
