/*
 * Three progress adapters implement IProgressOperation by driving a progress form on a fixed scale
 * of 1000 units: one for clash runs, one for initialization and one for clearance runs. Start
 * creates the form and zeroes the counters. Until Start runs, every other call does nothing and
 * IsAbort returns false. A caller splits the scale into consecutive ranges with AddNewRange,
 * giving each range a share of the 1000 units and an expected step count, then calls Increment
 * once per step. Each step adds a fractional amount to a running double and sends only the whole
 * units gained to the form.
 */
using System;
using System.Windows.Forms;
using BelviLix.Plugins.Clash.UI.Views;
using RalreRen;

namespace Welvidor.BelviLix.ClashDetection
{
    /// <summary>
	/// クラッシュ処理のプログレスバー表示
	/// </summary>
    public class ClashProgressShow : IProgressOperation
    {
        ProgressForm m_pf;
        /// <summary>
        /// Full scale passed to the form as its maximum; each range length is this times the ration
        /// share, e.g. 1000 * 0.25 = 250 units.
        /// </summary>
        int ProgressMax = 1000;
        /// <summary>
        /// Length and start, in units, of the active range set by AddNewRange; Increment stops
        /// adding once the accumulator has covered the length past the start.
        /// </summary>
        int m_curProgressLen = 0;
        int m_curProgressMin = 0;
        /// <summary>
        /// Fractional units added per Increment in the active range, computed as newLen / addMax.
        /// </summary>
        double m_interval = 0;
        /// <summary>
        /// Exact accumulated position; m_curIntValue is the whole-unit position already sent to the
        /// form, which Increment keeps at or below ProgressMax.
        /// </summary>
        double m_curDValue = 0;
        int m_curIntValue = 0;
        string m_format;
        string m_caption;
        public ClashProgressShow(string format, string caption)
        {
            m_pf = null;
            m_format = format;
            m_caption = caption;
        }

        public virtual void Start()
        {
            m_curProgressLen = 0;
            m_curProgressMin = 0;
            m_interval = 0;
            m_curDValue = 0;
            m_curIntValue = 0;
            // A new form is created on every Start, so a restart shows a fresh bar from zero.
            m_pf = new ProgressForm(m_caption, m_format, ProgressMax);
            m_pf.SetUsingPercent(true);
            // GC.KeepAlive keeps this instance reachable until after the form call above has
            // returned.
            GC.KeepAlive(this);
        }

        public virtual void Increment()
        {
            ProgressForm llpf = m_pf;
            if (null != llpf)
            {
                double curDValue = m_curDValue;
                // Advance only while the accumulator is inside the active range; once interval
                // times the step count covers m_curProgressLen, further calls change nothing.
                if (curDValue - m_curProgressMin < m_curProgressLen)
                {
                    double newDValue = m_interval + curDValue;
                    m_curDValue = newDValue;

                    int oldIntValue = m_curIntValue;
                    // Truncating the gap between the exact and shown positions sends whole units
                    // only: with interval 2.5, the first call sends (int)(2.5 - 0) = 2 units and
                    // the second sends (int)(5.0 - 2) = 3, so the bar follows the floor of the
                    // accumulator.
                    int subValue = (int)(newDValue - oldIntValue);
                    if (subValue > 0)
                    {
                        // Clamp so the form never passes ProgressMax, e.g. at 998 with a gap of 5
                        // only 2 units are sent.
                        if (oldIntValue + subValue > ProgressMax)
                        {
                            subValue = ProgressMax - oldIntValue;
                        }

                        if (subValue > 0)
                        {
                            llpf.Increment(subValue);
                            m_curIntValue = m_curIntValue + subValue;
                        }
                    }
                }
            }
        }

        public virtual void Close()
        {
            ProgressForm llpf = m_pf;
            if (null != llpf)
            {
                llpf.Close();
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// addMax is the number of Increment calls expected in the new range and ration is its
        /// share of the full scale.
        /// </summary>
        public virtual void AddNewRange(int addMax, double ration)
        {
            ProgressForm llpf = m_pf;
            if (null != llpf)
            {
                int llmlen = m_curProgressLen;
                int llsmin = m_curProgressMin;
                int llsem = llmlen + llsmin;
                int imax = m_curIntValue;
                // If the shown position stopped short of the previous range's end, the form is
                // topped up by end minus shown units, so the new range starts exactly where the
                // old one ends.
                if (imax < llsem)
                {
                    llpf.Increment(llsmin - imax + llmlen);
                    llsem = m_curProgressLen + m_curProgressMin;
                    m_curIntValue = llsem;
                }
                // The new range begins at the end of the previous one; m_curDValue is left as it
                // is.
                m_curProgressMin = llsem;

                // Truncated, so a ration of 0.333 gives 333 units.
                int newLen = (int)(ProgressMax * ration);
                m_curProgressLen = newLen;

                // With no expected steps the range is completed at once: with start 500, length
                // 300 and shown position 500, the form gets 300 units and the shown position
                // becomes 800. This branch also keeps addMax of zero out of the division below.
                if (addMax <= 0)
                {
                    m_pf.Increment(newLen - m_curIntValue + m_curProgressMin);
                    m_curIntValue = m_curProgressLen + m_curProgressMin;
                }
                else
                {
                    // e.g. newLen 500 over addMax 200 gives 2.5 units per Increment call.
                    m_interval = (double)newLen / addMax;
                }
            }
        }

		/// <summary>
		/// ソフトクラッシュ数加算
		/// </summary>
		public virtual void IncrementSoftClash()
		{
			// Counts reach the form only after Start has created it.
			if (null != m_pf)
			{
				m_pf.IncrementSoftClash();
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// ハードクラッシュ数加算
		/// </summary>
		public virtual void IncrementHardClash()
		{
			if (null != m_pf)
			{
				m_pf.IncrementHardClash();
				GC.KeepAlive(this);
			}
		}


        public virtual bool IsAbort()
        {
            ProgressForm plf = m_pf;
			// Before Start there is no form, so no abort is reported.
			if (null == plf)
			{
                return false;
			}
			bool bret = plf.getAbortFlag();
            GC.KeepAlive(this);
            return bret;
        }
        /// <summary>
        /// Delegates the jump to the end of the bar to the form; nothing happens before Start.
        /// </summary>
        public virtual void IncrementToEnd()
        {
            ProgressForm plf = m_pf;
            if (null != plf)
            {
                plf.IncrementToEnd();
                GC.KeepAlive(this);
            }
        }
    }

    /// <summary>
	/// 初期化のプログレスバー表示
	/// </summary>
    public class InitializeProgressShow : IProgressOperation
    {
        /// <summary>
        /// Uses the same unit scheme as ClashProgressShow but drives an InitializeProgressForm; the
        /// clash counters and IncrementToEnd have empty bodies in this adapter.
        /// </summary>
        InitializeProgressForm m_pf;
        int ProgressMax = 1000;
        int m_curProgressLen = 0;
        int m_curProgressMin = 0;
        double m_interval = 0;

        double m_curDValue = 0;
        int m_curIntValue = 0;

        string m_format;
        string m_caption;

        public InitializeProgressShow(string format, string caption)
        {
            m_pf = null;
            m_format = format;
            m_caption = caption;
        }

        public virtual void Start()
        {
            m_curProgressLen = 0;
            m_curProgressMin = 0;
            m_interval = 0;

            m_curDValue = 0;
            m_curIntValue = 0;

            // Replaces any earlier form, with counters reset above so that ranges restart at unit
            // 0.
            m_pf = new InitializeProgressForm(m_caption, m_format, ProgressMax);
            m_pf.SetUsingPercent(true);
            GC.KeepAlive(this);
        }

        public virtual void Increment()
        {
            InitializeProgressForm llpf = m_pf;
            if (null != llpf)
            {
                double curDValue = m_curDValue;
                // The range check stops the accumulator from running past the start plus the
                // length of the active range.
                if (curDValue - m_curProgressMin < m_curProgressLen)
                {
                    double newDValue = m_interval + curDValue;
                    m_curDValue = newDValue;

                    int oldIntValue = m_curIntValue;
                    // Only the whole-unit part of the gap is sent; the fraction stays in
                    // m_curDValue for later calls.
                    int subValue = (int)(newDValue - oldIntValue);
                    if (subValue > 0)
                    {
                        if (oldIntValue + subValue > ProgressMax)
                        {
                            subValue = ProgressMax - oldIntValue;
                        }

                        if (subValue > 0)
                        {
                            llpf.Increment(subValue);
                            m_curIntValue = m_curIntValue + subValue;
                        }
                    }
                }
            }
        }

        public virtual void Close()
        {
            InitializeProgressForm llpf = m_pf;
            if (null != llpf)
            {
                llpf.Close();
                GC.KeepAlive(this);
            }
        }

        public virtual void AddNewRange(int addMax, double ration)
        {
            InitializeProgressForm llpf = m_pf;
            if (null != llpf)
            {
                int llmlen = m_curProgressLen;
                int llsmin = m_curProgressMin;
                int llsem = llmlen + llsmin;
                int imax = m_curIntValue;
                // Fills the previous range up to its end before the new range is laid after it.
                if (imax < llsem)
                {
                    llpf.Increment(llsmin - imax + llmlen);
                    llsem = m_curProgressLen + m_curProgressMin;
                    m_curIntValue = llsem;
                }
                m_curProgressMin = llsem;

                int newLen = (int)(ProgressMax * ration);
                m_curProgressLen = newLen;

                // A range with no steps is pushed to its end immediately instead of setting a
                // per-step interval.
                if (addMax <= 0)
                {
                    m_pf.Increment(newLen - m_curIntValue + m_curProgressMin);
                    m_curIntValue = m_curProgressLen + m_curProgressMin;
                }
                else
                {
                    m_interval = (double)newLen / addMax;
                }
            }
        }

        public virtual void IncrementSoftClash()
        {
            
        }
        public virtual void IncrementHardClash()
        {
           
        }

        public virtual bool IsAbort()
        {
            InitializeProgressForm plf = m_pf;
            // Without a form, false is returned, so polling before Start never cancels a run.
            if (null == plf)
            {
                return false;
            }
            bool bret = plf.getAbortFlag();
            GC.KeepAlive(this);
            return bret;
        }
        public virtual void IncrementToEnd()
        {
           
        }
    }



    /// <summary>
	/// クリアランスのプログレスバー表示
	/// </summary>
    public class ClearanceProgressShow : IProgressOperation
    {
        /// <summary>
        /// Uses the same unit scheme as the other adapters, driving a ClearanceProgressForm and
        /// forwarding its soft and hard clash counts.
        /// </summary>
        ClearanceProgressForm m_pfClearance;
        int ProgressMax = 1000;
        int m_curProgressLen = 0;
        int m_curProgressMin = 0;
        double m_interval = 0;

        double m_curDValue = 0;
        int m_curIntValue = 0;

        string m_format;
        string m_caption;

        public ClearanceProgressShow(string format, string caption)
        {
            m_pfClearance = null;
            m_format = format;
            m_caption = caption;
        }

        public virtual void Start()
        {
            m_curProgressLen = 0;
            m_curProgressMin = 0;
            m_interval = 0;

            m_curDValue = 0;
            m_curIntValue = 0;

            // Counters are zeroed before the form is built with ProgressMax as its maximum and
            // shown in percent.
            m_pfClearance = new ClearanceProgressForm(m_caption, m_format, ProgressMax);
            m_pfClearance.SetUsingPercent(true);
            GC.KeepAlive(this);
        }

        public virtual void Increment()
        {
            ClearanceProgressForm llpf = m_pfClearance;
            if (null != llpf)
            {
                double curDValue = m_curDValue;
                // Steps beyond the expected count of the active range are ignored.
                if (curDValue - m_curProgressMin < m_curProgressLen)
                {
                    double newDValue = m_interval + curDValue;
                    m_curDValue = newDValue;

                    int oldIntValue = m_curIntValue;
                    int subValue = (int)(newDValue - oldIntValue);
                    if (subValue > 0)
                    {
                        // Keeps the total sent to the form within ProgressMax even if accumulated
                        // intervals overshoot.
                        if (oldIntValue + subValue > ProgressMax)
                        {
                            subValue = ProgressMax - oldIntValue;
                        }

                        if (subValue > 0)
                        {
                            llpf.Increment(subValue);
                            m_curIntValue = m_curIntValue + subValue;
                        }
                    }
                }
            }
        }

        public virtual void Close()
        {
            ClearanceProgressForm llpf = m_pfClearance;
            if (null != llpf)
            {
                llpf.Close();
                GC.KeepAlive(this);
            }
        }
        public virtual void AddNewRange(int addMax, double ration)
        {
            ClearanceProgressForm llpf = m_pfClearance;
            if (null != llpf)
            {
                int llmlen = m_curProgressLen;
                int llsmin = m_curProgressMin;
                int llsem = llmlen + llsmin;
                int imax = m_curIntValue;
                // If the shown position is behind the current range's end, the missing units are
                // sent before the range start moves.
                if (imax < llsem)
                {
                    llpf.Increment(llsmin - imax + llmlen);
                    llsem = m_curProgressLen + m_curProgressMin;
                    m_curIntValue = llsem;
                }
                m_curProgressMin = llsem;

                int newLen = (int)(ProgressMax * ration);
                m_curProgressLen = newLen;

                // Zero or negative addMax completes the new range at once, e.g. length 200 from
                // start 800 brings the shown position to 1000.
                if (addMax <= 0)
                {
                    m_pfClearance.Increment(newLen - m_curIntValue + m_curProgressMin);
                    m_curIntValue = m_curProgressLen + m_curProgressMin;
                }
                else
                {
                    m_interval = (double)newLen / addMax;
                }
            }
        }

        public virtual void IncrementSoftClash()
		{
			// Each call adds one to the form's count once the form exists.
			if (null != m_pfClearance)
			{
				m_pfClearance.IncrementSoftClash();
				GC.KeepAlive(this);
			}
		}


        public virtual void IncrementHardClash()
		{
			if (null != m_pfClearance)
			{
				m_pfClearance.IncrementHardClash();
				GC.KeepAlive(this);
			}
		}


        /// <summary>
        /// Reads the abort flag from the clearance form; false until Start has run.
        /// </summary>
        public virtual bool IsAbort()
        {
            ClearanceProgressForm plf = m_pfClearance;
             if (null == plf)
            {
                return false;
            }
            bool bret = plf.getAbortFlag();
            GC.KeepAlive(this);
            return bret;
        }

        public virtual void IncrementToEnd()
        {
            ClearanceProgressForm plf = m_pfClearance;
            if (null != plf)
            {
                plf.IncrementToEnd();
                GC.KeepAlive(this);
            }
        }
    }
}
