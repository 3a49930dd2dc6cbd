/*
 * Coordinates five background workers, each a CThreadOperation with its own thread and product
 * searcher, behind one lazily created shared instance. Each public fetch or load method first
 * aborts the workers whose results it would make stale and adjusts the shared active filter in
 * CProductSearchManager where needed. It then sets the chosen worker's operation type and starts
 * it with the caller's callback. The message and exception events spread one handler across all
 * five workers, and productSearcherByThread lets code running on a worker find that worker's
 * searcher.
 */
using System;
using System.Threading;
using MagiQpdSrv;
using System.Windows.Forms;
using BelviLix.Plugins.SH.UI.Common;
using System.Globalization;

namespace BelviLix.Plugins.SH.UI.QProductBrowseThreading
{
    internal class CThreadManager : IDisposable
    {
        #region instance var
        private static CThreadManager m_instance = null;
        #endregion

        #region member vars
        private CThreadOperation m_generalOperation;
        private CThreadOperation m_browseOperation;
        private CThreadOperation m_listViewOperation;
        private CThreadOperation m_listViewSubOperation;
        private CThreadOperation m_searchOperation;
        #endregion

        #region Properties
        public static CThreadManager instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new CThreadManager();
                }

                return m_instance;
            }
        }

        /// <summary>
        /// Read by CThreadOperation as each thread starts; when it is null, new threads keep their
        /// default UI culture.
        /// </summary>
        public CultureInfo cultureInfo
        {
            set;
            get;
        }
        #endregion

        #region events
        /// <summary>
        /// Adding or removing a handler here does so on every worker, so one subscriber hears from
        /// all of them. Handlers run on whichever worker thread raises the message.
        /// </summary>
        public event stringHandler statusMessage
        {
            add
            {
                m_generalOperation.statusMessage += value;
                m_browseOperation.statusMessage += value;
                m_listViewOperation.statusMessage += value;
                m_listViewSubOperation.statusMessage += value;
                m_searchOperation.statusMessage += value;
            }
            remove
            {
                m_generalOperation.statusMessage -= value;
                m_browseOperation.statusMessage -= value;
                m_listViewOperation.statusMessage -= value;
                m_listViewSubOperation.statusMessage -= value;
                m_searchOperation.statusMessage -= value;
            }
        }

        public event stringHandler errorMessage
        {
            add
            {
                m_generalOperation.errorMessage += value;
                m_browseOperation.errorMessage += value;
                m_listViewOperation.errorMessage += value;
                m_listViewSubOperation.errorMessage += value;
                m_searchOperation.errorMessage += value;
            }
            remove
            {
                m_generalOperation.errorMessage -= value;
                m_browseOperation.errorMessage -= value;
                m_listViewOperation.errorMessage -= value;
                m_listViewSubOperation.errorMessage -= value;
                m_searchOperation.errorMessage -= value;
            }        
        }

        public event stringHandler noticeMessage
        {
            add { }
            remove { }
        }

        public event threadExceptionHandler unhandledException
        {
            add
            {
                m_generalOperation.unhandledException += value;
                m_browseOperation.unhandledException += value;
                m_listViewOperation.unhandledException += value;
                m_listViewSubOperation.unhandledException += value;
                m_searchOperation.unhandledException += value;
            }
            remove
            {
                m_generalOperation.unhandledException -= value;
                m_browseOperation.unhandledException -= value;
                m_listViewOperation.unhandledException -= value;
                m_listViewSubOperation.unhandledException -= value;
                m_searchOperation.unhandledException -= value;
            }
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// Disposing a worker aborts and waits for its thread before its searcher is released.
        /// Clearing m_instance lets the next read of instance build new workers.
        /// </summary>
        public void Dispose()
        {
            m_generalOperation.Dispose();
            m_browseOperation.Dispose();
            m_listViewOperation.Dispose();
            m_listViewSubOperation.Dispose();
            m_searchOperation.Dispose();


            m_instance = null;
        }
        #endregion

        #region public members
        /// <summary>
        /// Runs on the general worker, which loadListPreviewImages also uses, so starting one
        /// aborts a running instance of the other.
        /// </summary>
        public void contentIndexUpdate(EventHandler deleg)
        {
            m_generalOperation.operation = ThreadedOperation.ContentIndexUpdate;
            m_generalOperation.startOperation(null, deleg);            
        }        

        public void fetchTreeItems(psItemsHandler deleg)
        {
            // Aborting and joining the list, sub-list and general workers stops them delivering
            // items for the old tree. Clearing the active filter then leaves only the common
            // filter in force for later fetches.
            m_listViewOperation.checkThreadRunning();
            m_listViewSubOperation.checkThreadRunning();
            m_generalOperation.checkThreadRunning();

            CProductSearchManager.instance.activeFilter = null;

            m_browseOperation.operation = ThreadedOperation.FetchTreeItems;
            m_browseOperation.startOperation(null, deleg);
        }

        /// <summary>
        /// Running sub-list and general work is aborted and the search filter cleared; browse and
        /// search workers keep running.
        /// </summary>
        public void fetchListItems(CProductSearchItem psi, psItemsHandler deleg)
        {
            m_listViewSubOperation.checkThreadRunning();
            m_generalOperation.checkThreadRunning();

            CProductSearchManager.instance.activeFilter = null;

            m_listViewOperation.operation = ThreadedOperation.FetchListItems;
            m_listViewOperation.startOperation(psi, deleg);
        }

        /// <summary>
        /// Only this worker's own previous run is aborted, inside startOperation.
        /// </summary>
        public void fetchListSubItems(CProductSearchItem psi, psItemsHandler deleg)
        {
            m_listViewSubOperation.operation = ThreadedOperation.FetchListSubItems;
            m_listViewSubOperation.startOperation(psi, deleg);
        }

        public void fetchSearchResults(CProductSearchFilter psf, psItemsHandler deleg)
        {
            m_listViewOperation.checkThreadRunning();
            m_listViewSubOperation.checkThreadRunning();

            // Stored on the shared manager, which applies it to the shared searcher at once and to
            // each worker's searcher at that worker's next fetch.
            CProductSearchManager.instance.activeFilter = psf;

            m_searchOperation.operation = ThreadedOperation.FetchSearchResults;
            m_searchOperation.startOperation(deleg);
        }

        public void loadListPreviewImages(MethodInvoker deleg)
        {
            m_generalOperation.operation = ThreadedOperation.LoadListPreviewImages;
            m_generalOperation.startOperation(deleg);
        }

        /// <summary>
        /// Compares the thread with each worker's most recently started thread in the order
        /// general, browse, list, sub-list, search. Any other thread, such as the UI thread, gets
        /// the shared manager's searcher. A finished worker thread still matches until its worker
        /// starts again, and a null thread throws ArgumentNullException.
        /// </summary>
        public CProductSearch productSearcherByThread(Thread thread)
        {
            if (thread == null)
            {
                throw new ArgumentNullException("thread");
            }

            if (m_generalOperation.thread != null
                &&
                m_generalOperation.thread.Equals(thread))
            {
                return m_generalOperation.productSearcher;
            }
            if (m_browseOperation.thread != null
                &&
                m_browseOperation.thread.Equals(thread))
            {
                return m_browseOperation.productSearcher;
            }
            if (m_listViewOperation.thread != null
                &&
                m_listViewOperation.thread.Equals(thread))
            {
                return m_listViewOperation.productSearcher;
            }
            if (m_listViewSubOperation.thread != null
                &&
                m_listViewSubOperation.thread.Equals(thread))
            {
                return m_listViewSubOperation.productSearcher;
            }
            if (m_searchOperation.thread != null
                &&
                m_searchOperation.thread.Equals(thread))
            {
                return m_searchOperation.productSearcher;
            }

            return CProductSearchManager.instance.productSearcher;
        }
        #endregion

        #region private functions
        /// <summary>
        /// Private, so the only instance comes through instance. Every worker starts with operation
        /// None until a public method sets it.
        /// </summary>
        private CThreadManager()
        {
            m_generalOperation = new CThreadOperation(ThreadedOperation.None);
            m_browseOperation = new CThreadOperation(ThreadedOperation.None);
            m_listViewOperation = new CThreadOperation(ThreadedOperation.None);
            m_listViewSubOperation = new CThreadOperation(ThreadedOperation.None);
            m_searchOperation = new CThreadOperation(ThreadedOperation.None);
        }
        #endregion
    }
}
