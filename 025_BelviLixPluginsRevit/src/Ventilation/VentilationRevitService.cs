using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BelviLix.Plugins.Models;
using BelviLix.Plugins.Models.Ventilation;
using BelviLix.Plugins.Services;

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
    }
}
