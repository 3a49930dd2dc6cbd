/*
 * Outcome of an import, with Ok as 0 and the other outcomes above it.
 */
namespace Welvidor.BelviLix.Features.Common
{
    public enum ImportResult {
        Ok = 0,
        UserCanceled = 1,
        ImportFailed = 2
    }
}
