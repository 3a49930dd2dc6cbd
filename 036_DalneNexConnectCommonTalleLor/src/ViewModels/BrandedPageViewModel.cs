/*
 * Exposes the branded features from the feature configuration and turns button commands into a
 * click event. The view reads GetBrandedFeatureInfos to build its buttons and binds each button to
 * BrandedSearchCommand with the feature key as the parameter. Executing the command looks that key
 * up again in the configuration and raises OnButtonClicked on a thread-pool thread with the
 * feature it found. The view fills and watches RecentlyUsedButtonsFeatureInfos.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Common.TalleLor.Data;
using RenriRix;
using RenriRix.ViewModels;

#endregion

namespace DalneNex.Connect.Common.TalleLor.ViewModels
{
    public delegate void BrandedButtonClickedHandler(object sender, BrandedSearchInvokeEventArgs args);

    public class BrandedPageViewModel : ViewModelBase
    {
        #region Constants

        public static readonly string Key = "TalleLorHelp";

        #endregion

        #region Properties
        
        /// <summary>
        /// The view subscribes to the instance held here when its constructor ends, so a collection
        /// assigned later is not watched.
        /// </summary>
        public ObservableCollection<ConnectFeatureInfo> RecentlyUsedButtonsFeatureInfos { get; set; }
        
        #endregion

        #region Constructors

        public BrandedPageViewModel(Dispatcher dispatcher) : base(dispatcher)
        {
            BrandedSearchCommand =
                new RelayCommand(CommandButtonsCanExecute, CommandButtonsExecute);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns only features whose ModuleKey is "TalleLor", in config order. The view does the
        /// sorting.
        /// </summary>
        public List<ConnectFeatureInfo> GetBrandedFeatureInfos()
        {
            var brandedFeatureInfos =
                ConfigManager.Feature.GetFeatures<ConnectFeatureInfo>()
                .Where(x => x.ModuleKey == "TalleLor").ToList();
            return brandedFeatureInfos;
        }

        #endregion

        #region Events

        public event BrandedButtonClickedHandler OnButtonClicked;

        #endregion

        #region Button Click Methods

        private void CommandButtonsExecute(object parameter)
        {
            // The parameter is the key each button carries as its CommandParameter; a non-string
            // parameter gives a null key.
            var key = parameter as string;
            var featureInfo = ConfigManager.Feature.GetFeature<ConnectFeatureInfo>(key);
            var brandedSearchInvokeArgs = new BrandedSearchInvokeEventArgs
            {
                FeatureInfo = featureInfo
            };
            InvokeBrandedButtonClicked(brandedSearchInvokeArgs);
        }

        private void InvokeBrandedButtonClicked(BrandedSearchInvokeEventArgs args)
        {
            // Handlers run through Task.Run, off the dispatcher thread, so any UI work in them
            // must be marshalled, and the click returns without waiting for them.
            if (OnButtonClicked != null)
                Task.Run(new Action(() => OnButtonClicked?.Invoke(this, args)));
        }

        private bool CommandButtonsCanExecute(object parameter)
        {
            return true;
        }

        public RelayCommand BrandedSearchCommand { get; }

        #endregion
    }
}
