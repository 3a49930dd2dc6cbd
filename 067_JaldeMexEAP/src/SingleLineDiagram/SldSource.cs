/*
 * Draws a network source on the single-line diagram and keeps its block attributes in step with
 * its NetSource data. Draw places the source block and its annotation block. UpdateAttribute
 * writes attribute values back to the drawing, and a change to "Vr" is also pushed to a power
 * transformer reached through the terminal chain. UpdateProperties reads the attributes back into
 * properties, and UpdateDefaultValues fills empty source fields with defaults.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Resources;
using System.Linq;

namespace JaldeMex.EAP.SingleLineDiagram
{
    class SLDSource : SLDComponent
    {
        public SLDSource(NetComponent comp)
             : base(comp)
        {
        }

        internal override Point3dCollection Draw(Database db, FunctionalBunch fb, Point3d pt)
        {
            Point3dCollection attPoints = new Point3dCollection();

            // PlaceCompBlock fills attPoints, which then position the annotation block and are
            // returned to the caller.
            ObjectId compId = PlaceCompBlock(db, fb, NetBlockNameEnumerator.NetSource, pt, ref attPoints);

            // Add components attributes
            PlaceAnnotationBlock(db, fb, NetAttBlockNameEnumerator.NetSourceAtt, attPoints, compId);

            return attPoints;
        }

        private SLDPowerTransformer GetTransformer()
        {
            SLDPowerTransformer transformer = null;
            // Follows terminal 1, then terminal 2 twice, and returns null if any link is missing
            // or the last component is not an SLDPowerTransformer.
            if (Terminals.ContainsKey(1))
            {
                var circuitBreaker = Terminals[1];
                if (circuitBreaker.Terminals.ContainsKey(2))
                {
                    var zConnector = circuitBreaker.Terminals[2];
                    if (zConnector.Terminals.ContainsKey(2))
                    {
                        var component = zConnector.Terminals[2];
                        if (component is SLDPowerTransformer)
                            transformer = component as SLDPowerTransformer;
                    }
                }
            }
            return transformer;
        }

        internal override void UpdateAttribute(Database db, string attName, string attVal, bool bAddSuffix)
        {
            if (!ComponentId.HasValue || !AttributeId.HasValue)
            {
                var message = string.Format(
                    CompositeApplicationResource.resUpdateAttributeFailedFor0,
                    this.GetType().Name);
                throw new Common.GenericException(message);
            }

            // "Vr" is matched case-insensitively. The transformer's Vr is rebuilt as attVal + " kV
            // /" + the text ExtendedProperties.After returns after "/" in its old value. For
            // example, "22" with " 0.4 kV" gives "22 kV / 0.4 kV". The transformer receives attVal
            // before any suffix is added below.
            if (attName.Equals("Vr", System.StringComparison.InvariantCultureIgnoreCase))
            {
                var tr = GetTransformer();
                if(tr!=null)
                {
                    var trVr = Utils.Instance.Dwg.GetAttribute(tr.AttributeId.Value, "Vr", db);
                    var trV2 = ExtendedProperties.After(trVr, "/");
                    var trVrNew = attVal + " kV /" + trV2;
                    Utils.Instance.Dwg.UpdateAttribute(db, tr.AttributeId.Value, "Vr", trVrNew);
                    Utils.Instance.Dwg.UpdateAttribute(db, tr.AttributeId.Value, "vrInput", attVal + " kV");
                }
            }
            // The suffix is applied only to the source's own attribute, after the transformer has
            // been updated.
            if (bAddSuffix)
            {
                attVal = Decorator.Concat(attName, attVal);
            }
            Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, attName, attVal);
        }

        internal override void UpdateProperties(Database db)
        {
            // A source with no annotation block has no attributes, so the method leaves its
            // properties as they are.
            if (AttributeId == null)
                return;

            var myList = Utils.Instance.Dwg.GetAttributes(db, AttributeId.Value);
            Decorator.MigrateToEngine(ref myList);

            AttributeToProperty(myList);
        }

        internal override void UpdateDefaultValues()
        {
            var source = NetComponent as NetSource;

            // Only null or empty fields are replaced. Vr and Sk3max store their default passed
            // through Decorator.Concat, while Sk3min, Ik3max and Ik3min store the raw default. If
            // NetComponent is not a NetSource, source is null and the first access throws.
            var defaultValyeVr = Decorator.GetDefaultValue<NetSource>(x => x.Vr);
            if (string.IsNullOrEmpty(source.Vr))
                source.Vr = Decorator.Concat<NetSource>(x => x.Vr, defaultValyeVr);

            var defaultValueSk3max = Decorator.GetDefaultValue<NetSource>(x => x.Sk3max);
            if (string.IsNullOrEmpty(source.Sk3max))
                source.Sk3max = Decorator.Concat<NetSource>(x => x.Sk3max, defaultValueSk3max);

            if (string.IsNullOrEmpty(source.Sk3min))
                source.Sk3min = Decorator.GetDefaultValue<NetSource>(x => x.Sk3min);

            if (string.IsNullOrEmpty(source.Ik3max))
                source.Ik3max = Decorator.GetDefaultValue<NetSource>(x => x.Ik3max);

            if (string.IsNullOrEmpty(source.Ik3min))
                source.Ik3min = Decorator.GetDefaultValue<NetSource>(x => x.Ik3min);
        }
    }
}
