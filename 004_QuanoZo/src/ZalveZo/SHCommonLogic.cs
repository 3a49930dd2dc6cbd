using System.Collections.Generic;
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

        /// <summary>The steel families of a catalogue file, by family code; false when it cannot be read.</summary>
        public static bool getSteelFamiliesByPath(string qstlPath, ref Dictionary<string, SHSteelFamily> families)
        {
            return new BelviLixPluginsBelviLixUtil.BelviLixUtil().readSecSteelDatas(qstlPath, SHCommonSettings.SHSteelDdqFullName(), ref families);
        }
    }
}
