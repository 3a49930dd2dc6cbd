/*
 * Modal Windows Forms dialog with a message label, a progress bar and an optional cancel button,
 * driven entirely by polling a shared Data object. Init lays out the controls and starts a 100 ms
 * timer. Each tick copies the latest DataIn into the controls, signals the owner once that the
 * dialog is running, and closes the dialog when ShouldClose is set. Cancel clicks and closing are
 * reported back through DataOut.
 */
using System;
using System.Windows.Forms;
using Label = System.Windows.Forms.Label;

namespace Welvidor.BelviLix.Common.Utility.UI.ProgressBar
{
    public class ProgressBarDlg : Form
    {
        private readonly Config config;
        private readonly Data data;
        private readonly System.Action<object> onDialogStarted;

        private Label message;
        private System.Windows.Forms.ProgressBar progressBar;
        private Button cancelButton;
        private Timer updateTimer;

        private bool initDone;
        private string cancelButtonText;

        public ProgressBarDlg(Config config, Data data, System.Action<object> onDialogStarted)
        {
            if (config == null)
            {
                throw new ArgumentException("config is null");
            }

            if (data == null)
            {
                throw new ArgumentException("data is null");
            }

            if (onDialogStarted == null)
            {
                throw new ArgumentException("onDialogStarted is null");
            }

            // Follows the same range rule as Data.SetData: min equal to max is valid and means an
            // indeterminate bar.
            if (config.MinValue > config.MaxValue)
            {
                throw new ArgumentException("Invalid range (min value, max value)");
            }

            this.config = config;
            this.data = data;
            this.onDialogStarted = onDialogStarted;
            this.initDone = false;
        }


        public string CancelButtonText
        {
            get => cancelButtonText;
            set => cancelButtonText = value;
        }

        protected override CreateParams CreateParams
        {
            get
            {
                var baseParams = base.CreateParams;

                // Adds one extended style bit to the default window creation parameters and keeps
                // all other defaults.
                baseParams.ExStyle |= 0x00000004;

                return baseParams;
            }
        }

        /// <summary>
        /// Must run before ShowDialog, because UpdateDialog uses the controls that InitDialog
        /// creates.
        /// </summary>
        public void Init()
        {
            InitDialog();
            UpdateDialog();
        }

        protected virtual void InitDialog()
        {
            this.SuspendLayout();

            var dataIn = data.DataIn;
            // All sizes come from the font height. With a height of 16, half is 8 and step is 16,
            // so the label sits at (8, 16) with size 480 by 32 and the bar starts at y 56. The
            // cancel button is 96 wide at x 392, y 104.
            var half = Font.Height / 2;
            var step = Font.Height;

            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ShowInTaskbar = false;
            // Without a control box the dialog has no title-bar close button; it closes through
            // the cancel button or the ShouldClose flag.
            ControlBox = false;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            StartPosition = FormStartPosition.CenterScreen;

            message = new Label();
            message.Location = new System.Drawing.Point(half, half * 2);
            message.Size = new System.Drawing.Size(step * 30, step * 2);
            message.Parent = this;

            progressBar = new System.Windows.Forms.ProgressBar();

            // The style is chosen once from Config; a later range change through Data does not
            // switch between marquee and continuous.
            if (IsIndeterminate())
            {
                progressBar.Style = ProgressBarStyle.Marquee;
                progressBar.MarqueeAnimationSpeed = 50;
            }
            else
            {
                progressBar.Style = ProgressBarStyle.Continuous;
                progressBar.Minimum = dataIn.MinValue;
                progressBar.Maximum = dataIn.MaxValue;
                // The bar starts at the minimum, and UpdateDialog moves it to the clamped current
                // value right after.
                progressBar.Value = dataIn.MinValue;
                progressBar.Step = 1;
            }

            progressBar.Location = new System.Drawing.Point(half, message.Bottom + half);
            progressBar.Size = new System.Drawing.Size(step * 30, step * 2);
            progressBar.Parent = this;

            cancelButton = null;

            if (config.CanCancel)
            {
                cancelButton = new Button();
                cancelButton.Text = CancelButtonText ?? "Cancel";
                cancelButton.Location = new System.Drawing.Point(progressBar.Right - step * 6, progressBar.Bottom + half * 2);
                cancelButton.Size = new System.Drawing.Size(step * 6, step * 2);
                cancelButton.Parent = this;

                // Making it the form's CancelButton lets the Esc key trigger the same click
                // handler.
                this.CancelButton = cancelButton;
                cancelButton.Click += OnClickCancel;
            }

            // A Windows Forms timer ticks on this dialog's UI thread, so its handler can touch
            // controls directly. Ticks arrive only while ShowDialog runs its message loop.
            this.updateTimer = new Timer();
            this.updateTimer.Interval = 100;
            this.updateTimer.Tick += OnUpdateTimer;
            this.updateTimer.Start();

            this.ResumeLayout();
        }

        protected virtual void CloseDialog()
        {
            updateTimer.Stop();
        }

        protected virtual void UpdateDialog()
        {
            var dataIn = data.DataIn;

            // Controls are assigned only when the text differs, so ticks with unchanged data leave
            // them alone.
            if (Text == null || string.Compare(Text, dataIn.Title, System.StringComparison.CurrentCulture) != 0)
            {
                Text = dataIn.Title;
            }

            if (message.Text == null || string.Compare(message.Text, dataIn.Message, System.StringComparison.CurrentCulture) != 0)
            {
                message.Text = dataIn.Message;
            }

            // Indeterminate bars ignore both range and value.
            if (!IsIndeterminate())
            {
                // After a range change the value is reset to the new minimum, and the clamp below
                // then sets the actual value.
                if (progressBar.Minimum != dataIn.MinValue || progressBar.Maximum != dataIn.MaxValue)
                {
                    progressBar.Minimum = dataIn.MinValue;
                    progressBar.Maximum = dataIn.MaxValue;
                    progressBar.Value = dataIn.MinValue;
                }

                // Setting ProgressBar.Value outside Minimum..Maximum throws, so the value is
                // clamped first: with range 0..100, a current of 150 shows 100 and -5 shows 0.
                int newValue = ClampValue(dataIn.Current, dataIn.MinValue, dataIn.MaxValue);

                if (progressBar.Value != newValue)
                {
                    progressBar.Value = newValue;
                }
            }
        }

        /// <summary>
        /// Records the cancel for the owner's IsCancel; setting DialogResult then closes the modal
        /// dialog.
        /// </summary>
        protected void OnClickCancel(object sender, EventArgs e)
        {
            data.SetIsCancel(true);
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Controls are refreshed before the first-tick start signal releases
        /// ProgressBarBase.Start, so the owner resumes only after the dialog already shows current
        /// data.
        /// </summary>
        protected void OnUpdateTimer(object sender, EventArgs e)
        {
            UpdateDialog();

            if (initDone == false)
            {
                onDialogStarted.Invoke(this);
                initDone = true;
            }

            // Setting DialogResult on a modal form closes it, which ends ShowDialog and lets the
            // dialog thread finish.
            if (data.GetShouldClose())
            {
                DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Runs for every way of closing; it stops the timer and reports IsClosed to the owner.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            CloseDialog();
            data.SetIsClosed(true);
        }

        /// <summary>
        /// Uses Config rather than DataIn, so the mode stays fixed for the dialog's lifetime. Start
        /// with min 0 and max 0 gives a marquee bar.
        /// </summary>
        protected bool IsIndeterminate()
        {
            return config.MinValue == config.MaxValue;
        }

        /// <summary>
        /// Bounds are inclusive: a value equal to min or max is returned unchanged.
        /// </summary>
        protected int ClampValue(int value, int minValue, int maxValue)
        {
            if (value < minValue)
            {
                return minValue;
            }
            else if (value > maxValue)
            {
                return maxValue;
            }

            return value;
        }
    }
}
