/*
 * Holds a single fetching method, so its value is 0, which is also the default.
 */
namespace Welvidor.BelviLix.Features.Common
{
  public enum ParameterFetchingMethod
  {
    allCommonInstanceParametersWithDifferentValue
  }
}
