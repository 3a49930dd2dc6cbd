/*
 * Holds a load block hanging from a busbar and converts its block type into a load bunch. Three
 * load types are offered. The motor variant reuses the passive load bunch and changes two string
 * flags on its load, and any other type throws with a resource message.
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
    public class LoadGenie : BlockGenie
    {
        public LoadGenie(FunctionalBlockEnumerator blockType)
            :this(blockType,new Point3d())
        {
        }

        /// <summary>
        /// The JsonConstructor attribute makes Newtonsoft.Json use this two-argument constructor
        /// when deserializing.
        /// </summary>
        [Newtonsoft.Json.JsonConstructor]
        public LoadGenie(FunctionalBlockEnumerator blockType,Point3d origin)
            : base(blockType, origin)
        {
        }

        /// <summary>
        /// Built fresh on every read. DistributionGenie.IncreamentLoad always creates loads of the
        /// first type, PassiveLoadFunctionalBlock.
        /// </summary>
        protected override List<FunctionalBlockEnumerator> AvailableBlockTypes
        {
            get
            {
                var list = new List<FunctionalBlockEnumerator>();
                list.Add(FunctionalBlockEnumerator.PassiveLoadFunctionalBlock);
                list.Add(FunctionalBlockEnumerator.PassiveLoadWithMotorFunctionalBlock);
                list.Add(FunctionalBlockEnumerator.SocketLoadFunctionalBlock);
                return list;
            }
        }

        public override FunctionalBunch GenerateFunctionalBunch()
        {
            LoadBunch loadbunch = null;
            switch (BlockType)
            {
                case FunctionalBlockEnumerator.PassiveLoadFunctionalBlock:
                    loadbunch = new PassiveLoadBunch();
                    break;
                case FunctionalBlockEnumerator.PassiveLoadWithMotorFunctionalBlock:
                    // The bunch's Load is used as a NetLoad, and its flags are strings, set to
                    // "True" and "False" rather than booleans.
                    var motorBunch = new PassiveLoadBunch();
                    var motorLoad = motorBunch.Load as NetLoad;
                    motorLoad.ContainsMotor = "True";
                    motorLoad.IsTerminal = "False";
                    loadbunch = motorBunch;
                    break;
                case FunctionalBlockEnumerator.SocketLoadFunctionalBlock:
                    loadbunch = new SocketLoadBunch();
                    break;
                default:
                    // A type outside the three cases raises an exception, with the type formatted
                    // into a resource string.
                    var msg = string.Format(CompositeApplicationResource.resTypeIsNotSupportedAtMainBusbar, BlockType);
                    throw new Exception(msg);
            }
            return loadbunch;
        }
    }
}
