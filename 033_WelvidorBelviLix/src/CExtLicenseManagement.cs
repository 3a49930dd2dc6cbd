/*
 * Runs the license management command by passing the add-in's main window handle to a native
 * routine.
 */
using System;
using Autodesk.Revit;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using Welvidor;
using Welvidor.BelviLix.Command;

using System.Windows.Forms;

namespace Welvidor.BelviLix
{
  /// <summary>
  /// Performs the License Management command
  /// </summary>
  [Transaction(TransactionMode.Manual)]
  [Journaling(JournalingMode.NoCommandData)]
  [CommandId(CommandId.LicenseManagement)]
  public partial class CExtLicenseManagement : IExternalCommand, IRevitCommand
  {

    unsafe public virtual bool Run()
    {
      IntPtr w = BelviLixforRevit.instance.WindowHandle;
      // The managed IntPtr is reinterpreted as a native HWND__ pointer, which is why Run is marked
      // unsafe.
      Module1.lfm((HWND__*)w.ToPointer());
      return true;
    }
  }
}
