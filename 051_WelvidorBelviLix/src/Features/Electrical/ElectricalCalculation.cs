/*
 * Starts the electrical calculation window and supplies the callbacks it uses to validate,
 * calculate, export and write values back into the Revit project. Do checks for registered
 * calculation engines and valid main panels before doing anything else. It then sets up the shared
 * EcodialParameterManager singleton and initialises each panel's parameters under a progress bar.
 * After that it opens a transaction group, creates the project data element, and shows the window
 * through ECalcWindowVM. The private callbacks each create a fresh EcodialCalculation on the
 * document. Calculate and Export run on the thread pool under the view model's cancellation token,
 * which they read from the vm field.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Microsoft.Win32;
using Welvidor.BelviLix.Electrical.Ecodial;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.ViewModels.ElectricalCalculation;
using Welvidor.RevitCommonUtils;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.Features.Electrical
{
    /// <summary>
    /// One instance is built per command run, using the calculation method the caller chooses.
    /// </summary>
    public class ElectricalCalculation : GuiFeatureImplementationBase
    {
        public ElectricalCalculation(UIApplication uiApp, CalculationMethod calculationMethod) : base(uiApp)
        {
            _calculationMethod = calculationMethod;
        }

        /// <summary>
        /// Every instance returns the same identifier, because it is copied from the static vmId.
        /// </summary>
        public override string MainVMIdentifier { get; } = vmId;

        /// <summary>
        /// Created once when the type is first used, so the view model key stays the same for the
        /// whole session.
        /// </summary>
        static string vmId = Guid.NewGuid().ToString();


        /// <summary>
        /// Set by ShowWindow; Calculate and Export read its CancellationToken, so they must only be
        /// called after the window's view model exists.
        /// </summary>
        private ECalcWindowVM vm;
        private CalculationMethod _calculationMethod;

        public override bool Do()
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                List<EcodialEngineSettings> engines = new List<EcodialEngineSettings>();

                // With no usable engine the command fails at once, before any document or
                // parameter work.
                if (!GetAvailableCalculationEngines(ref engines))
                {
                    CRevUIUtils.errMsg(60954, "Compatible calculation service is not installed. Please check the installation of BelviLix.");
                    return false;
                }


                // check that project contains valid panels
                List<EcodialPanel> mainPanels = new List<EcodialPanel>();
                // A project with no valid main panels shows a message but returns true, so it
                // counts as a normal end.
                if (!EcodialPanel.GetMainPanels(Document, ref mainPanels))
                {
                    CRevUIUtils.errMsg(60939, "Project does not contain any valid panels for calculation");
                    return true;
                }

                // Init Ecodial parameter manager
                EcodialParameterManager epm = null;
                try
                {
                    // The singleton is shared, so the calculation method, wire types, engines and
                    // code data provider set here carry over to the calculations run later.
                    epm = EcodialParameterManager.Instance;
                    epm.CalculationMethod = _calculationMethod;
                    epm.RefreshWireTypes(Document);
                    epm.CalculationEngines = engines;
                    epm.InstallationCodeDataProvider = new CRevInstallationCodeDataProvider(Document);
                }
                catch (InvalidOperationException)
                {
                    CRevUIUtils.errMsg(60940, "Initialization of parameter data failed");
                    return false;
                }

                using (CProgressBarWithDelay progress = new CProgressBarWithDelay())
                {
                    // The bar allows two steps per panel; the loop below takes one step each, and
                    // the bar is stopped in ShowWindow once the view model has been initialised.
                    progress.start(0, mainPanels.Count * 2, CRevString.localStr(60950, "Initializing..."), CRevString.localStr(60952, "Reading panels..."), false);

                    // init data for each valid panels
                    foreach (EcodialPanel panel in mainPanels)
                    {
                        // The first panel that fails ends the command, and the progress bar is
                        // disposed as the using block exits.
                        if (!epm.InitParameters(panel))
                        {
                            CRevUIUtils.errMsg(60940, "Initialization of parameter data failed");
                            return false;
                        }
                        progress.step();

                    }


                    // The group gathers the data element transaction and the transactions made
                    // while the window is open, so they can be undone as one unit.
                    TransactionGroup transactionGroup = new TransactionGroup(Document, CRevString.localStr(60941, "Electrical calculation"));
                    transactionGroup.Start();
                    
                    EcodialParameterGroup projectparams = null;

                    using (Transaction t = new Transaction(Document))
                    {
                        // Creating EcodialProject may write to the document, so it runs in its own
                        // transaction, which also yields the project parameter group passed to the
                        // window.
                        t.Start("Create data element");
                        EcodialProject pro = new EcodialProject(Document);
                        epm.GetProjectParameterGroup(pro, out projectparams);
                        t.Commit();
                    }

                    // show window if all is good
                    if (!ShowWindow(mainPanels, projectparams, progress))
                    {
                        // Rolling back the group undoes every transaction committed inside it,
                        // including the data element.
                        transactionGroup.RollBack();
                        return false;
                    }

                    // Assimilate merges the transactions in the group into one undo entry named
                    // after the group.
                    transactionGroup.Assimilate();
                    return true;
                }
            }
        }

        /// <summary>
        /// Builds the engine list from the subkeys of the machine-wide registry key, one per
        /// regulation area. It returns true only when at least one engine is found and no step
        /// failed.
        /// </summary>
        public bool GetAvailableCalculationEngines(ref List<EcodialEngineSettings> engines)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                // The list is cleared first, so a caller's existing entries never survive.
                engines.Clear();

                try
                {
                    // A missing key leaves the list empty, and the method then returns false at
                    // the end.
                    RegistryKey ec = Registry.LocalMachine.OpenSubKey(
                      @"Software\Welvidor Oy\BelviLix-RS\ElectricalCalculation");
                    if (ec != null)
                    {
                        foreach (string calculationMethod in ec.GetSubKeyNames())
                        {
                            // The subkey name becomes the engine's RegulationArea, and the
                            // FranceNfc subkey is always skipped.
                            if (calculationMethod.Equals("FranceNfc"))
                            {
                                MTrace.WriteLine(MTrace.Note, "FranceNfc is not supported, skipping the engine.");
                                continue;
                            }
                          
                            RegistryKey calculationKey = ec.OpenSubKey(calculationMethod);
                            if (calculationKey != null)
                            {
                                // Missing values become empty strings, so an engine with any of
                                // the four values absent or empty is skipped, not treated as an
                                // error.
                                string excludeApp = Convert.ToString(calculationKey.GetValue("ExcludeApp", string.Empty));
                                string serviceAddress = Convert.ToString(calculationKey.GetValue("ServiceAddress", string.Empty));
                                string engneName = Convert.ToString(calculationKey.GetValue("Name", string.Empty));
                                string languages = Convert.ToString(calculationKey.GetValue("Language", string.Empty));


                                // check validity of the engine data
                                if (string.IsNullOrEmpty(excludeApp) ||
                                    string.IsNullOrEmpty(serviceAddress) ||
                                    string.IsNullOrEmpty(engneName) ||
                                    string.IsNullOrEmpty(languages))
                                {
                                    MTrace.WriteLine(MTrace.Note, "Missing parameters, key: {0}", calculationMethod);
                                    continue;
                                }

                                // check whether engine is excluded from this app
                                if (String.CompareOrdinal(CRevAppUtils.excludeAppCode(), excludeApp) <= 0)
                                {
                                    MTrace.WriteLine(MTrace.Note, "Excluded engine definition found, key: {0}", calculationMethod);
                                    continue;
                                }

                                EcodialEngineSettings engine = new EcodialEngineSettings
                                {
                                    RegulationArea = calculationMethod,
                                    ServiceAddress = serviceAddress,
                                    UIName = engneName,
                                };

                                // A language list that cannot be parsed makes the whole search
                                // fail, even if earlier engines were already added.
                                if (!engine.InitLanguages(languages))
                                {
                                    return false;
                                }

                                // set default laguage (application language) if it is amongst available languages
                                if (engine.AvailableLanguages.Count > 0)
                                {
                                    // The first available language is the fallback, and the first
                                    // one whose name starts with the active language id replaces
                                    // it. For example, active id fi selects fi-FI.
                                    engine.Language = engine.AvailableLanguages.First();
                                    foreach (var lng in engine.AvailableLanguages)
                                    {
                                        if (lng.Name.StartsWith(CRevAppUtils.activeLngId()))
                                        {
                                            engine.Language = lng;
                                            break;
                                        }
                                    }
                                }

                                engines.Add(engine);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, such as a registry access failure, is only traced and turns
                    // into false.
                    MTrace.WriteLine(MTrace.Error, "Unexpected exception: {0}", ex.Message);
                    return false;
                }

                // at leas one engine
                if (engines.Count > 0) return true;
                return false;
            }
        }

        private bool ShowWindow(List<EcodialPanel> mainPanels, EcodialParameterGroup projectParams, CProgressBarWithDelay progress)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                // create and init view and window
                // using statement disposes all subsystem objects properly and satisfies the static code analysis
                using (ECalcWindowVM windowVM = new ECalcWindowVM(Validate, Calculate, Export, GetProtDeviceParamValues, UpdateProject))
                {
                    // Stored before Init so that the Calculate and Export callbacks can reach its
                    // cancellation token.
                    vm = windowVM;
                    // Init receives the progress bar to continue the panel steps, and the bar is
                    // stopped only afterwards.
                    vm.Init(mainPanels, projectParams, progress);
                    progress.stop();

                    ElectricalCalculationWindow window = new ElectricalCalculationWindow();
                    // The view model is disposed when this using block ends, once
                    // WindowManager.ShowWindow returns.
                    WindowManager.Instance.ShowWindow(window, CreateDefaultWindowConfiguration(vm));
                }

                return true;
            }
        }

        /// <summary>
        /// Validation runs on the calling thread for a single root panel.
        /// </summary>
        private EcodialResult Validate(EcodialPanel rootPanel)
        {
            EcodialCalculation ecalc = new EcodialCalculation(Document);
            return ecalc.Validate(new List<EcodialPanel>() { rootPanel });
        }

        private Task<EcodialResult> Calculate(EcodialPanel rootPanel)
        {
            // Passing the token to Task.Run means a token already cancelled stops the task from
            // starting; once running, cancellation depends on EcodialCalculation.
            return Task.Run(() =>
            {
                // Pool threads do not inherit the application language, so the UI culture is set
                // here for any localized text the calculation produces.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(CRevAppUtils.activeLngId());

                EcodialCalculation ecalc = new EcodialCalculation(Document);
                return ecalc.Calculate(new List<EcodialPanel>() { rootPanel });
            }, vm.CancellationToken);
        }

        private Task<EcodialResult> Export(ExportType et, List<ECalcNetworkItemVM> panelVMs, string path)
        {
            return Task.Run(() =>
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(CRevAppUtils.activeLngId());
                EcodialCalculation ecalc = new EcodialCalculation(Document);
                // Model items that are not EcodialPanel become null entries in the list passed to
                // the export.
                List<EcodialPanel> panels = panelVMs.Select(vm => vm.ModelItem as EcodialPanel).ToList();
                switch (et)
                {
                    case ExportType.EAC:
                        return ecalc.ExportEAC(panels, path);
                    case ExportType.Report:
                        return ecalc.ExportReport(panels, path);
                    default:
                        // An unknown export type throws inside the task, so the returned task ends
                        // faulted instead of the call throwing.
                        throw new ArgumentOutOfRangeException(nameof(et), et, null);
                }
            }, vm.CancellationToken);
        }

        /// <summary>
        /// Writes every edited value back inside one transaction, with the hosts and their
        /// sub-hosts handled by UpdateToProject.
        /// </summary>
        private List<ECalcResultItemVM> UpdateProject(List<IECalcPropertyHostVM> vms)
        {
            var results = new List<ECalcResultItemVM>();

            using (Transaction trans = new Transaction(Document, "Update parameters"))
            {
                trans.Start();

                // project parameters
                foreach (IECalcPropertyHostVM vm in vms)
                {
                    results.AddRange(UpdateToProject(vm));
                }

                trans.Commit();
            }

            // When no errors were collected, the caller still receives one information item
            // confirming the update.
            if (results.Count == 0)
            {
                results.Add(new ECalcResultItemVM(CRevString.localStr(60933, "Information"), string.Empty, CRevString.localStr(60935, "Properties updated")));
            }

            return results;
        }

        /// <summary>
        /// Goes through one host's property items, then recurses into its sub-hosts, and collects
        /// an error item for each rejected or failed value.
        /// </summary>
        private List<ECalcResultItemVM> UpdateToProject(IECalcPropertyHostVM propHost)
        {
            List<ECalcResultItemVM> results = new List<ECalcResultItemVM>();

            // project parameters
            foreach (ECalcPropertyItemVM item in propHost.PropertyItems)
            {
                // Invalid values are reported and never written, even when marked for update.
                if (!item.IsNewValueValid)
                {
                    results.Add(new ECalcResultItemVM(CRevString.localStr(60936, "Error"), item.OwnerName, $"{item.Attachment.UIName}: {CRevString.localStr(60937, "Value not valid")}"));
                }
                else if (item.Update)
                {
                    // The old value is kept so that the attachment can be restored if the manager
                    // rejects the new one; a null new value is written as an empty string.
                    var orignalValue = item.Attachment.Value;
                    item.Attachment.Value = item.NewInternalValue ?? string.Empty;
                    var ret = EcodialParameterManager.Instance.SetValue(propHost.ParametricModel, item.Attachment);

                    if (ret != ParameterOperationStatus.Success)
                    {
                        // could not set value, set original value back
                        item.Attachment.Value = orignalValue;
                        string msg = EcodialParameterManager.ParameterOperationFailureText(ret);
                        EcodialResultMessage message = new EcodialResultMessage(Document, EcodialResultCriticality.Error, item.OwnerName, item.Attachment.Target.ApiElement.Id, item.Attachment.GroupId, $"{item.Attachment.UIName}: {CRevString.localStr(60938, "Setting failed")} ({msg})");
                        results.Add(new ECalcResultItemVM(message));
                    }
                }
                else if (propHost.ParametricModel.RevitParameterBased(item.Attachment))
                {
                    // For Revit parameters, it is possible that it is new and has no data - set default value
                    var revitParameter = propHost.ParametricModel.RevitParameter(item.Attachment);
                    // The && binds before the ||, so the default is applied when the parameter has
                    // no value, or when it is a string parameter holding an empty string.
                    if (!revitParameter.hasValue || revitParameter.storageType == StorageType.String && string.IsNullOrEmpty(revitParameter.asString()))
                    {
                        item.Attachment.Value = item.Attachment.DefaultValue;
                        var ret = EcodialParameterManager.Instance.SetValue(propHost.ParametricModel, item.Attachment);
                    }
                }

                // The Ecodial data is saved after each property item, not once per host.
                propHost.ParametricModel.Storage.SaveEcodialData();
            }

            // A null SubHosts list compares false, so hosts without children skip the recursion.
            if (propHost.SubHosts?.Count > 0)
            {
                foreach (var subHost in propHost.SubHosts)
                {
                    results.AddRange(UpdateToProject(subHost));
                }
            }

            return results;
        }

        /// <summary>
        /// protDeviceData is passed by ref, so the calculation can fill in or replace the caller's
        /// device data.
        /// </summary>
        private EcodialResult GetProtDeviceParamValues(string paramName, ref EcodialProtDeviceData protDeviceData)
        {
            EcodialCalculation ecalc = new EcodialCalculation(Document);
            return ecalc.GetProtDeviceParamValues(paramName, ref protDeviceData);
        }
    }
}
