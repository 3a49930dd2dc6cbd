using BelviLix.Plugins;
using Newtonsoft.Json;
using RenriRix.Data;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;

namespace DalneNex.Connect.Common.Models
{
    /// <summary>
    /// A kitchen hood designed in the catalogue's selection tool: the hood itself, its extract and
    /// supply modules, where it goes and the systems it joins. The selection tool hands its design
    /// over as the JSON custom data of the browse result.
    /// </summary>
    public class KitchenHood : SelectionToolProduct
    {
        public enum eInstallationType
        {
            SELECTION_TOOL_CEILING,
            SELECTION_TOOL_WALL
        }

        public enum eInsertionPoint
        {
            SELECTION_TOOL_LEFT,
            SELECTION_TOOL_CENTER,
            SELECTION_TOOL_RIGHT
        }

        public KitchenHood()
        {
        }

        public KitchenHood(ProductDataSet productDataSet, List<BelviLixProjectSystem> systems, string manufacturerName)
        {
            if (!string.IsNullOrEmpty(productDataSet?.CustomData))
            {
                JsonConvert.PopulateObject(productDataSet.CustomData, this);
            }

            SelectionToolProductDatas = productDataSet;
            ManufacturerName = manufacturerName;
            Systems = systems;
            Init(false);
        }

        public string ProductCode { get; set; }
        public string QmodelParams { get; set; }
        public string StoredEditData { get; set; }
        public eInstallationType InstallationType { get; set; }
        public eInsertionPoint InsertionPoint { get; set; }
        public List<HoodDevice> Devices { get; set; } = new List<HoodDevice>();

        /// <summary>Dimensions and top level, mm.</summary>
        public double Width { get; set; }
        public double Height { get; set; }
        public int TopLevelOfTheHood { get; set; }

        /// <summary>Airflows of the whole hood, l/s.</summary>
        public double ExtractAirflow { get; set; }
        public double SupplyAirflow { get; set; }

        public string ExhaustChamber1KValue { get; set; } = string.Empty;
        public string ExhaustChamber2KValue { get; set; } = string.Empty;
        public string SupplyChamber1KValue { get; set; } = string.Empty;
        public string SupplyChamber2KValue { get; set; } = string.Empty;

        public Point3D Position { get; set; }
        public Vector3D Direction { get; set; } = new Vector3D(1, 0, 0);
        public string SelectedLevel { get; set; }
        public bool CreateAssembly { get; set; }

        /// <summary>Ids of the placed hood and of its assembly.</summary>
        public string ObjectHandle { get; set; }
        public string AssemblyHandle { get; set; }

        public BelviLixProjectSystem SelectedExtractSystem { get; set; }
        public BelviLixProjectSystem SelectedSupplySystem { get; set; }

        [JsonIgnore]
        public List<BelviLixProjectSystem> Systems { get; set; }

        [JsonIgnore]
        public bool IsImport { get; private set; }

        /// <summary>
        /// Completes the hood from its product data: the product code from the first product, and,
        /// when the design names no modules, one device per extract or supply product, in the
        /// product order that the platform places them in.
        /// </summary>
        public void Init(bool isImport)
        {
            IsImport = isImport;
            var products = SelectionToolProductDatas?.ProductDataList ?? new List<ProductData>();
            if (string.IsNullOrEmpty(ProductCode))
            {
                ProductCode = products.FirstOrDefault()?.ProductCode;
            }

            if (Devices == null || Devices.Count == 0)
            {
                Devices = products
                    .Where(p => p.ClassName == "dExtractType" || p.ClassName == "dSupplyType")
                    .Select(p => new HoodDevice { DeviceType = p.ClassName == "dExtractType" ? HoodDeviceType.Extract : HoodDeviceType.Supply })
                    .ToList();
            }
        }

        /// <summary>
        /// True when the other hood is the same product with the same modules in the same order, so
        /// its devices can take the places of this hood's devices one by one.
        /// </summary>
        public bool Compare(KitchenHood other)
        {
            return other != null
                && ProductCode == other.ProductCode
                && InstallationType == other.InstallationType
                && Devices.Select(d => d.DeviceType).SequenceEqual(other.Devices.Select(d => d.DeviceType));
        }
    }
}
