/*
 * Holds one lazily created shared CProductSearch with an active filter and a common filter, and
 * pushes both onto any searcher passed to applyFiltersTo. Setting either filter reapplies both to
 * the shared searcher at once. Worker threads call applyFiltersTo on their own searchers, so a
 * filter change reaches each worker at its next fetch.
 */
using System;
using MagiQpdSrv;
using System.Windows.Forms;

namespace BelviLix.Plugins.SH.UI.Common
{
    class CProductSearchManager : IDisposable
    {
        #region instance var
        protected static CProductSearchManager m_instance = null;
        #endregion

        #region member vars
        private CProductSearch m_ps;
        private CProductSearchFilter m_psFilter;
        private CProductSearchFilter m_commmonFilter;
        #endregion

        #region properties
        public CProductSearchFilter activeFilter
        {
            set
            {
                m_psFilter = value;
                applyFiltersTo(m_ps);
            }
        }
        public CProductSearchFilter commonFilter
        {
            get { return m_commmonFilter; }
            set
            {
                m_commmonFilter = value;
                applyFiltersTo(m_ps);
            }
        }
        public static CProductSearchManager instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new CProductSearchManager();
                }

                return m_instance;
            }
        }

        public CProductSearch productSearcher
        {
            set { m_ps = value; }
            get { return m_ps; }
        }
        #endregion

        #region public functions
        /// <summary>
        /// Filters are reset first so that a filter cleared here does not stay on ps. The active
        /// filter goes on before the common one, and a null or empty filter is skipped.
        /// </summary>
        public void applyFiltersTo(CProductSearch ps)
        {
            ps.resetFilters();
            
            if (m_psFilter != null)
            {
                if (!m_psFilter.empty)
                {
                    m_psFilter.applyTo(ps);
                }
            }
            if (m_commmonFilter != null)
            {
                if (!m_commmonFilter.empty)
                {
                    m_commmonFilter.applyTo(ps);
                }
            }
        }

        #endregion

        #region IDisposable Members
        /// <summary>
        /// Clearing m_instance means the next read of instance builds a fresh manager with a new
        /// searcher.
        /// </summary>
        public void Dispose()
        {
            m_instance = null;

            m_ps.Dispose();
            m_ps = null;
        }
        #endregion

        #region static methods
        /// <summary>
        /// Copies the filters by passing them through their text form, and returns what
        /// setFiltersFromText reports for the target.
        /// </summary>
        public static bool copyPsFilter(CProductSearch psSource, CProductSearch psTarget)
        {
            string filterAsString = "";

            psSource.getFiltersAsText(
                ref filterAsString);

            psTarget.resetFilters();
            return psTarget.setFiltersFromText(filterAsString);
        }
        #endregion

        #region Private functions
        /// <summary>
        /// Protected, so callers outside subclasses obtain the manager through instance.
        /// </summary>
        protected CProductSearchManager()
        {
            m_ps = new CProductSearch();
        }
        #endregion
    }
}
