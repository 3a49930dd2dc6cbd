// BelviLix element and calculation layer (Welvidor.BelviLix): the transaction the add-in has open on the document.
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevDocument
    {
        /// <summary>The transaction a CRevTransaction has started on the document and not yet ended; null when none is open.</summary>
        public Transaction activeTransaction { get; internal set; }
    }
}
