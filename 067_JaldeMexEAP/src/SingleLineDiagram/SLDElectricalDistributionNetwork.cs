/*
 * Moves the electrical network's project-wide settings between the string properties of the
 * diagram's network component and the typed groups of ProjectParameters. UpdateDefaultValues fills
 * every group from the Decorator defaults for the Europe region.
 * UpdateProjectParameterDefalutValuesFromProjectManager copies the loaded project's values group
 * by group and falls back to those defaults for any group that is null. SaveProjectParameter goes
 * the other way and parses the strings into a new ProjectParameters. MigrateLocalToEninge passes
 * every stored value through the decoration migration for RegionAMER. The drawing overrides do
 * nothing, so the component leaves the database untouched.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using JaldeMex.EAP.Core;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Ribbon.Project;
using JaldeMex.EAP.Plugin.Foliotage;
using JaldeMex.EAP.Plugin.GlobalVariable;
using System;

namespace JaldeMex.EAP.SingleLineDiagram
{
    /// <summary>
    /// Diagram component for the network node; every method that reads this.NetComponent casts it
    /// to ElectricalDistributionNetwork, so it is meant to wrap only that type.
    /// </summary>
    class SLDElectricalDistributionNetwork : SLDComponent
    {
        public SLDElectricalDistributionNetwork(NetComponent comp) : base(comp) { }

        /// <summary>
        /// The network holds the project's parameters and has no block in the drawing: nothing to draw or write.
        /// </summary>
        internal override Point3dCollection Draw(Database db, FunctionalBunch fb, Point3d pt)
        {
            return new Point3dCollection();
        }

        /// <summary>
        /// Does nothing for any attribute name, value or suffix flag, because there is no block
        /// reference whose attributes could change.
        /// </summary>
        internal override void UpdateAttribute(Database db, string attName, string attVal, bool bAddSuffix)
        {
        }

        /// <summary>The region whose defaults UpdateDefaultValues takes, as for the other components.</summary>
        private RegionalTypeEnumeration RegionalType
        {
            get { return RegionalTypeEnumeration.Europe; }
        }

        /// <summary>
        /// Refills all four groups (network, loads, cables, switchgear) from regional defaults and
        /// overwrites whatever the component held before.
        /// </summary>
        internal override void UpdateDefaultValues()
        {
            // The 'as' cast yields null when the wrapped component is of another type, and the
            // first assignment in the helper then throws NullReferenceException.
            ElectricalDistributionNetwork electricalDistributionNetWork = this.NetComponent as ElectricalDistributionNetwork;
            UpdateDefalutElectricalNetworkParameters(electricalDistributionNetWork);
            UpdateDefalutLoadParameters(electricalDistributionNetWork);
            UpdateDefalutCablesParameters(electricalDistributionNetWork);
            UpdateDefalutSwitchGearParameters(electricalDistributionNetWork);
        }

        /// <summary>
        /// Copies each group from the current project, or loads regional defaults for a group that
        /// is null, so a project with only some groups stored still ends with a complete parameter
        /// set.
        /// </summary>
        internal void UpdateProjectParameterDefalutValuesFromProjectManager()
        {
            // Reads the singleton's current project, so a project must be open before this is
            // called.
            ProjectParameters projectParameters = ProjectHelper.Instance.Project.ProjectParameters;
            ElectricalDistributionNetwork electricalDistributionNetWork = this.NetComponent as ElectricalDistributionNetwork;
            // Each group is checked on its own; for example, a null LoadParameters alongside
            // non-null cable values sets defaults only for the four load limits.
            if (projectParameters.ElectricalNetworkParameters != null)
            {
                // ToString uses the current culture, and SaveProjectParameter parses with Convert,
                // which also uses the current culture, so the string form round-trips within one
                // culture setting.
                electricalDistributionNetWork.Frequency = projectParameters.ElectricalNetworkParameters.Frequency.ToString();
                electricalDistributionNetWork.TargetCosPhi = projectParameters.ElectricalNetworkParameters.TargetCosPhi.ToString();
                electricalDistributionNetWork.ReactivePowerForCompensationThreshold = projectParameters.ElectricalNetworkParameters.ReactivePowerForCompensationThreshold.ToString();
            }
            else
            {
                this.UpdateDefalutElectricalNetworkParameters(electricalDistributionNetWork);
            }
            if (projectParameters.LoadParameters != null)
            {
                electricalDistributionNetWork.PassiveLoadsMaxDeltaU = projectParameters.LoadParameters.PassiveLoadsMaxDeltaU.ToString();
                electricalDistributionNetWork.MotorsMaxDeltaU = projectParameters.LoadParameters.MotorsMaxDeltaU.ToString();
                electricalDistributionNetWork.LightingsMaxDeltaU = projectParameters.LoadParameters.LightingsMaxDeltaU.ToString();
                electricalDistributionNetWork.SockectsMaxDeltaU = projectParameters.LoadParameters.SockectsMaxDeltaU.ToString();
            }
            else
            {
                this.UpdateDefalutLoadParameters(electricalDistributionNetWork);
            }
            if (projectParameters.CablesParameters != null)
            {
                electricalDistributionNetWork.CablesAirAmbientTemperature = projectParameters.CablesParameters.CablesAirAmbientTemperature.ToString();
                electricalDistributionNetWork.CablesGroundAmbientTemperature = projectParameters.CablesParameters.CablesGroundAmbientTemperature.ToString();
                electricalDistributionNetWork.CablesMaxDeltaU = projectParameters.CablesParameters.CablesMaxDeltaU.ToString();
                // The stored field is named CablesDefaultSizingCurrent while the component
                // property is CablesSizingCurrentChoice; SaveProjectParameter and
                // MigrateLocalToEninge map the two the same way.
                electricalDistributionNetWork.CablesSizingCurrentChoice = projectParameters.CablesParameters.CablesDefaultSizingCurrent.ToString();
                electricalDistributionNetWork.CablesMaxCsaRequested = projectParameters.CablesParameters.CablesMaxCsaRequested.ToString();
                electricalDistributionNetWork.CablesNeutralPhaseCsaRequested = projectParameters.CablesParameters.CablesNeutralPhaseCsaRequested.ToString();
            }
            else
            {
                this.UpdateDefalutCablesParameters(electricalDistributionNetWork);
            }
            if (projectParameters.SwitchgearParameters != null)
            {
                electricalDistributionNetWork.SwitchgearIsCascadingAllowed = projectParameters.SwitchgearParameters.SwitchgearIsCascadingAllowed.ToString();
            }
            else
            {
                this.UpdateDefalutSwitchGearParameters(electricalDistributionNetWork);
            }
                
        }
        /// <summary>
        /// Each helper selects a property through a lambda so that Decorator can look up that
        /// property's default for RegionalType, which is always Europe here.
        /// </summary>
        internal void UpdateDefalutElectricalNetworkParameters(ElectricalDistributionNetwork netElectricalDistributionNetWork)
        {
            netElectricalDistributionNetWork.Frequency = Decorator.GetDefaultValue<ElectricalDistributionNetwork>(x => x.Frequency, RegionalType);
            netElectricalDistributionNetWork.TargetCosPhi = Decorator.GetDefaultValue<ElectricalDistributionNetwork>(x => x.TargetCosPhi, RegionalType);
            netElectricalDistributionNetWork.ReactivePowerForCompensationThreshold = Decorator.GetDefaultValue<ElectricalDistributionNetwork>(x => x.ReactivePowerForCompensationThreshold, RegionalType);
        }
        internal void UpdateDefalutLoadParameters(ElectricalDistributionNetwork netElectricalDistributionNetWork)
        {
            netElectricalDistributionNetWork.MotorsMaxDeltaU = Decorator.GetDefaultValue<ElectricalDistributionNetwork>(x => x.MotorsMaxDeltaU, RegionalType);
            netElectricalDistributionNetWork.PassiveLoadsMaxDeltaU = Decorator.GetDefaultValue<ElectricalDistributionNetwork>(x => x.PassiveLoadsMaxDeltaU, RegionalType);
            netElectricalDistributionNetWork.LightingsMaxDeltaU = Decorator.GetDefaultValue<ElectricalDistributionNetwork>(x => x.LightingsMaxDeltaU, RegionalType);
            netElectricalDistributionNetWork.SockectsMaxDeltaU = Decorator.GetDefaultValue<ElectricalDistributionNetwork>(x => x.SockectsMaxDeltaU, RegionalType);

        }
        internal void UpdateDefalutCablesParameters(ElectricalDistributionNetwork netElectricalDistributionNetWork)
        {
            netElectricalDistributionNetWork.CablesAirAmbientTemperature = Decorator.GetDefaultValue<ElectricalDistributionNetwork>(x => x.CablesAirAmbientTemperature, RegionalType);
            netElectricalDistributionNetWork.CablesGroundAmbientTemperature = Decorator.GetDefaultValue<ElectricalDistributionNetwork>(x => x.CablesGroundAmbientTemperature, RegionalType);
            netElectricalDistributionNetWork.CablesMaxCsaRequested = Decorator.GetDefaultValue<ElectricalDistributionNetwork>(x => x.CablesMaxCsaRequested, RegionalType);
            netElectricalDistributionNetWork.CablesMaxDeltaU = Decorator.GetDefaultValue<ElectricalDistributionNetwork>(x => x.CablesMaxDeltaU, RegionalType);
            // The last two cable defaults pass through ToString before assignment, unlike the four
            // above.
            netElectricalDistributionNetWork.CablesNeutralPhaseCsaRequested = Decorator.GetDefaultValue<ElectricalDistributionNetwork>(x => x.CablesNeutralPhaseCsaRequested, RegionalType).ToString();
            netElectricalDistributionNetWork.CablesSizingCurrentChoice = Decorator.GetDefaultValue<ElectricalDistributionNetwork>(x => x.CablesSizingCurrentChoice, RegionalType).ToString();
        }
        internal void UpdateDefalutSwitchGearParameters(ElectricalDistributionNetwork netElectricalDistributionNetWork)
        {
            netElectricalDistributionNetWork.SwitchgearIsCascadingAllowed = Decorator.GetDefaultValue<ElectricalDistributionNetwork>(x => x.SwitchgearIsCascadingAllowed, RegionalType).ToString();
        }

        /// <summary>
        /// Builds fresh groups from the component's strings and does not modify edn. Convert
        /// returns 0, or false for the boolean, when a string is null, and it throws
        /// FormatException when the text does not parse.
        /// </summary>
        public ProjectParameters SaveProjectParameter(ElectricalDistributionNetwork edn)
        {
            ProjectParameters projectParameters = new ProjectParameters();
            ElectricalNetworkParameters electricalNetworkParameters = new ElectricalNetworkParameters();
            // Parsed as a 16-bit integer: "50" gives 50, while "50.5" throws FormatException and a
            // value above 32767 throws OverflowException.
            electricalNetworkParameters.Frequency = Convert.ToInt16(edn.Frequency);
            electricalNetworkParameters.TargetCosPhi = Convert.ToDouble(edn.TargetCosPhi);
            // A throwaway network component is created only for its NetComponent type, which tells
            // PropertyDecorationImplementor which property decorations to read.
            SLDElectricalDistributionNetwork netEDN = new SLDElectricalDistributionNetwork(new ElectricalDistributionNetwork());
            PropertyDecorationImplementor decoImp = new PropertyDecorationImplementor(netEDN.NetComponent.GetType());
            // Only the compensation threshold and the cascading flag are migrated for RegionAMER
            // here; the other values are parsed exactly as they are stored.
            var rcpth = decoImp.Migrate<ElectricalDistributionNetwork>(x => x.ReactivePowerForCompensationThreshold, edn.ReactivePowerForCompensationThreshold, RegionalTypeEnumeration.RegionAMER);
            electricalNetworkParameters.ReactivePowerForCompensationThreshold = Convert.ToDouble(rcpth.ToString());

            CablesParameters cablesParameters = new CablesParameters();
            cablesParameters.CablesAirAmbientTemperature = Convert.ToDouble(edn.CablesAirAmbientTemperature);
            cablesParameters.CablesGroundAmbientTemperature = Convert.ToDouble(edn.CablesGroundAmbientTemperature);
            cablesParameters.CablesMaxCsaRequested = Convert.ToDouble(edn.CablesMaxCsaRequested);
            cablesParameters.CablesMaxDeltaU = Convert.ToDouble(edn.CablesMaxDeltaU);
            // The neutral-phase section and sizing-current choice are assigned as they stand, with
            // no parsing.
            cablesParameters.CablesNeutralPhaseCsaRequested = edn.CablesNeutralPhaseCsaRequested;
            cablesParameters.CablesDefaultSizingCurrent = edn.CablesSizingCurrentChoice;


            LoadParameters loadParameters = new LoadParameters();
            loadParameters.LightingsMaxDeltaU = Convert.ToDouble(edn.LightingsMaxDeltaU);
            loadParameters.MotorsMaxDeltaU = Convert.ToDouble(edn.MotorsMaxDeltaU);
            loadParameters.SockectsMaxDeltaU = Convert.ToDouble(edn.SockectsMaxDeltaU);
            loadParameters.PassiveLoadsMaxDeltaU = Convert.ToDouble(edn.PassiveLoadsMaxDeltaU);
            SwitchgearParameters switchgearParameters = new SwitchgearParameters();
            // The migrated result is turned back into text so that Convert.ToBoolean can parse
            // "True" or "False".
            var sicp = decoImp.Migrate<ElectricalDistributionNetwork>(x => x.SwitchgearIsCascadingAllowed, edn.SwitchgearIsCascadingAllowed.ToString(), RegionalTypeEnumeration.RegionAMER);
            switchgearParameters.SwitchgearIsCascadingAllowed = Convert.ToBoolean(sicp.ToString());

            projectParameters.ElectricalNetworkParameters = electricalNetworkParameters;
            projectParameters.CablesParameters = cablesParameters;
            projectParameters.LoadParameters = loadParameters;
            projectParameters.SwitchgearParameters = switchgearParameters;

            return projectParameters;
        }
        /// <summary>
        /// No properties are read from the database, for the same reason that nothing is drawn.
        /// </summary>
        internal override void UpdateProperties(Database db)
        {
        }

        /// <summary>
        /// Passes every stored value through the RegionAMER migration and returns the groups in a
        /// new ProjectParameters. All four input groups must be non-null, because each one is
        /// dereferenced without a check, unlike the fallback logic in
        /// UpdateProjectParameterDefalutValuesFromProjectManager.
        /// </summary>
        internal ProjectParameters MigrateLocalToEninge(ProjectParameters LocalProjectParameters)
        {
            ProjectParameters transLateProjectParameter = new ProjectParameters();
            SLDElectricalDistributionNetwork netEDN = new SLDElectricalDistributionNetwork(new ElectricalDistributionNetwork());
            PropertyDecorationImplementor decoImp = new PropertyDecorationImplementor(netEDN.NetComponent.GetType());

            // Each value follows the same round trip: convert it to a string, migrate that string
            // for the property named in the lambda, then convert it back to the field's type.
            var sicp = decoImp.Migrate<ElectricalDistributionNetwork>(x => x.SwitchgearIsCascadingAllowed, LocalProjectParameters.SwitchgearParameters.SwitchgearIsCascadingAllowed.ToString(), RegionalTypeEnumeration.RegionAMER);
            // The group object is taken from the input and edited, not rebuilt, so the result
            // holds the same group that was passed in.
            SwitchgearParameters switchgearParameters = LocalProjectParameters.SwitchgearParameters;
            switchgearParameters.SwitchgearIsCascadingAllowed = Convert.ToBoolean(sicp);

            ElectricalNetworkParameters electricalNetworkParameters = LocalProjectParameters.ElectricalNetworkParameters;
            // Frequency is parsed back with Convert.ToInt16, so a migrated value with a fractional
            // part or one above 32767 throws.
            electricalNetworkParameters.Frequency = Convert.ToInt16(decoImp.Migrate<ElectricalDistributionNetwork>(x => x.Frequency, electricalNetworkParameters.Frequency.ToString(), RegionalTypeEnumeration.RegionAMER));
            electricalNetworkParameters.TargetCosPhi = Convert.ToDouble(decoImp.Migrate<ElectricalDistributionNetwork>(x => x.TargetCosPhi, electricalNetworkParameters.TargetCosPhi.ToString(), RegionalTypeEnumeration.RegionAMER));
            electricalNetworkParameters.ReactivePowerForCompensationThreshold = Convert.ToDouble(decoImp.Migrate<ElectricalDistributionNetwork>(x => x.ReactivePowerForCompensationThreshold, electricalNetworkParameters.ReactivePowerForCompensationThreshold.ToString(), RegionalTypeEnumeration.RegionAMER));



            CablesParameters cablesParameters =LocalProjectParameters.CablesParameters;
            cablesParameters.CablesAirAmbientTemperature =Convert.ToDouble(decoImp.Migrate<ElectricalDistributionNetwork>(x=>x.CablesAirAmbientTemperature,cablesParameters.CablesAirAmbientTemperature.ToString(),RegionalTypeEnumeration.RegionAMER));
            cablesParameters.CablesGroundAmbientTemperature = Convert.ToDouble(decoImp.Migrate<ElectricalDistributionNetwork>(x => x.CablesGroundAmbientTemperature, cablesParameters.CablesGroundAmbientTemperature.ToString(), RegionalTypeEnumeration.RegionAMER));
            cablesParameters.CablesMaxCsaRequested = Convert.ToDouble(decoImp.Migrate<ElectricalDistributionNetwork>(x => x.CablesMaxCsaRequested, cablesParameters.CablesMaxCsaRequested.ToString(), RegionalTypeEnumeration.RegionAMER));
            cablesParameters.CablesMaxDeltaU = Convert.ToDouble(decoImp.Migrate<ElectricalDistributionNetwork>(x => x.CablesMaxDeltaU, cablesParameters.CablesMaxDeltaU.ToString(), RegionalTypeEnumeration.RegionAMER));
            // The neutral-phase and sizing-current fields take the Migrate result directly with no
            // Convert call; the sizing current reads from CablesDefaultSizingCurrent but is
            // migrated under CablesSizingCurrentChoice.
            cablesParameters.CablesNeutralPhaseCsaRequested =  decoImp.Migrate<ElectricalDistributionNetwork>(x => x.CablesNeutralPhaseCsaRequested, cablesParameters.CablesNeutralPhaseCsaRequested.ToString(), RegionalTypeEnumeration.RegionAMER);
            cablesParameters.CablesDefaultSizingCurrent = decoImp.Migrate<ElectricalDistributionNetwork>(x => x.CablesSizingCurrentChoice, cablesParameters.CablesDefaultSizingCurrent.ToString(), RegionalTypeEnumeration.RegionAMER);


            LoadParameters loadParameters =LocalProjectParameters.LoadParameters;
            loadParameters.LightingsMaxDeltaU = Convert.ToDouble(decoImp.Migrate<ElectricalDistributionNetwork>(x => x.LightingsMaxDeltaU,loadParameters.LightingsMaxDeltaU.ToString(),RegionalTypeEnumeration.RegionAMER));
            loadParameters.MotorsMaxDeltaU = Convert.ToDouble(decoImp.Migrate<ElectricalDistributionNetwork>(x => x.MotorsMaxDeltaU, loadParameters.MotorsMaxDeltaU.ToString(), RegionalTypeEnumeration.RegionAMER));
            loadParameters.SockectsMaxDeltaU = Convert.ToDouble(decoImp.Migrate<ElectricalDistributionNetwork>(x => x.SockectsMaxDeltaU, loadParameters.SockectsMaxDeltaU.ToString(), RegionalTypeEnumeration.RegionAMER));
            loadParameters.PassiveLoadsMaxDeltaU = Convert.ToDouble(decoImp.Migrate<ElectricalDistributionNetwork>(x => x.PassiveLoadsMaxDeltaU, loadParameters.PassiveLoadsMaxDeltaU.ToString(), RegionalTypeEnumeration.RegionAMER));

            
            // The four groups are attached only after all of them are migrated; an exception from
            // any earlier conversion leaves no result returned.
            transLateProjectParameter.ElectricalNetworkParameters = electricalNetworkParameters;
            transLateProjectParameter.CablesParameters = cablesParameters;
            transLateProjectParameter.LoadParameters = loadParameters;
            transLateProjectParameter.SwitchgearParameters = switchgearParameters;
            return transLateProjectParameter;
        }
    }
}
