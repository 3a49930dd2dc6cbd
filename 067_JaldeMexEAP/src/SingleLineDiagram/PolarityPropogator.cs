/*
 * Walks the bunch graph and component terminals with visitor callbacks and derives electrical
 * settings from what it reaches. The bunch walk recurses into each upstream bunch, visits the
 * current one, then recurses downstream. GetList uses that walk with a collecting visitor to
 * flatten one network or every network of a topology. GetHighestLoadPolarity traces the components
 * downstream of a given one and upgrades its result to three-phase with neutral as soon as a
 * single-phase or neutral load turns up. GetSourceEarthingSystem reads the earthing arrangement
 * from the first source bunch above a distribution network.
 */
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using JaldeMex.EAP.FunctionalBlockBuilder;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace JaldeMex.EAP.SingleLineDiagram {
   class PolarityPropogator {
      private Dictionary<string, string> localdic_polarity = new Dictionary<string, string>();

      private Dictionary<string, string> visible_polarity = new Dictionary<string, string>();
      private SLDTopology sldTopology = null;
      /// <summary>
      /// onephase and neutral are matched as substrings of a load's migrated polarity name, not as
      /// whole values.
      /// </summary>
      private static readonly string onephase = "OnePhase";
      private static readonly string neutral = "Neutral";
      private static readonly string threephase = "ThreePhases";
      private static readonly string threephaseneutral = "ThreePhasesNeutral";
      private readonly int ANNOTATION_HORIZ_DIST = 30;

      public delegate void BunchVisitorDelegate(FunctionalBunch fb, object arg);

      public delegate void CompVisitorDelegate(SLDComponent comp, object arg);

      /// <summary>
      /// All ancestors are visited, recursively, before this bunch, and then its descendants. Null
      /// downstream entries are skipped, while upstream entries are not checked.
      /// </summary>
      public void Traverse(FunctionalBunch fb, BunchVisitorDelegate cvd, object arg) {
         foreach (FunctionalBunch up in fb.Upstream) {
            Traverse(up, cvd, arg);
         }
         cvd(fb, arg);
         foreach (FunctionalBunch down in fb.Downstream) {
            if (null != down)
               Traverse(down, cvd, arg);
         }
      }
      /// <summary>
      /// A pre-order walk over terminal neighbours. A terminal pointing back to the component
      /// itself is skipped, which stops only a direct self-loop.
      /// </summary>
      public void Traverse(SLDComponent comp, CompVisitorDelegate cvd, object arg) {
         cvd(comp, arg);
         foreach (KeyValuePair<int, SLDComponent> kv in comp.Terminals) {
            if (kv.Value != comp) {
               Traverse(kv.Value, cvd, arg);
            }
         }
      }
      /// <summary>
      /// A visitor that appends each visited bunch; arg must be a List&lt;FunctionalBunch&gt;.
      /// </summary>
      private void FlattenTree(FunctionalBunch fb, object arg) {
         List<FunctionalBunch> list = arg as List<FunctionalBunch>;
         list.Add(fb);
      }
      private void FlattenTerminals(SLDComponent comp, object arg) {
         List<SLDComponent> list = arg as List<SLDComponent>;
         list.Add(comp);
      }

      /// <summary>
      /// Bunches appear in visit order, one network after another.
      /// </summary>
      public List<FunctionalBunch> GetList(SLDTopology topo) {
         List<FunctionalBunch> list = new List<FunctionalBunch>();
         foreach (var network in topo.Networks) {
            Traverse(network, FlattenTree, list);
         }
         return list;
      }
      public List<FunctionalBunch> GetList(DistributionBunch network) {
         List<FunctionalBunch> list = new List<FunctionalBunch>();
         Traverse(network, FlattenTree, list);
         return list;
      }

      public string GetHighestLoadPolarity(SLDComponent comp, Database db) {
         PropertyDecorationImplementor decorator = new PropertyDecorationImplementor(typeof(NetLoad));
         // The default is the three-phase value migrated to the French regional label. It is
         // returned unchanged when no qualifying load is found.
         string retVal = decorator.Migrate<NetLoad>(x => x.Polarity, threephase, RegionalTypeEnumeration.France);
         string threePhase = retVal;
         NetworkTracer tracer = new NetworkTracer(db);
         // The trace starts from this component's block id and returns the components found
         // downstream of it.
         List<SLDComponent> downstream = tracer.Trace(comp.ComponentId.Value, comp);
         // Components are filtered on the LoadComponent type but read as NetLoad, and any that are
         // not NetLoad are skipped.
         foreach (var downComp in downstream.Where(x => x.NetComponent is LoadComponent)) {
            NetLoad load = downComp.NetComponent as NetLoad;
            if (load == null)
               continue;
            // Each load's polarity is migrated to the US label before the substring test.
            string currentLoadPolarity = decorator.Migrate<NetLoad>(x => x.Polarity, load.Polarity, RegionalTypeEnumeration.United_States_of_America);
            if (currentLoadPolarity.Contains(onephase) || currentLoadPolarity.Contains(neutral)) {
               retVal = decorator.Migrate<NetLoad>(x => x.Polarity, threephaseneutral, RegionalTypeEnumeration.France);
               // The first single-phase or neutral load decides the result, and later loads are
               // not inspected.
               break;
            }
         }
         return retVal;
      }

      public SystemEarthingArrangementEnumeration GetSourceEarthingSystem(DistributionBunch network) {
         // TT is returned when no upstream bunch is an LV, MV or generator source.
         SystemEarthingArrangementEnumeration retVal = SystemEarthingArrangementEnumeration.TT;
         var upstreams = network.Upstream;
         foreach (FunctionalBunch upstream in upstreams) {
            LVSourceBunch lVSourceBunch = upstream as LVSourceBunch;
            if (lVSourceBunch is object) {
               NetLvNetworkFeeder PCCComponent = (lVSourceBunch as LVSourceBunch).Source as NetLvNetworkFeeder;
               // The source's Sea text has its hyphens removed and is parsed as an enum name, so
               // "TN-C" becomes TNC. A name not in the enum makes Enum.Parse throw.
               return (SystemEarthingArrangementEnumeration)Enum.Parse(typeof(SystemEarthingArrangementEnumeration), PCCComponent.Sea.Replace("-", ""));
            }

            MVSourceBunch mVSourceBunch = upstream as MVSourceBunch;
            if (mVSourceBunch is object) {
               // For a medium-voltage source, the arrangement comes from its transformer rather
               // than from the source itself.
               NetPowerTransformer upstreamTransfo = (mVSourceBunch as MVSourceBunch).Transformer as NetPowerTransformer;
               return (SystemEarthingArrangementEnumeration)Enum.Parse(typeof(SystemEarthingArrangementEnumeration), upstreamTransfo.Sea.Replace("-", ""));
            }

            GeneratorSourceBunch genSrcBunch = upstream as GeneratorSourceBunch;
            if (genSrcBunch is object) {
               NetSynchronousGenerator syncGen = (genSrcBunch as GeneratorSourceBunch).Source as NetSynchronousGenerator;
               return (SystemEarthingArrangementEnumeration)Enum.Parse(typeof(SystemEarthingArrangementEnumeration), syncGen.Sea.Replace("-", ""));
            }
         }

         return retVal;
      }

   }

   public class PolarityException : Exception {
      public PolarityException() { }
      public PolarityException(string msg) : base(msg) { }
   }
}
