/*
 * Edit modes for a map item: new, new copy or edit.
 */
namespace Welvidor.BelviLix.ViewModels
{
  public enum MapItemEditMode { New, NewCopy, Edit}
}
