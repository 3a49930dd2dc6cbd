/*
 * Opens a WPF window for managing piping and ventilation MEP system types, then writes the user's
 * changes back to the Revit document. Do builds the view model for the current document and
 * domain, attaches a color-picker callback to the window, and saves only when the window manager
 * reports success. SaveSettings gathers edited or deleted items from both lists and applies them
 * in one transaction group, using a separate transaction per item and showing a progress bar. The
 * managerVm field is shared by Do, SaveSettings and ShowColorChange, so the latter two depend on
 * Do having set it; it is disposed when Do returns.
 */
using System;
using System.Windows.Media;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Element;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Views.Utils;
using Welvidor.RevitCommonUtils;

using Color = Autodesk.Revit.DB.Color;

namespace Welvidor.BelviLix.Features.Common
{
    /// <summary>
    /// A command for showing a system type manager
    /// </summary>
    public class SystemTypeManager : GuiFeatureImplementationBase
    {
        /// <summary>
        /// Static and generated once per load of the class, so every instance returns the same
        /// identifier through MainVMIdentifier.
        /// </summary>
        private static readonly string VmIdentifier = Guid.NewGuid().ToString();
        private SystemTypeManagerVM managerVm;
        /// <summary>
        /// Handed to the view model constructor; it comes from the constructor parameter named
        /// discipline.
        /// </summary>
        private Domain domain;

        public SystemTypeManager(UIApplication uiApp, Domain discipline) : base(uiApp)
        {
            this.domain = discipline;
        }

        public override string MainVMIdentifier
        {
            get { return VmIdentifier; }
        }

        public override bool Do()
        {
            // The view model is disposed when this block ends, so SaveSettings has to run inside
            // it while managerVm is still usable.
            using (new MTraceFunc(System.Reflection.MethodBase.GetCurrentMethod()))
                using (managerVm = new SystemTypeManagerVM(Document, domain))
                {
                    var systemTypeManagerWindow = new GUI.Views.SystemTypeManagerWindow();

                    // The window calls ShowColorChange with an owner handle and the system type
                    // item the color applies to.
                    systemTypeManagerWindow.ExternalUICallback = ShowColorChange;

                    // When ShowWindow returns false, nothing is written to the document and Do
                    // returns false.
                    if (!WindowManager.Instance.ShowWindow(systemTypeManagerWindow, CreateDefaultWindowConfiguration(managerVm)))
                    {
                        return false;
                    }

                    return SaveSettings();
                }
        }

        public bool SaveSettings()
        {
            using (new MTraceFunc(System.Reflection.MethodBase.GetCurrentMethod()))
            {
                // The per-item transactions below run inside this group, and Assimilate merges
                // them into one undo entry under the localized name.
                using (var transGroup = new TransactionGroup(Document, CRevString.localStr((int)CommonTxtId.SystemTypeModified, "System type modified")))
                {
                    transGroup.Start();

                    var typeList = new System.Collections.Generic.List<SystemTypeItemVM>();
                    // Only items flagged as edited or deleted are collected, piping types first
                    // and then ventilation types, which sets the order they are processed in.
                    foreach (SystemTypeItemVM item in managerVm.PipingSystemTypes.SystemTypesLcv)
                    {
                        if (item.IsEdited || item.IsDeleted)
                        {
                            typeList.Add(item);
                        }
                    }

                    foreach (SystemTypeItemVM item in managerVm.VentilationSystemTypes.SystemTypesLcv)
                    {
                        if (item.IsEdited || item.IsDeleted)
                        {
                            typeList.Add(item);
                        }
                    }

                    var progressBar = new CRevThreadedProgressBar();
                    // The range runs from 0 to the number of collected items in steps of 1; step
                    // is called after each edit transaction and after each deletion.
                    progressBar.start(0, typeList.Count, 1,
                        CRevString.localStr((int)CommonTxtId.SystemTypeManager, "System Type Manager"),
                        CRevString.localStr((int)CommonTxtId.SystemTypeModifying, "System type modifying. This may take a while."),
                        false);

                    // Edits are applied before any deletion, so an existing type that is both edited
                    // and deleted is still written and then removed.
                    foreach (SystemTypeItemVM item in typeList)
                    {
                        // New items that were also deleted are skipped, because they never existed
                        // in the document. For example, IsNew, IsEdited and IsDeleted all true
                        // means nothing is written here, and the delete loop does not call
                        // Document.Delete for it.
                        if (item.IsEdited && !(item.IsNew && item.IsDeleted))
                        {
                            using (var tx = new Transaction(Document, "System type changed"))
                            {
                                tx.Start();
                                // Starts as the existing type and is replaced by the duplicate
                                // when the item is new.
                                MEPSystemType sysType = item.SystemType;

                                if (item.IsNew)
                                {
                                    // A new item is created by duplicating the type held in
                                    // SystemType under the edited name; the cast is needed because
                                    // Duplicate returns an ElementType.
                                    var type = item.SystemType.Duplicate(item.Name.Value);
                                    if (type != null)
                                    {
                                        sysType = (MEPSystemType)type;
                                    }
                                }
                                else if (item.HasNameChanged())
                                {
                                    sysType.Name = item.Name.Value;
                                }

                                // For new items every property below is written whether or not it
                                // changed, so the duplicate takes the dialog's values instead of
                                // keeping the source type's values.
                                if (item.IsNew || item.HasCalculationModeChanged())
                                {
                                    var calMode = (SimpleItemVM)item.CalculationModeList.CurrentItem;
                                    // The Id of the selected list entry is cast to int and used as
                                    // the calculation mode value.
                                    CRevSystem.changeCalculationMode(sysType, (int)calMode.Id);
                                }

                                // Fluid and temperature are written only for new piping systems or
                                // when they changed. The null-conditional access means a missing
                                // list or selection leaves the parameter untouched.
                                if ((item.IsNew && item.IsPipingSystem()) || item.HasFluidChanged())
                                {
                                    var fluid = (SimpleItemVM)item?.FluidList?.CurrentItem;
                                    if (fluid != null)
                                    {
                                        sysType.setValue(BuiltInParameter.RBS_PIPE_FLUID_TYPE_PARAM, ElemId.Create(fluid.Id));
                                    }
                                }
                                if ((item.IsNew && item.IsPipingSystem()) || item.HasTemperatureChanged())
                                {
                                    var temp = (SimpleItemVM)item?.TemperatureList?.CurrentItem;
                                    if (temp != null)
                                    {
                                        // The list value is in Celsius and is converted to Revit
                                        // internal units, which are Kelvin for temperature; for
                                        // example, 20 becomes 293.15.
                                        var temperature = UnitUtils.ConvertToInternalUnits(temp.ValueDouble, UnitTypeId.Celsius);
                                        sysType.setValue(BuiltInParameter.RBS_PIPE_FLUID_TEMPERATURE_PARAM, temperature);
                                    }
                                }

                                if (item.IsNew || item.HasAbbreviationChanged())
                                {
                                    sysType.setValue(BuiltInParameter.RBS_SYSTEM_ABBREVIATION_PARAM, item.Abbreviation);
                                }

                                if (item.IsNew || item.HasClassificationChanged())
                                {
                                    // The five classification parameters are always written
                                    // together from the item's Classification, even when only one
                                    // of them differs.
                                    sysType.setValue(CParamDefs.MCclassification, item.Classification.Classification);
                                    sysType.setValue(CParamDefs.MCclass, item.Classification.Class);
                                    sysType.setValue(CParamDefs.MCtype, item.Classification.Type);
                                    sysType.setValue(CParamDefs.MCtypeCode, item.Classification.Code);
                                    sysType.setValue(CParamDefs.MCtypeAbbr, item.Classification.Abbreviation);
                                }

                                if (item.IsNew || item.HasColorChanged())
                                {
                                    // Without an override the line color is set to
                                    // InvalidColorValue rather than to the brush color; with an
                                    // override the RGB channels are copied from the WPF brush.
                                    if (!item.IsColorOverride)
                                    {
                                        sysType.LineColor = Color.InvalidColorValue;
                                    }
                                    else
                                    {
                                        sysType.LineColor = new Color(item.Color.Color.R, item.Color.Color.G, item.Color.Color.B);
                                    }
                                }
                                if (item.IsNew || item.HasWeightChanged())
                                {
                                    var weight = (SimpleItemVM)item.WeightList.CurrentItem;
                                    // The Id of the selected weight entry is used directly as the
                                    // line weight number.
                                    sysType.LineWeight = (int)weight.Id;
                                }
                                if (item.IsNew || item.HasPatternChanged())
                                {
                                    var pattern = (SimpleItemVM)item.PatternList.CurrentItem;
                                    // The pattern and material entries carry raw ids, and
                                    // ElemId.Create turns them into ElementIds.
                                    sysType.LinePatternId = ElemId.Create(pattern.Id);
                                }
                                if (item.IsNew || item.HasMaterialChanged())
                                {
                                    var material = (SimpleItemVM)item.MaterialList.CurrentItem;
                                    sysType.MaterialId = ElemId.Create(material.Id);
                                }

                                // Each item commits on its own inside the group, so every item
                                // gets its own transaction.
                                tx.Commit();

                                progressBar.step();
                            }
                        }
                    }

                    // For a new item that was deleted, the transaction is still opened and
                    // committed and the progress bar still steps, but Document.Delete is skipped
                    // because the item has no element in the document.
                    foreach (SystemTypeItemVM item in typeList)
                    {
                        if (item.IsDeleted)
                        {
                            using (var tx = new Transaction(Document, "System type deleted"))
                            {
                                tx.Start();

                                MEPSystemType sysType = item.SystemType;
                                if (!item.IsNew)
                                {
                                    Document.Delete(sysType.Id);
                                }

                                tx.Commit();
                            }
                            progressBar.step();
                        }
                    }

                    // Merges all committed item transactions into the group's single undo entry.
                    transGroup.Assimilate();

                    progressBar.stop();
                    progressBar.Dispose();
                }
            }
            // Returns true whenever execution reaches this line, whatever the individual items
            // did.
            return true;
        }

        /// <summary>
        /// Callback for showing color picker.
        /// </summary>
        /// <param name="owner">Window handle of the owner window, this is converted to appropriate format</param>
        /// <param name="param">Selected system type</param>
        /// <returns></returns>
        private int ShowColorChange(IntPtr owner, object param)
        {
            using (new MTraceFunc(System.Reflection.MethodBase.GetCurrentMethod()))
            {
                // The callback parameter is expected to be a SystemTypeItemVM; any other object
                // makes the cast throw.
                var item = (SystemTypeItemVM)param;
                var dialog = new ColorSelectionDialog();
                // The dialog is seeded with the item's current color when it has one; otherwise
                // the dialog opens without an original color.
                if (item.Color != null)
                {
                    dialog.OriginalColor = new Color(item.Color.Color.R, item.Color.Color.G, item.Color.Color.B);
                }

                var result = dialog.Show();
                // The view models change only when the user confirms the dialog.
                if (result == ItemSelectionDialogResult.Confirmed)
                {
                    var items = new System.Collections.Generic.List<SystemTypeItemVM>();

                    // The clicked item only decides which list is used, piping or ventilation. The
                    // color then goes to every selected item in that list, so the clicked item
                    // changes only if it is selected too.
                    if (item.IsPipingSystem())
                    {
                        foreach (SystemTypeItemVM typeItem in managerVm.PipingSystemTypes.SystemTypesLcv)
                        {
                            if (typeItem.IsSelected)
                            {
                                items.Add(typeItem);
                            }
                        }
                    }
                    else
                    {
                        foreach (SystemTypeItemVM typeItem in managerVm.VentilationSystemTypes.SystemTypesLcv)
                        {
                            if (typeItem.IsSelected)
                            {
                                items.Add(typeItem);
                            }
                        }
                    }

                    foreach (SystemTypeItemVM c in items)
                    {
                        // Each selected item gets a new brush built from the dialog's RGB
                        // channels, and CheckEdited runs right after each assignment.
                        c.Color = new SolidColorBrush(System.Windows.Media.Color.FromRgb(dialog.SelectedColor.Red, dialog.SelectedColor.Green, dialog.SelectedColor.Blue));
                        c.CheckEdited();
                    }
                }

                // Returns 0 in every case, whether or not a color was chosen.
                return 0;
            }
        }
    }
}
