using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Where the environment manager reports why a command can't run: by default in a dialog.
    /// </summary>
    public class CRevMsgHandler
    {
        /// <summary>False for a handler that only collects its messages.</summary>
        public virtual bool showsDialogs => true;

        public virtual void addMessage(int id, string text)
        {
            TaskDialog.Show("BelviLix", text);
        }
    }
}
