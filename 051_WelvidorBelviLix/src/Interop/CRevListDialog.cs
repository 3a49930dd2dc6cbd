// BelviLix element and calculation layer (Welvidor.BelviLix): a small modal window in which the user picks one text of a list.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Welvidor.BelviLix
{
    public static class CRevListDialog
    {
        /// <summary>The index of the text the user picks; -1 when the list is empty or the user cancels.</summary>
        public static int choose(IntPtr owner, string title, IList<string> texts)
        {
            if (texts == null || texts.Count == 0)
                return -1;
            using (var form = new Form { Text = title, Width = 360, Height = 320, StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false })
            {
                var list = new ListBox { Dock = DockStyle.Fill };
                foreach (var text in texts) list.Items.Add(text);
                list.SelectedIndex = 0;
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
                list.DoubleClick += (s, e) => form.DialogResult = DialogResult.OK;
                form.Controls.Add(list);
                form.Controls.Add(ok);
                form.Controls.Add(cancel);
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                var result = owner == IntPtr.Zero ? form.ShowDialog() : form.ShowDialog(new WindowWrapper(owner));
                return result == DialogResult.OK ? list.SelectedIndex : -1;
            }
        }
    }
}
