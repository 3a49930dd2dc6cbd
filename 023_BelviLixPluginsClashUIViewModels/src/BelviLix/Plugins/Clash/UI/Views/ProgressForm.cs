/*
 * Modeless WinForms progress windows for work that runs on the UI thread. The constructor shows
 * the form at once, and every update and abort check calls Application.DoEvents so the form
 * repaints and a Cancel click is processed between steps. The caller advances the bar with
 * Increment or IncrementToEnd, bumps the clash counters, and polls getAbortFlag to decide when to
 * stop; the form itself never stops the work. The two subclasses override ShowCounts so that their
 * counts label stays blank.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BelviLix.Plugins.Clash.UI.Views
{
    /// <summary>
    /// The progress of a clash test: a bar, the percentage in the caption's format, the hard and soft clashes
    /// found so far, and a cancel button that sets the abort flag.
    /// </summary>
    public class ProgressForm : Form
    {
        private readonly ProgressBar m_bar = new ProgressBar { Dock = DockStyle.Top, Height = 24 };
        private readonly Label m_text = new Label { Dock = DockStyle.Top, Height = 20, TextAlign = ContentAlignment.MiddleCenter };
        private readonly Label m_counts = new Label { Dock = DockStyle.Top, Height = 20 };
        private readonly string m_format;
        private bool m_usingPercent;
        private bool m_abort;
        private int m_hardClashes;
        private int m_softClashes;

        /// <summary>
        /// format is a composite format string with one {0} slot, and null falls back to the bare
        /// number; max becomes the bar's upper bound, while the minimum and the start value stay 0.
        /// </summary>
        public ProgressForm(string caption, string format, int max)
        {
            Text = caption;
            m_format = format;
            m_bar.Maximum = max;
            Size = new Size(360, 150);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            Button cancel = new Button { Text = "Cancel", Dock = DockStyle.Bottom };
            cancel.Click += (s, e) => m_abort = true;
            // Docked controls are laid out in reverse order of adding, so adding the bar last puts
            // it at the very top, with the value text and then the counts below it and Cancel at
            // the bottom.
            Controls.Add(cancel);
            Controls.Add(m_counts);
            Controls.Add(m_text);
            Controls.Add(m_bar);
            // This virtual call runs the subclass override before the subclass constructor body,
            // so an override must not rely on subclass fields being set.
            ShowCounts();
            // Shows the form modelessly and pumps messages once, so the window is painted before
            // the caller's loop starts.
            Show();
            Application.DoEvents();
        }

        public int Value => m_bar.Value;

        public int HardClashes => m_hardClashes;

        public int SoftClashes => m_softClashes;

        public void SetUsingPercent(bool usingPercent)
        {
            m_usingPercent = usingPercent;
            ShowValue();
        }

        public void Increment(int step)
        {
            // Clamps the value to 0..Maximum, so an overshoot or a negative step never throws;
            // e.g. with Maximum 50 and Value 45, a step of 10 gives 50.
            m_bar.Value = Math.Max(0, Math.Min(m_bar.Maximum, m_bar.Value + step));
            ShowValue();
        }

        public void IncrementToEnd()
        {
            // Adds exactly the remaining distance, so the bar always ends at Maximum.
            Increment(m_bar.Maximum - m_bar.Value);
        }

        public void IncrementHardClash()
        {
            m_hardClashes++;
            ShowCounts();
        }

        public void IncrementSoftClash()
        {
            m_softClashes++;
            ShowCounts();
        }

        public bool getAbortFlag()
        {
            // Pumps pending messages first, so a Cancel click queued since the last update has set
            // m_abort before it is read; once set, the flag never resets.
            Application.DoEvents();
            return m_abort;
        }

        protected virtual void ShowCounts()
        {
            m_counts.Text = "Hard: " + m_hardClashes + "  Soft: " + m_softClashes;
        }

        private void ShowValue()
        {
            // The percentage is truncated integer division: Value 33 of Maximum 200 shows 16.
            // Max(1, ...) prevents division by zero when Maximum is 0.
            int shown = m_usingPercent ? m_bar.Value * 100 / Math.Max(1, m_bar.Maximum) : m_bar.Value;
            m_text.Text = string.Format(m_format ?? "{0}", shown);
            Application.DoEvents();
        }
    }

    /// <summary>The progress of building the clash database (no clash counts).</summary>
    public class InitializeProgressForm : ProgressForm
    {
        public InitializeProgressForm(string caption, string format, int max) : base(caption, format, max) { }

        /// <summary>
        /// Keeps the counts label empty; the hard and soft counters still count if they are
        /// incremented.
        /// </summary>
        protected override void ShowCounts() { }
    }

    /// <summary>The progress of a clearance analysis (no clash counts).</summary>
    public class ClearanceProgressForm : ProgressForm
    {
        public ClearanceProgressForm(string caption, string format, int max) : base(caption, format, max) { }

        protected override void ShowCounts() { }
    }
}
