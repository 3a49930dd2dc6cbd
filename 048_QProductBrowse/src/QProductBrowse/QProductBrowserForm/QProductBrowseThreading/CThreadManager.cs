using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using MagiQpdSrv;

namespace QProductBrowse.QProductBrowserForm.QProductBrowseThreading
{
    /// <summary>
    /// Runs the browser's background work (sub-item fetching, preview and wire-frame images) and
    /// gives each thread its own product searcher, set up like the browser's own.
    /// </summary>
    internal class CThreadManager
    {
        private readonly ConcurrentDictionary<int, CProductSearch> searchers = new ConcurrentDictionary<int, CProductSearch>();

        public static CThreadManager instance { get; } = new CThreadManager();

        public CProductSearch wireFrameLoaderProductSearch => productSearcherByThread(Thread.CurrentThread);

        public CProductSearch productSearcherByThread(Thread thread)
        {
            return searchers.GetOrAdd(thread.ManagedThreadId, id =>
            {
                var ps = new CProductSearch();
                CQproductBrowser.registerProductSearcher(ps);
                return ps;
            });
        }

        /// <summary>Finds the sub nodes of the item on a worker thread and hands them to done.</summary>
        public Task fetchListSubItems(CProductSearchItem item, Action<CProductSearchItem[]> done) => Task.Run(() =>
        {
            var subItems = new CProductSearchItem[0];
            productSearcherByThread(Thread.CurrentThread).getSubNodesOf(ref item, ref subItems);
            done(subItems);
        });

        public Task loadListPreviewImages(Action work) => Task.Run(work);

        public Task loadWireFrameImages(Action work) => Task.Run(work);
    }
}
