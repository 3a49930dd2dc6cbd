using System.Reflection;

using Autodesk.Revit.DB.ExtensibleStorage;

namespace Welvidor.RevitAPI.ExtStorage
{
  /* *********************************************************************************** */
  /// <summary>
  /// Entity functions.
  /// </summary>
  public static class EntityExtensions
  {
    /// <summary>
    /// The field's value typed as the field declares it: the value, an IList of values, or an
    /// IDictionary of keys to values.
    /// </summary>
    public static object GetFieldValue(this Entity entity, Field field)
    {
      var valueType = field.ValueType;
      if (field.ContainerType == ContainerType.Array)
        valueType = typeof(System.Collections.Generic.IList<>).MakeGenericType(field.ValueType);
      else if (field.ContainerType == ContainerType.Map)
        valueType = typeof(System.Collections.Generic.IDictionary<,>).MakeGenericType(field.KeyType, field.ValueType);

      var get = typeof(Entity).GetMethod("Get", new[] { typeof(Field) }).MakeGenericMethod(valueType);
      return get.Invoke(entity, new object[] { field });
    }
  }
  /* *********************************************************************************** */
}
