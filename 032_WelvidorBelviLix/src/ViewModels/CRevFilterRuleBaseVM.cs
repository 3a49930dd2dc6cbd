/*
 * Base view model for filter-rule windows. It holds one root FilterRuleItemVM, built from lists of
 * logic rules, categories, parameters and operators plus a set of known values per parameter. The
 * two filled constructors differ only in whether the callbacks that decide if rules or sets can be
 * added are passed on. The parameterless constructor leaves MainFilterRule unset.
 */
using System.Collections.Generic;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevFilterRuleBaseVM : WindowVM
    {
        /// <summary>
        /// Each member carries a fixed explicit value, so renumbering would change what any stored
        /// or compared integer maps to.
        /// </summary>
        public enum LogicOperations
        {
            Exists = 74780,
            Equals = 74781,
            NotEquals = 74782,
            GreaterThan = 74783,
            GreaterThanOrEqual = 74784,
            LessThan = 74785,
            LessThanOrEqual = 74786,
            Contains = 74787,
            NotContains = 74788,
            BeginsWith = 74789,
            NotBeginWith = 74790,
            EndsWith = 74791,
            NotEndWith = 74792,
            HasValue = 74793,
            NoValue = 74794
        }

        /// <summary>
        /// The values of this enum continue straight on from those of LogicOperations.
        /// </summary>
        public enum LogicFilterRule
        {
            And = 74795,
            Or = 74796,
        }

        public FilterRuleItemVM MainFilterRule
        {
            get => PropertyValue(() => MainFilterRule);
            set => SetPropertyValue(() => MainFilterRule, value);
        }

        public CRevFilterRuleBaseVM()
        {
        }

        public CRevFilterRuleBaseVM(List<SimpleItemVM> logicFilterRuleList, List<SimpleItemVM> availCategoryList, List<SimpleItemVM> availParameterList, List<SimpleItemVM> availOperatorList,
            Dictionary<long, HashSet<string>> allParameterValueList)
        {
            // The root rule is created here, so derived windows start with MainFilterRule already
            // set.
            MainFilterRule = new FilterRuleItemVM(null, logicFilterRuleList, availCategoryList, availParameterList, availOperatorList, allParameterValueList);
        }

        public CRevFilterRuleBaseVM(List<SimpleItemVM> logicFilterRule, List<SimpleItemVM> allCategories, List<SimpleItemVM> allParameters, List<SimpleItemVM> allOperations,
            Dictionary<long, HashSet<string>> allParameterValueList, FilterRuleItemVM.CanAddRulesOrSetsDelegate canAddRules, FilterRuleItemVM.CanAddRulesOrSetsDelegate canAddSets)
        {
            MainFilterRule = new FilterRuleItemVM(null, logicFilterRule, allCategories, allParameters, allOperations, allParameterValueList, canAddRules, canAddSets);
        }
    }
}
