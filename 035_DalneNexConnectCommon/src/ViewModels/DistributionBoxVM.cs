/*
 * View model for the distribution box dialog. It builds a DistributionBoxModel from the product
 * data and keeps OkButtonEnabled in step with the model's Status on every property change. The OK
 * and Cancel commands set DialogResult and call CloseWindow, which the view has to assign.
 */
namespace DalneNex.Connect.Common.ViewModels
{
    using BelviLix.Plugins;
    using DalneNex.Connect.Common.Enums;
    using DalneNex.Connect.Common.Models;
    using RenriRix.Data;
    using Welvidor.WPFAPI.Utils;
    using Welvidor.WPFAPI.ViewModels;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Input;


    public class DistributionBoxVM : VMBase
    {
        private bool controlVisibility = false;
        private PluginPlatform platform;

        public DistributionBoxVM(string title, ProductData distBoxData, PluginPlatform platform, List<BelviLixProjectSystem> systems)
        {
            this.Title = title;
            this.platform = platform;
            this.BelviLixSystems = systems;
            this.DialogResult = false;
            this.OkButtonEnabled = true;

            this.OkCommand = new RelayCommand(p => Continue());
            this.CancelCommand = new RelayCommand(c => Cancel());

            // The extra controls are shown only on AutoCAD.
            this.controlVisibility = platform == PluginPlatform.AutoCAD;
            if (this.BelviLixSystems != null && this.BelviLixSystems.Count > 0)
            {
                if (platform == PluginPlatform.Revit)
                {
                    // On Revit a placeholder system is inserted at index 0 of the caller's list.
                    // The model below receives the same list, so it sees the placeholder too.
                    this.BelviLixSystems.Insert(0, BelviLixProjectSystem.DummySystem("Can be defined later", (MagiDefines.EWA_SystemType)(-1), global::Utils.PipeSystemType.UndefinedSystem));
                }
            }

            this.CurrentDistBox = new DistributionBoxModel(distBoxData, platform, systems);
            this.CurrentDistBox.PropertyChanged += ModelPropertyChanged;
        }

        // Variables
        public DistributionBoxModel CurrentDistBox { get; set; }

        public string Title { get; private set; }
        public List<BelviLixProjectSystem> BelviLixSystems { get; private set; }
        public bool DialogResult { get; private set; }
        public bool OkButtonEnabled { get; private set; }

        // Commands
        public ICommand OkCommand { get; set; }
        public ICommand CancelCommand { get; set; }

        public System.Action CloseWindow { get; set; }
        public Visibility ControlVisibility
        {
            get
            {
                if (this.controlVisibility)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// DialogResult becomes true only while the model is in a valid state. Both commands need
        /// CloseWindow to be assigned.
        /// </summary>
        public bool Continue()
        {
            if (this.OkButtonEnabled)
            {
                this.DialogResult = true;
            }
            this.CloseWindow();
            return this.DialogResult;
        }

        /// <summary>
        /// Leaves DialogResult as it is, false unless Continue already set it.
        /// </summary>
        public bool Cancel()
        {
            this.CloseWindow();
            return this.DialogResult;
        }

        /// <summary>
        /// Any model property change re-reads Status and notifies the binding for the OK button.
        /// </summary>
        private void ModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.OkButtonEnabled = this.CurrentDistBox.Status;
            NotifyPropertyChanged(nameof(this.OkButtonEnabled));
        }
    }
}
