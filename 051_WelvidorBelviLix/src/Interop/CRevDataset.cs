// BelviLix element and calculation layer (Welvidor.BelviLix): the content of a project's dataset (the products the project
// may use, with their attributes, data files and images, and the dataset's standards), kept as XML in the dataset's
// storage: a data storage element of the document, or a dataset file (.mrv).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Project;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public class CRevDataset
    {
        public string marketArea { get; set; } = string.Empty;

        /// <summary>The domestic water standard of the projects of the dataset (0: none).</summary>
        public int domesticWaterStandard { get; set; }

        /// <summary>The sewer standard of the projects of the dataset (0: none).</summary>
        public int sewerStandard { get; set; }

        public List<CRevDatasetProduct> products { get; set; } = new List<CRevDatasetProduct>();

        public CRevDatasetProduct findProduct(string id, int partClass) =>
            products.FirstOrDefault(p => p.partClass == partClass && string.Equals(p.id, id, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// Adds the product under its id; an id the part class already has gets the first free
        /// number appended ("id_2", "id_3", ...). The id it is added under.
        /// </summary>
        public string addProduct(CRevDatasetProduct product)
        {
            string id = string.IsNullOrEmpty(product.id) ? product.partClass.ToString() : product.id;
            string unique = id;
            for (int n = 2; findProduct(unique, product.partClass) != null; n++)
                unique = id + "_" + n;
            product.id = unique;
            products.Add(product);
            return unique;
        }

        public byte[] toBytes()
        {
            using (var stream = new MemoryStream())
            {
                new XmlSerializer(typeof(CRevDataset)).Serialize(stream, this);
                return stream.ToArray();
            }
        }

        /// <summary>The dataset of the bytes; an empty dataset for no bytes.</summary>
        public static CRevDataset fromBytes(IList<byte> bytes)
        {
            if (bytes == null || bytes.Count == 0)
                return new CRevDataset();
            using (var stream = new MemoryStream(bytes.ToArray()))
            {
                return (CRevDataset)new XmlSerializer(typeof(CRevDataset)).Deserialize(stream);
            }
        }

        /// <summary>The stored bytes of the document's dataset: its file, or its storage element (in the document or a link); null when it has none.</summary>
        public static byte[] readBytes(Document doc)
        {
            var dsref = new DatasetDocumentReference(doc);
            if (dsref.State == DatasetReferenceState.File)
                return File.ReadAllBytes(dsref.Reference.Identifier);
            if (!dsref.IsConnected)
                return null;
            return dsref.DocumentStorage?.DataStorageElement(DataGroup.Dataset)?.Data?.ToArray();
        }

        /// <summary>The document's dataset; null when the document has none or its data isn't a dataset's.</summary>
        public static CRevDataset read(Document doc)
        {
            var bytes = readBytes(doc);
            try
            {
                return bytes == null ? null : fromBytes(bytes);
            }
            catch (InvalidOperationException e)
            {
                Welvidor.BelviLix.Interop.Utils.MTrace.WriteLine(Welvidor.BelviLix.Interop.Utils.MTrace.Warning, "Unreadable dataset: " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Stores the dataset where the document keeps it: its file, else a storage element of the
        /// document (made when missing; the caller's transaction holds it, else one of its own).
        /// False for a dataset read from a link, which is read only.
        /// </summary>
        public static bool write(Document doc, CRevDataset dataset) => writeBytes(doc, dataset.toBytes());

        public static bool writeBytes(Document doc, byte[] bytes)
        {
            var dsref = new DatasetDocumentReference(doc);
            if (dsref.IsFileBased)
            {
                File.WriteAllBytes(dsref.Reference.Identifier, bytes);
                return true;
            }
            if (dsref.IsReadOnly || dsref.State == DatasetReferenceState.ReferenceNotFound || dsref.State == DatasetReferenceState.Disconnected)
                return false;
            Action save = () => new DocumentDatasetStorage(doc).CreateStorageElement(DataGroup.Dataset, false).SaveData(new List<byte>(bytes));
            if (doc.IsModifiable)
            {
                save();
                return true;
            }
            using (var transaction = new Transaction(doc, "Save dataset"))
            {
                transaction.Start();
                save();
                transaction.Commit();
            }
            return true;
        }
    }

    /// <summary>A product of the dataset: its id within its part class, its attributes, its data file and its image.</summary>
    public class CRevDatasetProduct
    {
        public string id { get; set; }

        public int partClass { get; set; }

        public string deviceType { get; set; } = string.Empty;

        /// <summary>The family (and file) name of the product's model, for a family product.</summary>
        public string name { get; set; } = string.Empty;

        public List<Welvidor.RevitCommonUtils.CRevDatasetAttributeItem> attributes { get; set; } = new List<Welvidor.RevitCommonUtils.CRevDatasetAttributeItem>();

        /// <summary>The product's data file (a product data file or a family file).</summary>
        public byte[] data { get; set; }

        /// <summary>The product's preview image (an image file's bytes).</summary>
        public byte[] image { get; set; }

        public string attribute(string attributeName) => attributes.FirstOrDefault(a => a.name == attributeName)?.attributeValueString;
    }
}
