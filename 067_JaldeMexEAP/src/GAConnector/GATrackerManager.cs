using JaldeMex.EAP.Plugin.Helpers;

namespace JaldeMex.EAP.GAConnector {
  /// <summary>
  /// Hands the plug-in's usage events (SERibbon.LogGoogleAnalytics) to the tracker in use. No tracker
  /// ships with the plug-in, so until one is set the events are dropped.
  /// </summary>
  public class GATrackerManager {
    public static GATrackerManager Instance {
      get { return LazySingleton<GATrackerManager>.Instance; }
    }

    public TrackerBase Tracker { get; set; }

    public void Log(TrackingDataItem dataItem) {
      if (Tracker != null)
        Tracker.PerformAnalytics(dataItem);
    }
  }
}
