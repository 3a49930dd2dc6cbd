// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalEquipmentSizing
{
    using System;
    using System.Linq;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment;

    /// <summary>The transformer a sizing chose, with its catalogue data.</summary>
    public class TransformerSolution
    {
        public double Sr { get; set; }
        public double UkrT { get; set; }
        public double Qtr0 { get; set; }
        public double PkrT { get; set; }
        public string Range { get; set; }
        public double Uit0 { get; set; }
        public double UrOutputNoLoad { get; set; }
        public string LossesType { get; set; }
        public string ConnectionInputSolution { get; set; }
        public string ConnectionOutputSolution { get; set; }
        public int VrInput { get; set; }
    }
}
