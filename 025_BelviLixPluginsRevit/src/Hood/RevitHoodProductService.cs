/*
 * Creates a hood product family from QPD class and model data, places one instance, sets its
 * offset and air flow, and connects it to a ventilation system. The constructor maps the QPD class
 * name to a connector flow direction and a duct system type. AddHoodDevice wraps family creation
 * and instance placement in one transaction group, while the overrides here set instance
 * parameters and system connections. Each override works on the first created family instance
 * only.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using BelviLix.Plugins.Models.Hood;
using BelviLix.Plugins.Revit.CreateFamily;

namespace BelviLix.Plugins.Revit.Hood
{
    public sealed class RevitHoodProductService : RevitProductServiceBase
    {
        private readonly Models.Hood.Hood hood;
        private readonly string familyId;
        private readonly double airFlow;
        private readonly FlowDirectionType flowDirectionType;
        private readonly DuctSystemType ductSystemType;
        private readonly string partClassName;

        private readonly long ventilationSystemId;

        private readonly string modelParameters;

        public RevitHoodProductService(
            Autodesk.Revit.ApplicationServices.Application revitApp,
            UIDocument revitUiDoc, Models.Hood.Hood hood,
            string familyId, string qpdClassName, MemoryStream modelStream, string modelParameters,
            double airFlow, long systemId) : base(revitApp, revitUiDoc, hood, modelStream, modelParameters)
        {
            this.hood = hood;
            this.familyId = familyId;
            this.partClassName = qpdClassName;
            this.modelParameters = modelParameters;
            this.airFlow = airFlow;
            this.ventilationSystemId = systemId;

            // Sets the family name from the product id before any creation runs.
            this.SetFamilyName(familyId);

            // Any other class name leaves both fields at their enum default values.
            switch (qpdClassName)
            {
                case "dExtractType":
                    this.flowDirectionType = FlowDirectionType.Out;
                    this.ductSystemType = DuctSystemType.ReturnAir;
                    break;
                case "dSupplyType":
                    this.flowDirectionType = FlowDirectionType.In;
                    this.ductSystemType = DuctSystemType.SupplyAir;
                    break;
            }
        }

        /// <summary>
        /// Returns true only when both the family and its instance were created, and only then is
        /// the group assimilated into one undo step. Any exception rolls the group back and returns
        /// false, with statusMsg holding whatever the failed step set.
        /// </summary>
        public bool AddHoodDevice(ref string statusMsg, RevitFamilyInstanceLocation location,
            Level level, out List<ElementId> elementIds, out ElementId categoryId)
        {
            bool success = false;
            elementIds = new List<ElementId>();
            categoryId = null;
            TransactionGroup transGroup = null;

            try
            {
                using (transGroup = new TransactionGroup(this.RevitDoc, "Insert " + this.FamilyName))
                {
                    transGroup.Start();

                    if (CreateFamily(this.CreateFamilyObject(), out statusMsg))
                    {
                        success = CreateFamilyInstance(location, level, out elementIds, out categoryId, out statusMsg);

                        if (success) transGroup.Assimilate();
                    }
                    else
                    {
                        // A failed family creation throws so that the catch rolls the group back.
                        throw new Exception("Family creation failed");
                    }
                }
            }
            catch
            {
                if (transGroup != null && transGroup.IsValidObject && transGroup.HasStarted()) transGroup.RollBack();
            }

            return success;
        }

        public override void SetFamilyInstanceParams()
        {
            // Both setters report failure by returning false, and the thrown message names which
            // parameter failed.
            if(!this.FamilyInstances.First().SetOffset(this.hood.TopOffset)) throw new Exception("Family instance parameter set failed: Offset.");

            if (!this.FamilyInstances.First().SetAirFlow(this.airFlow)) throw new Exception("Family instance parameter set failed: Air flow.");
        }

        /// <summary>
        /// Left empty, so no family-level parameters are set here.
        /// </summary>
        public override void SetFamilyParams()
        {
        }

        public override void SetFamilyInstanceSystems()
        {
            FilteredElementCollector systemsCollector =
                new FilteredElementCollector(this.RevitDoc).OfClass(typeof(MechanicalSystem));

            MechanicalSystem mechanicalSystem = null;

            // A value of 0 means no system, so connectors are still collected but never added.
            // Otherwise Single throws unless exactly one mechanical system has this id.
            if (this.ventilationSystemId != 0)
            {
                Element systemElement = systemsCollector.Single(system => system.Id.ElementIdValue() == this.ventilationSystemId);
                mechanicalSystem = systemElement as MechanicalSystem;
            }

            ConnectorSet connectorSet = new ConnectorSet();

            if (this.FamilyInstances.First().MEPModel.ConnectorManager != null)
            {
                foreach (Connector connector in this.FamilyInstances.First().MEPModel.ConnectorManager.Connectors)
                {
                    // Only HVAC connectors whose direction and duct system type match the values
                    // chosen from the class name join the system.
                    if (connector.Domain == Domain.DomainHvac && connector.Direction == this.flowDirectionType && connector.DuctSystemType == this.ductSystemType)
                        connectorSet.Insert(connector);
                }

                if (mechanicalSystem == null) return;
                mechanicalSystem.Add(connectorSet);
            }
        }

        /// <summary>
        /// Builds the family creation request from paths in the plugin assembly folder, and returns
        /// null if that folder cannot be determined.
        /// </summary>
        private CreateFamily.CreateFamily CreateFamilyObject()
        {
            string pluginLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            if (string.IsNullOrEmpty(pluginLocation))
                return null;

            return new CreateFamily.CreateFamily()
            {
                QpdClass = new QpdClass()
                {
                    Name = this.partClassName
                },
                DdqFile = new DdqFile()
                {
                    FileName = Path.Combine(pluginLocation, DatabaseDictionaryFile)
                },
                QpdFile = new QpdFile()
                {
                    FileName = this.hood.QpdTempFileName
                },
                ProductId = this.familyId,
                TemplateFolder = Path.Combine(pluginLocation, FamilyTemplatesFolder),
                QmodelParams = this.modelParameters,
                RfaName = this.FamilyName
            };
        }
    }
}
