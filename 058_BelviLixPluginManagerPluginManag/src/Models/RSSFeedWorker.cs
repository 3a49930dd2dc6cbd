/*
 * Picks the news feed URL for the view model's language, then downloads and parses the feed. It
 * copies the title and first link of selected items into four title/link pairs on the view model
 * and makes the news area visible. The view model is the only shared state: the constructor takes
 * it, and LoadRSSFeed only writes to it. Every exception is swallowed, so view model fields set
 * before a failure keep their new values and the rest keep their old ones.
 */
using BelviLix.PluginManager.PluginManagerWPF.ViewModels;
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel.Syndication;
using System.Windows;
using System.Xml;

namespace BelviLix.PluginManager.PluginManagerWPF.Models
{
  public class RSSFeedWorker
  {
    private UpdateItemsVM updateItemsVM;
    private SettingsStorage settingsStorage;
    public RSSFeedWorker(UpdateItemsVM updateItemsVM)
    {
      this.updateItemsVM = updateItemsVM;
      this.settingsStorage = updateItemsVM.SettingsStorage;
    }

    /// <summary>
    /// load RSS feeds from Welvidor web site to Plugin Manager.
    /// </summary>
    public void LoadRSSFeed()
    {
      try
      {
        string rss_feed_URL = string.Empty;
        // Any other language value falls through to the English feed, including null, which a C#
        // string switch sends to default.
        switch (updateItemsVM.UsedLanguage)
        {
          case "de":
            rss_feed_URL = SettingsStorage.UrlNewsRssDe;
            break;
          case "fr":
            rss_feed_URL = SettingsStorage.UrlNewsRssFr;
            break;
          case "ru":
            rss_feed_URL = SettingsStorage.UrlNewsRssRu;
            break;
          case "zh":
            rss_feed_URL = SettingsStorage.UrlNewsRssCn;
            break;
          case "es":
            rss_feed_URL = SettingsStorage.UrlNewsRssEs;
            break;
          case "en":
          default:
            rss_feed_URL = SettingsStorage.UrlNewsRssEn;
            break;
        }
        // SecurityProtocol is process-wide and this assignment replaces the whole set. Connections
        // the process makes later are therefore also limited to TLS 1.2.
        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
        // XmlReader.Create with a URL string fetches the document itself, and SyndicationFeed.Load
        // accepts both RSS 2.0 and Atom.
        XmlReader feedReader = XmlReader.Create(rss_feed_URL);
        var myfeed = SyndicationFeed.Load(feedReader);
        if (myfeed != null && myfeed.Items.Count() > 1)
        {
          updateItemsVM.NewsVisible = Visibility.Visible;
          SyndicationItem item = myfeed.Items.ElementAt(0);
          if (item != null)
          {
            updateItemsVM.RSS1 = item.Title.Text;
            updateItemsVM.RSSUri1 = item.Links.ElementAt(0).Uri.ToString();
          }
          item = myfeed.Items.ElementAt(1);
          if (item != null)
          {
            updateItemsVM.RSS2 = item.Title.Text;
            updateItemsVM.RSSUri2 = item.Links.ElementAt(0).Uri.ToString();
          }
          item = myfeed.Items.ElementAt(3);
          if (item != null)
          {
            updateItemsVM.RSS3 = item.Title.Text;
            updateItemsVM.RSSUri3 = item.Links.ElementAt(0).Uri.ToString();
          }
          item = myfeed.Items.ElementAt(4);
          if (item != null)
          {
            updateItemsVM.RSS4 = item.Title.Text;
            updateItemsVM.RSSUri4 = item.Links.ElementAt(0).Uri.ToString();
          }
        }
        feedReader.Close();
      }
      catch (WebException) { }
      catch (SocketException) { }
      catch (Exception) { }
    }
  }
}
