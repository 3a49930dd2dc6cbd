/*
 * Ways a parameter name is identified, numbered 1 to 3 rather than from 0.
 */
namespace Welvidor.BelviLix.Features.Common
{
  public enum ParamNameType {DefaultParam = 1, SharedparamId = 2, BuiltInParameterId = 3}
}
