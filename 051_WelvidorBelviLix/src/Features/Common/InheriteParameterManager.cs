/*
 * Copies values from source parameters to target parameters, pair by pair, inside one Revit
 * transaction. Pairs come either from the caller or from
 * `GetCommonInstanceParametersWithDifferentValue`, which matches two elements' writable instance
 * parameters by name and storage type and keeps those whose string values differ. `Do` first
 * returns false if no pair list exists. When a dialog is requested, it lets the user pick pairs,
 * and then it writes the chosen pairs. When `UseInheritAutomOption` is on, the dialog's checkbox
 * result is stored in `InheritAutomaticToAll` for the caller to read afterwards.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Common.Utility;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Document;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Welvidor.WPFAPI.Views.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace Welvidor.BelviLix.Features.Common
{
    public class InheriteParameterManager : GuiFeatureImplementationBase
    {        
        /// <summary>
        /// Dialog variant. `selectedParameters` stays unset until `Do` shows the window and stores
        /// the user's choice.
        /// </summary>
        public InheriteParameterManager(UIApplication uiApp, List<Tuple<Parameter, Parameter>> parameters, string currentColumnText, string newColumnText,string grpText, bool enableInheritAllOption) : base(uiApp)
        {            
            availableParameters = parameters;
            UIApp = uiApp;
            currentColumnHeader = currentColumnText;
            newColumnHeader = newColumnText;
            groupBoxText= grpText;
            showUI = true;
            InheritAutomaticToAll = true;
            this.UseInheritAutomOption = enableInheritAllOption; 
        }
        /// <summary>
        /// Silent variant. Every pair passed in is selected and copied without showing a window,
        /// and the automatic option is disabled.
        /// </summary>
        public InheriteParameterManager(UIApplication uiApp, List<Tuple<Parameter, Parameter>> parameters):base(uiApp)
        {
            availableParameters = parameters;
            selectedParameters = parameters;
            UIApp = uiApp;
            showUI = false;
            this.InheritAutomaticToAll = true;
            this.UseInheritAutomOption = false;
        }
        
        public InheriteParameterManager(UIApplication uiApp, Element source, Element target, ParameterFetchingMethod paramFetchingMethod, string currentColumnText, string newColumnText, string grpText, bool enableInheritAllOption) : base(uiApp)
        {
            // Only the common-instance fetching method fills availableParameters. For any other method
            // the list stays null and Do returns false.
            if (paramFetchingMethod == ParameterFetchingMethod.allCommonInstanceParametersWithDifferentValue)
            {
                // `skipEmptySource` is false here, so pairs whose source value is empty but whose
                // target value is not are offered too. Inheriting such a pair copies the empty
                // value onto the target.
                var parameters =                    GetCommonInstanceParametersWithDifferentValue(source, target, false);
                this.availableParameters = parameters;
            }
            UIApp = uiApp;
            currentColumnHeader = currentColumnText;
            newColumnHeader = newColumnText;
            groupBoxText = grpText;
            showUI = true;
            InheritAutomaticToAll = true;
            this.UseInheritAutomOption = enableInheritAllOption;
        }
        /// <summary>
        /// `vmId` is static, so every instance of this feature reports the same identifier for the
        /// lifetime of the process.
        /// </summary>
        public override string MainVMIdentifier => vmId;
        public UIApplication UIApp { get; set; }
        /// <summary>
        /// Starts true. It is changed only by `ShowInheritParameterWindow`, and only when
        /// `UseInheritAutomOption` is set.
        /// </summary>
        public bool InheritAutomaticToAll { get; set; }
        public bool UseInheritAutomOption { get; set; }

        /// <summary>
        /// Returns null if either element is null; otherwise it returns a list, possibly empty.
        /// Both sides keep only writable parameters whose owning element passes `IsInstance`, that
        /// do not have one of four fixed ids, and that, if shared, are user-modifiable. Pairs are
        /// matched on definition name and storage type, and values are compared as unconverted
        /// strings. Example: source "A" with target "" gives a pair; source "" with target "B"
        /// gives a pair unless `skipEmptySource` is set; both empty gives no pair.
        /// </summary>
        public static List<Tuple<Parameter, Parameter>> GetCommonInstanceParametersWithDifferentValue(Element pairElem1, Element pairElem2, bool skipEmptySource)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                if (pairElem1 == null || pairElem2 == null)
                    return null;

                var commonParametersWithDifferentValues = new List<Tuple<Parameter, Parameter>>();

                var instParams1 = pairElem1.Parameters.Cast<Parameter>().Where(p => p.Element.IsInstance() && !p.IsReadOnly 
                    && p.Id.GetValue() != -1002050L
                    && p.Id.GetValue() != -1002051L
                    && p.Id.GetValue() != -1002052L && p.Id.GetValue() != -1019000L
                    && (!p.IsShared || p.IsShared && p.UserModifiable));
                var instParams2 = pairElem2.Parameters.Cast<Parameter>().Where(p => p.Element.IsInstance() && !p.IsReadOnly 
                    && p.Id.GetValue() != -1002050L
                    && p.Id.GetValue() != -1002051L
                    && p.Id.GetValue() != -1002052L 
                    && p.Id.GetValue() != -1019000L
                    && (!p.IsShared || p.IsShared && p.UserModifiable));
                // Every `param1` is compared with every `param2`. If a name and storage type occur
                // on several parameters of one element, each combination becomes its own pair. The
                // second query is evaluated again on each outer pass.
                foreach (Parameter param1 in instParams1.ToList())
                {
                    foreach (Parameter param2 in instParams2.ToList())
                    {
                        if (param1.Definition.Name == param2.Definition.Name && param1.StorageType == param2.StorageType)
                        {
                            var param1Value =                               CRevUtil.parameterValueToString(param1, UnitConversionMethod.DoNotConvertUnits);
                            var param2Value =                               CRevUtil.parameterValueToString(param2, UnitConversionMethod.DoNotConvertUnits);
                            // Two empty values count as equal, so such pairs are skipped even
                            // though the comparison below would also reject them.
                            if (!(string.IsNullOrEmpty(param1Value) && string.IsNullOrEmpty(param2Value)))
                            {
                                if (param1Value != param2Value)
                                {
                                    if (!(skipEmptySource && string.IsNullOrEmpty(param1Value)))
                                        commonParametersWithDifferentValues.Add(Tuple.Create(param1, param2));
                                }
                            }                            
                        }
                    }
                }

                return commonParametersWithDifferentValues;
            }
        }

        /// <summary>
        /// Returns false when there is no pair list, when the dialog is cancelled or returns
        /// nothing, or when `InheriteParameterValues` fails. Otherwise it returns the result of the
        /// copy.
        /// </summary>
        public override bool Do()
        {
            if (availableParameters == null)
                return false;

            if (showUI)
            {
                
                // The dialog result replaces any earlier selection. A null result makes the next
                // line return false without opening a transaction.
                this.selectedParameters = ShowInheritParameterWindow(availableParameters);
            }

            return selectedParameters != null && InheriteParameterValues(selectedParameters);
        }

        /// <summary>
        /// Returns null without showing a window if the list is null. It also does so if the list
        /// is empty and the automatic option is off. With the option on, the window opens even for
        /// an empty list so the user can still set the checkbox. Cancelling clears
        /// `InheritAutomaticToAll`; confirming copies the checkbox value into it.
        /// </summary>
        List<Tuple<Parameter, Parameter>> ShowInheritParameterWindow(List<Tuple<Parameter, Parameter>> parameterPairs)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                if (parameterPairs == null)
                    return null;

                if (parameterPairs.Count == 0 && UseInheritAutomOption==false)
                    return null;

                var vm = new InheritParameterValuesVM(parameterPairs, this.currentColumnHeader, this.newColumnHeader,this.groupBoxText, this.UseInheritAutomOption);
                var wnd = new InheritParameterValuesWindow();
                bool success = WindowManager.Instance.ShowWindow(wnd, CreateDefaultWindowConfiguration(vm));
                if(!success)
                {
                    if(UseInheritAutomOption)
                        InheritAutomaticToAll =            false;
                    return null;
                }

                if(UseInheritAutomOption)
                    InheritAutomaticToAll = vm.InheritToEachSymbol;


                return vm.SelectParameterPairs;
            }
        }

        /// <summary>
        /// Writes all pairs in a single transaction on the base class's `Document`. Pairs whose
        /// storage types differ are skipped silently; that can happen with the caller-supplied
        /// lists of the first two constructors. After the transaction is committed it returns true.
        /// </summary>
        bool InheriteParameterValues(List<Tuple<Parameter, Parameter>> selectedParameterPairs)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                Transaction trans = new Transaction(Document, CRevString.localStr(62328,"Inherit parameters"));
                trans.Start();

                foreach(Tuple<Parameter, Parameter> pairs in selectedParameterPairs)
                {
                    CParameter sourceParameter = new CParameter(pairs.Item1);
                    CParameter targetParameter = new CParameter(pairs.Item2);

                    if (targetParameter.storageType == sourceParameter.storageType)
                        targetParameter.copyValueFrom(sourceParameter);
                }

                trans.Commit();

                return true;
            }
           
        }

        /// <summary>
        /// Null when the element constructor is used with a fetching method other than
        /// `allCommonInstanceParametersWithDifferentValue`.
        /// </summary>
        List<Tuple<Parameter, Parameter>> availableParameters;
        /// <summary>
        /// Set directly by the silent constructor, or by the dialog in `Do`.
        /// </summary>
        List<Tuple<Parameter, Parameter>> selectedParameters;
        string currentColumnHeader;
        string newColumnHeader;
        string groupBoxText;
        /// <summary>
        /// Chooses in `Do` whether the dialog runs.
        /// </summary>
        bool showUI;

        static string vmId = Guid.NewGuid().ToString();
        
    }
}
