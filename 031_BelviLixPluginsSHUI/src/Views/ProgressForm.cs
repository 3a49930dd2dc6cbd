// Own view: the support-hanger commands' progress window (caption, a bar counted in units, an optional time estimate, and an abort button).
using System;
using System.Drawing;
using System.Windows.Forms;
using BrabeRex;

namespace BelviLix.Plugins.SH.UI.Views
{
    /// <summary>
    /// A non-modal progress window: the constructor shows it at once, each Increment moves the bar
    /// and rewrites the count text, and callers poll getAbortFlag between steps to learn whether
    /// Cancel was pressed.
    /// </summary>
    public class ProgressForm : Form, IProgressBase
    {
        private readonly ProgressBar m_bar = new ProgressBar { Dock = DockStyle.Top, Height = 24 };
        private readonly Label m_text = new Label { Dock = DockStyle.Top, Height = 20, TextAlign = ContentAlignment.MiddleCenter };
        private readonly Label m_estimate = new Label { Dock = DockStyle.Top, Height = 20 };
        private readonly Button m_abortButton = new Button { Text = "Cancel", Dock = DockStyle.Bottom };
        private readonly string m_unitText;
        private bool m_abort;

        public ProgressForm(string caption, string unitText, int max) : this(caption, unitText, max, null) { }

        public ProgressForm(string caption, string unitText, int max, string estimateText)
        {
            Text = caption;
            m_unitText = unitText;
            // Negative maxima become zero; with Maximum 0 the bar stays empty and the text reads
            // "0 / 0" plus the unit.
            m_bar.Maximum = Math.Max(0, max);
            Size = new Size(360, 130);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            m_abortButton.Click += (s, e) => m_abort = true;
            Controls.Add(m_abortButton);
            m_estimate.Text = estimateText;
            m_estimate.Visible = !string.IsNullOrEmpty(estimateText);
            Controls.Add(m_estimate);
            Controls.Add(m_text);
            Controls.Add(m_bar);
            ShowValue();
            // Show does not block, so the constructor returns with the window open; DoEvents lets
            // it paint before the caller's work begins.
            Show();
            Application.DoEvents();
        }

        public int Value => m_bar.Value;

        public void Increment() => Increment(1);

        public void Increment(int step)
        {
            // Clamps to 0..Maximum: value 9, maximum 10 and step 5 give 10; a negative step moves
            // the bar back.
            m_bar.Value = Math.Max(0, Math.Min(m_bar.Maximum, m_bar.Value + step));
            ShowValue();
        }

        /// <summary>One more unit done, with the time estimate shown anew.</summary>
        public void Increment(string estimateText)
        {
            m_estimate.Text = estimateText;
            m_estimate.Visible = !string.IsNullOrEmpty(estimateText);
            Increment(1);
        }

        /// <summary>
        /// Adds the remaining gap in one step: value 3 of 10 adds 7.
        /// </summary>
        public void IncrementToEnd() => Increment(m_bar.Maximum - m_bar.Value);

        public void HideAbortButton() => m_abortButton.Visible = false;

        /// <summary>
        /// Pumps pending messages first so a queued Cancel click is seen; nothing resets the flag
        /// once it is set.
        /// </summary>
        public bool getAbortFlag()
        {
            Application.DoEvents();
            return m_abort;
        }

        private void ShowValue()
        {
            m_text.Text = m_bar.Value + " / " + m_bar.Maximum + " " + m_unitText;
            Application.DoEvents();
        }
    }
}
