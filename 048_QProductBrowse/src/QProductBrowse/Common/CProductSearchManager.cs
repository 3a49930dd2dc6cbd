using System;

using MagiQpdSrv;
using QProductBrowse.QProductBrowserForm;


namespace QProductBrowse.Common
{
	/// <summary>
	/// Single instance provider for CProductSearch architecture
	/// </summary>
	class CProductSearchManager : IDisposable
	{
		#region Singleton members

		protected static CProductSearchManager m_instance;	// Single instance to handle filters used by search 

		#endregion


		#region Member variables

		private CProductSearch m_ps;						// Product Search architecture
		private CProductSearchFilter m_psFilter;			// "Active" filter using CProductSearch object
		private CProductSearchFilter m_commmonFilter;		// Filter affects to all CProductSearch objects

		#endregion


		#region Singleton methods

		/// <summary>
		/// Standard singleton getter
		/// </summary>
		public static CProductSearchManager instance
		{
			get
			{
				if (m_instance == null)
				{
					// Creating the manager also creates the shared CProductSearch. There is no
					// locking around this.
					m_instance = new CProductSearchManager();
				}
				return m_instance;
			}
		} // Instance

		#endregion


		#region Properties

		// Accepts only "active" filters
		public CProductSearchFilter activeFilter {
			set
			{
				// Both filters are reapplied at once, so m_ps must be non-null here.
				m_psFilter = value;
				// Should be sure that filters are applied correctly
				applyFiltersTo(m_ps);
			}
		} // activeFilter

		/// <summary>
		/// Set filter which affect to all productSearcher objects 
		/// </summary>
		public CProductSearchFilter commonFilter
		{
			get { return m_commmonFilter; }
			set
			{
				// Applied only to the shared searcher; searchers made by createProductSearch need
				// applyFiltersTo.
				m_commmonFilter = value;
				// Should be sure that filters are applied correctly
				applyFiltersTo(m_ps);
			}
		} // commonFilter

		// User(s) have to use this to get CProductSearch object
		public CProductSearch productSearcher { 
			get 
			{
				if (m_ps != null)
				{
					// The symbol is set on every get, so a changed
					// CBrowserModule.applicationSymbol reaches the shared searcher. The setter
					// neither disposes the old searcher nor reapplies filters.
					m_ps.setApplicationSymbol(CBrowserModule.applicationSymbol);
				}
				return m_ps; 
			} 
			set { m_ps = value; }
		} // productSearcher

		#endregion


		#region Methods

		/// <summary>
		/// Utility methods which apply cummon and active filters
		/// to given product search object
		/// </summary>
		/// <param name="ps">Apply filters here</param>
		public void applyFiltersTo(CProductSearch ps)
		{
			// Clear all current filters
			ps.resetFilters();
			// Set active filter if wanted
			if (m_psFilter != null && !m_psFilter.empty)
			{
				// Filters are reset first so they do not pile up. The active filter goes before
				// the common one, and null or empty filters are skipped.
				m_psFilter.applyTo(ps);
			}
			// Sset common filter if wanted
			if (m_commmonFilter != null && !m_commmonFilter.empty)
			{
				m_commmonFilter.applyTo(ps);
			}
		} // applyFiltersTo

		/// <summary>
		/// Standard IDisposable method
		/// </summary>
		public void Dispose()
		{
			// Clearing the instance makes the next access build a new manager and searcher. m_ps
			// must be non-null here.
			m_instance = null;
			m_ps.Dispose();
			m_ps = null;
		} // Dispose

		/// <summary>
		/// Utility for making new different instances of the object
		/// if its needed to search products based on current filters
		/// but product family file loaded must be different
		/// </summary>
		/// <param name="psSource">
		/// Product Search object from which productfilters are copied
		/// </param>
		/// <param name="psTarget">
		/// Product search object to wihich filters should be copied
		/// </param>
		/// <returns>true if success</returns>
		public static bool copyPsFilter(CProductSearch psSource, CProductSearch psTarget)
		{
			string filterStr = "";
			// Filters travel through their text form. The target's filters are reset even when
			// parsing fails.
			psSource.getFiltersAsText(ref filterStr);
			psTarget.resetFilters();
			return psTarget.setFiltersFromText(filterStr);
		} // copyPsFilter

		public static CProductSearch createProductSearch()
		{
			// The new searcher is independent and has no filters.
			CProductSearch inst = new CProductSearch();
			// Provide application symbol if necessary (AHU, PUMP, ...)
			inst.setApplicationSymbol(CBrowserModule.applicationSymbol);
			return inst;
		} // createProductSearch

		#endregion


		#region Constructors and destructor

		/// <summary>
		/// Constructor has been given protected access so that common
		/// clients must use singleton CProductSearchManager.instance
		/// object for getting access to CProductSearch object.
		/// </summary>
		protected CProductSearchManager() 
		{
			m_ps = createProductSearch();
		} // CProductSearchManager

		#endregion
	} // CProductSearchManager
}
