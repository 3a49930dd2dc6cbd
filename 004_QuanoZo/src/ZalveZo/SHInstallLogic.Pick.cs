using System.Collections.Generic;
using BrabeRex;

namespace ZalveZo
{
    /// <summary>The install commands' picks, done by the host (AlveVia.ISHInteraction) with the add-in's prompts.</summary>
    public partial class SHInstallLogic
    {
        private static AlveVia.ISHInteraction Host => AlveVia.SHInteractionManager.GetInstance().SHInteraction;

        /// <summary>A service and the point picked on it; false when the user cancels.</summary>
        public static bool PickPipe(ref MEPModelData mep, ref Point3D pickPt)
            => Host.pickPipe(ref mep, ref pickPt, SHCommonSettings.SHResourceManager.GetString("INTERACTION_PickPipes"));

        /// <summary>A water pipe and the point picked on it; false when the user cancels.</summary>
        public static bool PickWaterPipe(ref MEPModelData mep, ref Point3D pickPt)
            => Host.pickWaterPipe(ref mep, ref pickPt, SHCommonSettings.SHResourceManager.GetString("INTERACTION_PickOtherWaterPipes"));

        /// <summary>A support and the point picked on it, the selected one first when preSelect is set.</summary>
        public static bool PickSHInstance(ref SHInstance sh, bool preSelect, ref Point3D pickPt)
            => Host.pickSH(ref sh, ref pickPt, preSelect);

        /// <summary>The ids of the supports picked, those already selected included.</summary>
        public static bool PickSHObjects(ref List<string> shIds)
            => Host.PickSHObjects(ref shIds, true);
    }
}
