/*
 * Wraps a server search item with its process info. Every constructor runs the protected one,
 * which creates processInfo bound to this item with an empty process; the field is never
 * reassigned. copyFrom takes the other item's search item reference and hands its process info to
 * copyProcessFrom.
 */
namespace QProductBrowse
{
    using MagiQpdSrv;
    using Interfaces;
    using Common;
    
    class CProductItem : IProductItem
    {
        private CProductSearchItem m_Psi;
        private CProductProcessInfo m_processInfo;

        public CProductItem(CProductSearchItem pProductSearchItem)
            : this()
        {
            m_Psi = pProductSearchItem;
        }

        public CProductSearchItem productItem
        {
            get { return m_Psi; }
            set { m_Psi = value; }
        }

        public IProductItem owner { get; set; }
        public CProductProcessInfo processInfo { get { return m_processInfo; } }

        public void copyFrom(IProductItem pi)
        {
            m_Psi = pi.productItem;
            m_processInfo.copyProcessFrom(pi.processInfo);
        }

        protected CProductItem()
        {
            m_processInfo = new CProductProcessInfo(this, CProcessInfo.empty);
        }
    } //class
} // namespace
