/*
 * Hands the current document's dataset project and the add-in's main window handle to the native
 * Module1.kyn, then reports success.
 */
namespace Welvidor.BelviLix
{
    using Welvidor.BelviLix.Command;
    using System.Runtime.InteropServices;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.UI;

    [ARevDatasetDemand(false), CommandId(CommandId.ManageSymbols), Transaction(TransactionMode.Manual), Journaling(JournalingMode.NoCommandData), ARevIgnoreViewChecking(true)]
    public class CExtManageUserSymbol : CExtBaseCommand
    {
        [return: MarshalAs(UnmanagedType.U1)]
        private protected override bool performCommandTasks()
        {
            unsafe
            {
                // The project and window handle are cast to native pointer types, and any result
                // of the call is ignored, so true is returned regardless.
                global::Module1.kyn((global::CMrvProject*)CRevDocument.get(this.m_document).datasetProject(), (global::HWND__*)BelviLixforRevit.instance.WindowHandle.ToPointer());
            }
            return true;
        }
    }
}
