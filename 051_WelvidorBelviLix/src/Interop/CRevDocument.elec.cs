// BelviLix element and calculation layer (Welvidor.BelviLix): the transaction a command keeps open on the document.
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevDocument
    {
        /// <summary>The transaction a command has open on the document (set by the one who started it), else null.</summary>
        public Transaction activeTransaction { get; set; }

        /// <summary>The categories whose product data the document has asked for.</summary>
        public CRevVirtualData virtualData { get; } = new CRevVirtualData();

        /// <summary>The preview pictures of the document's products.</summary>
        public CRevProjectImageManager projectImageManager { get; } = new CRevProjectImageManager();
    }
}
