/*
 * Sheet naming options that carry fixed, explicit values rather than sequential ones.
 */
namespace Welvidor.BelviLix.ViewModels
{
  public enum SheetNamingOptions
  {
    PanelCode = 74822,
    PageNumber = 74823,
    NotDefined = 42020
  }
}
