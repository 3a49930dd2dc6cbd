using System.Collections.Generic;
using System.Linq;
using BrabeRex;
using BelviLix.Plugins.SH.UI.Views;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    /// <summary>
    /// The batch stress calculation: each group of merged supports is calculated by its own
    /// SHStressCalculateVM, and each support of the group is listed under it with the group's result.
    /// </summary>
    class SHStressBatchCalculateVM : CBaseViewModel
    {
        private readonly SHStressCalculate m_view;
        private readonly SHBatchCalculateStatusList m_progressView;
        private SHCalculateInfo m_selected;

        public SHStressBatchCalculateVM(List<List<SHInstance>> groups, SHStressCalculate view, SHBatchCalculateStatusList progressView, bool isCloud)
        {
            m_view = view;
            m_progressView = progressView;
            IsCloud = isCloud;
            System.Resources.ResourceManager resMgr = SHCommonSettings.SHResourceManager;
            var calculated = groups.Where(g => g != null && g.Count > 0).ToList();
            foreach (List<SHInstance> group in calculated)
            {
                // Each group's view model drives the calculation window's grids; with several
                // groups it is a batch calculation.
                var vm = new SHStressCalculateVM(group, view, calculated.Count > 1);
                var father = new SHCalculateInfo { SH = group[0], SHCalculateVM = vm };
                // The view model calculates and checks the group when it is made; a result exists only when that succeeded.
                bool ok = vm.CanDiagrams();
                father.CalResult = resMgr?.GetString(ok ? "Stress_SatisfyStr" : "Stress_UnsatisfyStr");
                foreach (SHInstance sh in group)
                    father.Children.Add(new SHCalculateInfo { SH = sh, SHCalculateVM = vm, Father = father, CalResult = father.CalResult });
                CalculateInfos.Add(father);
            }
            m_selected = ListOfPickedAndMergedSHsCalculateInfo.FirstOrDefault();
        }

        public bool IsCloud { get; }

        /// <summary>The groups, one row each.</summary>
        public List<SHCalculateInfo> CalculateInfos { get; } = new List<SHCalculateInfo>();

        /// <summary>Every picked support, each under its group.</summary>
        public List<SHCalculateInfo> ListOfPickedAndMergedSHsCalculateInfo => CalculateInfos.SelectMany(f => f.Children).ToList();

        public SHCalculateInfo SelectedSHCalculateInfo
        {
            get { return m_selected; }
            set { m_selected = value; OnPropertyChanged("SelectedSHCalculateInfo"); }
        }
    }
}
