using BrabeRex;

namespace ZalveZo
{
    /// <summary>Host queries the support logic shares, through AlveVia.ISHInteraction.</summary>
    public partial class SHCommonLogic
    {
        /// <summary>The view direction of the host's current section view; false when the active view is not one.</summary>
        public static bool GetActiveViewDirection(ref Vector3D viewDir)
        {
            return AlveVia.SHInteractionManager.GetInstance().SHInteraction.GetCurrentSectionViewDirection(ref viewDir);
        }
    }
}
