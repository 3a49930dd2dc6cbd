// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.Utilities
{
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.Neutral.MethodOfInstallation;

    /// <summary>Makes equipment with its default values.</summary>
    public class ElectricalComponentFactory
    {
        public static ElectricalComponentFactory Instance { get; } = new ElectricalComponentFactory();
        public ElectricalDistribution CreateElectricalDistribution() { return new ElectricalDistribution(); }
        public AsynchronousMotor CreateAsynchronousMotor() { return new AsynchronousMotor(); }
        public BtsDistribution CreateBtsDistribution() { return new BtsDistribution(); }
        public Bts CreateBtsLink() { return new Bts(); }
        public Busbar CreateBusbar() { return new Busbar(); }
        public Cable CreateCable() { return new Cable(); }
        public CableMethodOfInstallation CreateCableMethodOfInstallation(Cable cable) { return cable.MethodOfInstallation; }
        public Capacitor CreateCapacitor() { return new Capacitor(); }
        public CircuitBreaker CreateCircuitBreaker() { return new CircuitBreaker(); }
        public FuseCombinationUnit CreateFuseCombinationUnit() { return new FuseCombinationUnit(); }
        public PowerTransformer CreateHVLVPowerTransformer() { return new PowerTransformer(); }
        public HVNetworkFeeder CreateHVNetworkFeeder() { return new HVNetworkFeeder(); }
        public LVNetworkFeeder CreateLVNetworkFeeder() { return new LVNetworkFeeder(); }
        public Lighting CreateLighting() { return new Lighting(); }
        public MVCable CreateMVCable() { return new MVCable(); }
        public MVProtection CreateMVProtection() { return new MVProtection(); }
        public PassiveLoad CreatePassiveLoad() { return new PassiveLoad(); }
        public Socket CreateSocket() { return new Socket(); }
        public Switch CreateSwitch() { return new Switch(); }
        public SynchronousGenerator CreateSynchronousGenerator() { return new SynchronousGenerator(); }
        public VariableSpeedDrive CreateVariableSpeedDrive() { return new VariableSpeedDrive(); }
    }
}
