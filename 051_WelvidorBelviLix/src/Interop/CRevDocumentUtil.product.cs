// BelviLix element and calculation layer (Welvidor.BelviLix): adding a product (a product data file or a family file) or a
// pipe series to the project's dataset, the user confirming its id unless the dialog is hidden.
using System.IO;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public static partial class CRevDocumentUtil
    {
        public static int showDatasetPropertiesNewDlg(CRevDocument document, int productClass, string deviceType, ref string newId, MemoryStream productFile)
            => showDatasetPropertiesNewDlg(document, productClass, deviceType, ref newId, productFile, null, false);

        /// <summary>Adds the family file's product (named after the file) to the dataset.</summary>
        public static int showDatasetPropertiesNewDlg(CRevDocument document, int productClass, string deviceType, ref string newId, string familyFile)
        {
            byte[] data = File.Exists(familyFile) ? File.ReadAllBytes(familyFile) : null;
            return addToDataset(document, productClass, deviceType, ref newId, data, Path.GetFileNameWithoutExtension(familyFile), null, false);
        }

        /// <summary>Adds the product data file's product, with the attributes of the XML (a CRevDatasetAttributeItemArray), to the dataset.</summary>
        public static int showDatasetPropertiesNewDlg(CRevDocument document, int productClass, string deviceType, ref string newId, MemoryStream productFile, string xmlAttributes, bool hideDialog)
            => addToDataset(document, productClass, deviceType, ref newId, productFile?.ToArray(), string.Empty, xmlAttributes, hideDialog);

        /// <summary>Adds the pipe series of the product data file to the dataset, under the id the user gives.</summary>
        public static int showPipeSeriesDlg(CRevDocument document, int productClass, MemoryStream productFile)
        {
            string id = productClass.ToString();
            return addToDataset(document, productClass, string.Empty, ref id, productFile?.ToArray(), string.Empty, null, false);
        }

        /// <summary>
        /// Stores the product in the document's dataset under the id (made unique within its part
        /// class, and handed back); -1 when the user cancels, the document has no dataset or it
        /// can't be written.
        /// </summary>
        private static int addToDataset(CRevDocument document, int productClass, string deviceType, ref string newId, byte[] data, string name, string xmlAttributes, bool hideDialog)
        {
            CRevDataset dataset = document.dataset;
            if (dataset == null)
                return -1;
            string id = newId;
            if (!hideDialog && !CRevTextDialog.edit(MCREVInteropModule.activeAddIn?.WindowHandle ?? System.IntPtr.Zero, "Dataset", ref id))
                return -1;
            var product = new CRevDatasetProduct { id = id, partClass = productClass, deviceType = deviceType ?? string.Empty, name = name ?? string.Empty, data = data };
            if (!string.IsNullOrEmpty(xmlAttributes))
                product.attributes = CXmlSerializeUtils.DeserializeObject<CRevDatasetAttributeItemArray>(xmlAttributes, null)?.datasetAttributeItemSet ?? product.attributes;
            string addedId = dataset.addProduct(product);
            if (!CRevDataset.write(document.document, dataset))
            {
                dataset.products.Remove(product);
                return -1;
            }
            newId = addedId;
            return 1;
        }
    }
}
