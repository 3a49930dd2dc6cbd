/*
 * Imports ventilation ceiling products into the active document in two stages. ImportProducts
 * stores the list, then shows a progress dialog that runs ConvertToRevitFamilies to create a
 * family symbol for each product. Only if the dialog returns true does it place all instances in
 * one transaction, at millimetre positions on each product's level, rotated about a vertical axis.
 * After the commit it sets airflow and duct systems on extract and supply types. The
 * ceilingProducts field carries the list between the two stages.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Creation;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using BelviLix.Plugins.Revit;
using BelviLix.Plugins.UI.Views;
using DalneNex.Connect.Common.Models;
using DalneNex.Connect.Revit.Extensions;
using DalneNex.Connect.Revit.Product.Hood;
using RenriRix.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using Application = Autodesk.Revit.ApplicationServices.Application;
using Document = Autodesk.Revit.DB.Document;
using BelviLix.Plugins.Application.ProgressBar;

namespace DalneNex.Connect.Revit.Product.VentilationCeiling
{
    public class VentilationCeilingService : KitchenVentilationService
    {
        private Application revitApplication;
        private FamilyCreator familyCreator;
        private ApplicationSettings appSettings;
        private List<VentilationCeilingProduct> ceilingProducts;


        public VentilationCeilingService(Application application, UIDocument document, FamilyCreator famCreator, ApplicationSettings settings) : base(document)
        {
            revitApplication = application;
            familyCreator = famCreator;
            appSettings = settings;
        }

        public bool ImportProducts(List<VentilationCeilingProduct> products)
        {
            // Must be set before the dialog starts, because ConvertToRevitFamilies reads this
            // field rather than the parameter.
            ceilingProducts = products;

            var progressView = new ProgressbarView("BelviLix Connect", "Converting ventilation ceiling models...", products.Count, ConvertToRevitFamilies);
            bool? result = progressView.ShowDialog();

            // ShowDialog returns a nullable bool, and GetValueOrDefault treats null as false, so
            // nothing is placed unless conversion reported success.
            if (result.GetValueOrDefault())
            {
                Document doc = uiDocument.Document;
                using (Transaction trans = new Transaction(doc, "Import Ceiling"))
                {
                    trans.Start();
                    foreach (var product in products)
                    {
                        // Positions arrive in millimetres and are converted to Revit's internal
                        // feet; for example, 304.8 mm becomes 1.0.
                        double xPos = UnitUtils.ConvertToInternalUnits(product.Position.X, UnitTypeId.Millimeters);
                        double yPos = UnitUtils.ConvertToInternalUnits(product.Position.Y, UnitTypeId.Millimeters);
                        double zPos = UnitUtils.ConvertToInternalUnits(product.Position.Z, UnitTypeId.Millimeters);
                        var position = new XYZ(xPos, yPos, zPos);
                        // The level is matched by comparing the ElementId text with SelectedLevel.
                        // Single throws when no level or more than one matches, and the exception
                        // leaves the transaction uncommitted.
                        var level = new FilteredElementCollector(doc)
                                .OfClass(typeof(Level))
                                .ToElements().Cast<Level>()
                                .Single(l => l.Id.ToString() == product.SelectedLevel);

                        var information = new FamilyInstanceCreationData(position, (FamilySymbol)product.FamilySymbol, level, StructuralType.NonStructural);
                        List<FamilyInstanceCreationData> instances = new List<FamilyInstanceCreationData>() { information };

                        // The list holds one creation record, so First takes the id of the single
                        // new instance.
                        ElementId id = doc.Create.NewFamilyInstances2(instances).First();
                        var instance = doc.GetElement(id) as FamilyInstance;
                        product.FamilyInstance = instance;

                        var lineDirection = new XYZ(1, 0, 0);
                        var directionXYZ = product.Direction.ToXYZ();
                        // AngleTo gives an angle between 0 and π only, so a negative Y direction
                        // flips the sign. For example, direction (0,-1,0) gives π/2, which becomes
                        // -π/2.
                        double rotationAngle = lineDirection.AngleTo(directionXYZ);

                        XYZ startPoint = position;
                        // The rotation axis is vertical through the insertion point, so the
                        // instance turns in plan.
                        XYZ endPoint = new XYZ(startPoint.X + 0, startPoint.Y + 0, startPoint.Z + 1);

                        Line axis = Line.CreateBound(startPoint, endPoint);
                        if (directionXYZ.Y < 0.0)
                        {
                            rotationAngle *= -1;
                        }

                        ElementTransformUtils.RotateElement(uiDocument.Document, instance?.Id, axis, rotationAngle);
                    }
                    trans.Commit();
                }

                // Runs after the commit so the parameters are set on instances that already exist
                // in the document. Extract types get return air flowing out, supply types get
                // supply air flowing in, and other class names get neither.
                foreach (var ceilingProduct in ceilingProducts)
                {
                    switch (ceilingProduct.ClassName)
                    {
                        case "dExtractType":
                            SetAirflow((FamilyInstance)ceilingProduct.FamilyInstance, ceilingProduct.Airflow);
                            SetSystems((FamilyInstance)ceilingProduct.FamilyInstance, DuctSystemType.ReturnAir, FlowDirectionType.Out, ceilingProduct.System.ID);
                            break;
                        case "dSupplyType":
                            SetAirflow((FamilyInstance)ceilingProduct.FamilyInstance, ceilingProduct.Airflow);
                            SetSystems((FamilyInstance)ceilingProduct.FamilyInstance, DuctSystemType.SupplyAir, FlowDirectionType.In, ceilingProduct.System.ID);
                            break;
                    }
                }
                return true;
            }
            return false;

        }

        /// <summary>
        /// Any null family symbol throws TransactionCancelledException and stops the remaining
        /// products. Completed(true) is reached only when every product converts.
        /// </summary>
        private bool ConvertToRevitFamilies(ProgressbarView view)
        {
            int counter = 0;
            foreach (var product in ceilingProducts)
            {
                switch (product.ClassName)
                {
                    case "dExtractType":
                    case "dSupplyType":
                        // Only the first selection tool product data is used to build the symbol.
                        product.FamilySymbol = familyCreator.Create(product.SelectionToolProductDatas[0]);
                        if (product.FamilySymbol == null)
                        {
                            throw new Extensions.TransactionCancelledException();
                        }
                        break;
                    case "dOtherPartType":                    
                    // Other parts and any unknown class name have their record switched by
                    // SwitchToOtherPartRecord before the family is created.
                    default:
                        ProductData partData = product.SelectionToolProductDatas[0];
                        SwitchToOtherPartRecord(partData);
                        product.FamilySymbol = familyCreator.Create(partData);

                        if (product.FamilySymbol == null)
                        {
                            throw new Extensions.TransactionCancelledException();
                        }
                        break;
                }
                // The pre-increment reports a count starting at 1 after each product; for example,
                // three products report 1, 2 and 3.
                view.UpdateStatus(++counter);
            }
            view.Completed(true);
            return true;
        }
    }
}
