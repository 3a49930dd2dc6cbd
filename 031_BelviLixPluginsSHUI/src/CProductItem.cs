/*
 * Wraps one CProductSearchItem behind the IProductItem interface. The item is held in a single
 * field that the constructor, the productItem property and copyFrom all read or replace.
 */
using CQpdSrv = MagiQpdSrv;

namespace BelviLix.Plugins.SH.UI
{
    internal class CProductItem : Interfaces.IProductItem
    {
        private CQpdSrv.CProductSearchItem m_Psi;

        public CProductItem(CQpdSrv.CProductSearchItem pProductSearchItem)
            : this()
        {
            m_Psi = pProductSearchItem;
        }

        #region IProductItem Members

        public CQpdSrv.CProductSearchItem productItem
        {
            get
            {
                return m_Psi;
            }
            set
            {
                m_Psi = value;
            }
        }

        public BelviLix.Plugins.SH.UI.Interfaces.IProductItem owner
        {
            get;
            set;
        }

        /// <summary>
        /// Takes only the other item's productItem; owner is left unchanged.
        /// </summary>
        public void copyFrom(Interfaces.IProductItem pi)
        {
            m_Psi = pi.productItem;
        }

        #endregion IProductItem Members

        protected CProductItem()
        {
        }
    }
}
