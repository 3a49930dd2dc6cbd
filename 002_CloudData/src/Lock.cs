/*
 * Holds a monitor lock for the lifetime of a Lock instance: the constructor enters the given
 * object's monitor and Dispose exits it, so a using block keeps the lock for its body.
 */
using System;
using System.Threading;

namespace CloudData
{
    public class Lock : IDisposable
    {
        private object m_pObject;

        public Lock(object pObject)
        {
            this.m_pObject = pObject;
            Monitor.Enter(this.m_pObject);
        }

        private void Release()
        {
            Monitor.Exit(this.m_pObject);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Call Dispose only once, on the thread that created the instance, because
                // Monitor.Exit needs the calling thread to own the lock.
                Monitor.Exit(this.m_pObject);
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
