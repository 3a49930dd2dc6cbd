// BelviLix element and calculation layer (Welvidor.BelviLix): installs a product of the project's dataset given by its part
// class, product id and variant (type), with properties set beforehand: the family is loaded from the product's family
// file when the project hasn't got it, and the user places the instances.
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public class CRevProductInstall
    {
        private readonly Document m_document;

        public CRevProductInstall(Document document)
        {
            m_document = document;
        }

        public int preDefinedPartClass { get; set; }

        public string preDefinedProductId { get; set; }

        /// <summary>The type's name; the family's first type when empty.</summary>
        public string preDefinedVariantId { get; set; }

        /// <summary>The properties set on the type before the installation (an MCREVAPIProductPropertiesItemArray); none when empty.</summary>
        public string preDefinedPropertiesXML { get; set; }

        /// <summary>The discipline the last installation was made for.</summary>
        public ViewDiscipline discipline { get; private set; }

        /// <summary>True when the user placed at least one instance.</summary>
        public bool run(ViewDiscipline discipline, bool multiple)
        {
            this.discipline = discipline;
            var document = CRevDocument.get(m_document);
            CRevDatasetProduct entry = document.dataset?.findProduct(preDefinedProductId, preDefinedPartClass);
            if (entry == null)
                return false;
            FamilySymbol symbol;
            using (var transaction = new Transaction(m_document, "Install product"))
            {
                transaction.Start();
                Family family = new FilteredElementCollector(m_document).OfClass(typeof(Family)).Cast<Family>().FirstOrDefault(f => f.Name == entry.name) ?? loadFamily(entry);
                var types = family?.GetFamilySymbolIds().Select(id => m_document.GetElement(id)).OfType<FamilySymbol>().ToList();
                symbol = string.IsNullOrEmpty(preDefinedVariantId) ? types?.FirstOrDefault() : types?.FirstOrDefault(s => s.Name == preDefinedVariantId);
                if (symbol == null)
                {
                    transaction.RollBack();
                    return false;
                }
                setProperties(symbol);
                transaction.Commit();
            }
            var product = CRevProduct.create(symbol);
            product.partClass = preDefinedPartClass;
            product.datasetProduct = entry;
            return new CRevProductInstaller(new UIDocument(m_document), product).promptToInstall(symbol, multiple) != null;
        }

        private Family loadFamily(CRevDatasetProduct entry)
        {
            if (entry.data == null || string.IsNullOrEmpty(entry.name))
                return null;
            string path = Path.Combine(Path.GetTempPath(), entry.name + ".rfa");
            File.WriteAllBytes(path, entry.data);
            try
            {
                return m_document.LoadFamily(path, out Family family) ? family : null;
            }
            finally
            {
                File.Delete(path);
            }
        }

        private void setProperties(FamilySymbol symbol)
        {
            if (string.IsNullOrEmpty(preDefinedPropertiesXML))
                return;
            var properties = CXmlSerializeUtils.DeserializeObject<MCREVAPIProductPropertiesItemArray>(preDefinedPropertiesXML, null);
            foreach (var property in properties?.productPropertiesItemSet ?? Enumerable.Empty<MCREVAPIProductPropertiesItem>())
            {
                var parameter = symbol.LookupParameter(property.name);
                if (parameter != null && !parameter.IsReadOnly)
                    parameter.SetValueString(property.value ?? string.Empty);
            }
        }
    }
}
