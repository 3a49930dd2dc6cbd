/*
 * Modal dialog for choosing a type from a tree. OK is enabled only once the selected node has a
 * parent.
 */
using Welvidor.BelviLix.GUI.Interfaces.Markers;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.GUI.ViewModels
{
  public class CRevDomesticWaterGroupTypesVM : ModalDlgVM, IRevDomesticWaterGroupTypesDlgVM
  {
    public CRevDomesticWaterGroupTypesVM( string tittle, TreeVM tree )
    {
      Tittle = tittle;
      TypeTree = tree;
    }

    public TreeVM TypeTree { get; private set; }

    protected override bool CanExecuteOKCloseCOmmand()
    {
      // The null-conditional chain yields false for a missing tree, for no selection, or for a
      // top-level item whose Parent is null.
      return TypeTree?.SelectedItem?.Parent != null;
    }
  }
}
