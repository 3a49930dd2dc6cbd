/*
 * Places and configures climate beam products in Revit, including fan coils. The constructor picks
 * up heating and cooling powers and four piping systems, either from the beam's selected variant
 * for a new placement or from a stored instance. Those fields are read later by
 * SetFamilyInstanceParams, which writes the offset, powers, air flow and derived pipe flows onto
 * each placed family instance. They are also read by SetFamilyInstanceSystems, which joins the
 * supply air duct system and then routes each piping connector into the system matched by its
 * description code. For fan coils, the first constructor also sets the assembly name and a
 * connector creator for one drainage connector.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using BelviLix.Plugins.Models;
using BelviLix.Plugins.Models.CustomerData;
using BelviLix.Plugins.Models.Extensions;
using BelviLix.Plugins.Models.Ventilation;
using System.IO;
using BelviLix.Plugins.Common;
using Welvidor.RevitCommonUtils;
using Welvidor.RevitCommonUtils.ParameterUtils;
using Document = Autodesk.Revit.DB.Document;

namespace BelviLix.Plugins.Revit.Ventilation
{
    public class RevitHeatCoolVentilationProductService : RevitVentilationProductService
    {
        /// <summary>
        /// A piping connector's Description is parsed as one of these codes to pick which of the
        /// four system ids it joins. A connector with any other value, or with text that does not
        /// parse, keeps its current system.
        /// </summary>
        private const short HeatingSupplyConnectorCode = 331;
        private const short CoolingSupplyConnectorCode = 341;
        private const short HeatingReturnConnectorCode = 361;
        private const short CoolingReturnConnectorCode = 371;

        /// <summary>
        /// If the first constructor finds no ClimateBeamVariant, it returns early, and this field
        /// and every field below keep their default null or zero.
        /// </summary>
        private readonly ClimateBeamVariant variant;
        private readonly ClimateBeam heatingCoolingProduct;
        /// <summary>
        /// Each power is written to the instance only when it is above zero. Both powers still go
        /// into the pipe flow calculation either way.
        /// </summary>
        private double heatingPower;
        private double coolingPower;
        /// <summary>
        /// Supply and return systems are used in pairs: a pipe flow is computed only when both
        /// systems of a circuit are set, and each system's Id is the key used to find the Revit
        /// system.
        /// </summary>
        private BelviLixProjectSystem heatingSystem;
        private BelviLixProjectSystem heatingReturnSystem;
        private BelviLixProjectSystem coolingSystem;
        private BelviLixProjectSystem coolingReturnSystem;

        public RevitHeatCoolVentilationProductService(Autodesk.Revit.ApplicationServices.Application revitApp, UIDocument revitUiDoc, ClimateBeam beam) : base(revitApp, revitUiDoc, beam)
        {
            variant = beam.GetSelectedVariant() as ClimateBeamVariant;
            if (variant == null)
                return;
            heatingCoolingProduct = beam;
            coolingPower = variant.CoolingPower;
            heatingPower = variant.HeatingPower;
            coolingSystem = variant.CoolingSupplySystem;
            coolingReturnSystem = variant.CoolingReturnSystem;
            heatingSystem = variant.HeatingSupplySystem;
            heatingReturnSystem = variant.HeatingReturnSystem;
            if (beam is FanCoil)
            {
                assemblyName = variant.GetProductCodeAll();
                ConnectorCreator = new ConnectorCreator(RevitDoc, new List<ConnectorTypeAndSystemId> { new ConnectorTypeAndSystemId(ConnectorFamily.ConnectorType.Sewer, variant.DrainageSystemId) },
                    heatingCoolingProduct.GetModelStream(), variant.GeometryModelParams);
            }
        }

        /// <summary>
        /// Reuses the values saved on an existing instance instead of the variant's defaults, and
        /// looks up the variant by the instance's VariantId.
        /// </summary>
        public RevitHeatCoolVentilationProductService(string appName, Autodesk.Revit.ApplicationServices.Application revitApp, UIDocument revitDoc, ClimateBeam beam, 
            Models.Spaces.ClimateBeamInstance instance, FamilyInstance familyInstance = null) :
            base(appName, revitApp, revitDoc, beam, instance, familyInstance)
        {
            heatingCoolingProduct = beam;
            variant = beam.GetVariantById(instance.VariantId) as ClimateBeamVariant;
            coolingPower = instance.CoolingPower;
            heatingPower = instance.HeatingPower;
            coolingSystem = instance.CoolingSystem;
            coolingReturnSystem = instance.CoolinRetSystem;
            heatingSystem = instance.HeatingSystem;
            heatingReturnSystem = instance.HeatingRetSystem;
        }
        
        /// <summary>
        /// Null when the beam is not a FanCoil.
        /// </summary>
        public FanCoil FanCoilProduct => heatingCoolingProduct as FanCoil;

        public override void SetFamilyInstanceParams()
        {
            // Any failure is swallowed, including the "setting failed" exceptions thrown below. A
            // throw before Commit leaves the transaction uncommitted inside the using block, so no
            // instance keeps partial changes from this call.
            try
            {
                if(!FamilyInstances.Any())
                    return;

                using (var t = new Transaction(RevitDoc, "Set instance parameters"))
                {
                    t.Start();

                    foreach (var instance in FamilyInstances)
                    {
                        var offsetSetOk = instance.SetOffset(offset);
                        if (!offsetSetOk) throw new Exception("Family instance offset setting failed.");

                        // The setter is reached only when the variant has dimension data for that
                        // device and the power is positive. A false return from it aborts the
                        // whole batch.
                        if (variant.HeatingDeviceDimData != null && heatingPower > 0 &&
                            !instance.SetPipingHeatingPower(heatingPower))
                            throw new Exception("Family instance heating power setting failed.");

                        if (variant.CoolingDeviceDimData != null && coolingPower > 0 &&
                            !instance.SetPipingCoolingPower(coolingPower))
                            throw new Exception("Family instance cooling power setting failed.");

                        if (airFlow > 0 && !instance.SetAirFlow(airFlow))
                            throw new Exception("Family instance air flow setting failed.");

                        // Flows are calculated after the powers are set, from the same
                        // heatingPower and coolingPower values.
                        CalculateAndSetPipeFlows(instance);
                        StoreProductMetadata(instance);
                    }

                    t.Commit();
                }
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// The duct system is set only for a positive air flow. Piping is always attempted; a
        /// missing system passes a null id, which the routing step treats like an unknown code and
        /// skips.
        /// </summary>
        public override void SetFamilyInstanceSystems()
        {
            try
            {
                if (airFlow > 0)
                    SetVentilationSystemsForInstances(FamilyInstances, systemId, DuctSystemType.SupplyAir, FlowDirectionType.In);
                
                SetPipingSystemsForInstances(heatingSystem?.ID, heatingReturnSystem?.ID, coolingSystem?.ID, coolingReturnSystem?.ID);
            }
            catch
            {
                // ignored
            }
        }

        public override void SetFamilyParams()
        {
            base.SetFamilyParams();
        }

        /// <summary>
        /// Returns null when the folder of the executing assembly cannot be found. Otherwise the
        /// dictionary file is resolved inside that folder.
        /// </summary>
        protected override CProductDataSettings ProductDataSettings()
        {
            var addInPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            if (addInPath == null) return null;
            var input = new CProductDataSettings
            {
                SourceQb = heatingCoolingProduct.QpdMemoryStream,
                ProductID = variant.ID,
                VariantID = variant.ID,
                SizingMode = heatingCoolingProduct.SizingMode,
                RfaName = FamilyName,
                Dictionary = Path.Combine(addInPath, "MagiMcs.ddq"),
                SymbolPath = CustomerSpecificData.SymbolDbPath,
                SymbolId = symbolId,
                AdditionalSymbolId = airflowArrowSymbolId,
                ParametricSymbolRfaPath = string.Empty
            };
            return input;
        }


        /// <summary>
        /// Runs in one transaction over every non-null instance and its piping-domain connectors.
        /// Each mapped connector is detached from its current system and added to the target
        /// system; both systems are found by unique id, so the ids passed in must be unique ids.
        /// Any exception rolls back every change made by this call and is not rethrown.
        /// </summary>
        protected void SetPipingSystemsForInstances(string heatingSupplySystemId, string heatingReturnSystemId, string coolingSupplySystemId, string coolingReturnSystemId)
        {
            Transaction t = null;
            try
            {
                using (t = new Transaction(RevitDoc, "Set piping systems"))
                {
                    t.Start();
                    foreach (var instance in FamilyInstances.Where(i => i != null))
                    {
                        instance.MEPModel.ConnectorManager.Connectors.Cast<Connector>().Where(connector => connector.Domain == Domain.DomainPiping).ToList()
                            .ForEach(connector =>
                            {
                                // A failed parse leaves 0, which falls to the default case and
                                // skips the connector.
                                short.TryParse(connector.Description, out var instancePluginSystemType);

                                string systemId;
                                switch (instancePluginSystemType)
                                {
                                    case HeatingSupplyConnectorCode:
                                        systemId = heatingSupplySystemId;
                                        break;
                                    case CoolingSupplyConnectorCode:
                                        systemId = coolingSupplySystemId;
                                        break;
                                    case HeatingReturnConnectorCode:
                                        systemId = heatingReturnSystemId;
                                        break;
                                    case CoolingReturnConnectorCode:
                                        systemId = coolingReturnSystemId;
                                        break;
                                    default:
                                        systemId = string.Empty;
                                        break;
                                }

                                if (!string.IsNullOrEmpty(systemId))
                                {

                                    var connSet = new ConnectorSet();
                                    connSet.Insert(connector);
                                    // The connector is removed from the system it is in now, so
                                    // that afterwards it sits only in the target system.
                                    if (connector.MEPSystem != null && connector.MEPSystem.UniqueId != string.Empty)
                                    {
                                        var currentSystem = RevitSystemsService.GetMepSystemWithUniqueId(RevitDoc, connector.MEPSystem.UniqueId);
                                        currentSystem.Remove(connSet);
                                    }

                                    var mepSystem = RevitSystemsService.GetMepSystemWithUniqueId(RevitDoc, systemId);
                                    mepSystem.Add(connSet);
                                }
                            });
                    }

                    t.Commit();
                }
            }
            catch
            {
                // The rollback is attempted only for a transaction that was created and started,
                // since the failure may have come before Start.
                if (t != null && t.IsValidObject && t.HasStarted())
                    t.RollBack();
            }
        }

        /// <summary>
        /// A circuit's flow stays 0 unless both its supply and return systems exist. Otherwise the
        /// flow comes from the power, the supply fluid's density and specific heat, and the supply
        /// and return Temp1 values. Both flows are always written, so a missing pair overwrites any
        /// earlier value with 0.
        /// </summary>
        private void CalculateAndSetPipeFlows(FamilyInstance familyInstance)
        {
            var coolingFlow = 0.0;
            var heatingFlow = 0.0;
            if (coolingSystem != null && coolingReturnSystem != null)
            {
                var fluidDensity = coolingSystem.FluidDensity;
                coolingFlow = Calculations.CalculateFlowForHeatingOrCoolingSystem(coolingPower, fluidDensity, coolingSystem.Temp1, coolingReturnSystem.Temp1, coolingSystem.SpecificHeatCapacity);
            }
            if (heatingSystem != null && heatingReturnSystem != null)
            {
                var fluidDensity = heatingSystem.FluidDensity;
                heatingFlow = Calculations.CalculateFlowForHeatingOrCoolingSystem(heatingPower, fluidDensity, heatingSystem.Temp1, heatingReturnSystem.Temp1, heatingSystem.SpecificHeatCapacity);
            }

            familyInstance.SetPipingCoolingFlow(coolingFlow);
            familyInstance.SetPipingHeatingFlow(heatingFlow);
        }
    }
}
