// BelviLix element and calculation layer (Welvidor.BelviLix): a progress that shows only once the task has run longer than a delay (seconds; a negative delay never shows it).
using System.Diagnostics;
using System.Windows.Forms;

namespace Welvidor.BelviLix
{
    public partial class CProgressBarWithDelay : CRevThreadedProgressBar
    {
        private readonly Stopwatch m_clock = new Stopwatch();

        private int m_delay;

        public IWin32Window owner { get; private set; }

        /// <summary>How full (per cent) the progress must be for stop to close it.</summary>
        public int completenessThreshold { get; private set; }

        public void start(int min, int max, int step, string title, string message, bool cancel, int delay, int completenessThreshold)
        {
            begin(min, max, step, title, message, cancel);
            m_delay = delay;
            this.completenessThreshold = completenessThreshold;
            m_clock.Restart();
        }

        public void start(int min, int max, string title, string message, bool cancel, int delay = 0, int completenessThreshold = 0)
            => start(min, max, 1, title, message, cancel, delay, completenessThreshold);

        public void setOwner(IWin32Window owner) => this.owner = owner;

        /// <summary>Shown: started, and the delay has passed.</summary>
        public override bool isStarted() => base.isStarted() && m_delay >= 0 && m_clock.Elapsed.TotalSeconds >= m_delay;
    }
}
