/*
 * Places pump family instances in a Revit model and ties them to a piping system. The constructor
 * reads the pump's selected variant once and keeps its offset and system unique id.
 * SetFamilyInstanceParams applies that offset to the inherited FamilyInstances.
 * SetFamilyInstanceSystems moves each of their piping connectors into the variant's system.
 * ProductDataSettings gives the base class the pump's data stream, the selected variant id and
 * paths beside the executing assembly. Both setter methods catch any exception and return without
 * rethrowing, so a failure leaves their transaction uncommitted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BelviLix.Plugins.Common;
using BelviLix.Plugins.Models;
using Welvidor.RevitCommonUtils;
using Transaction = Autodesk.Revit.DB.Transaction;

namespace BelviLix.Plugins.Revit.Piping
{
    public class RevitPipingProductService : RevitProductServiceBase
    {
        private readonly Models.Pump.Pump pump;
        private readonly float offset;
        private readonly string pipingSystemUniqueId;
        
        public RevitPipingProductService(Autodesk.Revit.ApplicationServices.Application revitApp, 
            UIDocument revitUiDoc,
            Models.Pump.Pump pump): base(revitUiDoc, revitApp, pump)
        {
            this.pump = pump;
            // The variant is read only here, so changing the pump's selected variant later does
            // not change the offset or system id this service uses.
            var variant = this.pump.GetSelectedVariant();
            this.offset = variant.Offset;
            this.pipingSystemUniqueId = variant.SystemUniqueId; 
        }

        public override void SetFamilyInstanceParams()
        {
            try
            {
                using (var t = new Transaction(RevitDoc, "Set instance parameters"))
                {
                    t.Start();

                    foreach (var fi in FamilyInstances)
                    {
                        // One instance refusing the offset throws before Commit; the using block
                        // then disposes the transaction uncommitted and the empty catch ends the
                        // method, so none of this call's offsets are kept.
                        if (!fi.SetOffset(this.offset))
                        {
                            throw new Exception();
                        }
                    }

                    t.Commit();
                }
            }
            catch (Exception)
            {
            }
        }

        public override void SetFamilyInstanceSystems()
        {
            try
            {
                // An empty or null system id means there is no target system, so no transaction is
                // opened and nothing changes.
                if (string.IsNullOrEmpty(this.pipingSystemUniqueId))
                {
                    return;
                }

                using (var t = new Transaction(this.RevitDoc, "Set piping systems"))
                {
                    t.Start();

                    FamilyInstances.Where(i => i != null)
                        .ToList()
                        .ForEach(fi =>
                        {
                            fi.MEPModel.ConnectorManager.Connectors.Cast<Connector>()
                                .Where(connector => connector.Domain == Domain.DomainPiping)
                                .ToList()
                                .ForEach(connector =>
                                {
                                    // Each connector gets its own set because the system Remove
                                    // and Add calls take a ConnectorSet.
                                    var connectors = new ConnectorSet();
                                    connectors.Insert(connector);

                                    // A connector that already belongs to a system is removed from
                                    // it first, so it ends up only in the target system.
                                    if (connector.MEPSystem != null &&
                                        !string.IsNullOrEmpty(connector.MEPSystem.UniqueId))
                                    {
                                        this.RevitSystemsService
                                            .GetMepSystemWithUniqueId(this.RevitDoc, connector.MEPSystem.UniqueId)
                                            .Remove(connectors);
                                    }

                                    // The target system is looked up again for every connector, by
                                    // the id taken from the variant.
                                    this.RevitSystemsService.GetMepSystemWithUniqueId(this.RevitDoc, pipingSystemUniqueId)
                                        .Add(connectors);
                                });
                        });

                    t.Commit();
                }
            }
            catch (Exception)
            {
            }
        }

        public override void SetFamilyParams()
        {
            // Piping products set no family-level parameters.
            return;
        }
        protected override CProductDataSettings ProductDataSettings()
        {
            var assemblyDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // GetDirectoryName returns null for a root path, and then no settings are built.
            if (assemblyDirectory == null)
            {
                return null;
            }

            var symbolPath = Path.Combine(assemblyDirectory, FamilyTemplatesFolder);

            // ProductID and VariantID both get the selected variant id; SymbolId and
            // AdditionalSymbolId stay null.
            var productDataSettings = new CProductDataSettings
            {
                SourceQb = pump.QpdMemoryStream,
                ProductID = this.pump.GetSelectedVariantId(),
                VariantID = this.pump.GetSelectedVariantId(),
                SizingMode = pump.SizingMode,

                RfaName = FamilyName,
                Dictionary = Path.Combine(assemblyDirectory, "MagiMcs.ddq"),

                SymbolPath = symbolPath,

                SymbolId = null,
                AdditionalSymbolId = null
            };
            return productDataSettings;
        }

        protected override ProductVariant GetProductVariant()
        {
            // With no pump there is no variant, and null is returned.
            if (pump != null)
            {
                return pump.GetSelectedVariant();
            }

            return null;
        }
    }
}
