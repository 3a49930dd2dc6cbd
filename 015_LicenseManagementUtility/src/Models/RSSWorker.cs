/*
 * Fetches a status feed in the given culture and shows its first item on the license-action view
 * model. If loading the culture's feed throws, it retries once with the English feed. Nothing is
 * shown when neither feed loads, when the title is empty, or when the title starts with "ok" in
 * any case. A WebException ends the call without logging. Any other exception is logged. The
 * reader in use at the end is closed in the finally block.
 */
using System;
using System.Net;
using System.ServiceModel.Syndication;
using System.Xml;
using LMULogger = LicenseCheckUtils.LMULogger;
using LicenseManagementUtility.ViewModels;
using System.Linq;

namespace LicenseManagementUtility.Models
{
    public class RSSWorker
    {
        LicenseActionVM licenseActionVm;
        private string cultureInfoName;

        public RSSWorker(LicenseActionVM licenseActionVm, string cultureInfoName)
        {
            this.licenseActionVm = licenseActionVm;
            // A null or empty culture name falls back to "en", so the feed name is never built
            // from an empty culture.
            this.cultureInfoName = String.IsNullOrEmpty(cultureInfoName) ? "en" : cultureInfoName;
        }

        public void LoadRSSMessage()
        {
            XmlReader reader = null;
            SyndicationFeed feed = null;
            
            try
            {
                try
                {
                    reader = XmlReader.Create($"http://www.messages.example/fno-message/state_{cultureInfoName}.xml");
                    feed = SyndicationFeed.Load(reader);
                }
                catch (Exception)
                {
                    //Try to get en version
                    if (!"en".Equals(cultureInfoName))
                    {
                        // The retry happens only when the culture is not already "en". An
                        // exception thrown here is not caught by the inner block, so it goes to
                        // the outer catches.
                        reader = XmlReader.Create($"http://www.messages.example/fno-message/state_{"en"}.xml");
                        feed = SyndicationFeed.Load(reader);
                    }
                }

                // If offline display only default
                if (feed != null)
                {
                    // An empty feed makes ElementAt(0) throw, and the general catch logs it.
                    var message = feed.Items.ElementAt(0);

                    if(message != null && message.Title != null && !String.IsNullOrEmpty(message.Title.Text) && !message.Title.Text.ToLower().StartsWith("ok"))
                    { 
                        if (message.Categories.Count > 0)
                        {
                            // A first category named "error" in any case selects the first color.
                            // Any other category selects the second color. With no categories, the
                            // color already on the view model is left unchanged.
                            licenseActionVm.RSSMessageColor = message.Categories.ElementAt(0).Name.ToLower().Equals("error") ? "#DC2933" : "#014786";
                        }

                        licenseActionVm.RSSMessage = message.Title.Text;

                        // The link is an empty string when the item has no links.
                        licenseActionVm.RSSMessageUri = message.Links.Count > 0 ? message.Links.ElementAt(0).Uri.ToString() : string.Empty;
                    }
                }
            }
            catch (WebException)
            {
                return;
            }
            catch (Exception ex)
            {
                LMULogger.Error("LoadRSSMessage failed: " + ex.Message);
            }
            finally
            {
                reader?.Close();
            }
        }
    }
}
