// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Utils): the add-in's messages to the user, shown through Revit's task dialog.
using Autodesk.Revit.UI;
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
