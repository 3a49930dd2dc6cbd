// BelviLix element and calculation layer (Welvidor.BelviLix): the product data asked for in a document and its products' preview pictures.
namespace Welvidor.BelviLix
{
    public partial class CRevDocument
    {
        /// <summary>The categories whose product data the document has asked for.</summary>
        public CRevVirtualData virtualData { get; } = new CRevVirtualData();

        /// <summary>The preview pictures of the document's products.</summary>
        public CRevProjectImageManager projectImageManager { get; } = new CRevProjectImageManager();
    }
}
