/*
 * Defines an abstract product install command and three concrete subclasses for ventilation,
 * piping and electrical. All three carry identical attributes, including the same CeProductInstall
 * id, a dataset save demand and the product and class property arrays. They therefore differ only
 * by type and by the discipline each reports.
 */
using Autodesk.Revit.Attributes;
using Welvidor.BelviLix.Command;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
  namespace Install
  {
    /// <summary>
    /// Adds only the defaultDiscipline contract on top of CExtBaseCommand and cannot be run
    /// directly.
    /// </summary>
    public abstract class CExtProductInstall : CExtBaseCommand
    {
      public CExtProductInstall() { }
      /// <summary>
      /// Each concrete install command must supply its own view discipline here.
      /// </summary>
      protected abstract ViewDiscipline defaultDiscipline { get; }
    }

    [Autodesk.Revit.Attributes.Transaction(TransactionMode.Manual)]
    [Autodesk.Revit.Attributes.Journaling(JournalingMode.NoCommandData)]

    [CommandIdAttribute(CommandId.CeProductInstall)]
    [ARevDatasetDemand(true)]
    [ARevDatasetSaveDemand(true, 21351)]
    [ARevVirtualDbContentId(VirtualDataContentId.cdc_Common)]
    [ARevPropertyArray(PropertyArrayId.pai_ProductProducts, PropertyArrayId.pai_ProductClasses)]

    public partial class CExtVentilationProductInstall : CExtProductInstall
    {
      /// <summary>
      /// Revit creates external commands through a public parameterless constructor.
      /// </summary>
      public CExtVentilationProductInstall() { }
    }

    [Autodesk.Revit.Attributes.Transaction(TransactionMode.Manual)]
    [Autodesk.Revit.Attributes.Journaling(JournalingMode.NoCommandData)]
    [CommandIdAttribute(CommandId.CeProductInstall)]
    [ARevDatasetDemand(true)]
    [ARevDatasetSaveDemand(true, 21351)]
    [ARevVirtualDbContentId(VirtualDataContentId.cdc_Common)]
    [ARevPropertyArray(PropertyArrayId.pai_ProductProducts, PropertyArrayId.pai_ProductClasses)]

    public partial class CExtPipingProductInstall : CExtProductInstall
    {
      public CExtPipingProductInstall() { }
    }

    [Autodesk.Revit.Attributes.Transaction(TransactionMode.Manual)]
    [Autodesk.Revit.Attributes.Journaling(JournalingMode.NoCommandData)]

    [CommandIdAttribute(CommandId.CeProductInstall)]
    [ARevDatasetDemand(true)]
    [ARevDatasetSaveDemand(true, 21351)]
    [ARevVirtualDbContentId(VirtualDataContentId.cdc_Common)]
    [ARevPropertyArray(PropertyArrayId.pai_ProductProducts, PropertyArrayId.pai_ProductClasses)]

    public partial class CExtElectricalProductInstall : CExtProductInstall
    {
      public CExtElectricalProductInstall() { }
    }
  }
}
