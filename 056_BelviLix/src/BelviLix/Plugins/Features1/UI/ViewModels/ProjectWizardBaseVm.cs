/*
 * Abstract base for a wizard page view model. It holds the Revit UI document, the external event
 * helper, the bound state of the apply and cancel buttons, and the IsEdited flag that the wizard
 * checks before leaving a page. Subclasses implement loading, refreshing, button status, apply and
 * undo. The commands here route button clicks to those methods and ask before discarding edits.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BelviLix.Plugins.Features1.UI.Models;
using NorroVan.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DataGrid = System.Windows.Controls.DataGrid;
using ExternalEventHelper = NorroVan.Utils.ExternalEventHelper;

namespace BelviLix.Plugins.Features1.UI.ViewModels
{
    public abstract class ProjectWizardBaseVm : NotifyPropertyChanged
    {
        public UIDocument UIDoc { get; set; }
        public Document Doc
        {
            // Null until UIDoc is assigned, so a page must receive UIDoc before InitData reads the
            // document.
            get { return UIDoc?.Document; }
        }

        private bool m_isApplyBtnEnable = true;
        public bool IsApplyBtnEnable
        {
            get => m_isApplyBtnEnable;
            set
            {
                m_isApplyBtnEnable = value;
                OnPropertyChanged(nameof(IsApplyBtnEnable));
            }
        }

        public ExternalEventHelper ExternalEventHelper { get; set; }

        public Visibility IsApplyButtonVisibile { get; set; }

        private bool m_isCancelBtnEnable = true;
        public bool IsCancelBtnEnable
        {
            get => m_isCancelBtnEnable;
            set
            {
                m_isCancelBtnEnable = value;
                OnPropertyChanged(nameof(IsCancelBtnEnable));
            }
        }

        /// <summary>
        /// Plain flag without change notification; pages set it in UpdateBtnStatus, and the wizard
        /// reads it to block navigation.
        /// </summary>
        public bool IsEdited { get; set; }


        public ICommand MouseLeftClickCmd
        {
            get
            {
                // Commits a pending DataGrid edit so the bound values reach the page, then
                // recomputes button status; nothing happens when the commit fails or the parameter
                // is not a DataGrid.
                return new RelayCommand(p =>
                {
                    if (p is DataGrid dg)
                    {
                        if (dg.CommitEdit())
                        {
                            dg.CommitEdit();
                            UpdateBtnStatus();
                        }
                    }
                });
            }
        }

        public RelayCommand ApplyChangesCommand
        {
            get
            {
                // A new command is built on each get, and the apply result is discarded.
                return new RelayCommand(obj =>
                {
                    ApplyChanges(obj);
                });
            }
        }

        public RelayCommand UndoChangesCommand
        {
            get
            {
                return new RelayCommand(obj =>
                {
                    // Undo runs without asking when nothing is edited; otherwise it runs only
                    // after the user answers Yes to the warning.
                    bool isOk = true;
                    if (IsEdited)
                    {
                        var app = NorroVan.NorroVanRes.UI_Warning_Title;
                        var caption = NorroVan.NorroVanRes.UI_Unapply_Warning;
                        isOk = MessageBox.Show(caption, app, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
                    }
                    if (isOk)
                    {
                        UndoChanges(obj);
                    }
                });
            }
        }

        public abstract void UpdateBtnStatus();
        public abstract void InitData();
        public abstract void Refresh(object param);
        public abstract bool ApplyChanges(object param);
        public abstract bool UndoChanges(object param);
    }
}
