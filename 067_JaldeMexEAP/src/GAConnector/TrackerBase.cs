/*
 * Base for analytics trackers. Subclasses implement Track, and callers pass a TrackingDataItem to
 * PerformAnalytics, which forwards it unchanged. The project, client and version identifiers are
 * set once at construction and only subclasses can read them.
 */
using System;

namespace JaldeMex.EAP.GAConnector {
  public abstract class TrackerBase {

    public abstract void Track(TrackingDataItem dataItem);

    protected string ProjectId { get; private set; }
    protected string ClientId { get; private set; }
    protected string Version { get; private set; }

    public TrackerBase(string projectId, string clientId = "555", string version = "1") {
      ProjectId = projectId;
      ClientId = clientId;
      Version = version;
    }
    /// <summary>
    /// Subclasses can call this before sending an item: a null item, or an empty or null category
    /// or action, raises ArgumentNullException naming the missing field.
    /// </summary>
    protected void ValidateInputs(TrackingDataItem dataItem) {
      if (dataItem == null)
        throw new ArgumentNullException("dataItem");
      if (string.IsNullOrEmpty(dataItem.Category))
        throw new ArgumentNullException("Category");
      if (string.IsNullOrEmpty(dataItem.Action))
        throw new ArgumentNullException("Action");
    }
    private void TrackEvent(string category, string action, string label, int? value = null) {
      Track(new TrackingDataItem(HitType.@event, category, action, label, value));
    }
    private void TrackPageview(string category, string action, string label, int? value = null) {
      Track(new TrackingDataItem(HitType.pageview, category, action, label, value));
    }
    public void PerformAnalytics(TrackingDataItem dataItem) {
      Track(dataItem);
    }
  }
}
