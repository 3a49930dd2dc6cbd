/*
 * Maps work done in successive stages onto an integer progress bar of 0 to 100 units reported
 * through IProgress. ProgressSeparateNewRange opens a segment sized ratio times 100 and divides it
 * by the expected step count. Each ProgressIncrement adds that fraction to a running double and
 * reports only the whole units gained. Opening a segment first reports whatever remains of the
 * previous one, and ProgressClose tops the bar up to 100; every method does nothing when no
 * IProgress was given.
 */
using System;

namespace Welvidor.BelviLix
{
    internal class ProgressManager
    {
        IProgress m_Progress;

        int ProgressMax = 100;

        /// <summary>
        /// m_curDValue is the exact position and m_curIntValue the part already reported; the
        /// segment's start and length bound how far increments may go.
        /// </summary>
        double m_curSegmentLen;
        double m_curSegmentMin;
        double m_interval;
        double m_curDValue;
        int m_curIntValue;



        public ProgressManager(IProgress progress)
        {
            m_Progress = progress;
        }


        public void ProgressStart()
        {
            if (m_Progress != null)
            {
                m_curSegmentLen = 0;
                m_curSegmentMin = 0;
                m_interval = 0;
                m_curDValue = 0;
                m_curIntValue = 0;
                this.m_Progress.Start();
            }
        }

        public void ProgressIncrement()
        {
            // Increments stop once the exact position reaches the segment end, and each step is
            // capped so the reported total never passes 100; e.g. a segment of 30 over 40 steps
            // gives interval 0.75, so the first call reports nothing and the second reports 1.
            if (m_Progress != null && (m_curDValue - m_curSegmentMin) < m_curSegmentLen)
            {

                this.m_curDValue = this.m_curDValue + this.m_interval;
                int step = (int)(this.m_curDValue - this.m_curIntValue);
                step = (this.ProgressMax - this.m_curIntValue >= step ? step : this.ProgressMax - this.m_curIntValue);
                if (step > 0)
                {
                    m_Progress.Increment(step);
                    this.m_curIntValue += step;
                }
            }
        }

        public void ProgressClose()
        {
            if (m_Progress != null)
            {
                int step;
                if ((step = this.ProgressMax - this.m_curIntValue) > 0)
                {
                    m_Progress.Increment(step);
                }
                m_Progress.Close();
            }
        }

        public void ProgressSeparateNewRange(int addMax, double ratio)
        {
            if (m_Progress != null)
            {
                if (this.m_curIntValue < this.m_curSegmentMin + this.m_curSegmentLen)
                {
                    int step = (int)(this.m_curSegmentMin + this.m_curSegmentLen - this.m_curIntValue);
                    step = (this.ProgressMax - this.m_curIntValue >= step ? step : this.ProgressMax - this.m_curIntValue);
                    if (step > 0)
                    {
                        m_Progress.Increment(step);
                        this.m_curIntValue += step;
                        this.m_curDValue = this.m_curSegmentMin + this.m_curSegmentLen;
                        if (this.m_curDValue > this.m_curSegmentMin + this.m_curSegmentLen)
                        {
                            this.m_curDValue = this.m_curSegmentMin + this.m_curSegmentLen;
                        }
                    }
                }
                this.m_curSegmentMin += this.m_curSegmentLen;
                this.m_curSegmentLen = ratio * this.ProgressMax;

                // With no expected steps, the new segment is filled at once, since no increment
                // could advance it.
                if (addMax <= 0)
                {
                    int step = (int)(this.m_curSegmentMin + this.m_curSegmentLen - this.m_curIntValue);
                    step = (this.ProgressMax - this.m_curIntValue >= step ? step : this.ProgressMax - this.m_curIntValue);
                    if (step > 0)
                    {
                        m_Progress.Increment(step);
                        this.m_curIntValue += step;
                        this.m_curDValue = this.m_curSegmentMin + this.m_curSegmentLen;
                    }
                }
                else
                {
                    this.m_interval = 1.0 * this.m_curSegmentLen / addMax;
                }
            }
        }
    }
}
