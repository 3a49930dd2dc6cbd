/*
 * Represents a socket load in the single-line diagram. It draws the socket block and its
 * annotation, writes attribute values back to the drawing, and fills empty socket properties with
 * configured defaults. Several values are passed through the decorator: it adds unit text with
 * `Concat` and converts values to plain numbers with `Migrate` before any arithmetic. The apparent
 * power Sr is derived from Pr and CosPhiRated. A rated current pushed from the source is split
 * across the socket's loads. `CustomizeConfig` narrows the polarity and connection choices offered
 * for sockets.
 */
using System;
using System.Linq.Expressions;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Ribbon.Project;
using JaldeMex.EAP.SingleLineDiagram.Model.Composites;
using JaldeMex.EAP.Plugin.Resources;

namespace JaldeMex.EAP.SingleLineDiagram
{
    class SLDSocketLoad : SLDComponent, ISLDSourceRatedCurrentPropogator
    {
        public SLDSocketLoad(NetComponent comp)
            : base(comp)
        {
        }

        internal override Point3dCollection Draw(Database db, FunctionalBunch fb, Point3d pt)
        {
            Point3dCollection outPts = new Point3dCollection();
            // The component block goes first because the annotation needs its id and the points it
            // writes into `outPts`.
            ObjectId compId = PlaceCompBlock(db, fb, NetBlockNameEnumerator.NetSocket, pt, ref outPts, false);
            PlaceAnnotationBlock(db, fb, NetAttBlockNameEnumerator.NetSocketAtt, outPts, compId, false);
            return outPts;
        }

        internal override void UpdateAttribute(Database db, string attName, string attVal, bool bAddSuffix)
        {
            // Both the component block and its annotation must already exist in the drawing.
            if (!ComponentId.HasValue || !AttributeId.HasValue)
            {
                string message = String.Format(CompositeApplicationResource.resUpdateAttributeFailedFor0, GetType().Name);
                throw new GenericException(message);
            }

            // The component choice is stored in the block's "Visibility1" dynamic property, not as
            // an attribute.
            if (attName == "ComponentChoice")
            {
                Utils.Instance.Dwg.UpdateDynamicProperty(db, ComponentId.Value, "Visibility1", attVal);
            }
            else
            {
                if (bAddSuffix)
                {
                    attVal = Decorator.Concat(attName, attVal, RegionalTypeEnumeration.None, false);
                }
                Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, attName, attVal);
            }
        }

        /// <summary>
        /// Fills only properties that are still empty, so values the user has set are kept. Ku,
        /// CosPhiRated, LoadsNumber and Pr are stored with their unit text added; Polarity and
        /// Connection keep the raw default.
        /// </summary>
        internal override void UpdateDefaultValues()
        {
            NetSocket socket = NetComponent as NetSocket;

            #region Types
            string defaultKu = Decorator.GetDefaultValue<NetSocket>(x => x.Ku, RegionalTypeEnumeration.None);

            if (string.IsNullOrEmpty(socket.Ku))
                socket.Ku = Decorator.Concat<NetSocket>(x => x.Ku, defaultKu, RegionalTypeEnumeration.None);

            string defaultCosPhiRated = Decorator.GetDefaultValue<NetSocket>(x => x.CosPhiRated, RegionalTypeEnumeration.None);
            if (string.IsNullOrEmpty(socket.CosPhiRated))
                socket.CosPhiRated = Decorator.Concat<NetSocket>(x => x.CosPhiRated, defaultCosPhiRated, RegionalTypeEnumeration.None);

            if (string.IsNullOrEmpty(socket.Polarity))
                socket.Polarity = Decorator.GetDefaultValue<NetSocket>(x => x.Polarity, RegionalTypeEnumeration.None);

            if (string.IsNullOrEmpty(socket.Connection))
                socket.Connection = Decorator.GetDefaultValue<NetSocket>(x => x.Connection, RegionalTypeEnumeration.None);

            string defaultLoadNumber = Decorator.GetDefaultValue<NetSocket>(x => x.LoadsNumber, RegionalTypeEnumeration.None);
            if (string.IsNullOrEmpty(socket.LoadsNumber))
                socket.LoadsNumber = Decorator.Concat<NetSocket>(x => x.LoadsNumber, defaultLoadNumber, RegionalTypeEnumeration.None);

            string defaultPr = Decorator.GetDefaultValue<NetSocket>(x => x.Pr, RegionalTypeEnumeration.None);
            // A configured Pr default of "0" is replaced with "100".
            defaultPr = defaultPr.Equals("0") ? "100" : defaultPr;
            if (string.IsNullOrEmpty(socket.Pr))
                socket.Pr = Decorator.Concat<NetSocket>(x => x.Pr, defaultPr.ToDouble().ToString(), RegionalTypeEnumeration.None);
            #endregion
        }

        internal override void UpdateDefaultExtentedPropertyValues()
        {
            NetSocket socket = NetComponent as NetSocket;
            #region ExtendedProperties
            if (string.IsNullOrEmpty(socket.Thdi3))
                socket.Thdi3 = Decorator.GetDefaultValue<NetSocket>(x => x.Thdi3, RegionalTypeEnumeration.None);

            if (string.IsNullOrEmpty(socket.IsHarmonicDistorting))
                socket.IsHarmonicDistorting = Decorator.GetDefaultValue<NetSocket>(x => x.IsHarmonicDistorting, RegionalTypeEnumeration.None);

            if (string.IsNullOrEmpty(socket.Ir))
                socket.Ir = Decorator.GetDefaultValue<NetSocket>(x => x.Ir, RegionalTypeEnumeration.None);

            string defaultSr = Decorator.GetDefaultValue<NetSocket>(x => x.Sr, RegionalTypeEnumeration.None);

            ProjectParameters projectParamerters = ProjectHelper.Instance.Project.ProjectParameters;
            // Unlike the other properties, DeltaUMax is overwritten on every call from the
            // project's socket limit.
            socket.DeltaUMax = projectParamerters.LoadParameters.SockectsMaxDeltaU.ToString();

            // Sr is derived only when its configured default is "0".
            if (defaultSr.Equals("0"))
            {
                string socketPr = Decorator.Migrate<NetSocket>(x => x.Pr, socket.Pr, RegionalTypeEnumeration.International);
                string socketCosPhiRated = Decorator.Migrate<NetSocket>(x => x.CosPhiRated, socket.CosPhiRated, RegionalTypeEnumeration.International);

                // Pr and CosPhiRated are first reduced to plain numbers, then Sr = Pr /
                // CosPhiRated. For example, 100 / 0.8 gives 125. The result is rounded and stored
                // only if Sr is still empty.
                string socketSr = Decorator.Migrate<NetSocket>(x => x.Sr, (Convert.ToDouble(socketPr) / Convert.ToDouble(socketCosPhiRated)).ToString(), RegionalTypeEnumeration.None);
                if (string.IsNullOrEmpty(socket.Sr))
                    socket.Sr = Math.Round(Convert.ToDouble(socketSr)).ToString();
            }
            #endregion
        }

        /// <summary>
        /// Does nothing until the annotation exists.
        /// </summary>
        internal override void UpdateProperties(Database db)
        {
            if (!AttributeId.HasValue)
                return;

            NetSocket socket = NetComponent as NetSocket;
            var _this = (SLDPolarityPropogator)this;
            // Polarity is read from the drawing's wiring before the attributes are copied into the
            // properties.
            socket.Polarity = _this.GetPolarityFromWiring(db);

            var attributes = Utils.Instance.Dwg.GetAttributes(db, AttributeId.Value);
            // Attribute values are converted to the engine's form before they are copied into the
            // socket's properties.
            Decorator.MigrateToEngine(ref attributes);
            AttributeToProperty(attributes);
        }

        #region ISLDSourceRatedCurrent Implementation
        void ISLDSourceRatedCurrentPropogator.UpdateSourceRatedCurrent(Database db, string ratedCurrent)
        {
            NetSocket socket = NetComponent as NetSocket;

            // The rated current is shared evenly across the socket's loads and rounded. Example:
            // 32 with LoadsNumber 3 gives 10.67, which rounds to 11. LoadsNumber is first
            // converted to a plain number.
            string socketLoadsNumber = Decorator.Migrate<NetSocket>(x => x.LoadsNumber, socket.LoadsNumber, RegionalTypeEnumeration.International);
            socket.Ir = Math.Round(Convert.ToDouble(ratedCurrent) / Convert.ToDouble(socketLoadsNumber)).ToString();
            // The rounded current is stored as a plain number on the socket but written to the
            // "Ir" attribute with its unit text. This needs the annotation to exist, since
            // `AttributeId.Value` is read directly.
            ratedCurrent = Decorator.Concat<NetSocket>(x => x.Ir, socket.Ir, RegionalTypeEnumeration.None);
            Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, "Ir", ratedCurrent);
        }
        #endregion

        public override void CustomizeConfig(NetComponentConfig config, FunctionalBunch fb)
        {
            // The base customisation runs first, and the restrictions below are applied on top of
            // it.
            base.CustomizeConfig(config, fb);
            //Making Inactive
            config.MakeInactive<NetLoad>(x => x.Polarity, "TwoPhases");
            // Only single-phase connections stay active, in line with TwoPhases being made
            // inactive above.
            config.MakeInactive<NetLoad>(x => x.Connection, "P1P2");
            config.MakeInactive<NetLoad>(x => x.Connection, "P1P3");
            config.MakeInactive<NetLoad>(x => x.Connection, "P2P3");
            config.MakeInactive<NetLoad>(x => x.Connection, "P1P2P3");
            if (fb is LoadBunch)
            {
                SLDComponent _this = (SLDComponent)this;
                var net = (NetSocket)_this.NetComponent;
                // In a load bunch, the connection choice is disabled for three-phase sockets and
                // enabled for all others.
                if (net.Polarity.Contains("ThreePhases"))
                    config.MakeDisable<NetSocket>(x => x.Connection, true);
                else
                    config.MakeDisable<NetSocket>(x => x.Connection, false);
            }
        }
    }
}
