/*
 * Shares progress state between the code that drives a progress bar and the thread that shows the
 * dialog. DataIn carries values toward the dialog, and DataOut carries the cancel and closed flags
 * back. Data never edits an object it has already published: each setter clones the current DataIn
 * or DataOut, changes the copy, and swaps the reference in with a volatile write. A reader that
 * fetches DataIn once therefore gets values that belong together. ProgressBarBase writes through
 * the setters, while ProgressBarDlg reads DataIn on each timer tick and writes DataOut.
 */
using System;
using System.Threading;

namespace Welvidor.BelviLix.Common.Utility.UI.ProgressBar
{
    public class DataIn
    {
        private string title;
        private string message;
        private int current;
        private int minValue;
        private int maxValue;
        private bool shouldClose; // user app -> dialog

        public DataIn()
        {
            title = null;
            message = null;
            current = 0;
            minValue = 0;
            maxValue = 0;
            shouldClose = false;
        }

        public DataIn(string title, string message, int current, int minValue, int maxValue)
        {
            this.title = title;
            this.message = message;
            this.current = current;
            this.minValue = minValue;
            this.maxValue = maxValue;
            this.shouldClose = false;
        }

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

        public int Current
        {
            get => current;
            set => current = value;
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

        public bool ShouldClose
        {
            get => shouldClose;
            set => shouldClose = value;
        }

        /// <summary>
        /// Copies shouldClose explicitly, because the five-argument constructor always resets it to
        /// false.
        /// </summary>
        public DataIn Clone()
        {
            var result = new DataIn(title, message, current, minValue, maxValue);
            result.shouldClose = shouldClose;

            return result;
        }
    }

    public class DataOut
    {
        private bool isCancel; // dialog -> user app
        private bool isClosed; // dialog -> user app

        public DataOut()
        {
            isCancel = false;
            isClosed = false;
        }

        public bool IsCancel
        {
            get => isCancel;
            set => isCancel = value;
        }

        public bool IsClosed
        {
            get => isClosed;
            set => isClosed = value;
        }

        public DataOut Clone()
        {
            var result = new DataOut();
            result.isCancel = isCancel;
            result.isClosed = isClosed;
            return result;
        }
    }

    /// <summary>
    /// Holds the current DataIn and DataOut snapshots. ProgressBarBase creates one instance per bar
    /// and passes it to its dialog.
    /// </summary>
    public class Data
    {
        private DataIn dataIn;
        private DataOut dataOut;

        public Data()
        {
            this.dataIn = new DataIn();
            this.dataOut = new DataOut();
        }

        /// <summary>
        /// The volatile read and write make a snapshot published on one thread visible to the other
        /// without locks. A snapshot is only replaced, never changed, after it is published.
        /// </summary>
        public DataIn DataIn
        {
            get => Volatile.Read<DataIn>(ref dataIn);
            set => Volatile.Write(ref dataIn, value);
        }

        public DataOut DataOut
        {
            get => Volatile.Read<DataOut>(ref dataOut);
            set => Volatile.Write(ref dataOut, value);
        }

        /// <summary>
        /// The range is checked before copying, so a rejected call leaves the published data
        /// unchanged. Min equal to max is allowed (0 and 0), while min 5 with max 3 throws
        /// ArgumentException.
        /// </summary>
        public void SetData(string title, string message, int current, int minValue, int maxValue)
        {
            if (minValue > maxValue)
            {
                throw new ArgumentException("Invalid range value (minValue, maxValue)");
            }

            // Copying first carries over fields this call does not pass, such as ShouldClose, from
            // the previous snapshot.
            var dataIn = DataIn.Clone();
            dataIn.Title = title;
            dataIn.Message = message;
            dataIn.Current = current;
            dataIn.MinValue = minValue;
            dataIn.MaxValue = maxValue;
            // The new snapshot becomes visible only at this single reference write, so the dialog
            // sees either all old or all new values.
            DataIn = dataIn;
        }

        /// <summary>
        /// Current is not checked against the range here; ProgressBarDlg clamps it when drawing.
        /// Overloads without min and max keep the previous range.
        /// </summary>
        public void SetData(string title, string message, int current)
        {
            var dataIn = DataIn.Clone();
            dataIn.Title = title;
            dataIn.Message = message;
            dataIn.Current = current;
            DataIn = dataIn;
        }

        public void SetData(string message, int current)
        {
            var dataIn = DataIn.Clone();
            dataIn.Message = message;
            dataIn.Current = current;
            DataIn = dataIn;
        }

        public void SetData(int current, int minValue, int maxValue)
        {
            if (minValue > maxValue)
            {
                throw new ArgumentException("Invalid range value (minValue, maxValue)");
            }

            var dataIn = DataIn.Clone();
            dataIn.Current = current;
            dataIn.MinValue = minValue;
            dataIn.MaxValue = maxValue;
            DataIn = dataIn;
        }

        public void SetData(string message, int current, int minValue, int maxValue)
        {
            if (minValue > maxValue)
            {
                throw new ArgumentException("Invalid range value (minValue, maxValue)");
            }

            var dataIn = DataIn.Clone();
            dataIn.Message = message;
            dataIn.Current = current;
            dataIn.MinValue = minValue;
            dataIn.MaxValue = maxValue;
            DataIn = dataIn;
        }

        public void SetTitle(string value)
        {
            var dataIn = DataIn.Clone();
            dataIn.Title = value;
            DataIn = dataIn;
        }

        public void SetMessage(string value)
        {
            var dataIn = DataIn.Clone();
            dataIn.Message = value;
            DataIn = dataIn;
        }

        public void SetCurrentValue(int value)
        {
            var dataIn = DataIn.Clone();
            dataIn.Current = value;
            DataIn = dataIn;
        }

        public void SetShouldClose(bool value)
        {
            var dataIn = DataIn.Clone();
            dataIn.ShouldClose = value;
            DataIn = dataIn;
        }

        /// <summary>
        /// Uses the same copy-and-swap pattern as the DataIn setters, applied to the flags the
        /// dialog sends back.
        /// </summary>
        public void SetIsCancel(bool value)
        {
            var dataOut = DataOut.Clone();
            dataOut.IsCancel = value;
            DataOut = dataOut;
        }
        public void SetIsClosed(bool value)
        {
            var dataOut = DataOut.Clone();
            dataOut.IsClosed = value;
            DataOut = dataOut;
        }

        /// <summary>
        /// Each getter reads the shared reference again, so two getter calls in a row may see
        /// different snapshots. Reading DataIn once, as ProgressBarDlg.UpdateDialog does, avoids
        /// this.
        /// </summary>
        public string GetTitle()
        {
            return DataIn.Title;
        }

        public string GetMessage()
        {
            return DataIn.Message;
        }

        public int GetCurrentValue()
        {
            return DataIn.Current;
        }

        public int GetMinValue()
        {
            return DataIn.MinValue;
        }

        public int GetMaxValue()
        {
            return DataIn.MaxValue;
        }

        public bool GetShouldClose()
        {
            return DataIn.ShouldClose;
        }

        public bool GetIsCancel()
        {
            return DataOut.IsCancel;
        }

        public bool GetIsClosed()
        {
            return DataOut.IsClosed;
        }
    }
}
