/*
 * Places an asynchronous motor in a single line diagram as a component block with an attached
 * annotation block, and keeps the motor's net model and the drawing's attribute values in step in
 * both directions. Empty model properties are filled from Engine-region defaults through
 * Decorator, with some fixed values forced afterwards. The startup types offered are narrowed
 * according to the functional bunch the motor sits in. A rated current pushed from a source is
 * divided across the motor count and written back to the "Ir" attribute. All attribute writes and
 * reads depend on ComponentId and AttributeId having values.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

using JaldeMex.EAP.Common;
using JaldeMex.EAP.FunctionalBlockBuilder;

using System;
using System.Linq;
using JaldeMex.EAP.SingleLineDiagram.Model.Composites;

namespace JaldeMex.EAP.SingleLineDiagram
{
    /// <summary>
    /// Class that represent the Asynchronous moter
    /// </summary>
    class SLDAsynchronousMotor : SLDComponent, ISLDSourceRatedCurrentPropogator
    {
        public SLDAsynchronousMotor(NetComponent comp)
            : base(comp)
        {
        }

        #region Methods

        /// <summary>
        /// Draws the motor in single line diagram
        /// </summary>
        /// <param name="db">
        /// drawing database object
        /// </param>
        /// <param name="fb">
        /// functional block object
        /// </param>
        /// <param name="pt">
        /// stating point of the motor
        /// </param>
        /// <returns>
        /// Collections of points to connect.
        /// </returns>
        internal override Point3dCollection Draw(Database db, FunctionalBunch fb, Point3d pt)
        {
            var pts = new Point3dCollection();// To use: Index0=Down side, Index1=First Line Top side
            // PlaceCompBlock fills pts through the ref argument and returns the placed block's id,
            // so it must run before the annotation is placed.
            var objectId = PlaceCompBlock(db, fb, NetBlockNameEnumerator.NetAsynchronousMotor, pt, ref pts, false);
            // The annotation is positioned from the points and attached to the object id produced
            // by the line above.
            PlaceAnnotationBlock(db, fb, NetAttBlockNameEnumerator.NetAsynchronousMotorAtt, pts, objectId, false);
            return pts; //Return With Index0=Down side, Index1=First Line Top side
        }

        /// <summary>
        /// Updates the attribute value of the component
        /// </summary>
        /// <param name="db">
        /// Drawig database object
        /// </param>
        /// <param name="attName">
        /// attribute name
        /// </param>
        /// <param name="attVal">
        /// attribute value
        /// </param>
        /// <param name="bAddSuffix">
        /// Flag to determine if the attribute value should be added with the suffix
        /// </param>
        internal override void UpdateAttribute(Database db, string attName, string attVal, bool bAddSuffix)
        {
            // Both ids are checked, because the "ComponentChoice" branch writes to the component
            // block and every other attribute goes to the annotation block.
            if (!ComponentId.HasValue || !AttributeId.HasValue)
            {
                var message = string.Format(global::JaldeMex.EAP.Plugin.Resources.CompositeApplicationResource.resUpdateAttributeFailedFor0, GetType().Name);
                throw new GenericException(message);
            }
            // "ComponentChoice" is not a text attribute; it selects the "Visibility1" dynamic
            // property of the component block. It returns early, so no suffix is ever added to it.
            if (attName == "ComponentChoice")
            {
                Utils.Instance.Dwg.UpdateDynamicProperty(db, ComponentId.Value, "Visibility1", attVal);
                return;
            }
            // With the flag set, Decorator.Concat builds the stored text from the attribute name
            // and value for the Engine region before it is written.
            if (bAddSuffix)
                attVal = Decorator.Concat(attName, attVal, RegionalTypeEnumeration.Engine);

            Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, attName, attVal);
        }

        /// <summary>
        /// Fills each empty string property of the motor model. Some take the raw default and
        /// others a Concat-decorated default, and a few values are then set regardless of what was
        /// there.
        /// </summary>
        internal override void UpdateDefaultValues()
        {
            // The as-cast yields null for any other component type, and the next line would then
            // throw a NullReferenceException.
            var amotor = NetComponent as NetAsynchronousMotor;

            if (String.IsNullOrEmpty(amotor.StartupTypeOf)) amotor.StartupTypeOf = Decorator.GetDefaultValue<NetAsynchronousMotor>(x => x.StartupTypeOf, RegionalTypeEnumeration.Engine);
            if (String.IsNullOrEmpty(amotor.Pmr)) amotor.Pmr = Decorator.GetDefaultValue<NetAsynchronousMotor>(x => x.Pmr, RegionalTypeEnumeration.Engine);
            if (String.IsNullOrEmpty(amotor.ILRDividedByIr)) amotor.ILRDividedByIr = "7.2"; //Corner case
            if (String.IsNullOrEmpty(amotor.ILRSubDividedByILR)) amotor.ILRSubDividedByILR = Decorator.GetDefaultValue<NetAsynchronousMotor>(x => x.ILRSubDividedByILR, RegionalTypeEnumeration.Engine);

            //CosPhiRated
            var defActive = Decorator.GetDefaultValue<NetAsynchronousMotor>(x => x.CosPhiRated, RegionalTypeEnumeration.Engine);
            if (String.IsNullOrEmpty(amotor.CosPhiRated)) amotor.CosPhiRated = Decorator.Concat<NetAsynchronousMotor>(x => x.CosPhiRated, defActive, RegionalTypeEnumeration.Engine);
            
            //PR
            var defactive = Decorator.GetDefaultValue<NetAsynchronousMotor>(x => x.Pr, RegionalTypeEnumeration.Engine);
            // Only the looked-up default is checked for "0" here, so a Pr the caller already set
            // is left untouched.
            defactive = defactive.Equals("0") ? "13.1" : defactive;
            if (String.IsNullOrEmpty(amotor.Pr)) amotor.Pr = Decorator.Concat<NetAsynchronousMotor>(x => x.Pr, ExtendedProperties.ToDouble(defactive).ToString(), RegionalTypeEnumeration.Engine);

            //Sr
            if (String.IsNullOrEmpty(amotor.Sr)) amotor.Sr = Decorator.GetDefaultValue<NetAsynchronousMotor>(x => x.Sr, RegionalTypeEnumeration.Engine);
            // Unlike Pr, the "0" check runs on the property itself after filling, so even a
            // caller-supplied "0" is replaced. The same holds for Ir below.
            amotor.Sr = amotor.Sr.Equals("0") ? "15.2" : amotor.Sr;

            //Ir
            if (String.IsNullOrEmpty(amotor.Ir)) amotor.Ir = Decorator.GetDefaultValue<NetAsynchronousMotor>(x => x.Ir, RegionalTypeEnumeration.Engine);
            amotor.Ir = amotor.Ir.Equals("0") ? "22" : amotor.Ir;

            //Ku
            defActive = Decorator.GetDefaultValue<NetAsynchronousMotor>(x => x.Ku, RegionalTypeEnumeration.Engine);
            if (String.IsNullOrEmpty(amotor.Ku)) amotor.Ku = Decorator.Concat<NetAsynchronousMotor>(x => x.Ku, defActive, RegionalTypeEnumeration.Engine);

            //ComponentCount
            defActive = Decorator.GetDefaultValue<NetAsynchronousMotor>(x => x.ComponentCount, RegionalTypeEnumeration.Engine);
            if (String.IsNullOrEmpty(amotor.ComponentCount)) amotor.ComponentCount = Decorator.Concat<NetAsynchronousMotor>(x => x.ComponentCount, defActive, RegionalTypeEnumeration.Engine);

            //PmrForMotorSizing
            if (String.IsNullOrEmpty(amotor.PmrForMotorSizing)) amotor.PmrForMotorSizing = Decorator.GetDefaultValue<NetAsynchronousMotor>(x => x.PmrForMotorSizing, RegionalTypeEnumeration.Engine);
            // This assignment runs unconditionally, so the default lookup on the previous line
            // never decides the final value.
            amotor.PmrForMotorSizing = "11";

            //DeltaUMaxDem
            if (String.IsNullOrEmpty(amotor.DeltaUMaxDem)) amotor.DeltaUMaxDem = Decorator.GetDefaultValue<NetAsynchronousMotor>(x => x.DeltaUMaxDem, RegionalTypeEnumeration.Engine);

            //DeltaUMax
            if (String.IsNullOrEmpty(amotor.DeltaUMax)) amotor.DeltaUMax = Decorator.GetDefaultValue<NetAsynchronousMotor>(x => x.DeltaUMax, RegionalTypeEnumeration.Engine);

            //IsHarmonicDistorting
            if (String.IsNullOrEmpty(amotor.IsHarmonicDistorting)) amotor.IsHarmonicDistorting = Decorator.GetDefaultValue<NetAsynchronousMotor>(x => x.IsHarmonicDistorting, RegionalTypeEnumeration.Engine);

            //Thdi3
            if (String.IsNullOrEmpty(amotor.Thdi3)) amotor.Thdi3 = Decorator.GetDefaultValue<NetAsynchronousMotor>(x => x.Thdi3, RegionalTypeEnumeration.Engine);

            //ApplicationType
            if (String.IsNullOrEmpty(amotor.ApplicationType)) amotor.ApplicationType = Decorator.GetDefaultValue<NetAsynchronousMotor>(x => x.ApplicationType, RegionalTypeEnumeration.Engine);

            // These two lines run last, so they override both the defaults above and any values
            // already on the model.
            amotor.CosPhiRated = "0.86";//Corner case
            amotor.ApplicationType = "HVAC"; //Corner case
        }

        /// <summary>
        /// Reads the annotation block's attributes, migrates them to the Engine form, and copies
        /// them into the model. It returns without changes when no annotation exists.
        /// </summary>
        internal override void UpdateProperties(Database db)
        {
            if (!AttributeId.HasValue)
                return;

            var atts = Utils.Instance.Dwg.GetAttributes(db, AttributeId.Value);
            Decorator.MigrateToEngine(ref atts);
            AttributeToProperty(atts);
        }

        /// <summary>
        /// A plain motor load enables every startup type except variable speed drive. A variable
        /// speed drive load enables only that type. Any other bunch leaves the config unchanged.
        /// </summary>
        public override void CustomizeConfig(NetComponentConfig config, FunctionalBunch fb)
        {
            //Corner case
            if (fb is AsynchronousMotorLoadBunch)
            {
                config.MakeActive<NetAsynchronousMotor>(x => x.StartupTypeOf, "Direct");
                config.MakeActive<NetAsynchronousMotor>(x => x.StartupTypeOf, "StarDelta");
                config.MakeInactive<NetAsynchronousMotor>(x => x.StartupTypeOf, "VariableSpeedDrive");
                config.MakeActive<NetAsynchronousMotor>(x => x.StartupTypeOf, "SoftStarter");
            }
            else if (fb is VariableSpeedDriveMotorLoadBunch)
            {
                config.MakeInactive<NetAsynchronousMotor>(x => x.StartupTypeOf, "Direct");
                config.MakeInactive<NetAsynchronousMotor>(x => x.StartupTypeOf, "StarDelta");
                config.MakeActive<NetAsynchronousMotor>(x => x.StartupTypeOf, "VariableSpeedDrive");
                config.MakeInactive<NetAsynchronousMotor>(x => x.StartupTypeOf, "SoftStarter");
            }
        }

        /// <summary>
        /// The source current is shared equally among the motors, for example "100" with a
        /// ComponentCount of "4" gives Ir "25".
        /// </summary>
        public void UpdateSourceRatedCurrent(Database db, string ratedCurrent)
        {
            var amotor = NetComponent as NetAsynchronousMotor;

            // The division is rounded to three decimals, so "100" across "3" motors gives
            // "33.333".
            amotor.Ir = Math.Round(Convert.ToDouble(ratedCurrent) / Convert.ToDouble(amotor.ComponentCount), 3).ToString();
            ratedCurrent = Decorator.Concat<NetAsynchronousMotor>(x => x.Ir, amotor.Ir.ToString(), RegionalTypeEnumeration.Engine);

            // AttributeId is not checked here, so calling this before an annotation exists throws
            // InvalidOperationException from Nullable.Value.
            Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, "Ir", ratedCurrent);
        }

        #endregion
    }
}
