using System.Collections.Generic;

namespace RenroTix
{
    // The root planes each calculation keeps: the plane every root point of the support stands on.
    public partial class SHCalculate
    {
        Dictionary<BrabeRex.RootPoint, BrabeRex.PlaneReference> m_rootPlanes;
    }

    public partial class RootPartCalculate
    {
        Dictionary<BrabeRex.RootPoint, BrabeRex.PlaneReference> m_rootPlanes;
    }

    public partial class SHCalculateAntiSeismic
    {
        Dictionary<BrabeRex.RootPoint, BrabeRex.PlaneReference> m_rootPlanes;
    }
}
