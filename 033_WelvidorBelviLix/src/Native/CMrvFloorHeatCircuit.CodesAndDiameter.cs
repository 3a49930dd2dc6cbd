// Layout of the BelviLix native core's CMrvFloorHeatCircuit (C++/CLI): its codes and pipe size; its functions are in the native core's stand-in, stubs/BelviLixNative.
unsafe public partial struct CMrvFloorHeatCircuit
{
    public CWsz installationCodeRep()
    {
        fixed (CMrvFloorHeatCircuit* self = &this)
        {
            return new CWsz(NativeModule.floorHeatInstallationCode(self));
        }
    }

    public CWsz standardCode()
    {
        fixed (CMrvFloorHeatCircuit* self = &this)
        {
            return new CWsz(NativeModule.floorHeatStandardCode(self));
        }
    }

    /// <summary>The circuit's pipe diameter, mm.</summary>
    public double circuitDiameter()
    {
        fixed (CMrvFloorHeatCircuit* self = &this)
        {
            return NativeModule.floorHeatCircuitDiameter(self);
        }
    }
}
