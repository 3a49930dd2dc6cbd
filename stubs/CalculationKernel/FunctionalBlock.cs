// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalTopology
{
    using System;
    using System.Collections.Generic;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment;
    using ComponentType = JaldeMex.EAP.FunctionalBlockBuilder.ElectricalNetworkComponentTypeEnumeration;

    /// <summary>A block of equipment in series (source, protection, wiring, load or busbar), with its terminals.</summary>
    public class FunctionalBlock
    {
        private static readonly string[] Tokens =
        {
            "MTSource", "BTSource", "SynchronousGenerator", "MvlvTransformer", "CB", "Fuse", "Switch", "Cable",
            "PassiveLoad", "LightingLoad", "SocketLoad", "MotorLoad", "Capacitor", "BusbarDistribution",
        };

        public FunctionalBlock(FunctionalBlockTypeEnumeration type)
        {
            BlockType = type;
            var name = type.ToString();
            if (!Enum.IsDefined(typeof(FunctionalBlockTypeEnumeration), type) || type == FunctionalBlockTypeEnumeration.UnknownBlockType)
            {
                throw new NotSupportedException(string.Format("Functional block type {0} is not supported", type));
            }
            var pos = 0;
            while (pos < name.Length)
            {
                var token = Array.Find(Tokens, t => string.CompareOrdinal(name, pos, t, 0, t.Length) == 0);
                if (token == null) break;
                AddComponent(Create(token));
                pos += token.Length;
            }
        }

        public FunctionalBlockTypeEnumeration BlockType { get; }

        /// <summary>The block's components by id, in series order from upstream.</summary>
        public Dictionary<Guid, ElectricalNetworkComponent> ElectricalComponents { get; } = new Dictionary<Guid, ElectricalNetworkComponent>();

        public FunctionalBlock UpstreamBlock { get; internal set; }
        public List<FunctionalBlock> DownstreamBlocks { get; } = new List<FunctionalBlock>();

        public bool IsSource { get { return BlockType.ToString().EndsWith("SourceBlockType", StringComparison.Ordinal); } }
        public bool IsDistribution { get { return BlockType == FunctionalBlockTypeEnumeration.BusbarDistributionBlockType; } }

        private void AddComponent(ElectricalNetworkComponent enc)
        {
            enc.Block = this;
            ElectricalComponents.Add(enc.Id, enc);
        }

        private static ElectricalNetworkComponent Create(string token)
        {
            switch (token)
            {
                case "MTSource": return new ElectricalNetworkComponent(new HVNetworkFeeder(), ComponentType.NetSource);
                case "BTSource": return new ElectricalNetworkComponent(new LVNetworkFeeder(), ComponentType.NetLVNetworkFeeder);
                case "SynchronousGenerator": return new ElectricalNetworkComponent(new SynchronousGenerator(), ComponentType.NetSynchronousGenerator);
                case "MvlvTransformer": return new ElectricalNetworkComponent(new PowerTransformer(), ComponentType.NetPowerTransformer);
                case "CB": return new NetCircuitBreaker(new CircuitBreaker());
                case "Fuse": return new NetFuseCombinationUnit(new FuseCombinationUnit());
                case "Switch": return new ElectricalNetworkComponent(new Switch(), ComponentType.NetSwitch);
                case "Cable": return new ElectricalNetworkComponent(new Cable(), ComponentType.NetCable);
                case "PassiveLoad": return new ElectricalNetworkComponent(new PassiveLoad(), ComponentType.NetLoad);
                case "LightingLoad": return new ElectricalNetworkComponent(new Lighting(), ComponentType.NetLoad);
                case "SocketLoad": return new ElectricalNetworkComponent(new Socket(), ComponentType.NetLoad);
                case "MotorLoad": return new ElectricalNetworkComponent(new AsynchronousMotor(), ComponentType.NetAsynchronousMotor);
                case "Capacitor": return new ElectricalNetworkComponent(new Capacitor(), ComponentType.NetCapacitor);
                default: return new ElectricalNetworkComponent(new Busbar(), ComponentType.NetBusbar);
            }
        }
    }
}
