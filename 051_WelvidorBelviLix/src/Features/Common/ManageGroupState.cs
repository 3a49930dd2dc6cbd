/*
 * Steps of group management, from picking an element through to End.
 */
namespace Welvidor.BelviLix.Features.Common
{
  public enum ManageGroupState { PickElement, EditGroup, NewGroup, End}
}
