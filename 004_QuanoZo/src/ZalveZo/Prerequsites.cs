using System.Collections.Generic;

namespace ZalveZo
{
    /// <summary>What copying an integrated support needs first: the target services, matched to the source's by number.</summary>
    static class Prerequsites
    {
        public static BrabeRex.MEPDataList createMEP4SHS(BrabeRex.SHInstance sh, Dictionary<string, int> srcMepId2No, Dictionary<int, BrabeRex.MEPModelData> targetMepsPattern)
            => Module1.MatchMepsByPattern(sh, srcMepId2No, targetMepsPattern);
    }
}
