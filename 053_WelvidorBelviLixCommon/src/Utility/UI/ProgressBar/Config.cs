/*
 * Holds the start settings of a progress dialog: title, message, whether it can be cancelled, and
 * the value range. ProgressBarBase.Start builds one and hands it to the dialog thread. There
 * ProgressBarDlg reads CanCancel and treats MinValue equal to MaxValue as a marquee-style
 * indeterminate bar.
 */
namespace Welvidor.BelviLix.Common.Utility.UI.ProgressBar
{
    public class Config
    {
        private string title;
        private string message;
        private bool canCancel;
        private int minValue;
        private int maxValue;

        /// <summary>
        /// The defaults give both min and max the value 0, which the dialog treats as
        /// indeterminate.
        /// </summary>
        public Config()
        {
            this.title = null;
            this.message = null;
            this.canCancel = false;
            this.minValue = 0;
            this.maxValue = 0;
        }

        public Config(string title, string message, bool canCancel)
        {
            this.title = title;
            this.message = message;
            this.canCancel = canCancel;
            this.minValue = 0;
            this.maxValue = 0;
        }

        /// <summary>
        /// No range check is done here; a min above max is rejected later by Data.SetData and by
        /// the ProgressBarDlg constructor.
        /// </summary>
        public Config(string title, string message, bool canCancel, int minValue, int maxValue)
        {
            this.title = title;
            this.message = message;
            this.canCancel = canCancel;
            this.minValue = minValue;
            this.maxValue = maxValue;
        }

        /// <summary>
        /// A null title or message reads back as an empty string, so readers never get null.
        /// </summary>
        public string Title
        {
            get => title ?? string.Empty;
            set => title = value;
        }

        public string Message
        {
            get => message ?? string.Empty;
            set => message = value;
        }

        public bool CanCancel
        {
            get => canCancel;
            set => canCancel = value;
        }

        public int MinValue
        {
            get => minValue;
            set => minValue = value;
        }

        public int MaxValue
        {
            get => maxValue;
            set => maxValue = value;
        }


    }
}
