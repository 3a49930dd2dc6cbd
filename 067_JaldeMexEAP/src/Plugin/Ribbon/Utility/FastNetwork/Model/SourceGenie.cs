/*
 * A source element of the fast-network builder that can be shown as an MV source, an LV source or
 * a generator block, and turns into the matching source bunch for the functional block builder.
 * CycleBlockType goes through the types in the order of AvailableBlockTypes, and a JSON-marked
 * constructor lets Newtonsoft rebuild a genie from its block type and origin.
 */
using System.Collections.Generic;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.FunctionalBlockBuilder;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.Common;
using Autodesk.AutoCAD.DatabaseServices;
using Newtonsoft.Json;
using System.Runtime.Serialization;
namespace JaldeMex.EAP.Plugin.Ribbon.Utility.FastNetwork.Model
{
    [DataContract()]
    public class SourceGenie:BlockGenie
    {
        /// <summary>
        /// Places the source at the default Point3d, the origin (0, 0, 0).
        /// </summary>
        public SourceGenie(FunctionalBlockEnumerator blockType):this(blockType, default(Point3d))
        {
        }

        [JsonConstructor()]
        public SourceGenie(FunctionalBlockEnumerator blockType, Point3d origin)
            :base(blockType, origin)
        {

        }


        protected override List<FunctionalBlockEnumerator> AvailableBlockTypes {
            // A new list is built on each read; its order MV, LV, generator is the cycling order,
            // so a generator cycles back to MV.
            get {
                List<FunctionalBlockEnumerator> list = new List<FunctionalBlockEnumerator>();
                list.Add(FunctionalBlockEnumerator.MVSourceFunctionalBlock);
                list.Add(FunctionalBlockEnumerator.LVSourceFunctionalBlock);
                list.Add(FunctionalBlockEnumerator.GeneratorSourceFunctionalBlock);
                return list;
            }
        }

        public override FunctionalBunch GenerateFunctionalBunch()
        {
            SourceBunch sourceBunch = null;
            switch (this.BlockType)
            {
                case FunctionalBlockEnumerator.LVSourceFunctionalBlock:
                    sourceBunch = new LVSourceBunch();
                    break;
                case FunctionalBlockEnumerator.MVSourceFunctionalBlock:
                    sourceBunch = new MVSourceBunch();
                    break;
                case FunctionalBlockEnumerator.GeneratorSourceFunctionalBlock:
                    sourceBunch = new GeneratorSourceBunch();
                    break;
                // Any block type outside the three source types throws, with a message saying the
                // type is not supported at the main busbar.
                default:
                    string strMsg = string.Format(Resources.CompositeApplicationResource.resTypeIsNotSupportedAtMainBusbar, this.BlockType);
                    throw new GenericException(strMsg);
            }
            return sourceBunch;
        }
    }
}
