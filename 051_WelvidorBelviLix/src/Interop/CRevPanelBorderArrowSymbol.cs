// BelviLix element and calculation layer (Welvidor.BelviLix): the panel border arrow symbol, a detail item type of the arrow families, chosen once and placed, and remembered on the family it was placed from.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
    public class CRevPanelBorderArrowSymbol : IRevMcsSymbol
    {
        /// <summary>The families of the panel border arrow symbols.</summary>
        private static readonly string[] ArrowFamilies = { "MCX", "960" };

        /// <summary>The setting of a family that names the symbol it was placed as.</summary>
        private const string SymbolIdSetting = "SymbolId";

        private readonly Document document;
        private readonly UIDocument uiDocument;

        public CRevPanelBorderArrowSymbol(Document document, UIDocument uiDocument)
        {
            this.document = document;
            this.uiDocument = uiDocument;
        }

        /// <summary>The symbol chosen before is kept for the next arrows.</summary>
        public CRevPanelBorderArrowSymbol(CRevPanelBorderArrowSymbol previous, Document document, UIDocument uiDocument) : this(document, uiDocument)
        {
            symbolId = previous?.symbolId;
        }

        /// <summary>The name of the chosen symbol type; null before one is chosen.</summary>
        public string symbolId { get; private set; }

        /// <summary>The arrow symbol types of the document.</summary>
        private List<FamilySymbol> symbols => new FilteredElementCollector(document).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>()
            .Where(s => s.Category != null && s.Category.Id.Value == (long)BuiltInCategory.OST_DetailComponents && ArrowFamilies.Contains(s.FamilyName))
            .OrderBy(s => s.Name).ToList();

        /// <summary>Chooses the symbol: the one chosen before, else the first arrow symbol type of the document. False when there is none.</summary>
        public bool selectSymbol(IntPtr owner)
        {
            if (symbolId == null || symbols.All(s => s.Name != symbolId))
                symbolId = symbols.FirstOrDefault()?.Name;
            return symbolId != null;
        }

        /// <summary>The type of the chosen symbol, made ready to place; null when none is chosen.</summary>
        public FamilySymbol createSymbol()
        {
            if (symbolId == null && !selectSymbol(IntPtr.Zero))
                return null;
            FamilySymbol symbol = symbols.FirstOrDefault(s => s.Name == symbolId);
            if (symbol != null && !symbol.IsActive)
            {
                using (Transaction transaction = new Transaction(document, "Activate symbol"))
                {
                    transaction.Start();
                    symbol.Activate();
                    transaction.Commit();
                }
            }
            return symbol;
        }

        /// <summary>Lets the user place the symbol in the view; the instances placed are handed back.</summary>
        public IList<Element> installSymbol(FamilySymbol symbol)
        {
            var before = new HashSet<ElementId>(instancesOf(symbol).Select(e => e.Id));
            try
            {
                uiDocument.PromptForFamilyInstancePlacement(symbol);
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
            }
            return instancesOf(symbol).Where(e => !before.Contains(e.Id)).ToList();
        }

        public Image getPreviewImg(int width, int height)
            => symbols.FirstOrDefault(s => s.Name == symbolId)?.GetPreviewImage(new Size(width, height));

        /// <summary>Remembers the chosen symbol on the family, in a transaction of its own.</summary>
        public void saveSymbol(Family family)
        {
            if (symbolId == null)
                return;
            var settings = new CRevElementSettings(family);
            settings.setValue(SymbolIdSetting, symbolId);
            settings.save("Save symbol");
        }

        /// <summary>The symbol remembered on the family; empty when none is.</summary>
        public string readSymbolId(Family family) => new CRevElementSettings(family).value(SymbolIdSetting) ?? string.Empty;

        /// <summary>Takes the symbol remembered on the family as the chosen one; false when none is.</summary>
        public bool readSymbol(Family family)
        {
            string id = readSymbolId(family);
            if (string.IsNullOrEmpty(id))
                return false;
            symbolId = id;
            return true;
        }

        private List<Element> instancesOf(FamilySymbol symbol)
            => new FilteredElementCollector(document).OfClass(typeof(FamilyInstance)).Where(e => (e as FamilyInstance)?.Symbol?.Id == symbol.Id).ToList();
    }
}
