/*
 * Sets up the modal dialog UI. Initialize installs SelectDialogContent as the ModalWindow content
 * selector the first time it runs, and it records the parent window handle with WindowManager on
 * every call. SelectDialogContent maps the type of a content control's DataContext to a
 * DataTemplate whose whole visual tree is one user control, so each dialog view model is shown
 * with its matching layout. The initialized flag is the only shared state, and nothing here ever
 * resets it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Welvidor.WPFAPI.Views.Windows;
using Welvidor.WPFAPI.Views.UserControls;
using Welvidor.WPFAPI.Views.Utils;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.BelviLix.ViewModels;
using Welvidor.BelviLix.GUI.UserControls;
using Welvidor.BelviLix.GUI.UserControls.Ecodial;
using Welvidor.BelviLix.GUI.Interfaces.Markers;

namespace Welvidor.BelviLix.GUI.Utility
{
  /// <summary>
	/// This class manages BelviLix's UI.
	/// </summary>
	public sealed class CRevUI
  {
    /// <summary>
    /// Determines whether the system ui is initialized or not.
    /// </summary>
    static bool initialized = false;

    /// <summary>
    /// Static constructor.
    /// </summary>
    static CRevUI()
    {
    }

    /// <summary>
    /// Initializes the UI system.
    /// </summary>
    /// <param name="parentWindow">Revit main windows's handle.</param>
    public static bool Initialize(IntPtr parentWindow)
    {
      // The flag keeps the selector from being assigned again on later calls, so the hook is set
      // at most once for the lifetime of the class.
      if (!initialized)
      {
        ModalWindow.ContentSelectorFunc = SelectDialogContent;
        initialized = true;
      }

      // Unlike the selector, the owner handle is overwritten on every call. Calling Initialize
      // with handle A and then with handle B leaves B as the owner.
      WindowManager.Instance.OwnerHandle = parentWindow;

      // The result is always true, because no step here can report failure.
      return (true);
    }

    #region Utility functions

		/// <summary>
		/// This function will select a specific layout for a modal window based on what type of view model is passed to it in the content control.
		/// </summary>
		static DataTemplate SelectDialogContent(ContentControl control)
		{
			// The tests run from top to bottom and the first match returns. A view model that
			// implements two of the listed types therefore gets the template of the earlier
			// branch, so the position of a new branch matters.
			if (control.DataContext is CRevMessageBoxVM)
			{
				// Each branch builds a new DataTemplate on every call. Its FrameworkElementFactory
				// creates one instance of the named user control as the whole visual tree.
				DataTemplate msgbox = new DataTemplate();
				msgbox.VisualTree = new FrameworkElementFactory(typeof(MessageBoxUC));
				return msgbox;
			}
			else if (control.DataContext is CRevYesNoAllDlgVM)
			{
				DataTemplate msgbox = new DataTemplate();
				msgbox.VisualTree = new FrameworkElementFactory(typeof(YesNoAllMsgBoxUC));
				return msgbox;
			}
			else if (control.DataContext is CRevItemCheckDlgVM)
			{
				DataTemplate msgbox = new DataTemplate();
				msgbox.VisualTree = new FrameworkElementFactory(typeof(ItemCheckUC));
				return msgbox;
			}
			else if (control.DataContext is CRevStringInputDlgVM)
			{
				// The string, double and int input view models all share SingleValueInputUC; these
				// three branches differ only in the view model type they test.
				DataTemplate dlgbox = new DataTemplate();
				dlgbox.VisualTree = new FrameworkElementFactory(typeof(SingleValueInputUC));
				return dlgbox;
			}
			else if (control.DataContext is CRevDoubleInputDlgVM)
			{
				DataTemplate dlgbox = new DataTemplate();
				dlgbox.VisualTree = new FrameworkElementFactory(typeof(SingleValueInputUC));
				return dlgbox;
			}
			else if (control.DataContext is CRevIntInputDlgVM)
			{
				DataTemplate dlgbox = new DataTemplate();
				dlgbox.VisualTree = new FrameworkElementFactory(typeof(SingleValueInputUC));
				return dlgbox;
			}
			else if (control.DataContext is IRevMergeParamFormulaDlgVM)
			{
				// From here the tests mix interfaces with classes. An is test against an interface
				// matches any view model that implements it, not just one class.
				DataTemplate dlgbox = new DataTemplate();
				dlgbox.VisualTree = new FrameworkElementFactory(typeof(ParameterFormulaInputUC));
				return dlgbox;
			}
			else if (control.DataContext is IRevMergeImportParamConfsDlgVM)
			{
				DataTemplate dlgbox = new DataTemplate();
				dlgbox.VisualTree = new FrameworkElementFactory(typeof(ParameterMergeConfigImportUC));
				return dlgbox;
			}
			else if (control.DataContext is IRevMapImportParamConfsDlgVM)
			{
				DataTemplate dlgbox = new DataTemplate();
				dlgbox.VisualTree = new FrameworkElementFactory(typeof(ParameterMapConfigImportUC));
				return dlgbox;
			}
			else if (control.DataContext is IRevMergeParamConfigPropertiesDlgVM)
			{
				DataTemplate dlgbox = new DataTemplate();
				dlgbox.VisualTree = new FrameworkElementFactory(typeof(NewMergeParamConfUC));
				return dlgbox;
			}
			else if (control.DataContext is CRevItemSelectionVM)
			{
				// Single item selection is matched here, well before the multi-selection list
				// interface further down, so a type that is both gets ItemSelectionUC.
				DataTemplate dlgbox = new DataTemplate();
				dlgbox.VisualTree = new FrameworkElementFactory(typeof(ItemSelectionUC));
				return dlgbox;
			}
			else if (control.DataContext is CRevCommandSelectionVM)
			{
				DataTemplate dlgbox = new DataTemplate();
				dlgbox.VisualTree = new FrameworkElementFactory(typeof(CommandSelectionUC));
				return dlgbox;
			}
			else if (control.DataContext is IRevSetCircuitPropertiesDlgVM)
			{
				DataTemplate dlgbox = new DataTemplate();
				dlgbox.VisualTree = new FrameworkElementFactory(typeof(SetCircuitPropertiesUC));
				return dlgbox;
			}
			else if (control.DataContext is IRevModalReportDlgVM)
			{
				DataTemplate dlgbox = new DataTemplate();
				dlgbox.VisualTree = new FrameworkElementFactory(typeof(ReportUC));
				return dlgbox;
			}
      else if (control.DataContext is IRevModalBcfSettingsDlgVM)
      {
        // Adding a dialog needs only a new is test and the user control type to create; the
        // branches share no state.
        DataTemplate dlgbox = new DataTemplate();
        dlgbox.VisualTree = new FrameworkElementFactory(typeof(BCFManagerSettingsUC));
        return dlgbox;
      }
      else if (control.DataContext is IRevSymbolGroupDlgVM)
      {
        DataTemplate dlgbox = new DataTemplate();
        dlgbox.VisualTree = new FrameworkElementFactory(typeof(SymbolGroupUC));
        return dlgbox;
      }
      else if (control.DataContext is IRevModalBcfExportSettingsDlgVM)
      {
        DataTemplate dlgbox = new DataTemplate();
        dlgbox.VisualTree = new FrameworkElementFactory(typeof(BCFExportSettingsUC));
        return dlgbox;
      }
      else if (control.DataContext is IRevEcodialProjectPropertiesDlgVM)
			{
				DataTemplate dlgbox = new DataTemplate();
				dlgbox.VisualTree = new FrameworkElementFactory(typeof(ProjectPropertiesUC));
				return dlgbox;
			}
			else if (control.DataContext is IRevEcodialSelectProtDeviceDlgVM)
			{
				DataTemplate dlgbox = new DataTemplate();
				dlgbox.VisualTree = new FrameworkElementFactory(typeof(SelectProtDeviceUC));
				return dlgbox;
			}
			else if (control.DataContext is IRevProgressDlgBoxVM)
			{
				DataTemplate dlgbox = new DataTemplate();
				dlgbox.VisualTree = new FrameworkElementFactory(typeof(ProgressMsgBoxUC));
				return dlgbox;
			}
			else if (control.DataContext is CustomMessageBoxVM)
			{
				DataTemplate msgbox = new DataTemplate();
				msgbox.VisualTree = new FrameworkElementFactory(typeof(CustomMessageBoxUC));
				return msgbox;
			}
			else if (control.DataContext is CRevPressureDropByCategoryVM)
			{
				DataTemplate msgbox = new DataTemplate();
				msgbox.VisualTree = new FrameworkElementFactory(typeof(PressureDropByCategoryUC));
				return msgbox;
			}
			else if (control.DataContext is IRevModalSheetManagerSettingsDlgVM)
			{
				// Some branches name the local msgbox and others dlgbox. The name has no effect,
				// because each local only holds the template being returned.
				DataTemplate msgbox = new DataTemplate();
				msgbox.VisualTree = new FrameworkElementFactory(typeof(SheetManagerSettingsUC));
				return msgbox;
			}
			else if (control.DataContext is IRevDomesticWaterGroupTypesDlgVM)
			{
				DataTemplate msgbox = new DataTemplate();
				msgbox.VisualTree = new FrameworkElementFactory(typeof(DomesticWaterGroupTypesUC));
				return msgbox;
			}
			else if (control.DataContext is IRevSelectElecConnNodeDlgVM)
			{
				DataTemplate dlgbox = new DataTemplate();
				dlgbox.VisualTree = new FrameworkElementFactory(typeof(SelectElecConnNodeUC));
				return dlgbox;
			}
			else if (control.DataContext is IRevModalConnectionToolSettingsDlgVM)
			{
				DataTemplate msgbox = new DataTemplate();
				msgbox.VisualTree = new FrameworkElementFactory(typeof(ConnectionToolAnglesUC));
				return msgbox;
			}
			else if (control.DataContext is IRevBatchConfigItemEditDlgVM)
			{
				DataTemplate dlgbox = new DataTemplate();
				dlgbox.VisualTree = new FrameworkElementFactory(typeof(BatchConfItemEditUC));
				return dlgbox;
			}
			else if (control.DataContext is IRevEditClassificationDlgVM)
			{
				DataTemplate dlgbox = new DataTemplate();
				dlgbox.VisualTree = new FrameworkElementFactory(typeof(EditClassificationUC));
				return dlgbox;
			}
			else if (control.DataContext is IRevClassificationMapDlgVM)
			{
				// The classification map view model reuses the general SelectTreeItemUC rather
				// than a control named after its dialog.
				DataTemplate dlgbox = new DataTemplate();
				dlgbox.VisualTree = new FrameworkElementFactory(typeof(SelectTreeItemUC));
				return dlgbox;
			}
			else if (control.DataContext is IRevMultiSelectionListVM)
			{
				// Multi-selection list view models get MultiSelectionListUC.
				DataTemplate dlgbox = new DataTemplate();
				dlgbox.VisualTree = new FrameworkElementFactory(typeof(MultiSelectionListUC));
				return dlgbox;
			}
			else if (control.DataContext is IRevFitlerRuleDlgVM)
			{
				DataTemplate dlgbox = new DataTemplate();
				dlgbox.VisualTree = new FrameworkElementFactory(typeof(FilterRuleUC));
				return dlgbox;
			}
			else if (control.DataContext is IRevBendChangerSettingsUC)
			{
				DataTemplate dlgbox = new DataTemplate();
				dlgbox.VisualTree = new FrameworkElementFactory(typeof(BendChangerSettingsUC));
				return dlgbox;
			}
			// This line is reached when DataContext is null, since is is false for null, or when
			// it matches none of the types above; no template is chosen.
			return null;
		}
    #endregion //Utility functions
  }
}
