/*
 * Carries one analytics hit: its hit type, category, action, optional label and numeric value,
 * plus an app version that defaults to "1.4". Every property stays settable after construction.
 */
using System;

namespace JaldeMex.EAP.GAConnector {
  public class TrackingDataItem {
    public HitType HitType { get; set; }
    public string Category { get; set; }
    public string Action { get; set; }
    public string Label { get; set; }
    public int? Value { get; set; }
    public string AppVersion { get; set; }

    public TrackingDataItem(HitType hitType, string category, string action, string label, int? value = null, string appVersion = "1.4") {
      this.HitType = hitType;
      this.Category = category;
      this.Action = action;
      this.Label = label;
      this.Value = value;
      this.AppVersion = appVersion;
    }
  }
}
