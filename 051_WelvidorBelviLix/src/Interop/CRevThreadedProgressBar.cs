// BelviLix element and calculation layer (Welvidor.BelviLix): the progress of a long task (position between a start and an end) that the user may cancel.
using System;

namespace Welvidor.BelviLix
{
    public class CRevThreadedProgressBar : IDisposable
    {
        private bool m_started;

        public int minimum { get; private set; }

        public int maximum { get; private set; }

        public int position { get; private set; }

        public int stepSize { get; private set; } = 1;

        public string title { get; private set; } = string.Empty;

        public string message { get; private set; } = string.Empty;

        public bool cancelable { get; private set; }

        /// <summary>Set when the user asks to cancel; the next step reports it.</summary>
        public bool cancelRequested { get; private set; }

        public void start(int min, int max, int step, string title, string message, bool isUI = true)
        {
            begin(min, max, step, title, message, true);
        }

        public void start(int min, int max, string title, string message, bool cancel)
        {
            begin(min, max, 1, title, message, cancel);
        }

        protected void begin(int min, int max, int step, string title, string message, bool cancel)
        {
            minimum = min;
            maximum = Math.Max(min, max);
            stepSize = Math.Max(1, step);
            position = min;
            this.title = title ?? string.Empty;
            this.message = message ?? string.Empty;
            cancelable = cancel;
            cancelRequested = false;
            m_started = true;
        }

        /// <summary>Moves one step on; false when the user has asked to cancel.</summary>
        public bool step()
        {
            position = Math.Min(maximum, position + stepSize);
            return !(cancelable && cancelRequested);
        }

        public void cancel() => cancelRequested = true;

        public virtual bool isStarted() => m_started;

        public void stop() => m_started = false;

        public void Dispose() => stop();
    }
}
