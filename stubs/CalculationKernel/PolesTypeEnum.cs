// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalSolution.Wishes
{
    using System;

    public enum PolesTypeEnum { Poles_1P1d, Poles_2P1d, Poles_2P2d, Poles_3P3d, Poles_4P3d, Poles_4P3dNr, Poles_4P3dNs, Poles_4P4d }
}
