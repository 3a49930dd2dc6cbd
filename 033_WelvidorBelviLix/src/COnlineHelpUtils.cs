using Welvidor;

using Welvidor.BelviLix.Features.Common;

namespace Welvidor.BelviLix
{
  /// <summary>
  /// Class for BelviLix online help.
  /// </summary>
  public class COnlineHelpUtils
  {
  }
}
