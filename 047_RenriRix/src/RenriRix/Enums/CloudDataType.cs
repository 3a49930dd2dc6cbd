/*
 * Selects whether cloud data covers variants, products or both.
 */
namespace RenriRix.Enums
{
  public enum CloudDataType
  {
    Variant = 0,
    Product = 1,
    Both = 2
  }
}
