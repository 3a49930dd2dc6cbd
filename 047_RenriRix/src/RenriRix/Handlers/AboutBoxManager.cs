using RenriRix.Forms;

namespace RenriRix.Handlers
{
    /// <summary>
    /// Shows the about box over the controller's window.
    /// </summary>
    public static class AboutBoxManager
    {
        public static void ShowAboutDialogFromFrame()
        {
            using (var box = new AboutAppBox())
                box.ShowDialog();
        }
    }
}
