using MagiQpdSrv;

namespace BelviLix.Plugins.SH.UI.Interfaces
{
    /// <summary>A product-server search result held by a dialog, with the item that owns it.</summary>
    public interface IProductItem
    {
        CProductSearchItem productItem { get; set; }

        IProductItem owner { get; set; }

        void copyFrom(IProductItem pi);
    }
}
