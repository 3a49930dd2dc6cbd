/*
 * Implements the command that adds a standalone product by activation ID. It builds a product from
 * the view model's NewActivationID, fetches line-item data through FNOLineItemDataConnector, and
 * merges that data into the product. Unless the product name contains "network", the product is
 * then appended to StandAloneProducts and the whole list is stored. ViewModel must be set before
 * Execute runs.
 */
using NorroVan;
using LMULogger = LicenseCheckUtils.LMULogger;
using LicenseManagementUtility.Properties;
using LicenseManagementUtility.Utils;
using System;
using System.Windows.Input;

namespace LicenseManagementUtility.ViewModels
{
    public class AddProduct : ICommand
    {
        public LicenseActionVM ViewModel { get; set; }
        public void Execute(object parameter)
        {
            StandAloneProduct standAloneServer = new StandAloneProduct()
            {
                ActivationID = ViewModel.NewActivationID
            };

            FNOLineItemDataConnector wsclient = new FNOLineItemDataConnector();

            FnoLineItem fnoData = wsclient.GetProductData(standAloneServer);
            // The || short-circuits, so AppendFNODataToProduct is never called when fnoData is
            // null. In either failing case the error window shows the product's Message.
            if (fnoData == null || !Utils.Utils.AppendFNODataToProduct(fnoData, standAloneServer, ViewModel.AllLocalProducts))
            {
                ViewModel.ShowLMUErrorWindow(standAloneServer.Message, null, null, true);

            }
            else
            {
                // A name in any casing, such as "Network Server", is rejected here. The return
                // also skips the add and store below.
                if (standAloneServer.Name.ToLower().Contains("network"))
                {
                    string errorMessage = string.Format(Resources.WrongLicenseModel, standAloneServer.Name);
                    LMULogger.Info(errorMessage);
                    ViewModel.ShowLMUErrorWindow(errorMessage, null, null, true);
                    return;
                }
            }

            ViewModel.StandAloneProducts.Add(standAloneServer);
            Utils.Utils.StoreStandAloneServers(ViewModel.StandAloneProducts);                
        }
        /// <summary>
        /// The command is always enabled. CanExecuteChanged only relays
        /// CommandManager.RequerySuggested, so WPF re-queries it on its own schedule.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return true;
        }
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
    }
}
