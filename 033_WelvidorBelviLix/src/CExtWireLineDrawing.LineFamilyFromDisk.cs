using Autodesk.Revit.DB;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
  public partial class CExtWireLineDrawing
  {
    /// <summary>
    /// Loads the wire line family shipped in the content folder's Design folder into the document,
    /// for a model that holds no wire line family yet; null when the file is missing or holds no
    /// detail family.
    /// </summary>
    protected override Family loadLineFamilyFromDisk()
    {
      string rfaPath = CRevAppUtils.contentFolder() + "\\Design\\MC Wire Line.rfa";
      using (var transaction = new Transaction(m_document, "Load wire line family"))
      {
        transaction.Start();
        Family family = StaticUtils.loadFamilyFromDisk(m_document, BuiltInCategory.OST_DetailComponents, rfaPath);
        if (family == null)
        {
          transaction.RollBack();
          return null;
        }
        transaction.Commit();
        return family;
      }
    }
  }
}
