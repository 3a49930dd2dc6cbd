using System.Collections.Generic;
using System.Linq;
using BrabeRex;

namespace ZalveZo
{
    public partial class SHNumberingData
    {
        /// <summary>
        /// Numbers the supports and hands the numbers to the host (tagged in 2D views when that is
        /// ticked). Supports of the same family and type on one floor share a number when that is
        /// ticked; groups are numbered by position (SortComparer), from the start number (1 when
        /// unticked), again from the start on every floor when numbering by floor. Each number is
        /// the whole prefix (ConvertToWholePrefix) and the number, joined by Separator. Returns the
        /// supports' ids, group by group, with their numbers.
        /// </summary>
        public Dictionary<List<string>, string> NumberSHs(List<SHInstance> shList)
        {
            AlveVia.ISHInteraction host = AlveVia.SHInteractionManager.GetInstance().SHInteraction;
            var groups = new List<SHGroup>();
            foreach (var byLevel in shList.GroupBy(sh => host.GetLevelName(sh.InstanceID)))
            {
                IEnumerable<List<SHInstance>> members = SameNumberForSameSHChecked
                    ? byLevel.GroupBy(sh => sh.GetFamilyName() + "|" + sh.GetFamilySymbolName()).Select(g => g.ToList())
                    : byLevel.Select(sh => new List<SHInstance> { sh });
                foreach (List<SHInstance> list in members)
                {
                    var group = new SHGroup(list) { LevelName = byLevel.Key };
                    group.SameSpec = list[0].GetFamilyName() + "|" + list[0].GetFamilySymbolName();
                    groups.Add(group);
                }
            }
            groups.Sort(new SortComparer());

            var result = new Dictionary<List<string>, string>();
            var nextByLevel = new Dictionary<string, int>();
            int first = StartNumberChecked ? StartNumber : 1;
            foreach (SHGroup group in groups)
            {
                string counter = NumberByFloorChecked ? group.LevelName ?? "" : "";
                int next;
                if (!nextByLevel.TryGetValue(counter, out next))
                    next = first;
                group.Number = next;
                nextByLevel[counter] = next + 1;
                string prefix = ConvertToWholePrefix(group.LevelName, group.SHList[0].FamilyData.InstallMode == SHInstallMode.Hanger);
                result.Add(group.SHList.Select(sh => sh.InstanceID).ToList(),
                    string.IsNullOrEmpty(prefix) ? group.Number.ToString() : prefix + Separator + group.Number);
            }
            host.UpdateSHNumberingData(result, TagIn2DViewChecked);
            return result;
        }
    }
}
