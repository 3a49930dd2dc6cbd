using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BelviLix.Plugins.Models;
using BelviLix.Plugins.Models.Ventilation;
using BelviLix.Plugins.Services;
using BelviLix.Plugins.Models.CustomerData;
using BelviLix.Plugins.QPD;
using Welvidor.RevitCommonUtils;
using System.Collections.Generic;
using System.IO;
using Point3D = System.Windows.Media.Media3D.Point3D;
using Vector3D = System.Windows.Media.Media3D.Vector3D;

namespace BelviLix.Plugins.Revit.Ventilation
{
    /// <summary>Revit side of the ventilation application: the placed air devices in the active document.</summary>
    public class VentilationRevitService : VentilationService
    {
        public VentilationRevitService(UIControlledApplication application)
        {
        }
    
        protected Autodesk.Revit.ApplicationServices.Application RevitApp { get; set; }
    
        protected UIDocument RevitUiDoc { get; set; }
    
        public void Initialize(Autodesk.Revit.ApplicationServices.Application revitApp, UIDocument revitUiDoc)
        {
            RevitApp = revitApp;
            RevitUiDoc = revitUiDoc;
        }
    
        public override bool UpdateDevice(AirDeviceInstance origInst, AirDeviceInstance newInst, AirDevice newDevice)
        {
            var familyInstance = RevitUiDoc.Document.GetElement(origInst.ElementId) as FamilyInstance;
            if (familyInstance == null)
                return false;
            var service = new RevitVentilationProductService(BelviLix.Plugins.Models.CustomerData.CustomerSpecificData.ApplicationName, RevitApp, RevitUiDoc, newDevice, newInst, familyInstance);
            service.SetFamilyInstanceParams();
            service.SetFamilyInstanceSystems();
            return true;
        }
    
        public override bool DeleteDevice(ProductInstance productInstance)
        {
            var element = RevitUiDoc.Document.GetElement(productInstance.ElementId);
            if (element == null)
                return false;
            using (var transaction = new Transaction(RevitUiDoc.Document, "Delete air device"))
            {
                transaction.Start();
                RevitUiDoc.Document.Delete(element.Id);
                transaction.Commit();
            }
            return true;
        }
    
        /// <summary>True when the family named with the product code is loaded.</summary>
        public override bool FamilyExists(string productCode)
        {
            return RevitUtils.GetFamiliesWithName(RevitUiDoc.Document, productCode).Any();
        }

        /// <summary>
        /// Puts the device into the plug-in's temporary product database (its XML in the
        /// application's temp folder) and goes on with the copy read back from it, which the variant
        /// lookup and the family creation then read.
        /// </summary>
        public void CreateTempDatabase(ref AirDevice airDevice)
        {
            var path = CustomerSpecificData.GetApplicationTempFilePath(airDevice.ID + ".xml");
            File.WriteAllText(path, Utils.SerializeProductToXml(airDevice));
            airDevice = Utils.DeserializeToProduct(File.ReadAllText(path)) ?? airDevice;
        }

        /// <summary>The variant the placed terminal shows: the one whose product code names its family type.</summary>
        public AirDeviceVariant GetActiveVariant(AirDevice airDevice, Element terminal)
        {
            var typeName = (terminal as FamilyInstance)?.Symbol?.Name;
            return airDevice.Variants?.FirstOrDefault(variant => variant.GetProductCodeAll() == typeName || variant.ID == typeName);
        }

        /// <summary>
        /// The placed terminal as a product instance of the variant: its element, position (mm),
        /// orientation, system and flow.
        /// </summary>
        public AirDeviceInstance CreateProductInstance(Element terminal, AirDevice airDevice, AirDeviceVariant variant)
        {
            var instance = terminal as FamilyInstance;
            var point = (terminal.Location as LocationPoint)?.Point ?? XYZ.Zero;
            double Mm(double feet) => UnitUtils.ConvertFromInternalUnits(feet, UnitTypeId.Millimeters);
            var system = instance?.MEPModel?.ConnectorManager?.Connectors.Cast<Connector>().Select(c => c.MEPSystem).FirstOrDefault(m => m != null);
            return new AirDeviceInstance
            {
                ElementId = terminal.UniqueId,
                VariantId = variant.ID,
                SystemId = system?.UniqueId ?? variant.SystemId,
                Position = new Point3D(Mm(point.X), Mm(point.Y), Mm(point.Z)),
                Direction = ToVector(instance?.HandOrientation ?? XYZ.BasisX),
                Normal = ToVector(instance?.FacingOrientation ?? XYZ.BasisY),
                AirFlow = variant.AirFlow,
                PressureDrop = variant.PressureDrop,
                LockDp = variant.LockDp,
                Operation = ProductInstance.OperationType.None,
            };
        }

        /// <summary>
        /// A terminal of the product database (a family without plug-in data) as an air device, when
        /// the customer supports database products and the maker and class are supported; else null.
        /// </summary>
        public AirDevice HandleMcDatabaseProduct(FamilyInstance familyInstance)
        {
            if (!CustomerSpecificData.SupportMcDatabaseProducts || familyInstance?.Symbol == null)
                return null;

            var parameters = new CElementParameters(familyInstance.Symbol);
            int partClassId = 0;
            string manufacturer = string.Empty;
            if (!parameters.tryGetValue<int>("magiPartTypeId", ref partClassId) || !parameters.tryGetValue<string>("Manufacturer", ref manufacturer))
                return null;

            var className = QPDManager.MagiQpdDictionaryClassName(partClassId);
            if (!CustomerSpecificData.IsDBProductSupportedByPlugin(manufacturer, className))
                return null;

            var variant = new AirDeviceVariant { ID = familyInstance.Symbol.Name, Selected = "1" };
            variant.ProductCodes.Add(new ProductCode { Area = "ALL", Value = familyInstance.Symbol.Name });
            return new AirDevice { ID = familyInstance.Symbol.Family.Name, Class = className, Variants = new List<AirDeviceVariant> { variant } };
        }

        /// <summary>The extra parameters set on the instance go to its variant (replacing those of the same name).</summary>
        public void CopyAdditionalParamFromInstanceToVariant(ProductInstance productInstance, AirDevice airDevice)
        {
            var variant = airDevice.GetVariantById(productInstance.VariantId);
            if (variant == null || !(productInstance is AirDeviceInstance instance) || instance.AdditionalProperties == null)
                return;
            foreach (var item in instance.AdditionalProperties)
            {
                variant.AdditionalInstanceProperties.RemoveAll(existing => existing.Item == item.Item);
                variant.AdditionalInstanceProperties.Add(item);
            }
        }

        /// <summary>The project's product set: the devices the plug-in keeps with the project.</summary>
        public ProductsList ProjectProducts { get; } = new ProductsList();

        /// <summary>The devices of the confirmed operations join the project's product set (a device once, by id).</summary>
        public void AddProductsToDataSet(BelviLix.Plugins.Application.ViewModels.InsertProductsViewModelNew viewModel)
        {
            foreach (var device in viewModel.ConfirmedDevices())
            {
                ProjectProducts.AirDevices.RemoveAll(existing => existing.ID == device.ID);
                ProjectProducts.AirDevices.Add(device);
            }
        }

        private static Vector3D ToVector(XYZ xyz) => new Vector3D(xyz.X, xyz.Y, xyz.Z);
    }
}
