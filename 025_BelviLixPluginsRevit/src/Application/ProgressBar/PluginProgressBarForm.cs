using System.Drawing;
using System.Windows.Forms;

namespace BelviLix.Plugins.Application.ProgressBar
{
    /// <summary>A small busy window with a running progress bar, shown while a family is built.</summary>
    public class PluginProgressBarForm : Form
    {
        public PluginProgressBarForm(string title, string text)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(320, 70);
            ControlBox = false;
            Controls.Add(new Label { Text = text, Location = new Point(10, 8), AutoSize = true });
            Controls.Add(new System.Windows.Forms.ProgressBar { Style = ProgressBarStyle.Marquee, Location = new Point(10, 32), Size = new Size(300, 22) });
        }
    }
}
