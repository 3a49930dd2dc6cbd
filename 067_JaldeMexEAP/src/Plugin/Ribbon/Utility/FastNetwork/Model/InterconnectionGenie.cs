/*
 * Holds an interconnection block in the fast network and turns its block type into the matching
 * interconnection bunch. Four block types are offered, and GenerateFunctionalBunch maps each one
 * to its own bunch class. Any other type raises an exception whose message comes from a resource
 * string.
 */
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.SingleLineDiagram;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System;
using JaldeMex.EAP.Plugin.Resources;

namespace JaldeMex.EAP.Plugin.Ribbon.Utility.FastNetwork.Model
{
    [DataContract]
    public class InterconnectionGenie : BlockGenie
    {
        /// <summary>
        /// Starts at the coordinate origin (0,0,0).
        /// </summary>
        public InterconnectionGenie(FunctionalBlockEnumerator blockType)
            :this(blockType, new Point3d())
        {
        }

        /// <summary>
        /// The JsonConstructor attribute makes Newtonsoft.Json use this two-argument constructor
        /// when deserializing.
        /// </summary>
        [Newtonsoft.Json.JsonConstructor]
        public InterconnectionGenie(FunctionalBlockEnumerator blockType, Point3d origin)
            :base(blockType, origin)
        {
        }

        /// <summary>
        /// A new list is built on every read, so a caller that changes it does not affect later
        /// reads.
        /// </summary>
        protected override List<FunctionalBlockEnumerator> AvailableBlockTypes
        {
            get
            {
                var list = new List<FunctionalBlockEnumerator>();
                list.Add(FunctionalBlockEnumerator.InterconnectionBunchFunctionalBlock);
                list.Add(FunctionalBlockEnumerator.InterconnectionBunchCBFunctionalBlock);
                list.Add(FunctionalBlockEnumerator.InterconnectionBunchWiringFunctionalBlock);
                list.Add(FunctionalBlockEnumerator.InterconnectionBunchWiringBtsFunctionalBlock);
                return list;
            }
        }

        public override FunctionalBunch GenerateFunctionalBunch()
        {
            InterConnectionBunch bunch = null;
            // The switch has one case for each entry of AvailableBlockTypes. A type added to that
            // list also needs a case here, or this method throws for it.
            switch(BlockType)
            {
                case FunctionalBlockEnumerator.InterconnectionBunchFunctionalBlock:
                    bunch = new InterConnectionProtectionWiringSwitchBunch();
                    break;
                case FunctionalBlockEnumerator.InterconnectionBunchCBFunctionalBlock:
                    bunch = new InterConnectionProtectionWiringProtectionBunch();
                    break;
                case FunctionalBlockEnumerator.InterconnectionBunchWiringFunctionalBlock:
                    bunch = new InterConnectionProtectionWiringBunch();
                    break;
                case FunctionalBlockEnumerator.InterconnectionBunchWiringBtsFunctionalBlock:
                    bunch = new InterConnectionProtectionWiringBtsBunch();
                    break;
                default:
                    // The unsupported type is formatted into the resource message before the
                    // exception is thrown.
                    var msg = string.Format(CompositeApplicationResource.resTypeIsNotSupportedInSubDistributionNetwork, BlockType);
                    throw new Exception(msg);
            }
            return bunch;
        }
    }
}
