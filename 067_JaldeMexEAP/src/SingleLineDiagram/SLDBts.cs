/*
 * Draws a Bts component as a cable-type block with an annotation block in an AutoCAD single-line
 * diagram, and keeps that block in step with its NetBts model. Draw places both blocks, which sets
 * the ComponentId and AttributeId that the later methods read; UpdateAttribute throws while either
 * is unset, and the polarity methods read ComponentId.Value directly. The block's "Visibility1"
 * dynamic property carries the state, named as a prefix, an underscore and a polarity: Draw and
 * SetPolarityVisibility write it, UpdateAttribute swaps its prefix when ComponentChoice changes,
 * and GetPolarityFromVisibility reads the polarity back. UpdateProperties copies attributes into
 * the model, UpdateDefaultValues seeds it, and CustomizeConfig decides whether the DirectLink
 * choice is offered.
 */
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using JaldeMex.EAP.Plugin.Ribbon.Project;
using JaldeMex.EAP.SingleLineDiagram.Model.Composites;
using System;
using System.Collections.Generic;
using System.Linq;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.FunctionalBlockBuilder;

namespace JaldeMex.EAP.SingleLineDiagram
{
    /// <summary>
    /// This class manages Bts drawing.
    /// </summary>
    internal class SLDBts : SLDComponent, ISLDPolarityVisibilityImplementor
    {
        /// <summary>
        /// Used as the visibility unless the bunch is a passive load bunch.
        /// </summary>
        private static readonly string btsDefaultVisibility = "BTS_ThreePhasesNeutral";
        /// <summary>
        /// Prefix of the visibility names; when ComponentChoice changes it becomes the choice plus
        /// "_", so "BTS_ThreePhasesNeutral" turns into "Cable_ThreePhasesNeutral" for the choice
        /// "Cable".
        /// </summary>
        private static readonly string btsVisiblitySuffix = "BTS_";
        private static readonly string visiblityField = "Visibility1";
        /// <summary>
        /// Appended when a cable feeds a TNC arrangement and the visibility ends in "P/N".
        /// </summary>
        private static readonly string underscoreTNC = "_TNC";
        private static readonly string strComponetChoice = "ComponentChoice";
        private static readonly string directlink = "DirectLink";
        private static readonly string cable = "Cable";
        #region Contructors
        /// <summary/>
        public SLDBts(NetComponent comp)
            : base(comp)
        { }
        #endregion

        #region internal method.
        /// <summary>
        /// <see cref="SLDComponent"/>
        /// </summary>
        internal override Point3dCollection Draw(Database db, FunctionalBunch fb, Autodesk.AutoCAD.Geometry.Point3d pt)
        {
            Autodesk.AutoCAD.Geometry.Point3dCollection pts3d = new Point3dCollection();
            // Ends as this component's 1-based position in fb.Components, or the full count if the
            // component is not found.
            int countIndex = 0;
            bool bIncrementX = false;

            var wiringComponentList = new List<NetComponent>();
            foreach (var item in fb.Components)
            {
                if(item is WiringComponent)
                    wiringComponentList.Add(item);
            }

            foreach (var item in fb.Components)
            {
                countIndex++;
                if (item == this.NetComponent)
                    break;
            }
            // The X shift applies only if this component is not first in the bunch and the bunch
            // holds exactly two wiring components; for example, position 2 with two wiring
            // components gives true.
            if (countIndex > 1 && wiringComponentList.Count == 2)
                bIncrementX = true;

            // Uses the NetCable block name; pts3d is filled by reference and returned to the
            // caller as the points for what follows.
            var objectID = PlaceCompBlock(db, fb, NetBlockNameEnumerator.NetCable, pt, ref pts3d, bIncrementX);
            string defaultVisibility = btsDefaultVisibility;

            // In a passive load bunch, the component right after this one is read as a NetLoad and
            // its polarity is migrated to the Serbia naming, giving "BTS_" plus that polarity.
            if (fb is PassiveLoadBunch)
            {
                var NetCompList = fb.Components.ToList();
                var captoIndex = NetCompList.IndexOf(NetComponent);
                var nextNetComponent = NetCompList[captoIndex + 1] as NetLoad;
                var decoratorObj = new PropertyDecorationImplementor(typeof(NetLoad));
                var polarityToSet = decoratorObj.Migrate<NetLoad>(a => a.Polarity, nextNetComponent.Polarity, RegionalTypeEnumeration.Serbia);
                defaultVisibility = btsVisiblitySuffix + polarityToSet;
            }

            // The visibility is set before the annotation is placed.
            Utils.Instance.Dwg.UpdateDynamicProperty(db, objectID, visiblityField, defaultVisibility);

            // Passing the same X-shift flag keeps the annotation aligned with the block.
            PlaceAnnotationBlock(db, fb, NetAttBlockNameEnumerator.NetCableAtt, pts3d, objectID, bIncrementX);

            return pts3d;
        }

        /// <summary>
        /// <see cref="SLDComponent"/>
        /// </summary>
        internal override void UpdateProperties(Database db)
        {
            // Without an annotation block there are no attributes to read.
            if (!this.AttributeId.HasValue)
                return;

            var attDic = Utils.Instance.Dwg.GetAttributes(db, this.AttributeId.Value);
            var length = Decorator.GetPropName<NetBts>(x => x.Length);
            // The attribute dictionary is keyed by the upper-case name for both read and write.
            if (string.IsNullOrEmpty(attDic[length.ToUpper()]))
            {
                // An empty length gets the default value plus its suffix, written to both the
                // dictionary and the drawing so that AttributeToProperty sees the filled value.
                var val = Decorator.GetDefaultValue<NetBts>(x => x.Length);
                var lengthWithSuffix = Decorator.Concat<NetBts>(x => x.Length, val);
                attDic[length.ToUpper()] = lengthWithSuffix;
                Utils.Instance.Dwg.UpdateAttribute(db, this.AttributeId.Value, length, lengthWithSuffix);
            }
            // Converts the attributes to the engine form before they are mapped onto the model
            // properties.
            Decorator.MigrateToEngine(ref attDic);

            AttributeToProperty(attDic);

            (this.NetComponent as NetBts).ComponentChoice = "Bts";
        }

        /// <summary>
        /// <see cref="SLDComponent"/>
        /// </summary>
        internal override void UpdateAttribute(Database db, string attName, string attVal, bool bAddSuffix)
        {
            // Both block ids are needed, because edits go to the component block and to the
            // annotation block.
            if (!this.ComponentId.HasValue || !AttributeId.HasValue)
                throw new GenericException(string.Format(JaldeMex.EAP.Plugin.Resources.CompositeApplicationResource.
                    resUpdateAttributeFailedFor0, this.GetType().Name));

            if (attName == strComponetChoice)
            {
                // The choice is migrated to its regional name and then substituted for the prefix
                // of the current visibility.
                var choice = Decorator.Migrate(attName, attVal, RegionalTypeEnumeration.Serbia);
                var visibilityVal = Utils.Instance.Dwg.GetDynamicProperty(db, ComponentId.Value, visiblityField).ToString();
                var newVisibilityVal = visibilityVal.Replace(btsVisiblitySuffix, choice + "_");

                // This applies only when a component is connected at terminal 1; that component's
                // earthing arrangement is refreshed first so that the TNC test uses its current
                // value.
                if (choice == cable && Terminals.ContainsKey(1))
                {
                    var nextCompTerminal = Terminals[1];
                    nextCompTerminal.NetComponent.UpdateEarthingArrangementFromSea();
                    if (nextCompTerminal.NetComponent.SystemEarthingArrangement == SystemEarthingArrangementEnumeration.TNC && newVisibilityVal.EndsWith("P/N"))
                    {
                        newVisibilityVal = newVisibilityVal + underscoreTNC;
                    }
                }
                Utils.Instance.Dwg.UpdateDynamicProperty(db, ComponentId.Value, visiblityField, newVisibilityVal);

                if (newVisibilityVal.Contains("Cable"))
                {
                    Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetBts>(x => x.Rating), string.Empty);
                }

                // Changing the component type clears the sizing results and the designation on the
                // annotation, so old values for the former type are not shown.
                Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetCable>(x => x.Phase), string.Empty);
                Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetCable>(x => x.PE), string.Empty);
                Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetCable>(x => x.Neutral), string.Empty);
                Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetCable>(x => x.Deltau), string.Empty);
                Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetBts>(x => x.Designation), string.Empty);
                Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetBts>(x => x.Rating), string.Empty);
                Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetBts>(x => x.Range), string.Empty);
            }
            else
            {
                // Compared case-insensitively. Only the exact text "True" sets the marker in the
                // component block's SolutionLockedBlk attribute, and any other value clears it.
                // The attribute itself is still written below.
                if (attName.ToLower() == Decorator.GetPropName<NetBts>(x => x.IsSolutionLocked).ToLower())
                {
                    if (attVal == "True")
                    {
                        Utils.Instance.Dwg.UpdateAttribute(db, ComponentId.Value, "SolutionLockedBlk", "Ï");
                    }
                    else
                    {
                        Utils.Instance.Dwg.UpdateAttribute(db, ComponentId.Value, "SolutionLockedBlk", string.Empty);
                    }
                }
                if (bAddSuffix)
                {
                    // The decorator adds the unit suffix for this attribute name.
                    attVal = Decorator.Concat(attName, attVal);
                }
                Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, attName, attVal);
            }
        }
        /// <summary>
        /// <see cref="SLDComponent"/>
        /// </summary>
        internal override void UpdateDefaultValues()
        {
            // The component is cast to NetBts and then filled field by field.
            var netComp = this.NetComponent as NetBts;
            netComp.SizingCurrentChoice = Decorator.GetDefaultValue<NetBts>(x => x.SizingCurrentChoice);
            netComp.PhaseConductorCore = Decorator.GetDefaultValue<NetBts>(x => x.PhaseConductorCore);
            netComp.RequestedIp = Decorator.GetDefaultValue<NetBts>(x => x.RequestedIp);
            netComp.RequestedIk = Decorator.GetDefaultValue<NetBts>(x => x.RequestedIk);
            netComp.KUser = Decorator.GetDefaultValue<NetBts>(x => x.KUser);
            netComp.CoordinationWithCircuitBreaker = Decorator.GetDefaultValue<NetBts>(x => x.CoordinationWithCircuitBreaker);
            // A default of "0" is replaced by "1.0".
            netComp.Thdi3 = Decorator.GetDefaultValue<NetBts>(x => x.Thdi3); if (netComp.Thdi3 == "0") netComp.Thdi3 = "1.0";
            var projectParameters = ProjectHelper.Instance.Project.ProjectParameters;
            // If the project has BTS parameters, they supply the air temperature and DeltaUMax;
            // otherwise the decorator defaults are used.
            if (projectParameters.BTSParameters != null)
            {
                netComp.AmbientTemperatureAir = projectParameters.BTSParameters.BtsAirAmbientTemperature.ToString();
                // DeltaUMax is filled from the project BTS maximum voltage drop.
                netComp.DeltaUMax = projectParameters.BTSParameters.BtsMaxDeltaU.ToString();
            }
            else
            {
                netComp.DeltaUMax = Decorator.GetDefaultValue<NetBts>(x => x.DeltaUMax);
                netComp.AmbientTemperatureAir = Decorator.GetDefaultValue<NetBts>(x => x.AmbientTemperatureAir);
            }
        }

        #endregion

        public override void CustomizeConfig(NetComponentConfig config, FunctionalBunch fb)
        {
            // The base configuration is applied first, and the bunch-specific rules below adjust
            // it.
            base.CustomizeConfig(config, fb);
            var IsdirectLink = false;
            // DirectLink is withdrawn in source and interconnection bunches and offered in load
            // bunches.
            if (fb is SourceBunch || fb is InterConnectionBunch)
            {
                config.MakeInactive<NetCable>(x => x.ComponentChoice, directlink);
            }
            else if (fb is LoadBunch)
            {
                config.MakeActive<NetCable>(x => x.ComponentChoice, directlink);
            }

            // With no bunch, the traced topology decides. DirectLink is offered only when the
            // downstream trace toward loads finds a load and no BTS distribution or busbar.
            if (fb == null)
            {
                var visiter = (SldComponentTracer)this;
                var downStreamComponents = visiter.TraceStream(new TraceParam(StreamTypeEnumeration.Downstream, false, false, typeof(NetLoad)));
                //Check whether only load or Distribution is on the downstream.
                List<SLDComponent> lstload = downStreamComponents.Where(x => x.NetComponent is NetLoad).ToList();
                List<SLDComponent> lstdistribution = downStreamComponents.Where(x => x.NetComponent is NetBtsDistribution || x.NetComponent is NetBusbar).ToList();
                if (lstload.Count > 0 && lstdistribution.Count == 0)
                {
                    config.MakeActive<NetCable>(x => x.ComponentChoice, directlink);
                }
                else
                {
                    config.MakeInactive<NetCable>(x => x.ComponentChoice, directlink);
                }

                if (this is SLDBts)
                {
                    // Exactly two wiring components found upstream, up to the distribution
                    // component, mark a direct link.
                    var upstreamcomponents = visiter.TraceStream(new TraceParam(StreamTypeEnumeration.Upstream, false, false, typeof(DistributionComponent)));
                    var lstexitst = upstreamcomponents.Where(x => x.NetComponent is WiringComponent).Cast<SLDComponent>().ToList();
                    if (lstexitst.Count == 2)
                        IsdirectLink = true;
                }
            }
            // This bunch type always forces a direct link.
            if (fb is InterConnectionProtectionWiringBtsBunch)
                IsdirectLink = true;
            // For a direct link the ComponentChoice field is disabled; otherwise it stays
            // editable.
            if (IsdirectLink)
            {
                config.MakeDisable<NetCable>(x => x.ComponentChoice, true);
            }
            else
            {
                config.MakeDisable<NetCable>(x => x.ComponentChoice, false);
            }
        }

        void ISLDPolarityVisibilityImplementor.SetPolarityVisibility(Database db, string polarity)
        {
            // Writes "BTS_" plus the polarity, which replaces any component-choice prefix.
            string visibility = btsVisiblitySuffix + polarity;
            Utils.Instance.Dwg.UpdateDynamicProperty(db, this.ComponentId.Value, visiblityField, visibility);
        }

        string ISLDPolarityVisibilityImplementor.GetPolarityFromVisibility(Database db)
        {
            string polarity = string.Empty;
            // Reads the visibility name and returns the text between its first and second
            // underscore. For example, "BTS_ThreePhasesNeutral" gives "ThreePhasesNeutral", and
            // "Cable_P/N_TNC" gives "P/N". A null property gives an empty string.
            var data = Utils.Instance.Dwg.GetDynamicProperty(db, this.ComponentId.Value, "Visibility1");
            if (data != null)
            {
                string[] values = data.ToString().Split('_');
                polarity = values[1];
            }

            return polarity;
        }

    }
}
