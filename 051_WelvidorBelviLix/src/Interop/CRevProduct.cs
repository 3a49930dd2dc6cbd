// BelviLix element and calculation layer (Welvidor.BelviLix): a product that can be placed in the model: a family type with its category.
using System;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevProduct : IDisposable
    {
        protected CRevProduct(FamilySymbol familySymbol)
        {
            this.familySymbol = familySymbol;
        }

        /// <summary>The product of a family type already in the project.</summary>
        public static CRevProduct create(FamilySymbol familySymbol) => familySymbol == null ? null : new CRevProduct(familySymbol);

        public FamilySymbol familySymbol { get; }

        public Category category => familySymbol.Category;

        /// <summary>Whether the product's family, and its type, are in the document.</summary>
        public (bool familyInProject, bool typeInProject) isInProject(Document document)
            => m_datasetItem != null ? datasetItemInProject(document) : (document.GetElement(familySymbol.Family.UniqueId) != null, document.GetElement(familySymbol.UniqueId) != null);

        public void Dispose()
        {
        }
    }
}
