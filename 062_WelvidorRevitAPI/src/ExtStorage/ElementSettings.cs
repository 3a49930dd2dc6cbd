using Generic = System.Collections.Generic;

using Autodesk.Revit.DB.ExtensibleStorage;

namespace Welvidor.RevitAPI.ExtStorage
{
  /* *********************************************************************************** */
  /// <summary>
  /// Named text settings of an element, kept in the string map field "values" of the schema.
  /// </summary>
  public class ElementSettings : ElementStorage
  {
    /// <summary>
    /// The map field that holds the settings.
    /// </summary>
    public const string FieldName = "values";

    private Generic.Dictionary<string, string> values;

    public ElementSettings(Autodesk.Revit.DB.Element element, Schema schema)
      : base(element, schema)
    {
      values = GetDictionary(FieldName) ?? new Generic.Dictionary<string, string>();
    }

    /// <summary>True when no setting is stored.</summary>
    public bool IsEmpty => values.Count == 0;

    /// <summary>
    /// Reads the settings from the element again.
    /// </summary>
    protected void ReadData()
    {
      LoadElementData();
      values = GetDictionary(FieldName) ?? new Generic.Dictionary<string, string>();
    }

    /// <summary>
    /// The setting's text, or an empty text when it is not set (or stored empty).
    /// </summary>
    public string GetValue(string name)
    {
      return values.TryGetValue(name, out var value) ? value ?? string.Empty : string.Empty;
    }

    public void SetValue(string name, string value)
    {
      values[name] = value;
      SetDictionary(FieldName, values);
    }

    public void ClearValue(string name)
    {
      values.Remove(name);
      SetDictionary(FieldName, values);
    }

    /// <summary>
    /// Writes changed settings to the element (inside a transaction).
    /// </summary>
    public void SaveSettings()
    {
      Save();
    }
  }
  /* *********************************************************************************** */
}
