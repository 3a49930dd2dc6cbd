// BelviLix element and calculation layer (Welvidor.BelviLix): the dataset operations of a project: where its dataset lies
// (in the document, in a link, in a file, or disconnected), importing, exporting and creating datasets, the products in
// it and the standards the project takes from it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Project;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public static class CRevDatasetUtils
    {
        /// <summary>The part class of the symbol products (schematic symbols), which need no 2D symbol of their own.</summary>
        public const int SymbolPartClass = 309;

        /// <summary>Reads the document's dataset again into the add-in's document; the images of the old one are dropped.</summary>
        public static void refreshDataset(CRevDocument document)
        {
            document.dataset = CRevDataset.read(document.document);
            document.datasetImageManager.reset();
        }

        /// <summary>Writes the data of one dataset storage element to the file.</summary>
        public static bool exportInternalDataset(IntPtr owner, DatasetStorageElement storage, string path)
        {
            var data = storage?.Data;
            if (data == null)
                return false;
            File.WriteAllBytes(path, data.ToArray());
            return true;
        }

        /// <summary>
        /// Writes the dataset of the document (an empty identifier) or of its link of the identifier
        /// to a dataset file the user names.
        /// </summary>
        public static bool exportInternalDataset(IntPtr owner, Document doc, string identifier)
        {
            Document source = string.IsNullOrEmpty(identifier) ? doc : DatasetDocumentReference.GetLinkedDocumentByRef(doc, new DatasetReference(false, identifier));
            var data = source == null ? null : new DocumentDatasetStorage(source).DataStorageElement(DataGroup.Dataset)?.Data;
            if (data == null)
                return false;
            using (var dialog = new System.Windows.Forms.SaveFileDialog { Filter = "Dataset (*.mrv)|*.mrv", DefaultExt = "mrv" })
            {
                if (dialog.ShowDialog(new WindowWrapper(owner)) != System.Windows.Forms.DialogResult.OK)
                    return false;
                File.WriteAllBytes(dialog.FileName, data.ToArray());
            }
            return true;
        }

        /// <summary>Disconnects the project from any dataset.</summary>
        public static bool disconnectDataset(IntPtr owner, Document doc) => DatasetDocumentReference.WriteDatasetRefString(doc, "disconnected");

        /// <summary>Makes the dataset file's content the project's own dataset (a new storage element in the document); false for a file that holds no dataset.</summary>
        public static bool importExternalDataset(Document doc, string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return false;
            var bytes = File.ReadAllBytes(path);
            try
            {
                CRevDataset.fromBytes(bytes);
            }
            catch (InvalidOperationException)
            {
                return false;
            }
            new DocumentDatasetStorage(doc).CreateStorageElement(DataGroup.Dataset, true).SaveData(new List<byte>(bytes));
            return DatasetDocumentReference.WriteDatasetRefString(doc, string.Empty);
        }

        /// <summary>Points the project at the dataset: a file, its own storage (an empty identifier) or a link's.</summary>
        public static bool setDatasetForProject(IntPtr owner, Document doc, DatasetReference dsref)
        {
            string refString = !dsref.IsFileBased && string.IsNullOrEmpty(dsref.Identifier) ? string.Empty : dsref.ReferenceString;
            return DatasetDocumentReference.WriteDatasetRefString(doc, refString);
        }

        /// <summary>Makes a new, empty dataset (a file, or the project's own storage) and points the project at it.</summary>
        public static bool createNewDataset(IntPtr owner, Document doc, DatasetReference dsref)
        {
            var empty = new CRevDataset();
            if (dsref.IsFileBased)
                File.WriteAllBytes(Environment.ExpandEnvironmentVariables(dsref.Identifier), empty.toBytes());
            else
                new DocumentDatasetStorage(doc).CreateStorageElement(DataGroup.Dataset, true).SaveData(new List<byte>(empty.toBytes()));
            return setDatasetForProject(owner, doc, dsref);
        }

        /// <summary>The project takes the domestic water standard of its (new) dataset.</summary>
        public static void updateDWParametersOnDatasetChange(IntPtr owner, Document doc)
        {
            var document = CRevDocument.get(doc);
            document.domesticWaterStandard = CRevDataset.read(doc)?.domesticWaterStandard ?? 0;
        }

        /// <summary>The project takes the sewer standard of its (new) dataset.</summary>
        public static void updateSewerParametersOnDatasetChange(IntPtr owner, Document doc)
        {
            var document = CRevDocument.get(doc);
            document.sewerStandard = CRevDataset.read(doc)?.sewerStandard ?? 0;
        }

        /// <summary>Whether the dataset has the product; false (and exists untouched) when the project has no dataset.</summary>
        public static bool productFoundFromDataset(Document doc, string productId, int productClass, ref bool exists)
        {
            var dataset = CRevDataset.read(doc);
            if (dataset == null)
                return false;
            exists = dataset.findProduct(productId, productClass) != null;
            return true;
        }

        /// <summary>The stored dataset in a new stream; false when the project has none.</summary>
        public static bool writeDatasetToMemoryStream(Document doc, ref MemoryStream stream)
        {
            var bytes = CRevDataset.readBytes(doc);
            if (bytes == null)
                return false;
            stream = new MemoryStream(bytes);
            return true;
        }

        /// <summary>The preview of the dataset's symbol of the (family) name, in the size asked; the image is left as it was when there is none.</summary>
        public static bool getSchematicSymbolDataset(Document doc, string name, int width, int height, ref System.Drawing.Image image)
        {
            var symbol = CRevDataset.read(doc)?.products.FirstOrDefault(p => p.partClass == SymbolPartClass && p.name == name);
            if (symbol?.image == null)
                return false;
            using (var stream = new MemoryStream(symbol.image))
            using (var source = System.Drawing.Image.FromStream(stream))
            {
                image = new System.Drawing.Bitmap(source, width, height);
            }
            return true;
        }

        /// <summary>The user picks one of the dataset's symbols: its (family) name to load, its description and its preview.</summary>
        public static bool editSchematicSymbolDataset(IntPtr owner, Document doc, ref string loadName, ref string resultName, int width, int height, ref System.Drawing.Image image)
        {
            var symbols = CRevDataset.read(doc)?.products.Where(p => p.partClass == SymbolPartClass).ToList() ?? new List<CRevDatasetProduct>();
            int index = CRevListDialog.choose(owner, "Symbol Selection", symbols.Select(s => s.name).ToList());
            if (index < 0)
                return false;
            loadName = symbols[index].name;
            resultName = symbols[index].id;
            getSchematicSymbolDataset(doc, loadName, width, height, ref image);
            return true;
        }
    }
}
