/*
 * Filter-rule window view model that passes its inputs straight to the base constructors and
 * agrees to every OK or cancel request through IConfirmOnExitVM.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevFilterRuleVM : CRevFilterRuleBaseVM, IConfirmOnExitVM
    {
        /// <summary>
        /// Created once from a new GUID when the class is first used. It is shared by all instances
        /// and differs from one run of the process to the next.
        /// </summary>
        public static readonly string VmGuid = Guid.NewGuid().ToString();

        public CRevFilterRuleVM(List<SimpleItemVM> logicFilterRuleList, List<SimpleItemVM> availCategoryList, List<SimpleItemVM> availParameterList, List<SimpleItemVM> availOperatorList,
                      Dictionary<long, HashSet<string>> allParameterValueList)
            : base(logicFilterRuleList, availCategoryList, availParameterList, availOperatorList, allParameterValueList)
        {

        }

        public CRevFilterRuleVM(List<SimpleItemVM> logicFilterRule, List<SimpleItemVM> allCategories, List<SimpleItemVM> allParameters, List<SimpleItemVM> allOperations,
           Dictionary<long, HashSet<string>> allParameterValueList, FilterRuleItemVM.CanAddRulesOrSetsDelegate canAddRules, FilterRuleItemVM.CanAddRulesOrSetsDelegate canAddSets)
            : base(logicFilterRule, allCategories, allParameters, allOperations, allParameterValueList, canAddRules, canAddSets)
        {

        }

        /// <summary>
        /// Both confirm methods return true unconditionally, so neither OK nor cancel is ever
        /// blocked.
        /// </summary>
        public bool ConfirmOnOK()
        {
            return true;
        }

        public bool ConfirmOnCancel()
        {
            return true;
        }
    }
}
