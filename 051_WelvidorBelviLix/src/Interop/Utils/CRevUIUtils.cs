// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Utils): the add-in's messages to the user, shown through Revit's task dialog.
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Common.Utility.IO;
using XATRULIB;

namespace Welvidor.BelviLix.Interop.Utils
{
    public static class CRevUIUtils
    {
        private const string Title = "BelviLix";

        /// <summary>Shows an error with the text of the id (the default text when the id has none).</summary>
        public static void errMsg(int id, string defaultText)
        {
            TaskDialog.Show(Title, CRevString.localStr(id, defaultText));
        }

        public static void errMsg(CommonTxtId id, string text) => errMsg((int)id, text);

        /// <summary>Shows the text of a result message, localized by its code.</summary>
        public static void errMsg(CRevResultMessage message) => errMsg(message.code, message.message);

        /// <summary>Shows an error over the owner window; Revit's task dialog keeps its own owner, so the handle is not needed.</summary>
        public static void errMsg(System.IntPtr owner, int id, string defaultText) => errMsg(id, defaultText);

        /// <summary>Tells the user what keeps a file from being read or written; nothing when the file is fine.</summary>
        public static void GetFileStatus(FileStatus status)
        {
            switch (status)
            {
                case FileStatus.Success: return;
                case FileStatus.ReadOnly: errMsg(0, "The file is read-only."); return;
                case FileStatus.Locked: errMsg(0, "The file is in use by another program."); return;
                case FileStatus.AccesNotAuthorized: errMsg(0, "You have no access to the file."); return;
                case FileStatus.LocationInaccessible: errMsg(0, "The file's folder cannot be reached."); return;
                default: errMsg(0, "The file cannot be used."); return;
            }
        }

        /// <summary>Asks a yes/no question; true for yes.</summary>
        public static bool yesNoMsg(int id, string defaultText)
            => TaskDialog.Show(Title, CRevString.localStr(id, defaultText), TaskDialogCommonButtons.Yes | TaskDialogCommonButtons.No) == TaskDialogResult.Yes;

        public static bool yesNoMsg(CommonTxtId id, string text) => yesNoMsg((int)id, text);

        /// <summary>Asks a yes/no/cancel question; the answer is one of XATRULIB.Constants' IDYES, IDNO, IDCANCEL.</summary>
        public static int yesNoCancelMsg(int id, string defaultText)
        {
            var answer = TaskDialog.Show(Title, CRevString.localStr(id, defaultText), TaskDialogCommonButtons.Yes | TaskDialogCommonButtons.No | TaskDialogCommonButtons.Cancel);
            return answer == TaskDialogResult.Yes ? Constants.IDYES : answer == TaskDialogResult.No ? Constants.IDNO : Constants.IDCANCEL;
        }
    }
}
