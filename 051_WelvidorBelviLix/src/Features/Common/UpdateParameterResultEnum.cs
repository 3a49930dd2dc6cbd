/*
 * Result of a parameter update, numbered from 1, so 0 matches no member.
 */
namespace Welvidor.BelviLix.Features.Common
{
  public enum UpdateParameterResultEnum
  {
    Updated = 1,
    NoAccess = 2,
    OtherFailure = 3
  }
}
