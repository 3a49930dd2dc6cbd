/*
 * Interrupts for water device group management: None, Edit, Add or OpenSchedules.
 */
namespace Welvidor.BelviLix.ViewModels
{
  public enum WaterDeviceGroupManageInterupt { None, Edit, Add, OpenSchedules }
}
