using System;
using ZenvaTo;

namespace RalreRen
{
    /// <summary>
    /// class ProgressCancelException
    /// </summary>
    public class ProgressCancelException : Exception
    {
        /// <summary>
        /// ProgressCancelException constructor.
        /// </summary>
        public ProgressCancelException()
        {
        }
    }

    /// <summary>
    /// class ProgressManager
    /// </summary>
    public class ProgressManager
    {
        /// <summary>
        /// get instance
        /// which is singleton
        /// </summary>
        /// <returns></returns>
        public static ProgressManager GetInstance()
        {
            // Lazy creation with no locking, so it is meant for calls from a single thread.
            if (m_instance == null)
            {
                m_instance = new ProgressManager();
            }

            return m_instance;
        }

        /// <summary>
        /// Set narrow progress.
        /// </summary>
        /// <param name="progress"></param>
        public void SetNarrowProgress(IProgressOperation progress)
        {
            // The previous progress is closed before it is replaced, so two windows are never left
            // open. Passing null closes the current one and turns progress reporting off.
            ProgressClose();
            m_narrowProgress = progress;
        }

        /// <summary>
        /// progress start
        /// </summary>
        public void ProgressStart()
        {
            // Every forwarding method does nothing when no progress is set, so callers need no
            // null checks.
            if (m_narrowProgress != null)
            {
                m_narrowProgress.Start();
            }
        }

        /// <summary>
        /// progress increment
        /// </summary>
        public void ProgressIncrement()
        {
            if (m_narrowProgress != null)
            {
                m_narrowProgress.Increment();
            }
        }

        /// <summary>
        /// Progress increment stable
        /// if something wrong, throw exception
        /// if user cancel, throw exception
        /// </summary>
        public void ProgressIncrementStable()
        {
            // Cancellation is checked before incrementing, so a cancelled run throws before
            // advancing. Callers must catch ProgressCancelException to stop the loop cleanly.
            if (m_narrowProgress != null)
            {
                if (IsAbort())
                {
                    throw new ProgressCancelException();
                }

                ProgressIncrement();
            }
        }

        /// <summary>
        /// progress close
        /// </summary>
        public void ProgressClose()
        {
            if (m_narrowProgress != null)
            {
                m_narrowProgress.Close();
            }
        }

        /// <summary>
        /// Progress add new range
        /// </summary>
        /// <param name="addMax"></param>
        /// <param name="ratio"></param>
        public void ProgressAddNewRange(Int32 addMax, Double ratio)
        {
            if (m_narrowProgress != null)
            {
                m_narrowProgress.AddNewRange(addMax, ratio);
            }
        }

        /// <summary>
        /// Increment soft clash value
        /// </summary>
        public void IncrementSoftClash()
        {
            if (m_narrowProgress != null)
            {
                m_narrowProgress.IncrementSoftClash();
            }
        }

        /// <summary>
        /// Increment hard clash value
        /// </summary>
        public void IncrementHardClash()
        {
            if (m_narrowProgress != null)
            {
                m_narrowProgress.IncrementHardClash();
            }
        }

        /// <summary>
        /// progress manager is abort?
        /// </summary>
        public Boolean IsAbort()
        {
            if (m_narrowProgress != null)
            {
                return m_narrowProgress.IsAbort();
            }
            return false;
        }

        /// <summary>
        /// progress manager is show progress?
        /// </summary>
        public Boolean ShowProgress()
        {
            // True only while a progress operation is attached, so callers can skip progress work
            // entirely.
            return (m_narrowProgress != null);
        }

        /// <summary>
        /// constructor
        /// </summary>
        private ProgressManager()
        {
            m_narrowProgress = null;
        }

        /// <summary>
        /// singleton instance
        /// </summary>
        private static ProgressManager m_instance = null;

        /// <summary>
        /// narrow progress
        /// </summary>
        private IProgressOperation m_narrowProgress;
    }
}
