/*
 * Drives the wizard window: Datas lists the pages, each pairing a page view model with its
 * attribute metadata, and SelectedItem is the page shown, defaulting to the first. Page switches
 * go through IsCanChange, wired to each MainInfo's predicate, which warns about unapplied edits,
 * undoes them if the user agrees and loads the chosen page. NextVm steps to the next Order value.
 * The refresh and close commands act on the current page or on the window.
 */
using NorroVan.ViewModels;
using ViewManager = NorroVan.ViewModels.ViewManager;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using System.Windows;
using BelviLix.Plugins.Features1.UI.Models;

namespace BelviLix.Plugins.Features1.UI.ViewModels
{
    public class ProjectWizardVm : NotifyPropertyChanged
    {
        private List<MainInfo> datas = new List<BelviLix.Plugins.Features1.UI.ViewModels.MainInfo>();
        private MainInfo selectedItem = null;

        public List<MainInfo> Datas
        {
            get => datas;
            set
            {
                datas = value;
                OnPropertyChanged(nameof(Datas));
            }
        }

        public MainInfo SelectedItem
        {
            get
            {
                if (selectedItem == null)
                {
                    // Falls back lazily to the first page, and stays null when Datas is empty.
                    selectedItem = datas.FirstOrDefault();
                }
                return selectedItem;
            }
            set
            {
                selectedItem = value;
                OnPropertyChanged(nameof(SelectedItem));
            }
        }

        public void NextVm()
        {
            if (SelectedItem.BaseVm.IsEdited)
            {
                return;
            }

            // Orders are expected to run from 1 to Count, and the modulo wraps the last page back
            // to the first; with 2 pages, order 2 gives 2 % 2 + 1 = 1. Stepping is refused above
            // while the current page has unapplied edits.
            MainInfo target = Datas.FirstOrDefault(t => t.ExtraInfo.Order == SelectedItem.ExtraInfo.Order % Datas.Count + 1);
            if (target != null)
            {
                SelectedItem = target;
            }
        }

        public RelayCommand RefreshCommand
        {
            get
            {
                return new RelayCommand(obj =>
                {
                    SelectedItem.BaseVm.Refresh(obj);
                });
            }
        }

        public RelayCommand Close
        {
            get
            {
                return new RelayCommand(param =>
                {
                    if (param is Window window)
                    {
                        window.Close();
                    }
                });
            }
        }

        public RelayCommand OK
        {
            get
            {
                return new RelayCommand(param =>
                {
                    if (param is Window window)
                    {
                        window.Close();
                    }
                });
            }
        }

        public ICommand WindowsMouseLeftClickCmd
        {
            get
            {
                return new RelayCommand(p =>
                {
                    if (p is Window window)
                    {
                    }
                });
            }
        }

        public bool IsCanChange(MainInfo info)
        {
            if (SelectedItem == info)
            {
                return false;
            }

            bool isContinue = true;
            if (SelectedItem.BaseVm.IsEdited)
            {
                // Switches the thread's UI culture to Revit's, so the resource strings come out in
                // Revit's language.
                Thread.CurrentThread.CurrentUICulture = ViewManager.StaticData.RevitCulture;
                var app = NorroVan.NorroVanRes.UI_Warning_Title;
                var caption = NorroVan.NorroVanRes.UI_Unapply_Warning;
                isContinue = MessageBox.Show(caption, app, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
            }

            if (isContinue)
            {
                if (SelectedItem.BaseVm.IsEdited)
                {
                    // Edits are discarded before switching, and IsEdited is cleared explicitly.
                    SelectedItem.BaseVm.UndoChanges(null);
                    SelectedItem.BaseVm.IsEdited = false;
                    SelectedItem = info;
                }
                // The target page reloads its data whenever the switch is allowed, including when
                // nothing was edited.
                info.BaseVm.InitData();
            }
            return isContinue;
        }
    }

    public class MainInfo
    {
        public ProjectWizardVmAttribute ExtraInfo { get; set; }
        public ProjectWizardBaseVm BaseVm { get; set; }

        public Predicate<MainInfo> CanChangePredicate;

        public void OnLeftButtonClicked(object s, MouseButtonEventArgs e)
        {
            // Only an explicit false blocks the click, by marking it handled; a null predicate
            // lets it through.
            if (CanChangePredicate?.Invoke(this) == false)
            {
                e.Handled = true;
            }
        }
    }
}
