// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment
{
    using System;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.Neutral.MethodOfInstallation;

    /// <summary>An MV/LV transformer with the values its sizing sets.</summary>
    public class PowerTransformer : ElectricalComponent, ISynchronizedElectricalComponent
    {
        public PowerTransformer()
        {
            foreach (var r in JaldeMex.CustomerSoftware.Kernel.ElectricalEquipmentSizing.PowerTransformerSizingController.StandardRatings) Sr.ValueList[r] = r + " kVA";
            SynchronizedElectricalProperties[Sr.Key] = Sr;
        }
        public DoubleElectricalProperty Sr { get; } = new DoubleElectricalProperty("EC.TR2.ATT.Sr", 630);
        public VoltageElectricalProperty Vr { get; } = new VoltageElectricalProperty("EC.CMP.ATT.Vr");
        public IntegerElectricalProperty VrInput { get; } = new IntegerElectricalProperty("EC.TR2.ATT.VrInput", 20000);
        public ElectricalPropertyTyped<short> VrOutputNoLoad { get; } = new ElectricalPropertyTyped<short>("EC.TR2.ATT.VrOutputNoLoad", 410);
        public IntegerElectricalProperty Frequency { get; } = new IntegerElectricalProperty("EC.TR2.ATT.Frequency", 50);
        public DoubleElectricalProperty Ukr { get; } = new DoubleElectricalProperty("EC.TR2.ATT.Ukr", 4);
        public DoubleElectricalProperty Qr { get; } = new DoubleElectricalProperty("EC.TR2.ATT.Qr");
        public DoubleElectricalProperty Pr { get; } = new DoubleElectricalProperty("EC.TR2.ATT.Pr");
        public DoubleElectricalProperty Uit0 { get; } = new DoubleElectricalProperty("EC.TR2.ATT.Uit0");
        public StringElectricalProperty Range { get; } = new StringElectricalProperty("EC.TR2.ATT.Range");
        public StringElectricalProperty LossesType { get; } = new StringElectricalProperty("EC.TR2.ATT.LossesType", "Normal");
        public StringElectricalProperty Insulation { get; } = new StringElectricalProperty("EC.TR2.ATT.Insulation", "Oil");
        public StringElectricalProperty ConnectionInput { get; } = new StringElectricalProperty("EC.TR2.ATT.ConnectionInput", "D", "D", "Y");
        public StringElectricalProperty ConnectionOutput { get; } = new StringElectricalProperty("EC.TR2.ATT.ConnectionOutput", "yn", "yn", "y");
        public System.Collections.Generic.Dictionary<string, ElectricalProperty> SynchronizedElectricalProperties { get; } = new System.Collections.Generic.Dictionary<string, ElectricalProperty>();
    }
}
