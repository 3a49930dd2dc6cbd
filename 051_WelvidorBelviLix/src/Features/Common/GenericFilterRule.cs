/*
 * Builds the lists behind a Revit filter-rule dialog, shows the dialog, and can scan elements for
 * every parameter and the values it takes. Each constructor stores the document, optional
 * categories or parameters, and the limits, then calls InitFilterRule. InitFilterRule turns the
 * logic rules, categories, parameters and operators into SimpleItemVM lists and hands them to one
 * CRevFilterRuleVM. ApplySettings and ApplyRIPreSelection adjust that view model, and Do shows the
 * window and keeps the accepted main rule. The scan path keeps its results in static fields shared
 * by all instances until ClearFields resets them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.Interop;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Unit.ForgeSupport;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Views.Utils;
using Exception = System.Exception;

namespace Welvidor.BelviLix.Features.Common
{
    public partial class GenericFilterRule
    {
        /// <summary>
        /// Storage kinds a rule can have. The first five follow Revit's StorageType as mapped in
        /// CreateParameterItem. CheckBox replaces Integer for parameters whose definition has the
        /// Yes/No type. GetOperatorList uses these values to mark which operators accept which
        /// kind.
        /// </summary>
        public enum FilterRuleStorageType
        {
            None = 0,
            Integer,
            Double,
            String,
            ElementId,
            /// <summary>
            /// No Revit StorageType maps here; only the Yes/No check in CreateParameterItem assigns
            /// it, never the switch.
            /// </summary>
            CheckBox
        }

        #region member fields

        /// <summary>
        /// Set by every constructor; the scanning methods take the document as an argument instead
        /// of reading this field.
        /// </summary>
        private Document m_document;
        /// <summary>
        /// Categories offered in the dialog; when null, as in the second and third constructors,
        /// GetCategoryList offers a single "All" item.
        /// </summary>
        private readonly List<BuiltInCategory> categoriesList;
        /// <summary>
        /// Parameters shown in the dialog; only the third constructor sets it before
        /// InitFilterRule, so the other two build an empty parameter list.
        /// </summary>
        private List<Parameter> parameterList;
        /// <summary>
        /// Limits that RICanAddRules and RICanAddSets compare with the current count of sub rules;
        /// they stay 0 unless the third constructor sets them.
        /// </summary>
        private int m_ruleLimit = 0;
        private int m_setLimit = 0;

        /// <summary>
        /// Built once per instance by InitFilterRule; every public instance method after
        /// construction works through its MainFilterRule.
        /// </summary>
        private CRevFilterRuleVM filterRuleVm;

        /// <summary>
        /// Null until Do returns true, then it holds the accepted MainFilterRule.
        /// </summary>
        public FilterRuleItemVM mainFilterRule;

        /* Generated data only once for better performance */
        private static Dictionary<long, HashSet<string>> sm_allParametersAndValues;
        /// <summary>
        /// Static and shared by every instance: InitFields fills these on its first call, and they
        /// are kept until ClearFields nulls all three. sm_yesNoParameters holds ids of Yes/No
        /// parameters and is read with the values dictionary by GetAllParameterValueList.
        /// </summary>
        private static HashSet<long> sm_yesNoParameters;
        private static List<Parameter> sm_parameterList;

        /// <summary>
        /// Created only inside GetAllParametersAndValues and only when m_useProgressBar is true;
        /// the progress helpers check that flag first, so they never touch it while it is null.
        /// </summary>
        private CProgressBarWithDelay m_progress;
        private bool m_useProgressBar;
        #endregion

        #region ctors

        /// <summary>
        /// Generic Filter Rule constructors. 
        /// 
        /// doc                 Current document
        /// categoriesList      List of all the categories of Elements in current document
        /// parameterList       List of all the parameters of Elements in current document
        /// vRuleLimit          Maximum amount of rules allowed inside the rule set group for setting up a Filter Rule
        /// setLimit            Maximum amount of rule set groups inside the Filter Rule
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="categoriesList"></param>
        /// <param name="useProgressBar"></param>
        public GenericFilterRule(Document doc, List<BuiltInCategory> categoriesList, bool useProgressBar)
        {
            // The categories restrict the category list, while parameterList and both delegates
            // stay null, so the five-argument view model constructor is used.
            this.m_document = doc;
            this.m_useProgressBar = useProgressBar;
            this.categoriesList = categoriesList;
            InitFilterRule();
        }

        /// <summary>
        /// With no categories and no parameters the dialog gets one "All" category and an empty
        /// parameter list.
        /// </summary>
        public GenericFilterRule(Document doc, bool useProgressBar)
        {
            this.m_document = doc;
            this.m_useProgressBar = useProgressBar;
            InitFilterRule();
        }

        /// <summary>
        /// Only constructor that sets the limits and the two delegates; they are assigned before
        /// InitFilterRule because it checks the delegates to choose the view model constructor.
        /// </summary>
        public GenericFilterRule(Document doc, List<Parameter> parameterList, int ruleLimit, int setLimit, bool useProgressBar)
        {
            this.m_document = doc;
            this.m_useProgressBar = useProgressBar;
            this.parameterList = parameterList;
            this.m_ruleLimit = ruleLimit;
            this.m_setLimit = setLimit;
            // Both methods read filterRuleVm, which InitFilterRule assigns right after this, so
            // calling them earlier would throw NullReferenceException.
            CanAddRuleExecuteDelegate = RICanAddRules;
            CanAddSetExecuteDelegate = RICanAddSets;
            InitFilterRule();
        }
        #endregion

        #region public properties

        /// <summary>
        /// The CanAddRuleExecuteDelegate
        /// </summary>
        public FilterRuleItemVM.CanAddRulesOrSetsDelegate CanAddRuleExecuteDelegate { get; set; }

        /// <summary>
        /// The CanAddSetExecuteDelegate
        /// </summary>
        public FilterRuleItemVM.CanAddRulesOrSetsDelegate CanAddSetExecuteDelegate { get; set; }

        #endregion

        #region public methods

        /// <summary>
        /// Helper function to partition out filter rule init process from constructors.
        /// Initilize filter rule objects from constructors and contain them association in the one filter rule collection.
        /// Asoociation hierarchy: FilterRule <- RuleSet <- Rule <- Parameter
        /// </summary>
        private void InitFilterRule()
        {
            // Each list comes from fields the constructor has just set, so those assignments must
            // come first. Example: the second constructor leaves categoriesList and parameterList
            // null, giving one "All" category and zero parameter items.
            List<SimpleItemVM> logicFilterRuleList = GetLogicFilterRuleList();
            List<SimpleItemVM> categoryList = GetCategoryList(categoriesList);
            // GetParameterList fills this with a {Yes, No} set for each Yes/No parameter id; it is
            // then handed to the view model together with the parameter items.
            Dictionary<long, HashSet<string>> yesNoParameterCollected = new Dictionary<long, HashSet<string>>();
            List<SimpleItemVM> parameterVmList = GetParameterList(parameterList, ref yesNoParameterCollected);
            List<SimpleItemVM> operatorList = GetOperatorList();

            // The delegates only decide which constructor is used. The methods actually passed are
            // RICanAddRules and RICanAddSets themselves, so another delegate stored in the
            // properties does not reach the view model.
            if (CanAddRuleExecuteDelegate != null && CanAddSetExecuteDelegate != null)
            {
                filterRuleVm = new CRevFilterRuleVM(
                    logicFilterRuleList,
                    categoryList,
                    parameterVmList,
                    operatorList,
                    yesNoParameterCollected,
                    RICanAddRules,
                    RICanAddSets
                );
            }
            else
            {
                filterRuleVm = new CRevFilterRuleVM(
                    logicFilterRuleList,
                    categoryList,
                    parameterVmList,
                    operatorList,
                    yesNoParameterCollected
                );
            }
        }

        /// <summary>
        /// Builds the static caches on the first call and reuses them afterwards. On the first call
        /// the ref argument receives the scanned parameter list. On later calls this.parameterList
        /// is set from sm_parameterList, and the element and category arguments are ignored.
        /// </summary>
        private void InitFields(Document doc, List<Element> elementList, ref List<Parameter> parameterList, List<BuiltInCategory> categoryList)
        {
            if (sm_allParametersAndValues == null)
            {
                // Both collections exist before the scan because it adds Yes/No ids to
                // sm_yesNoParameters in place; sm_parameterList is then replaced by the scan's own
                // list.
                sm_yesNoParameters = new HashSet<long>();
                sm_parameterList = new List<Parameter>();
                /* Create the list of all parameters and possible values for them */
                sm_allParametersAndValues = GetAllParametersAndValues(doc, elementList, ref parameterList, sm_yesNoParameters, categoryList);
            }
            else 
            {
                // Reuses the list from the last scan; after ClearFields this branch is not taken
                // again until a new scan has refilled the dictionary.
                this.parameterList = sm_parameterList;
            }
        }

        /// <summary>
        /// Show the filter rule window and store the main filter rule when it is accepted.
        /// </summary>
        public bool Do()
        {
            // The MTraceFunc object built from the current method is disposed when Do returns, on
            // either result.
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                FilterRuleWindow window = new FilterRuleWindow();

                // The configuration is keyed by the view model's VmGuid; RestoreState is set to
                // false after Create, overriding whatever Create chose.
                var configuration = WindowConfiguration.Create(
                    filterRuleVm,
                    CRevFilterRuleVM.VmGuid, WindowConfigurationFLags.CRestoreSize);
                configuration.RestoreState = false;

                var dialogResult = WindowManager.Instance.ShowWindow(window, configuration);
                // On a false result mainFilterRule keeps its previous value, which is null if no
                // earlier call was accepted.
                if (dialogResult)
                {
                    mainFilterRule = filterRuleVm.MainFilterRule;
                }
                return dialogResult;
            }
        }

        public void ApplySettings(bool categoryEnabled, bool parameterEnabled, bool operatorEnabled, bool valueEnabled)
        {
            // Forwards the four enabled flags to the main rule; usable right after construction
            // since every constructor builds filterRuleVm.
            filterRuleVm.MainFilterRule.ApplySettings(categoryEnabled, parameterEnabled, operatorEnabled, valueEnabled);
        }

        public void ApplySettings(bool addRulesVisible, bool addSetsVisible, bool categoryEnabled, bool parameterEnabled, bool operatorEnabled, bool valueEnabled)
        {
            // Same as the four-flag overload, with the visibility of the add-rule and add-set
            // controls passed first.
            filterRuleVm.MainFilterRule.ApplySettings(addRulesVisible, addSetsVisible, categoryEnabled, parameterEnabled, operatorEnabled, valueEnabled);
        }

        /// <summary>
        /// Generate Descriptive/Localized text from LogicOperations
        /// </summary>
        /// <param name="logicOperations"></param>
        /// <returns></returns>

        private static string LocalizeLogicOperationText(CRevFilterRuleBaseVM.LogicOperations logicOperations)
        {
            // The localization key is the enum's own integer value and the English text is the
            // fallback. GetOperatorList and GenerateLogicOperationLocalizedText use the same keys
            // and fallbacks, so a text change must be made in all three places to keep them
            // matching. Values not listed return an empty string.
            switch (logicOperations)
            {
                case CRevFilterRuleBaseVM.LogicOperations.Exists:
                    return CRevString.localStr((int)CRevFilterRuleBaseVM.LogicOperations.Exists, "parameter exists");
                case CRevFilterRuleBaseVM.LogicOperations.Equals:
                    return CRevString.localStr((int)CRevFilterRuleBaseVM.LogicOperations.Equals, "equals");
                case CRevFilterRuleBaseVM.LogicOperations.NotEquals:
                    return CRevString.localStr((int)CRevFilterRuleBaseVM.LogicOperations.NotEquals, "does not equal");
                case CRevFilterRuleBaseVM.LogicOperations.GreaterThan:
                    return CRevString.localStr((int)CRevFilterRuleBaseVM.LogicOperations.GreaterThan, "is greater than");
                case CRevFilterRuleBaseVM.LogicOperations.GreaterThanOrEqual:
                    return CRevString.localStr((int)CRevFilterRuleBaseVM.LogicOperations.GreaterThanOrEqual, "is greater than or equal");
                case CRevFilterRuleBaseVM.LogicOperations.LessThan:
                    return CRevString.localStr((int)CRevFilterRuleBaseVM.LogicOperations.LessThan, "is less than");
                case CRevFilterRuleBaseVM.LogicOperations.LessThanOrEqual:
                    return CRevString.localStr((int)CRevFilterRuleBaseVM.LogicOperations.LessThanOrEqual, "is less than or equal");
                case CRevFilterRuleBaseVM.LogicOperations.Contains:
                    return CRevString.localStr((int)CRevFilterRuleBaseVM.LogicOperations.Contains, "contains");
                case CRevFilterRuleBaseVM.LogicOperations.NotContains:
                    return CRevString.localStr((int)CRevFilterRuleBaseVM.LogicOperations.NotContains, "does not contain");
                case CRevFilterRuleBaseVM.LogicOperations.BeginsWith:
                    return CRevString.localStr((int)CRevFilterRuleBaseVM.LogicOperations.BeginsWith, "begins with");
                case CRevFilterRuleBaseVM.LogicOperations.NotBeginWith:
                    return CRevString.localStr((int)CRevFilterRuleBaseVM.LogicOperations.NotBeginWith, "does not begin with");
                case CRevFilterRuleBaseVM.LogicOperations.EndsWith:
                    return CRevString.localStr((int)CRevFilterRuleBaseVM.LogicOperations.EndsWith, "ends with");
                case CRevFilterRuleBaseVM.LogicOperations.NotEndWith:
                    return CRevString.localStr((int)CRevFilterRuleBaseVM.LogicOperations.NotEndWith, "does not end with");
                case CRevFilterRuleBaseVM.LogicOperations.HasValue:
                    return CRevString.localStr((int)CRevFilterRuleBaseVM.LogicOperations.HasValue, "has value");
                case CRevFilterRuleBaseVM.LogicOperations.NoValue:
                    return CRevString.localStr((int)CRevFilterRuleBaseVM.LogicOperations.NoValue, "has no value");
                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// Generate Descriptive/Localized text from FilterValuesSetOperator
        /// </summary>
        /// <param name="logicFilterRule"></param>
        /// <returns></returns>

        private static string LocalizeOperatorText(CRevFilterRuleBaseVM.LogicFilterRule logicFilterRule)
        {
            // Same key scheme for And and Or; GetLogicFilterRuleList uses it and
            // GenerateLogicFilterRuleLocalizedText mirrors it. Other values return an empty
            // string.
            switch (logicFilterRule)
            {
                case CRevFilterRuleBaseVM.LogicFilterRule.And:
                    return CRevString.localStr((int)CRevFilterRuleBaseVM.LogicFilterRule.And, "AND (All rules must be true)");
                case CRevFilterRuleBaseVM.LogicFilterRule.Or:
                    return CRevString.localStr((int)CRevFilterRuleBaseVM.LogicFilterRule.Or, "OR (Any rule maybe true)");
                default:
                    return String.Empty;
            }
        }


        /// <summary>
        /// Scans elements and their type elements and returns each parameter id mapped to the set
        /// of value strings seen for it. parameterList receives one Parameter per distinct id in
        /// first-seen order and is also stored as sm_parameterList. yesNoParameters is filled in
        /// place. A passed elements list is extended with the type elements.
        /// </summary>
        public Dictionary<long, HashSet<string>> GetAllParametersAndValues(Document doc, List<Element> elements, ref List<Parameter> parameterList, HashSet<long> yesNoParameters, List<BuiltInCategory> categories)
        {
            // The bar is created here because the start, step and stop helpers use it without
            // creating it.
            if (m_useProgressBar)
            {
                m_progress = new CProgressBarWithDelay();
            }
            // Null categories fall back to the model categories, and null elements to every
            // instance of those categories.
            if (categories == null)
                categories = CRevCategory.modelCategories();

            if (elements == null)
                elements = ElementIter.ElementInstances(doc, categories);


            // Each type element is kept once, compared by id value, so instances sharing a type
            // add it a single time. Example: three instances of one type give four elements, and
            // the bar runs from 0 to 4.
            List<Element> extraElements = new List<Element>();
            Element typeElement = null;
            foreach (Element element in elements)
            {
                typeElement = element.Document.GetElement(element.GetTypeId()) as Element;
                // Elements whose type lookup gives null add nothing.
                if (typeElement != null)
                {
                    if (!extraElements.Any(item => ElemId.GetValue(item.Id) == ElemId.GetValue(typeElement.Id)))
                    {
                        extraElements.Add(typeElement);
                    }
                }
            }

            // Types are appended after the instances, so the loop below also reads type
            // parameters.
            elements.AddRange(extraElements);
            Dictionary<long, HashSet<String>> allParametersAndValues = new Dictionary<long, HashSet<string>>();
            parameterList = new List<Parameter>();

            string yes = CRevString.localStr(34030, "Yes");
            string no = CRevString.localStr(34088, "No");
            // Delay 0 shows the bar at once, cancel is off, and 90 is the completeness threshold
            // described at StartProgressBar.
            StartProgressBar(0, elements.Count, 1, CRevString.localStr(21368, "Selection filter"), CRevString.localStr(57004, "Loading..."), false, 0, 90);
            foreach (Element elem in elements)
            {
                ParameterSet paramSet = elem.Parameters;
                foreach (Parameter param in paramSet)
                {
                    // Parameters with StorageType.None are skipped completely: no dictionary entry
                    // and no list item.
                    if (param.StorageType != StorageType.None)
                    {
                        long paramId = ElemId.GetValue(param.Id);
                        // The first sighting of an id decides which Parameter object stands for it
                        // in parameterList; later sightings only add values.
                        if (!allParametersAndValues.ContainsKey(paramId))
                        {
                            parameterList.Add(param);
                            allParametersAndValues[paramId] = new HashSet<string>();
                        }
                        // The set drops repeated strings, so ten elements with the same value add
                        // one entry.
                        allParametersAndValues[paramId].Add(CRevBOM.getParameterValue(doc, param));
                        // Yes/No parameters get both localized Yes and No strings beside the raw
                        // value string, whatever values were seen, and their id is recorded.
                        if (param.StorageType == StorageType.Integer && ForgeCalls.Definition_ParameterType(param.Definition) == FParameterType.GetId("YesNo"))
                        {
                            allParametersAndValues[paramId].Add(yes);
                            allParametersAndValues[paramId].Add(no);
                            yesNoParameters.Add(paramId);
                        }
                    }
                }
                // The step result is not checked here, so the scan always runs to the last
                // element.
                StepProgressBar();
            }
            // The shared static list is updated even when this method is called directly and not
            // through InitFields.
            sm_parameterList = parameterList;
            StopProgressBar();
            return allParametersAndValues;
        }

        /// <summary>
        /// One item per LogicFilterRule value, in Enum.GetValues order; Id and Model both hold the
        /// enum value, so a chosen Id can be passed to RILogicFilterRuleToBool.
        /// </summary>
        private List<SimpleItemVM> GetLogicFilterRuleList()
        {
            List<CRevFilterRuleBaseVM.LogicFilterRule>
                ruleEnumList =
                    Enum.GetValues(typeof(CRevFilterRuleBaseVM.LogicFilterRule)).Cast<CRevFilterRuleBaseVM.LogicFilterRule>()
                        .ToList();
            List<SimpleItemVM> vmList = new List<SimpleItemVM>();
            foreach (CRevFilterRuleBaseVM.LogicFilterRule rule in ruleEnumList)
            {
                SimpleItemVM vm = new SimpleItemVM(LocalizeOperatorText(rule));
                vm.Model = rule;
                vm.Id = (long)rule;
                vmList.Add(vm);
            }
            return vmList;
        }

        private List<SimpleItemVM> GetParameterList(List<Parameter> parameters, ref Dictionary<long, HashSet<string>> yesNoParameterCollected)
        {
            // Null is treated as an empty list, which yields no items and leaves
            // yesNoParameterCollected empty.
            if (parameters == null)
            {
                parameters = new List<Parameter>();
            }
            // Looked up once and passed to every CreateParameterItem call.
            ForgeTypeId yesNoParameterId = FParameterType.GetId("YesNo");

            string yes = CRevString.localStr(34030, "Yes");
            string no = CRevString.localStr(34088, "No");

            List<SimpleItemVM> vmList = new List<SimpleItemVM>();
            foreach (Parameter param in parameters)
            {
                // Also adds a {Yes, No} entry to yesNoParameterCollected for each Yes/No
                // parameter.
                SimpleItemVM parameterItem = CreateParameterItem(param, ref yesNoParameterCollected, yesNoParameterId, yes, no);
                vmList.Add(parameterItem);
            }
            // The order comes from SimpleItemVM's own comparison, not from the input order.
            vmList.Sort();
            return vmList;
        }

        /// <summary>
        /// The item of one parameter: its name, its id as Id and as text (Text2), and its storage type as
        /// Model, which picks the operators. A Yes/No parameter is a CheckBox and gets Yes and No as values.
        /// </summary>
        private SimpleItemVM CreateParameterItem(Parameter param, ref Dictionary<long, HashSet<string>> yesNoParameterCollected, ForgeTypeId yesNoParameterId, string yes, string no)
        {
            long paramId = ElemId.GetValue(param.Id);
            SimpleItemVM vm = new SimpleItemVM(param.Definition.Name);
            vm.Id = paramId;
            // Id holds the numeric id; Text2 holds it as text, which ApplyRIPreSelection matches
            // against parameterIds.
            vm.Text2 = ElemId.ValueToStr(param.Id);
            FilterRuleStorageType storageType;
            switch (param.StorageType)
            {
                case StorageType.Integer: storageType = FilterRuleStorageType.Integer; break;
                case StorageType.Double: storageType = FilterRuleStorageType.Double; break;
                case StorageType.String: storageType = FilterRuleStorageType.String; break;
                case StorageType.ElementId: storageType = FilterRuleStorageType.ElementId; break;
                default: storageType = FilterRuleStorageType.None; break;
            }
            // Checked after the switch, so a Yes/No parameter's Integer mapping becomes CheckBox.
            // Assigning by key overwrites an earlier entry for the same id instead of throwing.
            if (param.StorageType == StorageType.Integer && ForgeCalls.Definition_ParameterType(param.Definition) == yesNoParameterId)
            {
                storageType = FilterRuleStorageType.CheckBox;
                yesNoParameterCollected[paramId] = new HashSet<string> { yes, no };
            }
            vm.Model = storageType;
            return vm;
        }
        
        private List<SimpleItemVM> GetCategoryList(List<BuiltInCategory> categories)
        {
            List<SimpleItemVM> vmList = new List<SimpleItemVM>();
            // If no categories are passed, always add special option All to it to represent all the categories available
            if (categories == null)
            {
                // The "All" item gets no Id or Text3.
                SimpleItemVM vm = new SimpleItemVM(CRevString.localStr(67408, "All"));
                vmList.Add(vm);

                return vmList;
            }

            // iterate through the passed categories and add an item named after each category
            foreach (BuiltInCategory cat in categories)
            {
                // This category value is skipped and never offered.
                if ((long)cat == -2000175)
                {
                    continue;
                }
                SimpleItemVM vm = new SimpleItemVM(LabelUtils.GetLabelFor(cat));
				// A fresh Guid per item and per call, so two lists built from the same categories
				// have different Text3 values.
				vm.Text3 = Guid.NewGuid().ToString();
				// Id is the BuiltInCategory value, which ApplyRIPreSelection compares with
				// categoryIds.
				vm.Id = (long)cat;
                vmList.Add(vm);
            }
            // Sorted after building, so the order does not follow the categories passed in.
            vmList.Sort();
            return vmList;
        }

        private List<SimpleItemVM> GetOperatorList()
        {
            // Builds the operator items in a fixed order; each Id is the LogicOperations value and
            // each Model is the list of FilterRuleStorageType values that operator accepts.
            List<SimpleItemVM> vmList = new List<SimpleItemVM>();
            // Every storage kind, None and CheckBox included, for operators that apply to any
            // parameter.
            List<FilterRuleStorageType> allRuleEnumList = Enum.GetValues(typeof(FilterRuleStorageType)).Cast<FilterRuleStorageType>().ToList();
            // Ordering comparisons accept only numeric storage.
            List<FilterRuleStorageType> numbersRuleEnumList = new List<FilterRuleStorageType>() { FilterRuleStorageType.Integer, FilterRuleStorageType.Double };
            // Text matching accepts string and element id storage, not CheckBox.
            List<FilterRuleStorageType> wordsRuleEnumList = new List<FilterRuleStorageType>() { FilterRuleStorageType.String, FilterRuleStorageType.ElementId };

            SimpleItemVM vm;

            // Items share these three list objects, so changing one list changes it for every
            // operator that holds it.
            vm = new SimpleItemVM(CRevString.localStr((int)CRevFilterRuleBaseVM.LogicOperations.Exists, "parameter exists"));
            vm.Model = allRuleEnumList;
            vm.Id = (long)CRevFilterRuleBaseVM.LogicOperations.Exists;
            vmList.Add(vm);

            vm = new SimpleItemVM(CRevString.localStr((int)CRevFilterRuleBaseVM.LogicOperations.Equals, "equals"));
            vm.Model = allRuleEnumList;
            vm.Id = (long)CRevFilterRuleBaseVM.LogicOperations.Equals;
            vmList.Add(vm);

            vm = new SimpleItemVM(CRevString.localStr((int)CRevFilterRuleBaseVM.LogicOperations.NotEquals, "does not equal"));
            vm.Model = allRuleEnumList;
            vm.Id = (long)CRevFilterRuleBaseVM.LogicOperations.NotEquals;
            vmList.Add(vm);


            // The four ordering comparisons take the numeric list.
            vm = new SimpleItemVM(CRevString.localStr((int)CRevFilterRuleBaseVM.LogicOperations.GreaterThan, "is greater than"));
            vm.Model = numbersRuleEnumList;
            vm.Id = (long)CRevFilterRuleBaseVM.LogicOperations.GreaterThan;
            vmList.Add(vm);

            vm = new SimpleItemVM(CRevString.localStr((int)CRevFilterRuleBaseVM.LogicOperations.GreaterThanOrEqual, "is greater than or equal"));
            vm.Model = numbersRuleEnumList;
            vm.Id = (long)CRevFilterRuleBaseVM.LogicOperations.GreaterThanOrEqual;
            vmList.Add(vm);

            vm = new SimpleItemVM(CRevString.localStr((int)CRevFilterRuleBaseVM.LogicOperations.LessThan, "is less than"));
            vm.Model = numbersRuleEnumList;
            vm.Id = (long)CRevFilterRuleBaseVM.LogicOperations.LessThan;
            vmList.Add(vm);

            vm = new SimpleItemVM(CRevString.localStr((int)CRevFilterRuleBaseVM.LogicOperations.LessThanOrEqual, "is less than or equal"));
            vm.Model = numbersRuleEnumList;
            vm.Id = (long)CRevFilterRuleBaseVM.LogicOperations.LessThanOrEqual;
            vmList.Add(vm);

            // The six text-matching operators take the words list.
            vm = new SimpleItemVM(CRevString.localStr((int)CRevFilterRuleBaseVM.LogicOperations.Contains, "contains"));
            vm.Model = wordsRuleEnumList;
            vm.Id = (long)CRevFilterRuleBaseVM.LogicOperations.Contains;
            vmList.Add(vm);

            vm = new SimpleItemVM(CRevString.localStr((int)CRevFilterRuleBaseVM.LogicOperations.NotContains, "does not contain"));
            vm.Model = wordsRuleEnumList;
            vm.Id = (long)CRevFilterRuleBaseVM.LogicOperations.NotContains;
            vmList.Add(vm);


            vm = new SimpleItemVM(CRevString.localStr((int)CRevFilterRuleBaseVM.LogicOperations.BeginsWith, "begins with"));
            vm.Model = wordsRuleEnumList;
            vm.Id = (long)CRevFilterRuleBaseVM.LogicOperations.BeginsWith;
            vmList.Add(vm);

            vm = new SimpleItemVM(CRevString.localStr((int)CRevFilterRuleBaseVM.LogicOperations.NotBeginWith, "does not begin with"));
            vm.Model = wordsRuleEnumList;
            vm.Id = (long)CRevFilterRuleBaseVM.LogicOperations.NotBeginWith;
            vmList.Add(vm);

            vm = new SimpleItemVM(CRevString.localStr((int)CRevFilterRuleBaseVM.LogicOperations.EndsWith, "ends with"));
            vm.Model = wordsRuleEnumList;
            vm.Id = (long)CRevFilterRuleBaseVM.LogicOperations.EndsWith;
            vmList.Add(vm);

            vm = new SimpleItemVM(CRevString.localStr((int)CRevFilterRuleBaseVM.LogicOperations.NotEndWith, "does not end with"));
            vm.Model = wordsRuleEnumList;
            vm.Id = (long)CRevFilterRuleBaseVM.LogicOperations.NotEndWith;
            vmList.Add(vm);

            // HasValue and NoValue go back to the full list.
            vm = new SimpleItemVM(CRevString.localStr((int)CRevFilterRuleBaseVM.LogicOperations.HasValue, "has value"));
            vm.Model = allRuleEnumList;
            vm.Id = (long)CRevFilterRuleBaseVM.LogicOperations.HasValue;
            vmList.Add(vm);

            vm = new SimpleItemVM(CRevString.localStr((int)CRevFilterRuleBaseVM.LogicOperations.NoValue, "has no value"));
            vm.Model = allRuleEnumList;
            vm.Id = (long)CRevFilterRuleBaseVM.LogicOperations.NoValue;
            vmList.Add(vm);

            return vmList;
        }
        
        private List<SimpleItemVM> GetAllParameterValueList()
        {
            // Needs the static caches to be filled; if sm_allParametersAndValues is null the
            // foreach throws. Returns one item per non-empty value string with Model set to its
            // parameter id, followed by one Yes and one No item.
            List<SimpleItemVM> vmList = new List<SimpleItemVM>();
            HashSet<long> yesOrNoParameters = new HashSet<long>();
            SimpleItemVM vm = null;
            foreach (var parameterValues in sm_allParametersAndValues)
            {
                // Yes/No parameters skip their individual values, including the Yes and No strings
                // stored for them, and are collected into one id set instead.
                if (sm_yesNoParameters.Contains(parameterValues.Key))
                {
                    yesOrNoParameters.Add(parameterValues.Key);
                    continue;
                }
                foreach (string val in parameterValues.Value)
                {
                    // Empty strings are dropped, so a parameter whose values are all empty gets no
                    // item.
                    if (val != string.Empty)
                    {
                        vm = new SimpleItemVM(val);
                        vm.Model = parameterValues.Key;
                        vmList.Add(vm);
                    }
                }
            }
            // Yes and No are appended even when there is no Yes/No parameter, then with an empty
            // set as Model. Example: two Yes/No parameters give two items sharing one set of two
            // ids.
            SimpleItemVM yesVm = new SimpleItemVM(CRevString.localStr(34030, "Yes"));
            yesVm.Model = yesOrNoParameters;
            vmList.Add(yesVm);
            SimpleItemVM noVm = new SimpleItemVM(CRevString.localStr(34088, "No"));
            noVm.Model = yesOrNoParameters;
            vmList.Add(noVm);
            return vmList;
        }

        private static Dictionary<string, int> GenerateLogicFilterRuleLocalizedText()
        {
            // Maps the displayed text back to the enum's integer, the reverse of
            // LocalizeOperatorText; if And and Or localized to the same text, the collection
            // initializer would throw ArgumentException on the duplicate key.
            Dictionary<string, int> logicFilterRuleTextToEnumValue = new Dictionary<string, int>
            {
                {
                    CRevString.localStr((int)CRevFilterRuleBaseVM.LogicFilterRule.And, "AND (All rules must be true)"),
                    (int) CRevFilterRuleBaseVM.LogicFilterRule.And
                },
                {
                    CRevString.localStr((int)CRevFilterRuleBaseVM.LogicFilterRule.Or, "OR (Any rule maybe true)"),
                    (int) CRevFilterRuleBaseVM.LogicFilterRule.Or
                }
            };
            return logicFilterRuleTextToEnumValue;
        }

        private static Dictionary<string, int> GenerateLogicOperationLocalizedText()
        {
            // The reverse of LocalizeLogicOperationText for all fifteen operations; two operations
            // with the same localized text would throw ArgumentException here as duplicate keys.
            Dictionary<string, int> logicOperationTextToEnumValue = new Dictionary<string, int>
            {
                {
                    CRevString.localStr((int)CRevFilterRuleBaseVM.LogicOperations.Exists, "parameter exists"),
                    (int) CRevFilterRuleBaseVM.LogicOperations.Exists
                },
                {
                    CRevString.localStr((int)CRevFilterRuleBaseVM.LogicOperations.Equals, "equals"),
                    (int) CRevFilterRuleBaseVM.LogicOperations.Equals
                },
                {
                    CRevString.localStr((int)CRevFilterRuleBaseVM.LogicOperations.NotEquals, "does not equal"),
                    (int) CRevFilterRuleBaseVM.LogicOperations.NotEquals
                },
                {
                    CRevString.localStr((int)CRevFilterRuleBaseVM.LogicOperations.GreaterThan, "is greater than"),
                    (int) CRevFilterRuleBaseVM.LogicOperations.GreaterThan
                },
                {
                    CRevString.localStr((int)CRevFilterRuleBaseVM.LogicOperations.GreaterThanOrEqual,
                        "is greater than or equal"),
                    (int) CRevFilterRuleBaseVM.LogicOperations.GreaterThanOrEqual
                },
                {
                    CRevString.localStr((int)CRevFilterRuleBaseVM.LogicOperations.LessThan, "is less than"),
                    (int) CRevFilterRuleBaseVM.LogicOperations.LessThan
                },
                {
                    CRevString.localStr((int)CRevFilterRuleBaseVM.LogicOperations.LessThanOrEqual, "is less than or equal"),
                    (int) CRevFilterRuleBaseVM.LogicOperations.LessThanOrEqual
                },
                {
                    CRevString.localStr((int)CRevFilterRuleBaseVM.LogicOperations.Contains, "contains"),
                    (int) CRevFilterRuleBaseVM.LogicOperations.Contains
                },
                {
                    CRevString.localStr((int)CRevFilterRuleBaseVM.LogicOperations.NotContains, "does not contain"),
                    (int) CRevFilterRuleBaseVM.LogicOperations.NotContains
                },
                {
                    CRevString.localStr((int)CRevFilterRuleBaseVM.LogicOperations.BeginsWith, "begins with"),
                    (int) CRevFilterRuleBaseVM.LogicOperations.BeginsWith
                },
                {
                    CRevString.localStr((int)CRevFilterRuleBaseVM.LogicOperations.NotBeginWith, "does not begin with"),
                    (int) CRevFilterRuleBaseVM.LogicOperations.NotBeginWith
                },
                {
                    CRevString.localStr((int)CRevFilterRuleBaseVM.LogicOperations.EndsWith, "ends with"),
                    (int) CRevFilterRuleBaseVM.LogicOperations.EndsWith
                },
                {
                    CRevString.localStr((int)CRevFilterRuleBaseVM.LogicOperations.NotEndWith, "does not end with"),
                    (int) CRevFilterRuleBaseVM.LogicOperations.NotEndWith
                },
                {
                    CRevString.localStr((int)CRevFilterRuleBaseVM.LogicOperations.HasValue, "has value"),
                    (int) CRevFilterRuleBaseVM.LogicOperations.HasValue
                },
                {
                    CRevString.localStr((int)CRevFilterRuleBaseVM.LogicOperations.NoValue, "has no value"),
                    (int) CRevFilterRuleBaseVM.LogicOperations.NoValue
                }
            };
            return logicOperationTextToEnumValue;
        }

        public static void ClearFields()
        {
            // Drops all three static caches, so the next InitFields call scans again; instances
            // that already copied sm_parameterList keep their own reference.
            sm_allParametersAndValues = null;
            sm_parameterList = null;
            sm_yesNoParameters = null;
        }

        public void ApplyRIPreSelection(
            bool preselection,
            long LogicRuleId,
            List<long> categoryIds,
            List<string> parameterIds,
            List<long> operatorIds,
            List<string> values,
            int amountOfRules)
        {
            // Adds amountOfRules new sub rules and sets each one's category, operator, parameter
            // and value from the lists at the same index. An empty list leaves that field alone,
            // but a non-empty one needs at least amountOfRules entries or indexing throws
            // ArgumentOutOfRangeException. Example: amountOfRules 2, categoryIds {a, b} and empty
            // parameterIds give two rules with categories a and b and their default parameter.
            if (amountOfRules <= 0)
            {
                return;
            }

            // The logic rule is moved only when preselection is true, and this happens even before
            // any rule is added; the loop does not stop at a match, so the last item with that Id
            // wins.
            foreach (SimpleItemVM vm in filterRuleVm.MainFilterRule.AvailLogicFilterRuleList)
            {
                if (preselection && LogicRuleId.Equals(vm.Id))
                {
                    filterRuleVm.MainFilterRule.AvailLogicFilterRuleList.MoveCurrentTo(vm);
                }
            }

            for (int index = 0; index < amountOfRules; index++)
            {

                // Add rules first, must increase the list index. Previous rules are never edited.
                filterRuleVm.MainFilterRule.AddRuleCmd.Execute(null);

                // Each lookup scans the new rule's list and stops at the first match; with no
                // match the current item stays as it was.
                if (categoryIds.Count > 0)
                {
                    foreach (SimpleItemVM vm in filterRuleVm.MainFilterRule.SubFilterRules.Last().AvailCategoryList)
                    {
                        if (categoryIds[index].Equals(vm.Id))
                        {
                            filterRuleVm.MainFilterRule.SubFilterRules.Last().AvailCategoryList.MoveCurrentTo(vm);
                            break;
                        }
                    }
                }
                // Operators are matched by Id, the LogicOperations value given in GetOperatorList,
                // and set before the parameter.
                if (operatorIds.Count > 0)
                {
                    foreach (SimpleItemVM vm in filterRuleVm.MainFilterRule.SubFilterRules.Last().AvailOperatorList)
                    {
                        if (operatorIds[index].Equals(vm.Id))
                        {
                            filterRuleVm.MainFilterRule.SubFilterRules.Last().AvailOperatorList.MoveCurrentTo(vm);
                            break;
                        }
                    }
                }
                if (parameterIds.Count > 0)
                {
                    foreach (SimpleItemVM vm in filterRuleVm.MainFilterRule.SubFilterRules.Last().AvailParameterList)
                    {
                        // Parameters are matched by Text2, the id as text, not by the numeric Id.
                        if (parameterIds[index].Equals(vm.Text2))
                        {
                            filterRuleVm.MainFilterRule.SubFilterRules.Last().AvailParameterList.MoveCurrentTo(vm);
                            break;
                        }
                    }
                }
                if (values.Count > 0)
                {
                    // The value is written as plain text, without a lookup in any value list.
                    filterRuleVm.MainFilterRule.SubFilterRules.Last().SelectedValue = values[index];
                }
            }
        }

        public static bool RILogicFilterRuleToBool(long logicFilterRule)
        {
            // Converts through int to the enum, then uses the enum overload.
            return RILogicFilterRuleToBool((CRevFilterRuleBaseVM.LogicFilterRule)((int)logicFilterRule));
        }

        public static bool RILogicFilterRuleToBool(CRevFilterRuleBaseVM.LogicFilterRule logicFilterRule)
        {
            // Only And gives true; Or and any other value give false. Example: passing
            // (long)LogicFilterRule.And returns true.
            bool isAnd = false;
            switch (logicFilterRule)
            {
                case CRevFilterRuleBaseVM.LogicFilterRule.And:
                    isAnd = true;
                    break;
                    case CRevFilterRuleBaseVM.LogicFilterRule.Or:
                    isAnd = false;
                    break;
            }
            return isAnd;
        }

        public bool RICanAddRules()
        {
            // True while the main rule has fewer sub rules than m_ruleLimit: with limit 3, two
            // rules give true and three give false. With the default limit 0 it is always false.
            return (filterRuleVm.MainFilterRule.SubFilterRules.Count < m_ruleLimit);
        }

        public bool RICanAddSets()
        {
            // Counts the same SubFilterRules collection as RICanAddRules but compares it with
            // m_setLimit.
            return (filterRuleVm.MainFilterRule.SubFilterRules.Count < m_setLimit);
        }
        #endregion

        #region Progress bar
        //Progress bar start. delay must be zero or greater. if zero, the bar is shown immediately. Negative number means that the bar will not be shown.
        private void StartProgressBar(
                    int startVal,
                    int endVal,
                    int step,
                    string title,
                    string message,
                    bool cancel,
                    int delay,
                    int completenessThreshold) //How full the progress bar has to be in order to be closed with the stop function
        {
            // Returns early when the bar is off, since m_progress may be null then.
            if (!m_useProgressBar)
            {
                return;
            }
            m_progress.start(startVal, endVal, step, title, message, cancel, delay, completenessThreshold);
        }

        private void StopProgressBar()
        {
            if (!m_useProgressBar)
            {
                return;
            }
            // stop is only called on a bar that was started.
            if (m_progress.isStarted())
            {
                m_progress.stop();
            }
        }

        private bool StepProgressBar()
        {
            if (!m_useProgressBar)
            {
                // Reports true when no bar is in use.
                return true;
            }
            return m_progress.step();
        }

        #endregion

    }
}
