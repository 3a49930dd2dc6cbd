using System;
using Generic = System.Collections.Generic;

using Autodesk.Revit.DB.ExtensibleStorage;

namespace Welvidor.RevitAPI.ExtStorage
{
  /* *********************************************************************************** */
  /// <summary>
  /// Data kept in an element's extensible storage entity of one schema.
  /// </summary>
  public class ElementStorage
  {
    /// <summary>
    /// C'tor: reads the element's entity of the schema (a new one when it has none).
    /// </summary>
    public ElementStorage(Autodesk.Revit.DB.Element element, Schema schema)
    {
      if (element == null)
        throw new ArgumentNullException(nameof(element));
      if (schema == null)
        throw new ArgumentNullException(nameof(schema));

      Elem = element;
      Schema = schema;
      LoadElementData();
    }

    /// <summary>
    /// The element that holds the data.
    /// </summary>
    protected Autodesk.Revit.DB.Element Elem { get; private set; }

    /// <summary>
    /// The schema of the data.
    /// </summary>
    public Schema Schema { get; private set; }

    /// <summary>
    /// The entity being read and changed.
    /// </summary>
    protected StorageEntity StorageEntity { get; private set; }

    /// <summary>
    /// (Re)reads the entity from the element.
    /// </summary>
    protected void LoadElementData()
    {
      var entity = Elem.GetEntity(Schema);
      StorageEntity = StorageEntity.FromEntity(entity != null && entity.IsValid() ? entity : new Entity(Schema));
    }

    /// <summary>
    /// Writes the changed entity to the element (inside a transaction).
    /// </summary>
    public void Save()
    {
      StorageEntity.SaveTo(Elem);
    }

    protected bool TryGetValueInt(string fieldName, ref int value)
    {
      return TryGetValue(fieldName, ref value);
    }

    protected bool TryGetValueByteArray(string fieldName, ref Generic.IList<byte> value)
    {
      return TryGetValue(fieldName, ref value);
    }

    protected bool TryGetValue<T>(string fieldName, ref T value)
    {
      var field = Schema.GetField(fieldName);
      if (field == null)
        return false;

      try
      {
        value = StorageEntity.ApiEntity.Get<T>(field);
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }

    protected void SetValue(string fieldName, int value)
    {
      StorageEntity.SetFieldValue(fieldName, value);
    }

    protected void SetValue(string fieldName, string value)
    {
      StorageEntity.SetFieldValue(fieldName, value);
    }

    /// <summary>
    /// A copy of a string map field, or null when the schema has no such field.
    /// </summary>
    protected Generic.Dictionary<string, string> GetDictionary(string fieldName)
    {
      Generic.IDictionary<string, string> map = null;
      if (!TryGetValue(fieldName, ref map) || map == null)
        return null;

      return new Generic.Dictionary<string, string>(map);
    }

    protected void SetDictionary(string fieldName, Generic.IDictionary<string, string> values)
    {
      StorageEntity.SetFieldValue<Generic.IDictionary<string, string>>(fieldName, new Generic.Dictionary<string, string>(values));
    }
  }
  /* *********************************************************************************** */
}
