// BelviLix element and calculation layer (Welvidor.BelviLix): installs a product (a family type) where the user places it, and gives back the instances placed.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
    public partial class CRevProductInstaller
    {
        private readonly UIDocument m_uiDocument;

        private readonly CRevProduct m_product;

        public CRevProductInstaller(UIDocument uiDocument) : this(uiDocument, null)
        {
        }

        public CRevProductInstaller(UIDocument uiDocument, CRevProduct product)
        {
            m_uiDocument = uiDocument;
            m_product = product;
        }

        /// <summary>Installs the installer's product, as many instances as the user places; null when none is placed.</summary>
        public List<Element> promptToInstall() => m_product == null ? null : promptToInstall(m_product.familySymbol, true);

        /// <summary>
        /// The user places instances of the type (one, or several until the placing is ended); the
        /// instances placed, or null when none is.
        /// </summary>
        public List<Element> promptToInstall(FamilySymbol symbol, bool multiple)
        {
            Document document = m_uiDocument.Document;
            var before = new HashSet<ElementId>(new FilteredElementCollector(document).OfClass(typeof(FamilyInstance)).ToElementIds());
            try
            {
                do
                {
                    m_uiDocument.PromptForFamilyInstancePlacement(symbol);
                }
                while (multiple);
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                // the user ended the placing
            }
            var placed = new FilteredElementCollector(document).OfClass(typeof(FamilyInstance))
                .Where(e => !before.Contains(e.Id) && ((FamilyInstance)e).Symbol?.Id == symbol.Id).ToList();
            return placed.Count == 0 ? null : placed;
        }
    }
}
