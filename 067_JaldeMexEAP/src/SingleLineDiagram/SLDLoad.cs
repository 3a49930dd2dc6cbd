/*
 * Represents a load on a single-line diagram. Draw inserts the load block and its annotation
 * block, and the block's visibility state (motor or non-motor) follows the load's motor flag.
 * Empty load properties are filled with defaults, and a source's rated current is split across the
 * grouped loads. Later updates write to the component block through ComponentId and to the
 * annotation block through AttributeId. UpdateProperties reads attribute values back into the
 * component after taking its polarity from the wiring.
 */
namespace JaldeMex.EAP.SingleLineDiagram
{
    #region Namespaces
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;

    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Geometry;

    using FunctionalBlockBuilder;

    using Common;
    using Plugin.Ribbon.Project;
    using SingleLineDiagram.Model.Composites;
    using Plugin.Resources;
    #endregion

    internal class SLDLoad : SLDComponent, ISLDSourceRatedCurrentPropogator
    {
        #region "Static Fields"
        private readonly static string strUnderscrore = "_";
        /// <summary>
        /// Name of the dynamic block property that switches the load block between its MOTORLOAD
        /// and NON_MOTORLOAD visibility states.
        /// </summary>
        private readonly static string visiblityField = "Visibility1";
        #endregion

        #region Fields
        private Dictionary<string, string> polarityMap = new Dictionary<string, string>();
        /// <summary>
        /// Last visibility state written by UpdateLoadVisibility, which resets it to NON_MOTORLOAD
        /// at the start of each call.
        /// </summary>
        private string loadVisibility = "NON_MOTORLOAD";
        #endregion

        #region Constructors
        public SLDLoad(NetComponent comp) : base(comp)
        {
        }
        #endregion

        #region Methods
        internal override Point3dCollection Draw(Database db, FunctionalBunch fb, Point3d pt)
        {
            Point3dCollection allPts = new Point3dCollection();
            // Inserts the load block at pt and gathers its points into allPts, which the
            // annotation placement below reuses and the caller receives.
            ObjectId objID = PlaceCompBlock(db, fb, NetBlockNameEnumerator.NetLoad, pt, ref allPts, false);

            NetLoad netload = NetComponent as NetLoad;
            // Populate Visiblity on each insert
            bool containsMotor = false;
            // ContainsMotor is text, and TryParse gives false for null or anything other than true
            // or false in any letter case, so the block keeps its default look otherwise. Unlike
            // UpdateLoadVisibility, "YES" does not count as a motor here.
            Boolean.TryParse(netload.ContainsMotor, out containsMotor);

            if (containsMotor)
            {
                Utils.Instance.Dwg.UpdateDynamicProperty(db, objID, visiblityField, "MOTORLOAD");
            }

            PlaceAnnotationBlock(db, fb, NetAttBlockNameEnumerator.NetLoadAtt, allPts, objID, false);

            return allPts;
        }

        internal override void UpdateProperties(Database db)
        {
            // Without an annotation block there are no attributes to read, so nothing on the
            // component changes.
            if (!AttributeId.HasValue) { return; }

            NetLoad netComp = NetComponent as NetLoad;
            // Polarity is taken from the drawing's wiring, not from the attribute block.
            SLDPolarityPropogator sldLoad = (SLDPolarityPropogator)(SLDComponent)this;
            netComp.Polarity = sldLoad.GetPolarityFromWiring(db);
            Dictionary<string, string> DicAttributes = Utils.Instance.Dwg.GetAttributes(db, AttributeId.Value);
            // Attribute text passes through Decorator.MigrateToEngine before AttributeToProperty
            // copies it onto the component's properties.
            Decorator.MigrateToEngine(ref DicAttributes);
            base.AttributeToProperty(DicAttributes);
        }


        internal override void UpdateAttribute(Database db, string attName, string attVal, bool bAddSuffix)
        {
            // Both nullable ids must have values because either block may be written below.
            if (ComponentId == null || AttributeId == null)
            {
                string strFmt = CompositeApplicationResource.resUpdateAttributeFailedFor0;
                string strMsg = string.Format(strFmt, GetType().Name);
                throw new GenericException(strMsg);
            }

            // ComponentChoice sets the component block's visibility state directly, and no
            // attribute is written for it.
            if (attName == "ComponentChoice")
            {
                Utils.Instance.Dwg.UpdateDynamicProperty(db, ComponentId.Value, "Visibility1", attVal);
            }
            else
            {
                // ContainsMotor switches the visibility and is still written as an attribute
                // below.
                if (attName == "ContainsMotor")
                {
                    this.UpdateLoadVisibility(db, attVal);
                }

                // With bAddSuffix, the value passes through Decorator.Concat with the attribute
                // name before it is written.
                if (bAddSuffix) attVal = Decorator.Concat(attName, attVal);
                Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, attName, attVal);
            }
        }

        internal void UpdateLoadVisibility(Database db, string isMotor)
        {
            this.loadVisibility = "NON_MOTORLOAD";
            // Only "YES" or "TRUE", in any letter case, selects the motor look; any other value
            // resets to NON_MOTORLOAD. A null value throws.
            if (isMotor.ToUpper() == "YES" || isMotor.ToUpper() == "TRUE")
            {
                loadVisibility = "MOTORLOAD";
            }
            // Requires ComponentId to have a value.
            Utils.Instance.Dwg.UpdateDynamicProperty(db, ComponentId.Value, visiblityField, loadVisibility);
        }

        internal override void UpdateDefaultValues()
        {
            NetLoad netComp = NetComponent as NetLoad;

            //Load's SLD attributes will be updated only if these are empty
            string defaultKu = Decorator.GetDefaultValue<NetLoad>(x => x.Ku);
            // Ku, CosPhiRated and LoadsNumber defaults pass through Decorator.Concat, while
            // Polarity and Connection take the raw default.
            if (string.IsNullOrEmpty(netComp.Ku)) netComp.Ku = Decorator.Concat<NetLoad>(x => x.Ku, defaultKu);

            string defaultCosPhiRated = Decorator.GetDefaultValue<NetLoad>(x => x.CosPhiRated);
            if (string.IsNullOrEmpty(netComp.CosPhiRated)) netComp.CosPhiRated = Decorator.Concat<NetLoad>(x => x.CosPhiRated, defaultCosPhiRated);

            if (string.IsNullOrEmpty(netComp.Polarity)) netComp.Polarity = Decorator.GetDefaultValue<NetLoad>(x => x.Polarity);
            if (string.IsNullOrEmpty(netComp.Connection)) netComp.Connection = Decorator.GetDefaultValue<NetLoad>(x => x.Connection);

            string defaultLoadsNumber = Decorator.GetDefaultValue<NetLoad>(x => x.LoadsNumber);
            if (string.IsNullOrEmpty(netComp.LoadsNumber)) netComp.LoadsNumber = Decorator.Concat<NetLoad>(x => x.LoadsNumber, defaultLoadsNumber);

            string defaultValue = Decorator.GetDefaultValue<NetLoad>(x => x.Pr);
            // A configured Pr default of "0" is replaced by 100, then parsed and reformatted as a
            // number before the suffix is added.
            defaultValue = defaultValue.Equals("0") ? "100" : defaultValue;
            if (string.IsNullOrEmpty(netComp.Pr)) netComp.Pr = Decorator.Concat<NetLoad>(x => x.Pr, ExtendedProperties.ToDouble(defaultValue).ToString());

            // A null Name becomes an empty string.
            if (string.IsNullOrEmpty(netComp.Name)) netComp.Name = string.Empty;

        }

        internal override void UpdateDefaultExtentedPropertyValues()
        {
            NetLoad netComp = NetComponent as NetLoad;

            if (string.IsNullOrEmpty(netComp.Thdi3)) netComp.Thdi3 = Decorator.GetDefaultValue<NetLoad>(x => x.Thdi3);
            if (!string.IsNullOrEmpty(netComp.ContainsMotor) && netComp.ContainsMotor.ToUpper() == "TRUE")
            {
                if (string.IsNullOrEmpty(netComp.ContainsMotor)) netComp.ContainsMotor = Decorator.Migrate<NetLoad>(x => x.ContainsMotor, netComp.ContainsMotor);
            }
            else
            {
                // An empty ContainsMotor takes its configured default.
                if (string.IsNullOrEmpty(netComp.ContainsMotor)) netComp.ContainsMotor = Decorator.GetDefaultValue<NetLoad>(x => x.ContainsMotor);

            }

            if (string.IsNullOrEmpty(netComp.IsHarmonicDistorting)) netComp.IsHarmonicDistorting = Decorator.GetDefaultValue<NetLoad>(x => x.IsHarmonicDistorting);
            if (string.IsNullOrEmpty(netComp.IsTerminal)) netComp.IsTerminal = Decorator.GetDefaultValue<NetLoad>(x => x.IsTerminal);
            if (string.IsNullOrEmpty(netComp.Ir)) netComp.Ir = Decorator.GetDefaultValue<NetLoad>(x => x.Ir);

            string defaultValue = Decorator.GetDefaultValue<NetLoad>(x => x.Sr);

            ProjectParameters projectParams = ProjectHelper.Instance.Project.ProjectParameters;
            // DeltaUMax is always overwritten from the project's passive-load limit, unlike the
            // other fields, which are only filled when empty.
            netComp.DeltaUMax = projectParams.LoadParameters.PassiveLoadsMaxDeltaU.ToString();

            // Compute Sr from Pr and power factor
            if (defaultValue.Equals("0"))
            {
                // Sr is derived only when its configured default is "0". Pr and CosPhiRated are
                // converted with the NorthAmerica regional setting, and Sr = Pr / CosPhiRated,
                // e.g. 100 / 0.8 = 125. The result is rounded to a whole number and stored only if
                // Sr is empty.
                string prMigrated = Decorator.Migrate<NetLoad>(x => x.Pr, netComp.Pr, RegionalTypeEnumeration.NorthAmerica);
                string cosPhiRatedMigrated = Decorator.Migrate<NetLoad>(x => x.CosPhiRated, netComp.CosPhiRated, RegionalTypeEnumeration.NorthAmerica);
                string srMigrated = Decorator.Migrate<NetLoad>(x => x.Sr,
                    (Convert.ToDouble(prMigrated) / Convert.ToDouble(cosPhiRatedMigrated)).ToString());
                if (string.IsNullOrEmpty(netComp.Sr)) netComp.Sr = Math.Round(Convert.ToDouble(srMigrated)).ToString();
            }
        }

        void ISLDSourceRatedCurrentPropogator.UpdateSourceRatedCurrent(Database db, string ratedCurrent)
        {
            NetLoad netComp = NetComponent as NetLoad;
            // The source current is split evenly across the grouped loads and rounded to 3
            // decimals, e.g. 100 A over 3 loads gives 33.333. LoadsNumber is first converted to a
            // plain number, which must be non-zero.
            string loadsNumber = Decorator.Migrate<NetLoad>(x => x.LoadsNumber, netComp.LoadsNumber, RegionalTypeEnumeration.International);
            netComp.Ir = Math.Round((Convert.ToDouble(ratedCurrent) / Convert.ToDouble(loadsNumber)), 3).ToString();
            // The component keeps the plain number, while the attribute gets the Concat-decorated
            // text.
            ratedCurrent = Decorator.Concat<NetLoad>(x => x.Ir, netComp.Ir.ToString());
            // Requires AttributeId to have a value.
            Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, "Ir", ratedCurrent);
        }

        public override void CustomizeConfig(FunctionalBlockBuilder.NetComponentConfig config, FunctionalBlockBuilder.FunctionalBunch fb)
        {
            base.CustomizeConfig(config, fb);
            // These polarity and connection choices are made inactive for every load, whatever the
            // bunch.
            config.MakeInactive<NetLoad>(x => x.Polarity, "TwoPhases");
            config.MakeInactive<NetLoad>(x => x.Connection, "P1P2");
            config.MakeInactive<NetLoad>(x => x.Connection, "P1P3");
            config.MakeInactive<NetLoad>(x => x.Connection, "P2P3");
            config.MakeInactive<NetLoad>(x => x.Connection, "P1P2P3");

            // In a load bunch the connection field is disabled when the polarity contains
            // ThreePhases, and enabled otherwise.
            if (fb is LoadBunch)
            {
                NetLoad comp = (NetLoad)this.NetComponent;
                if (comp.Polarity.Contains("ThreePhases"))
                    config.MakeDisable<NetLoad>(x => x.Connection, true);
                else
                    config.MakeDisable<NetLoad>(x => x.Connection, false);
            }
        }
        #endregion
    }
}
