using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix
{
  public partial class CExtFindAndReplace
  {
    /// <summary>The product categories whose families can be found and replaced.</summary>
    private protected override List<BuiltInCategory> prductCategories =>
      m_supportedCats ?? (m_supportedCats = CExtProjectProductCategories.products());

    /// <summary>One factory per run, accepting the command's part types.</summary>
    private protected override CRevProjectProductItemFactory projectProductItemFactory =>
      m_factory ?? (m_factory = new CRevFRProjectProductItemFactory(m_document, partTypes));

    private protected override string transactionName => CRevString.localStr(32010, "Find and replace");

    /// <summary>Once the preview has loaded, its view is kept for zooming to the elements found.</summary>
    private void onPreviewCtrlLoaded(object sender, System.Windows.RoutedEventArgs e)
    {
      m_previewView = (sender as Autodesk.Revit.UI.PreviewControl)?.UIView;
    }

    /// <summary>Shows the find and replace dialog over the command's view model.</summary>
    private protected override bool showDialog()
    {
      if (m_dlgVM == null)
        m_dlgVM = new CRevFindAndReplaceVM();
      return WindowManager.Instance.ShowWindow(new FindAndReplaceWindow(), m_dlgVM, m_VmId, true);
    }
  }
}
