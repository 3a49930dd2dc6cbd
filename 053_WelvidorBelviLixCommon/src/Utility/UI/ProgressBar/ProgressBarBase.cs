/*
 * Runs a modal progress dialog on its own STA thread while the caller keeps working and reports
 * progress. Start builds a Config, seeds the shared Data, starts the thread and waits on an event
 * until the dialog reports that it is running. The Update overloads write into Data, which the
 * dialog polls, and IsCancel reads the cancel flag back. Stop sets the close flag and joins the
 * thread. Subclasses supply ShowDialog and can override message pumping and the start signal.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

namespace Welvidor.BelviLix.Common.Utility.UI.ProgressBar
{
    using Application = System.Windows.Forms.Application;

    public abstract class ProgressBarBase : IDisposable
    {
        private IWin32Window parentWnd;
        private CultureInfo cultureInfo;
        private Data data;
        private Thread thread;
        /// <summary>
        /// Manual-reset event that lets Start wait until the dialog is up. It is reset on every
        /// Start and set either by the dialog's first timer tick or when ShowDialog returns.
        /// </summary>
        private ManualResetEvent initCompleteEvent;

        protected abstract void ShowDialog(IWin32Window parentWnd, Config config, Data data, System.Action<object> onDialogStarted);

        public ProgressBarBase(IWin32Window parentWnd)
        {
            this.parentWnd = parentWnd;
            this.cultureInfo = null;
            this.data = new Data();
            this.thread = null;
            this.initCompleteEvent = new ManualResetEvent(false);
        }

        public ProgressBarBase(IWin32Window parentWnd, CultureInfo cultureInfo)
        {
            this.parentWnd = parentWnd;
            this.cultureInfo = cultureInfo;
            this.data = new Data();
            this.thread = null;
            this.initCompleteEvent = new ManualResetEvent(false);
        }

        public void Dispose()
        {
            Stop();
        }

        /// <summary>
        /// Only one dialog may run at a time; calling Start again before Stop throws
        /// InvalidOperationException.
        /// </summary>
        public void Start(string title, string message, int minValue, int maxValue, int currentValue, bool canCancel)
        {
            if (thread != null)
            {
                throw new InvalidOperationException("Progress bar is already started");
            }

            var config = new Config(title, message, canCancel, minValue, maxValue);
            // Seeds the current value with the minimum; the requested currentValue is applied by
            // Update after the dialog is up. A min above max throws here, before any thread
            // exists, so the bar stays unstarted.
            this.data.SetData(config.Title, config.Message, config.MinValue, config.MinValue, config.MaxValue);
            this.data.SetShouldClose(false);
            this.data.SetIsCancel(false);
            this.initCompleteEvent.Reset();
            this.thread = new Thread(ThreadFunc);
            // Windows Forms dialogs need a thread in a single-threaded apartment.
            this.thread.SetApartmentState(ApartmentState.STA);
            
            if (cultureInfo != null)
            {
                thread.CurrentUICulture = cultureInfo;
            }

            // The thread entry takes a single object, so the bar and its config travel together as
            // a key-value pair.
            this.thread.Start(new KeyValuePair<ProgressBarBase, Config>(this, config));
            // Blocks until HandleDialogStarted or ThreadFunc sets the event.
            this.initCompleteEvent.WaitOne();
            Update(currentValue);
        }

        public void StartIndeterminate(string title, string message, bool canCancel)
        {
            Start(title, message, 0, 0, 0, canCancel);
        }

        /// <summary>
        /// Does nothing if the bar was never started. Otherwise the dialog sees ShouldClose on its
        /// next 100 ms timer tick and closes. Join then waits for the thread to finish, and
        /// clearing the field allows a later Start.
        /// </summary>
        public void Stop()
        {
            if (thread == null)
            {
                return;
            }

            data.SetShouldClose(true);
            thread.Join();
            thread = null;
        }

        /// <summary>
        /// Application.DoEvents pumps the calling thread's messages, not the dialog's; the dialog
        /// thread runs its own loop inside ShowDialog.
        /// </summary>
        public void Update()
        {
            HandleMessages();
        }

        public void Update(string message)
        {
            data.SetMessage(message);
            HandleMessages();
        }

        public void Update(int currentValue)
        {
            data.SetCurrentValue(currentValue);
            HandleMessages();
        }

        public void Update(int currentValue, string message)
        {
            this.data.SetData(message, currentValue);
            HandleMessages();
        }

        public void Update(int minValue, int maxValue, int currentValue)
        {
            data.SetData(currentValue, minValue, maxValue);
            HandleMessages();
        }

        public void Update(int minValue, int maxValue, int currentValue, string message)
        {
            data.SetData(message, currentValue, minValue, maxValue);
            HandleMessages();
        }

        public void SetTitle(string title)
        {
            data.SetTitle(title);
            HandleMessages();
        }

        /// <summary>
        /// Becomes true once the dialog's cancel button is clicked and stays true until the next
        /// Start resets it.
        /// </summary>
        public bool IsCancel()
        {
            HandleMessages();
            return data.GetIsCancel();
        }

        protected static void ThreadFunc(object param)
        {
            if (param == null)
            {
                return;
            }

            var tuple = (KeyValuePair<ProgressBarBase, Config>)param;
            var bar = tuple.Key;
            var config = tuple.Value;

            if (bar == null)
            {
                return;
            }

            if (config == null)
            {
                return;
            }

            bar.ShowDialog(bar.parentWnd, config, bar.data, bar.OnDialogStarted);
            // The event is also set after the dialog has closed, so a Start that is still waiting
            // is released even if the started callback never ran.
            bar.initCompleteEvent.Set();
        }

        protected void OnDialogStarted(object param)
        {
            HandleDialogStarted(param);
        }

        protected virtual void HandleMessages()
        {
            Application.DoEvents();
        }

        /// <summary>
        /// Default start signal; it runs on the dialog thread from the dialog's first timer tick.
        /// </summary>
        protected virtual void HandleDialogStarted(object param)
        {
            initCompleteEvent.Set();
        }
    }
}
