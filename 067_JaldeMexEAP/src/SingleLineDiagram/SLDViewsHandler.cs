using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin;
using JaldeMex.EAP.Plugin.Resources;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.Common.ReferenceData;

namespace JaldeMex.EAP.SingleLineDiagram
{
    /// <summary>
    /// Represents an object that has the capability to update AutoCAD blocks (View) for a Network Model (Model) object.
    /// </summary>
    internal class SLDViewsHandler
    {
        private static readonly string ik3max = "Ik3max";
        private static readonly string ik1min = "Ik1min";
        /// <summary>
        /// Represents SLD attribute name for Fuse Designation.
        /// </summary>
        private static readonly string fuseDesignation = "DESIGNATION";

        /// <summary>
        /// Represents SLD attribute name for Fuse Standard.
        /// </summary>
        private static readonly string fuseStandard = "STANDARD";

        /// <summary>
        /// Represents SLD attribute name for Fuse Fuse-In.
        /// </summary>
        private static readonly string fuseFusein = "FUSEIN";

        /// <summary>
        /// Represents SLD attribute name for CBs Type.
        /// </summary>
        private static readonly string cbType = "TYPE";

        /// <summary>
        /// Represents SLD attribute name for CBs Curve.
        /// </summary>
        private static readonly string cbCurve = "CURVE";

        /// <summary>
        /// Represents SLD attribute name for CBs Cbin.
        /// </summary>
        private static readonly string cbCbin = "CBIN";

        /// <summary>
        /// Represents SLD attribute name for Phase.
        /// </summary>
        private static readonly string cbPh = "PHASE";

        /// <summary>
        /// Represents SLD attribute name for Neutral.
        /// </summary>
        private static readonly string cbNe = "NEUTRAL";

        /// <summary>
        /// Represents SLD attribute name for PE.
        /// </summary>
        private static readonly string cbPe = "PE";

        /// <summary>
        /// Represents SLD attribute name for Link Length.
        /// </summary>
        private static readonly string cbLength = "LENGTH";

        /// <summary>
        /// Represents SLD attribute name for Delta U.
        /// </summary>
        private static readonly string cbDelta = "DELTAU";

        /// <summary>
        /// Represents SLD attribute name for Busbar designation.
        /// </summary>
        private static readonly string btsDesignation = "DESIGNATION";

        /// <summary>
        /// Determines component attributes which require synchronizing and updates those via Foliotage dll.
        /// </summary>
        /// <param name="comp">NetComponent</param>
        /// <param name="db">Database object</param>
        /// <param name="ts">TerminalSynchronizer instance</param>
        private void UpdateCompAttributes(NetComponent comp, Database db, TerminalSynchronizer ts)
        {
            // Components without a handle cannot be located in the drawing, so they are logged and
            // skipped rather than stopping the whole update.
            if (string.IsNullOrEmpty(comp.Handle))
            {
                var mssg = string.Format(CompositeApplicationResource.resDoesNotHaveHandleSoIgnoredTheAttributeUpdate, comp.GetType().Name);
                System.Exception exc = new GenericException(mssg);
                PluginManager.Instance.Log("No Handle", exc);
                return;
            }

            // The entity is read outside the transaction below; the transaction only serves the
            // group lookup that finds the paired attribute block.
            Entity ent = Utils.Instance.Dwg.GetEntity(db, comp.Handle, OpenMode.ForRead);
            ObjectId? attBlockId = null;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                attBlockId = ts.GetAttributeBlockId(ent, tr);
            }
            // A component with a handle but no paired attribute block is treated as an error and
            // aborts the whole update run, unlike a missing handle.
            if (attBlockId == null)
            {
                string mssg = string.Format(CompositeApplicationResource.resDoesNotHaveCorrespondingAttributeBlock, comp.GetType().Name);
                throw new GenericException(mssg);
            }

            var fieldInfo = comp.GetProperties(ColumnDisplayFlag.TagAndProp);

            // Only non-empty property values are written, so an empty model value never blanks an
            // attribute already on the drawing.
            var attDict = fieldInfo.Where(x => !string.IsNullOrEmpty(x.Value)).ToDictionary(y => y.Key, y => y.Value);

            //Source: work around, SrLocked property still remains as true while reading the SR value as null, causing EAP build exception

            if (comp.ComponentType == ElectricalNetworkComponentTypeEnumeration.NetSource)
            {
                Dictionary<string, string> record = Utils.Instance.Dwg.GetAttributes(db, attBlockId.Value);
                // The attribute block of a Source must carry a SRLOCKED attribute; a missing key
                // throws KeyNotFoundException and an unparsable value throws FormatException.
                bool srLocked = Convert.ToBoolean(record["SRLOCKED"]);

                // While SRLOCKED is true the "Sr" value is dropped so the model cannot overwrite
                // it on the drawing.
                if (srLocked)
                {
                    Dictionary<string, string> attributesFilteredForSource = attDict.Where(x => !x.Key.Equals("Sr")).ToDictionary(y => y.Key, y => y.Value);
                    attDict = attributesFilteredForSource;
                }
            }

            // The general property write happens first; the type-specific steps below re-read the
            // attributes so they work on the values just written.
            Utils.Instance.Dwg.UpdateAttributes(attBlockId.Value, attDict, db, true);
            if (comp.ComponentType == ElectricalNetworkComponentTypeEnumeration.NetPowerTransformer)
            {
                Dictionary<string, string> record = Utils.Instance.Dwg.GetAttributes(db, attBlockId.Value);

                double var = Math.Round((Convert.ToDouble(record["SK3MAX"].Replace("MVA", "").Trim()) / (Convert.ToDouble(record["Vr"].Replace("kV", "").Trim()) * Math.Sqrt(3))) * 1.1, 1);
                record["IK3MAX"] = "Ik3Max : " + var.ToString() + " kA";

                // Ik3min uses the same formula without the 1.1 factor, and SK3MIN is parsed
                // after removing "MVA" as well. Both parses follow the current culture's decimal
                // separator.
                var = Math.Round((Convert.ToDouble(record["SK3MIN"].Replace("MVA", "").Trim()) / (Convert.ToDouble(record["Vr"].Replace("kV", "").Trim()) * Math.Sqrt(3))), 1);
                record["IK3MIN"] = "Ik3min : " + var.ToString() + " kA";

                Utils.Instance.Dwg.UpdateAttributes(attBlockId.Value, record, db, true);
            }
            if (comp.ComponentType == ElectricalNetworkComponentTypeEnumeration.NetLVNetworkFeeder)
            {
                PropertyDecorationImplementor pdi = new PropertyDecorationImplementor(typeof(NetLvNetworkFeeder));
                Dictionary<string, string> record = Utils.Instance.Dwg.GetAttributes(db, attBlockId.Value);
                // The feeder short-circuit values are rewritten as labels using US regional
                // formatting; the attribute tags are the upper-case forms of the property names.
                record[ik3max.ToUpper()] = pdi.Concat(ik3max, record[ik3max.ToUpper()], RegionalTypeEnumeration.Usa, false);
                record[ik1min.ToUpper()] = pdi.Concat(ik1min, record[ik1min.ToUpper()], RegionalTypeEnumeration.Usa, false);
                Utils.Instance.Dwg.UpdateAttributes(attBlockId.Value, record, db, true);
            }
            if (comp.ComponentType == ElectricalNetworkComponentTypeEnumeration.NetCable)
            {
                Dictionary<string, string> record = Utils.Instance.Dwg.GetAttributes(db, attBlockId.Value);
                // After the cable properties are written, its phase, neutral and PE fields are
                // blanked. Every tag set here must exist in the block's attribute record.
                record[cbPe.ToUpper()] = string.Empty;
                record[cbPh.ToUpper()] = string.Empty;
                record[cbNe.ToUpper()] = string.Empty;
                Utils.Instance.Dwg.UpdateAttributes(attBlockId.Value, record, db, true);
            }
            if (comp.ComponentType == ElectricalNetworkComponentTypeEnumeration.NetBts)
            {
                Dictionary<string, string> record = Utils.Instance.Dwg.GetAttributes(db, attBlockId.Value);
                record[btsDesignation.ToUpper()] = string.Empty;
                Utils.Instance.Dwg.UpdateAttributes(attBlockId.Value, record, db, true);
            }
            if (comp.ComponentType == ElectricalNetworkComponentTypeEnumeration.NetFuseCombinationUnit)
            {
                Dictionary<string, string> record = Utils.Instance.Dwg.GetAttributes(db, attBlockId.Value);
                // The fuse designation, standard and fuse rating are blanked in the same way,
                // after the general property write.
                record[fuseDesignation.ToUpper()] = string.Empty;
                record[fuseStandard.ToUpper()] = string.Empty;
                record[fuseFusein.ToUpper()] = string.Empty;
                Utils.Instance.Dwg.UpdateAttributes(attBlockId.Value, record, db, true);
            }
            if (comp.ComponentType == ElectricalNetworkComponentTypeEnumeration.NetCircuitBreaker)
            {
                Dictionary<string, string> record = Utils.Instance.Dwg.GetAttributes(db, attBlockId.Value);
                // The breaker type, curve and rating are cleared in the same way.
                record[cbCurve.ToUpper()] = string.Empty;
                record[cbCbin.ToUpper()] = string.Empty;
                record[cbType.ToUpper()] = string.Empty;
                Utils.Instance.Dwg.UpdateAttributes(attBlockId.Value, record, db, true);
            }
        }

        /// <summary>
        /// A delegate to carry out operation to extract flattened list of NetComponent.
        /// </summary>
        /// <param name="comp">IEnumerable of NetComponent</param>
        /// <param name="arg">An list of  NetComponents.</param>
        public delegate void ComponentVisitorDelegate(IEnumerable<NetComponent> comp, object arg);

        /// <summary>
        /// Updates calculation and property attributes on all SLD views with the given model data.
        /// </summary>
        /// <param name="mdi">A <c>ModelDataInfo</c> object.</param>
        /// <param name="db">Database object.</param>
        public void UpdateCalculationViews(ModelDataInfo mdi, Database db)
        {
            TerminalSynchronizer termSync = new TerminalSynchronizer(db);
            // For each network, its own components are updated first, then its upstream bunches,
            // then every downstream tree flattened in pre-order.
            foreach (DistributionBunch network in mdi.Networks)
            {
                //Update distribution components
                foreach (NetComponent comp in network.Components)
                {
                    UpdateCompAttributes(comp, db, termSync);
                }

                //Update upstream components
                foreach (FunctionalBunch fdl in network.Upstream)
                {
                    foreach (NetComponent comp in fdl.Components)
                    {
                        UpdateCompAttributes(comp, db, termSync);
                    }
                }

                foreach (FunctionalBunch root in network.Downstream)
                {
                    List<NetComponent> l = new List<NetComponent>();

                    // Flattening collects the whole downstream subtree into one list before any
                    // attribute is changed.
                    Traverse(root, FlattenTree, l);

                    foreach (NetComponent comp in l)
                    {
                        UpdateCompAttributes(comp, db, termSync);
                    }
                }
            }
            // Without a Source, the Source, Distribution and Loads sections are all skipped.
            // Distribution is not null-checked, so it must be set whenever Source is.
            if (mdi.Source == null)
                return;
            foreach (NetComponent comp in mdi.Source.Components)
            {
                UpdateCompAttributes(comp, db, termSync);
            }
            foreach (NetComponent comp in mdi.Distribution.Components)
            {
                UpdateCompAttributes(comp, db, termSync);
            }
            foreach (LoadBunch ldl in mdi.Loads)
            {
                foreach (NetComponent comp in ldl.Components)
                {
                    UpdateCompAttributes(comp, db, termSync);
                }
            }
        }

        /// <summary>
        /// Updates PE,PH,N as empty and synchronizes the Direct links for Design changes
        /// </summary>
        /// <param name="networks"></param>
        /// <param name="db"></param>
        public void UpdateDirectLinkValues(List<DistributionBunch> networks, Database db)
        {
            TerminalSynchronizer termSync = new TerminalSynchronizer(db);
            foreach (DistributionBunch network in networks)
            {
                // Only the direct components of each downstream root are visited, not nested
                // downstream bunches, unlike UpdateCalculationViews.
                foreach (FunctionalBunch root in network.Downstream)
                {
                    foreach (var comp in root.Components)
                    {
                        // Direct links without a handle are skipped without logging; a missing
                        // attribute block still throws.
                        if (comp is NetDirectLink && !string.IsNullOrEmpty(comp.Handle))
                        {
                            Entity ent = Utils.Instance.Dwg.GetEntity(db, comp.Handle, OpenMode.ForRead);
                            ObjectId? attBlockId = null;
                            using (Transaction tr = db.TransactionManager.StartTransaction())
                            {
                                attBlockId = termSync.GetAttributeBlockId(ent, tr);
                            }
                            if (attBlockId == null)
                            {
                                string mssg = string.Format(CompositeApplicationResource.resDoesNotHaveCorrespondingAttributeBlock, comp.GetType().Name);
                                throw new GenericException(mssg);
                            }

                            Dictionary<string, string> record = Utils.Instance.Dwg.GetAttributes(db, attBlockId.Value);
                            record[cbPe.ToUpper()] = string.Empty;
                            record[cbPh.ToUpper()] = string.Empty;
                            record[cbNe.ToUpper()] = string.Empty;
                            // DESIGNATION is the same tag that btsDesignation names for busbars,
                            // reused here for direct links.
                            record[btsDesignation.ToUpper()] = string.Empty;
                            record[cbDelta.ToUpper()] = string.Empty;
                            record[cbLength.ToUpper()] = string.Empty;
                            Utils.Instance.Dwg.UpdateAttributes(attBlockId.Value, record, db, true);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Visits the components of the given bunch and recursively those of all its downstream bunches.
        /// </summary>
        /// <param name="comp"></param>
        /// <param name="cvd"></param>
        /// <param name="arg"></param>
        public void Traverse(FunctionalBunch comp, ComponentVisitorDelegate cvd, object arg)
        {
            // The visitor sees a bunch's components before those of its children, so the collected
            // list runs in pre-order. Recursion depth grows with the depth of the downstream tree.
            cvd(comp.Components, arg);

            foreach (FunctionalBunch dl in comp.Downstream)
            {
                Traverse(dl, cvd, arg);
            }
        }

        /// <summary>
        /// Represents a method that adds the given components to a flattened list.
        /// </summary>
        /// <param name="comp">IEnumerable of NetComponent</param>
        /// <param name="arg">An Object.</param>
        private void FlattenTree(IEnumerable<NetComponent> comp, object arg)
        {
            (arg as List<NetComponent>).AddRange(comp);
        }
    }
}
