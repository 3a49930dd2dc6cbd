/*
 * Shows a fixed-size, centred dialog that reads AboutAppBox.Info once, in the constructor. Later
 * changes to Info reach only boxes created afterwards.
 */
using System.Windows.Forms;
using RenriRix.Data;

namespace RenriRix.Forms
{
    /// <summary>
    /// The about box: title, version, product, copyright, company and description of the host.
    /// </summary>
    public class AboutAppBox : Form
    {
        public static AboutAppInfo Info { get; set; } = new AboutAppInfo();

        public AboutAppBox()
        {
            // Info can be set to null from outside, so an empty AboutAppInfo stands in and every
            // text is then blank.
            var info = Info ?? new AboutAppInfo();
            Text = info.AssemblyTitle;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            Width = 420;
            Height = 240;
            var label = new Label
            {
                Dock = DockStyle.Fill,
                Padding = new Padding(12),
                Text = string.Join("\n", info.AssemblyProduct, info.AssemblyVersion, info.AssemblyCopyright, info.AssemblyCompany, "", info.AssemblyDescription),
            };
            Controls.Add(label);
        }
    }
}
