using Welvidor.BelviLix.Common.Data;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
  /// <summary>
  /// A class that defines methods in a linkable space
  /// </summary>
  class CRevLinkingRvt : ILinkableApplication
  {
  }
}
