/*
 * Runs one kind of product-browser work on a background thread, with its own CProductSearch so
 * concurrent workers never share a searcher. A startOperation overload stores its callback, aborts
 * and joins any thread still running in this slot, and starts a new background thread named after
 * the operation and set to the manager's culture. Passing an argument or not selects the
 * executeOperation overload, which then dispatches on operation. Callbacks and events are invoked
 * directly on the worker thread.
 */
using System;
using MagiQpdSrv;
using System.Threading;
using System.Windows.Forms;
using BelviLix.Plugins.SH.UI.Common;

namespace BelviLix.Plugins.SH.UI.QProductBrowseThreading
{
    internal class CThreadOperation : IDisposable
    {
        private Thread m_thread;
        private psItemsHandler m_fetchCallback;
        private System.EventHandler m_callback;
        private MethodInvoker m_methodInvoker;
        private CProductSearch m_ps;

        public CThreadOperation(ThreadedOperation opr)
        {
            operation = opr;
            m_ps = new CProductSearch();
        }

        public ThreadedOperation operation
        {
            get;
            set;
        }

        public Thread thread
        {
            get { return m_thread; }
        }

        public CProductSearch productSearcher
        {
            get { return m_ps; }
        }

        /// <summary>
        /// Abort followed by Join ensures the previous worker has ended before its callback fields
        /// and searcher are reused. A thread that never started, or has already finished, is left
        /// alone.
        /// </summary>
        public void checkThreadRunning()
        {
            if (m_thread != null
                &&
                m_thread.IsAlive)
            {
                m_thread.Abort();
                m_thread.Join();
            }
        }

        /// <summary>
        /// Threads started here run the parameterless executeOperation, which handles only
        /// FetchSearchResults and LoadListPreviewImages.
        /// </summary>
        public void startOperation()
        {
            checkThreadRunning();

            m_thread = new Thread(new ThreadStart(executeOperation));
            m_thread.IsBackground = true;
            m_thread.Name = "CThreadOperation: " + this.operation.ToString();
            if (CThreadManager.instance.cultureInfo != null)
            {
                m_thread.CurrentUICulture = CThreadManager.instance.cultureInfo;
            }
            m_thread.Start();
        }

        /// <summary>
        /// Threads started here run executeOperation(object), which handles the content-index
        /// update and the three node fetches. obj is the parent item for list fetches.
        /// </summary>
        public void startOperation(object obj)
        {
            checkThreadRunning();

            m_thread = new Thread(new ParameterizedThreadStart(executeOperation));
            m_thread.IsBackground = true;
            m_thread.Name = "CThreadOperation: " + this.operation.ToString();
            if (CThreadManager.instance.cultureInfo != null)
            {
                m_thread.CurrentUICulture = CThreadManager.instance.cultureInfo;
            }
            m_thread.Start(obj);
        }

        /// <summary>
        /// The callback each operation calls must be the one set here: m_methodInvoker for preview
        /// loading, m_fetchCallback for fetches, m_callback for the content-index update.
        /// </summary>
        public void startOperation(MethodInvoker deleg)
        {
            m_methodInvoker = deleg;

            startOperation();
        }

        public void startOperation(psItemsHandler deleg)
        {
            m_fetchCallback = deleg;

            startOperation();
        }

        public void startOperation(object obj, psItemsHandler deleg)
        {
            m_fetchCallback = deleg;

            startOperation(obj);
        }

        public void startOperation(object obj, EventHandler deleg)
        {
            m_callback = deleg;

            startOperation(obj);
        }

        #region IDisposable Members

        /// <summary>
        /// Aborts any running worker before releasing the searcher it may be using.
        /// </summary>
        public void Dispose()
        {
            checkThreadRunning();

            m_ps.Dispose();
            m_ps = null;
        }

        #endregion

        public event stringHandler statusMessage;
        public event stringHandler errorMessage;
        public event threadExceptionHandler unhandledException;

        protected void executeOperation(object obj)
        {
            try
            {
                switch (this.operation)
                {
                    case ThreadedOperation.ContentIndexUpdate:
                        contentIndexUpdate();
                        break;

                    case ThreadedOperation.FetchListItems:
                        fetchSubnodes(obj as CProductSearchItem);
                        break;

                    case ThreadedOperation.FetchListSubItems:
                        fetchSubnodes(obj as CProductSearchItem);
                        break;

                    case ThreadedOperation.FetchTreeItems:
                        fetchManufacturers();
                        break;
                }
            }
            catch (ThreadAbortException)
            {
                // OK, this is fine
            }
            catch (Exception ex)
            {
                // Reached for any failure other than an abort. An abort is caught above, and the
                // runtime raises it again at the end of that catch, so the thread still ends.
                handleException(ex);
            }
        }

        protected void executeOperation()
        {
            try
            {
                switch (this.operation)
                {
                    case ThreadedOperation.FetchSearchResults:
                        fetchSearchResults();
                        break;
                      
                    case ThreadedOperation.LoadListPreviewImages:
                        loadListPreviewImages();
                        break;

                }
            }
            catch (ThreadAbortException)
            {
                // OK this is fine
            }
            catch (Exception ex)
            {
                handleException(ex);
            }
        }

        /// <summary>
        /// Runs on the worker itself, so once the event carries the thread name and the original
        /// exception, checkThreadRunning aborts that same thread.
        /// </summary>
        protected void handleException(Exception ex)
        {
            unhandledException(
                new CUnhandledThreadException(
                    "Unhandled exception while operation \"" + m_thread.Name + "\"", ex));
            checkThreadRunning();
        }

        private void contentIndexUpdate()
        {
            // When the index update has already been checked, the callback fires at once and
            // nothing else runs.
            if (QpdSrv.isContentIndexUpdateChecked())
            {
                m_callback(this, new EventArgs());
                return;
            }
            else
            {
                string emptyString = " ";
                string[] updatedContentIndexes = new string[1],
                         deletedContentIndexes = new string[1];
                string[] animation = new string[] {"/", "--", @"\", "|" };

                // The one-element arrays are replaced through ref with the indexes to delete and
                // to update. A false return raises errorMessage with empty text, then the
                // callback.
                if (QpdSrv.checkContentIndexUpdate(ref updatedContentIndexes, ref deletedContentIndexes))
                {
                    if (updatedContentIndexes.Length > 0 || deletedContentIndexes.Length > 0)
                    {
                        statusMessage(emptyString + "|");
                    }

                    // i counts items across both loops and j picks the spinner frame. A frame
                    // shows on items 0, 5, 10 and so on, so 12 items show "/", "--" and "\", and j
                    // wraps to 0 after "|". All deletions run before any update.
                    int i = 0,
                        j = 0;

                    for (int a = 0; a < deletedContentIndexes.Length; a++)
                    {
                        QpdSrv.deleteContentIndexOf(deletedContentIndexes[a]);

                        if(i % 5 == 0)
                        {
                            statusMessage(emptyString + animation[j]);

                            if(j == animation.Length - 1)
                            {
                                j = 0;
                            }
                            else
                            {
                                j++;
                            }
                        }

                        i++;
                    }
                    for (int a = 0; a < updatedContentIndexes.Length; a++)
                    {
                        QpdSrv.updateContentIndexOf(updatedContentIndexes[a]);

                        if (i % 5 == 0)
                        {
                            statusMessage(emptyString + animation[j]);

                            if (j == animation.Length - 1)
                            {
                                j = 0;
                            }
                            else
                            {
                                j++;
                            }
                        }

                        i++;
                    }
                    statusMessage("");
                }
                else
                {
                    errorMessage("");
                }
            }

            // Called on the worker thread after either outcome, so a handler that touches controls
            // must marshal to the UI thread itself.
            m_callback(this, new EventArgs());
        }

        /// <summary>
        /// Applies the shared filters to this worker's searcher, reads psi's children, sorts them
        /// by code with CProductItemUtils and passes the array to the fetch callback.
        /// </summary>
        private void fetchSubnodes(CProductSearchItem psi)
        {
            CProductSearchManager.instance.applyFiltersTo(m_ps);

            CProductSearchItem[] fetchedPsi = new CProductSearchItem[] { };
            m_ps.getSubNodesOf(ref psi, ref fetchedPsi);

            CProductItemUtils cul = new CProductItemUtils();
            Array.Sort(fetchedPsi, cul);

            m_fetchCallback(fetchedPsi);
        }

        private void fetchSearchResults()
        {
        }


        /// <summary>
        /// Same flow for the top-level manufacturer nodes, which are passed on unsorted.
        /// </summary>
        private void fetchManufacturers()
        {
            CProductSearchManager.instance.applyFiltersTo(m_ps);

            CProductSearchItem[] fetchedPsi = new CProductSearchItem[] { };
            m_ps.getManufacturerNodes(ref fetchedPsi);

            m_fetchCallback(fetchedPsi);
        }

        private void loadListPreviewImages()
        {
            m_methodInvoker();
        }
    }
}
