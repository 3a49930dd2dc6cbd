// BelviLix element and calculation layer (Welvidor.BelviLix): a small modal window in which the user confirms or edits one text.
using System;
using System.Windows.Forms;

namespace Welvidor.BelviLix
{
    public static class CRevTextDialog
    {
        /// <summary>False when the user cancels; the text is then left as it was.</summary>
        public static bool edit(IntPtr owner, string title, ref string text)
        {
            using (var form = new Form { Text = title, Width = 360, Height = 120, StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false })
            {
                var box = new TextBox { Dock = DockStyle.Top, Text = text ?? string.Empty };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
                form.Controls.Add(box);
                form.Controls.Add(ok);
                form.Controls.Add(cancel);
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                var result = owner == IntPtr.Zero ? form.ShowDialog() : form.ShowDialog(new WindowWrapper(owner));
                if (result != DialogResult.OK)
                    return false;
                text = box.Text;
                return true;
            }
        }
    }
}
