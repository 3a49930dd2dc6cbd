/*
 * Six independent boolean switches, all false on construction, choosing which manufacturer data,
 * names, URL links and JaldeMex data to remove or rename.
 */
namespace Welvidor.BelviLix
{
  public class CRevGeneralizerSettings
  {
    public CRevGeneralizerSettings() { }

    public bool removeManufacturerData { get; set; }
    public bool renameFamilyNames { get; set; }
    public bool renameTypeNames { get; set; }
    public bool removeAllManufacturerData { get; set; }
    public bool removeAllURLLinks { get; set; }
    public bool removeAllJaldeMexData { get; set; }
  }
}
