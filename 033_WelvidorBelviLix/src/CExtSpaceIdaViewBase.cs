/*
 * Abstract command base holding exePath and idmPath strings for the derived space IDA view
 * commands.
 */
namespace Welvidor.BelviLix
{
    public abstract class CExtSpaceIdaViewBase : CExtBaseCommand
    {
        protected string exePath;
        protected string idmPath;
    }
}
