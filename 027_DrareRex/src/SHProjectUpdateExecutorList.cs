/*
 * Builds an ordered list of project update executors, one labelled "2.0" followed by one labelled
 * "3.0". Callers read that list through GetExecutorList, and Dispose empties it.
 */
using System;
using System.Collections.Generic;

namespace DrareRex
{
    class SHProjectUpdateExecutorList : IDisposable
    {
        private List<SHProjectUpdateExecutor> m_UpdateExecutorList;

        public SHProjectUpdateExecutorList()
        {
            m_UpdateExecutorList = new List<SHProjectUpdateExecutor>();
            SHProjectUpdateExecutor executor_2 = new SH_2_0_UpdateExecuter("2.0");
            SHProjectUpdateExecutor executor_3 = new SH_3_0_UpdateExecuter("3.0");

            // Insertion order sets list order, so the 2.0 executor always comes before the 3.0
            // one.
            m_UpdateExecutorList.Add(executor_2);
            m_UpdateExecutorList.Add(executor_3);        
        }

        private void ClearExecutorList()
        {
            m_UpdateExecutorList.Clear();
        }

        public List<SHProjectUpdateExecutor> GetExecutorList()
        {
            // Returns the live list itself, so a Dispose call clears the list callers already
            // hold.
            return m_UpdateExecutorList;
        }
        
        protected virtual void Dispose(bool disposing)
        {
            // The list is cleared only when disposing is true.
            if (disposing)
            {
                // get rid of managed resources
                m_UpdateExecutorList.Clear();
                
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this); // tell GC not to bother
        }
    }
}
