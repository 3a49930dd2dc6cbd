/*
 * Keeps string key/value data for a Revit element in extensible storage under a single map field.
 * The constructor loads the existing map through the ElementStorage base, or starts an empty one.
 * Get/SetParameterValue work only on that in-memory copy, and nothing reaches the element until
 * SaveEcodialData writes it back. Keys are built by BuildStorageId from a group, a type or
 * category, and a property name.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Welvidor.RevitAPI.ExtStorage;

namespace Welvidor.BelviLix.Electrical.Ecodial
{
    using Element = Autodesk.Revit.DB.Element;

  public class EcodialStorage : ElementStorage
  {
    private Dictionary<string, string> values;

    public EcodialStorage(Element element) : base(element, GetSchema())
    {
      values = GetDictionary("EcodialData");
      if (values == null)
      {
        values = new Dictionary<string, string>();
      }
    }

    public static Guid SchemaGuid => new Guid("4D6A1378-F081-4F5B-83AF-EC0D1A100001");

    public static string BuildStorageId(EcodialParameterGroupId groupId, ComponentTypeId typeId, string propertyName)
    {
      // The D format writes enums as integers, so group 3, type 7 and "Length" give "3;7;Length".
      return $"{groupId:D};{typeId:D};{propertyName}";
    }

    public static string BuildStorageId(EcodialParameterGroupId groupId, ProjectParameterCategoryId categoryId, string propertyName)
    {
      return $"{groupId:D};{categoryId:D};{propertyName}";
    }

    public void SaveEcodialData()
    {
      // An empty map is never written, so saving without any values leaves the element unchanged.
      if( values?.Count > 0 )
      {
        SetDictionary("EcodialData", values);
        Save();
      }
    }

    public string GetParameterValue(string fieldName)
    {
      string val = string.Empty;
      // On a missing key TryGetValue resets val to null, so callers get null rather than the empty
      // string.
      values.TryGetValue(fieldName, out val);
      return val;
    }

    public void SetParameterValue(string fieldName, string val)
    {
      values[fieldName] = val;
    }

    private static Schema GetSchema()
    {
      var schemaId = SchemaGuid;
      // Reuses the schema when one with this GUID is already registered in the session. Otherwise
      // it is built here.
      var schema = Schema.Lookup(schemaId);

      // Create a simple schema
      if (schema == null)
      {
        var builder = new SchemaBuilder(schemaId);
        var schemaName = "BelviLix_EcodialData";
        var vendorId = "MAGI";
        var documentation = "Schema for BelviLix Ecodial data";

        builder.SetSchemaName(schemaName);
        builder.SetVendorId(vendorId);
        builder.SetReadAccessLevel(AccessLevel.Public);
        builder.SetWriteAccessLevel(AccessLevel.Public);
        builder.SetDocumentation(documentation);

        FieldBuilder ecodialDataField = builder.AddMapField("EcodialData", typeof(string), typeof(string));
        
        try
        {
          schema = builder.Finish();
        }
        catch (Exception)
        {
          schema = null;
        }

        // A failed Finish surfaces as this exception instead of a null schema reaching the base
        // constructor.
        if (schema == null) { throw new InvalidOperationException("Schema could not be created."); }
      }

      return schema;
    }
  }
}
