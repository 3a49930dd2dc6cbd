/*
 * Builds a LineItemStatusView for a product and gives it an owner window when one is passed. The
 * runtime type decides whether an expiration date or a return date is shown. Name, IDs and tooltip
 * state are then copied in. Upgrade instructions are added to the message for upgradeable obsolete
 * states.
 */
using System;
using System.Linq.Expressions;
using LicenseManagementUtility.Models;
using LicenseManagementUtility.Properties;

namespace LicenseManagementUtility.Utils
{
    public class ViewUtils
    {
        public static Views.LineItemStatusView PopulateDetailsView(Product product, System.Windows.Window owningWindow)
        {
            var licenseDetailsView = new Views.LineItemStatusView();

            if (owningWindow != null)
            {
                licenseDetailsView.Owner = owningWindow;
            }

            // The type check is exact, so a subclass of StandAloneProduct takes the network
            // branch. A product that is not a NetworkProduct then throws at the cast.
            if (typeof(StandAloneProduct) == product.GetType())
            {
                var standAloneProduct = (StandAloneProduct)product;

                licenseDetailsView.ExpirationOrReturnDate.Content = Resources.ExpirationDate;
                licenseDetailsView.ExpirationDate.Content = standAloneProduct.Expiration;
            }
            else
            {
                var networkProduct = (NetworkProduct) product;

                licenseDetailsView.ExpirationOrReturnDate.Content = Resources.ReturnDate;
                licenseDetailsView.ExpirationDate.Content = networkProduct.ReturnDate;
            }

            licenseDetailsView.ProductName.Content = product.Name;
            licenseDetailsView.ActivationID.Content = product.ActivationID;
            licenseDetailsView.FulfillmentID.Content = product.FulfillmentID;
            licenseDetailsView.State.Content = product.ToolTip;

            var updateProductNameAddition = string.Empty;
            if (product.State.Equals(LicenseState.ActivatedObsoleteUpgradeable) || product.State.Equals(LicenseState.ObsoleteUpgradeable))
            {
                // The three upgrade texts are joined with blank lines. The format placeholders are
                // filled with the product's name and its upgrade product's name.
                updateProductNameAddition = string.Format(Environment.NewLine + Resources.UpgradeMessage1 + Environment.NewLine + Environment.NewLine + Resources.UpgradeMessage2 + Environment.NewLine + Environment.NewLine + Resources.UpgradeMessage3,
                                                product.Name,
                                                product.UpdateProductName);
            }

            // Trim removes the leading line break when Message is empty.
            licenseDetailsView.Message.Text = (product.Message + updateProductNameAddition).Trim();

            return licenseDetailsView;
        }
    }
}
