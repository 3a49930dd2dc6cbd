using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using BelviLix.Plugins.Application.ProgressBar;
using DalneNex.Connect.Revit.Extensions;
using Newtonsoft.Json;

namespace DalneNex.Connect.Revit.Product.Hood
{
    public partial class HoodRevitService
    {
        /// <summary>
        /// Places the extract product (picked by the user, or at the hood's stored position on
        /// import); its point and level are where the hood's other parts go.
        /// </summary>
        private void PlaceExtractProduct()
        {
            extractInstance = PlaceMainInstance(extractFamilySymbol);
            if (kitchenHood.SelectedExtractSystem != null && kitchenHood.SelectedExtractSystem.ID != "-1")
            {
                SetSystems((FamilyInstance)extractInstance, DuctSystemType.ExhaustAir, FlowDirectionType.In, kitchenHood.SelectedExtractSystem.ID);
            }
            SetAirflow(extractInstance, kitchenHood.ExtractAirflow);
        }

        /// <summary>
        /// A hood whose main geometry is a part of its own: its families are made, the main part is
        /// placed, the extract and supply devices around it, and the hood's data is stored on
        /// each of them (grouped in an assembly when the hood asks for one).
        /// </summary>
        private void CreateHoodPackage()
        {
            var progressbarView = new ProgressbarView("BelviLix Connect", "Converting hood geometry models...", ProductDatas().Count(), ConvertToRevitFamilies, false);
            if (!(progressbarView.ShowDialog() ?? false))
            {
                return;
            }
            otherPartInstance = PlaceMainInstance(otherPartFamilySymbol);
            kitchenHood.ObjectHandle = otherPartInstance.UniqueId;
            var hoodElements = new List<Element> { otherPartInstance };
            PlaceSubDeviceInstances(ref hoodElements);
            if (kitchenHood.CreateAssembly)
            {
                CreateAssembly(hoodElements, otherPartInstance.Category.Id);
            }
            MCCRevitUtils.SetDataForElements(uiDocument.Document, hoodElements, elementDataKey, JsonConvert.SerializeObject(kitchenHood));
        }

        private Element PlaceMainInstance(FamilySymbol familySymbol)
        {
            Element instance = isImport ? PlaceInstanceToPredefinedLocation(familySymbol) : PlaceInstance(familySymbol);
            if (instance == null)
            {
                throw new TransactionCancelledException();
            }
            hoodLevel = uiDocument.Document.GetElement(instance.LevelId) as Level;
            SetOffset(kitchenHood.TopLevelOfTheHood, instance);
            hoodLocationPoint = (instance.Location as LocationPoint)?.Point;
            return instance;
        }
    }
}
