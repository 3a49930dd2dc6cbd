// BelviLix element and calculation layer (Welvidor.BelviLix): the product family of a placed instance or a family type:
// its sizes, its part class, its type's properties, and its preview and 2D symbol images from the dataset.
using System.IO;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public class CRevProductFamily : IRevProductFamily, IRevPropertyObject
    {
        private CRevProductFamily(FamilySymbol symbol, Element instance)
        {
            this.symbol = symbol;
            sizeData = new CRevSizeData(symbol, instance);
        }

        public static CRevProductFamily create(FamilyInstance instance) => instance?.Symbol == null ? null : new CRevProductFamily(instance.Symbol, instance);

        public static CRevProductFamily create(FamilySymbol symbol) => symbol == null ? null : new CRevProductFamily(symbol, null);

        public FamilySymbol symbol { get; }

        public string name => symbol.FamilyName;

        public IRevSizeData sizeData { get; }

        public CRevProductClassification classification => new CRevProductClassification((MagiQpdSrv.partClassId)System.Math.Max(0, new CRevElement(symbol).PartTypeQpd));

        /// <summary>The type's parameters by name (their values as shown).</summary>
        public CRevPropertyContainer dataProperties
        {
            get
            {
                var container = new CRevPropertyContainer();
                foreach (Parameter parameter in symbol.Parameters)
                    container.setPropertyValue(parameter.Definition.Name, parameter.AsString() ?? parameter.AsValueString());
                return container;
            }
        }

        /// <summary>The image of the family's product in the dataset.</summary>
        public ImageSource previewImage => datasetImage("preview:" + name, d => d.products.FirstOrDefault(p => p.name == name));

        /// <summary>The image of the product's 2D symbol (the dataset's symbol the type names).</summary>
        public ImageSource symbolImage => symbolProductImage(CRevProduct.SymbolAttribute);

        public ImageSource additionalSymbolImage => symbolProductImage(CRevProduct.AdditionalSymbolAttribute);

        private ImageSource symbolProductImage(string attribute)
        {
            string symbolName = symbol.LookupParameter(attribute)?.AsString();
            if (string.IsNullOrEmpty(symbolName))
                return null;
            return datasetImage("symbol:" + symbolName, d => d.products.FirstOrDefault(p => p.partClass == CRevDatasetUtils.SymbolPartClass && p.name == symbolName));
        }

        private ImageSource datasetImage(string key, System.Func<CRevDataset, CRevDatasetProduct> find)
        {
            var document = CRevDocument.get(symbol.Document);
            return document.datasetImageManager.image(key, () =>
            {
                var bytes = document.dataset == null ? null : find(document.dataset)?.image;
                if (bytes == null)
                    return null;
                var image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = new MemoryStream(bytes);
                image.EndInit();
                image.Freeze();
                return image;
            });
        }
    }
}
