/*
 * Draws and maintains the block for a direct link component in a single-line diagram. Drawing
 * places a cable block, sets its Visibility1 dynamic property to a name starting with DirectLink_,
 * and adds an annotation block. That visibility string later carries the component choice and the
 * polarity. Attribute updates either switch the choice, rewriting the visibility prefix and
 * blanking cable and busbar attributes, or write a single attribute. Reading properties copies the
 * annotation attributes back into the component and pins its choice to DirectLink.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Resources;
using JaldeMex.EAP.SingleLineDiagram.Model.Composites;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JaldeMex.EAP.SingleLineDiagram {
   class SLDDirectLink : SLDComponent, ISLDPolarityVisibilityImplementor {

      private static readonly string visibility1 = "Visibility1";
      private static readonly string underscoreTNC = "_TNC";
      private static readonly string directlink = "DirectLink_";
      private static readonly string directLink = "DirectLink";
      private static readonly string cable = "Cable";
      private static readonly string strComponenttype = "ComponentChoice";

      public SLDDirectLink(NetComponent comp) : base(comp) { }

      internal override Point3dCollection Draw(Database db, FunctionalBunch fb, Point3d pt) {
         Point3dCollection pts = new Point3dCollection();
         // PlaceCompBlock fills pts, which is then passed on to place the annotation.
         var objId = PlaceCompBlock(db, fb, NetBlockNameEnumerator.NetCable, pt, ref pts);
         string polarity = directlink;
         // The visibility name carries a polarity only inside a passive load bunch; elsewhere it
         // stays the bare DirectLink_ prefix.
         if (fb is PassiveLoadBunch) {

            List<NetComponent> allCompsInPLB = fb.Components.ToList();
            int wrkIndex = allCompsInPLB.IndexOf(NetComponent);

            // The polarity comes from the component listed right after this one in the bunch, read
            // as a NetLoad.
            NetLoad _nextNetComponent = allCompsInPLB[wrkIndex + 1] as NetLoad;
            PropertyDecorationImplementor decorator = new PropertyDecorationImplementor(typeof(NetLoad));
            var nextNetComponentPolarity = decorator.Migrate<NetLoad>(x => x.Polarity, _nextNetComponent.Polarity, RegionalTypeEnumeration.United_States_of_America);
            polarity = directlink + nextNetComponentPolarity;
         }
         Utils.Instance.Dwg.UpdateDynamicProperty(db, objId, visibility1, polarity);
         PlaceAnnotationBlock(db, fb, NetAttBlockNameEnumerator.NetDirectLinkAtt, pts, objId);
         return pts;
      }

      internal override void UpdateAttribute(Database db, string attName, string attVal, bool bAddSuffix) {
         // Both the block and its annotation must already exist; otherwise a GenericException with
         // a localised message is raised.
         if (!ComponentId.HasValue || !AttributeId.HasValue) {
            string msg = string.Format(CompositeApplicationResource.resUpdateAttributeFailedFor0, GetType().Name);
            throw new GenericException(msg);
         }
         if (attName == strComponenttype) {
            var decoratedVal = Decorator.Migrate(attName, attVal, RegionalTypeEnumeration.United_States_of_America);
            var strVal = Utils.Instance.Dwg.GetDynamicProperty(db, ComponentId.Value, visibility1).ToString();
            // Only a DirectLink_ prefix is replaced, so with a migrated choice of Cable,
            // DirectLink_<polarity> becomes Cable_<polarity>. A name without that prefix is
            // written back unchanged.
            var strNew = strVal.Replace(directlink, decoratedVal + "_");
            if (decoratedVal == cable)
            {
               SLDComponent _nextNetComponent;
               // Terminal 1 holds the next component. Its earthing arrangement is refreshed from
               // its Sea value before the TNC test.
               if (Terminals.TryGetValue(1, out _nextNetComponent)) {
                  NetComponent netComp = _nextNetComponent.NetComponent;
                  netComp.UpdateEarthingArrangementFromSea();
                  // On a TNC network, a polarity ending in P+N gets _TNC appended, giving
                  // Cable_<polarity>_TNC.
                  if (netComp.SystemEarthingArrangement == SystemEarthingArrangementEnumeration.TNC && strNew.EndsWith("P+N")) { strNew += underscoreTNC; }
               }
            }
            Utils.Instance.Dwg.UpdateDynamicProperty(db, ComponentId.Value, visibility1, strNew);
            // After a choice change, the Phase, PE, Neutral, Deltau, Designation and Rating
            // attributes are all blanked.
            Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetCable>(x => x.Phase), string.Empty);
            Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetCable>(x => x.PE), string.Empty);
            Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetCable>(x => x.Neutral), string.Empty);
            Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetCable>(x => x.Deltau), string.Empty);
            Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetBts>(x => x.Designation), string.Empty);
            Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetBts>(x => x.Rating), string.Empty);
         } else {
            // bAddSuffix makes the decorator join a suffix to the value under French regional
            // rules before it is written.
            if (bAddSuffix) attVal = Decorator.Concat(attName, attVal, RegionalTypeEnumeration.France, false);
            Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, attName, attVal);
         }
      }

      internal override void UpdateProperties(Database db) {
         if (!AttributeId.HasValue) return;
         Dictionary<string, string> attValDict = Utils.Instance.Dwg.GetAttributes(db, AttributeId.Value);
         // Attribute names are mapped to engine property names before they are applied to the
         // component.
         Decorator.MigrateToEngine(ref attValDict);
         // The choice is set to DirectLink after this copy, so it overrides whatever the
         // attributes held.
         AttributeToProperty(attValDict);
         (NetComponent as NetDirectLink).ComponentChoice = directLink;
      }

      internal override void UpdateDefaultValues() { }

      #region ISLDPolarityVisibilityImplementor
      void ISLDPolarityVisibilityImplementor.SetPolarityVisibility(Database db, string polarity) {
         // The whole visibility name is rebuilt, so any Cable_ prefix or _TNC suffix is dropped.
         var phaseType = directlink + polarity;
         Utils.Instance.Dwg.UpdateDynamicProperty(db, ComponentId.Value, visibility1, phaseType);
      }

      string ISLDPolarityVisibilityImplementor.GetPolarityFromVisibility(Database db) {
         string retVal = string.Empty;
         var val = Utils.Instance.Dwg.GetDynamicProperty(db, ComponentId.Value, "Visibility1");
         // A missing dynamic property leaves the result as an empty string.
         if (val is object)
         {
            var phaseType = val.ToString().Split('_');
            // The second underscore-separated segment is returned, so Cable_<polarity>_TNC yields
            // just <polarity>.
            retVal = phaseType[1];
         }


         return retVal;
      }

      #endregion
   }


}
