using System;
using Collections = System.Collections;
using Generic = System.Collections.Generic;
using Linq = System.Linq;

using Autodesk.Revit.DB.ExtensibleStorage;

namespace Welvidor.RevitAPI.ExtStorage
{
  /* *********************************************************************************** */
  /// <summary>
  /// Compares values of an extensible storage field.
  /// </summary>
  public class EntityFieldValueEqualityComparer : Collections.IEqualityComparer
  {
    /// <summary>
    /// The field's container type picks which comparison runs, so one comparer instance serves only
    /// values of that one field.
    /// </summary>
    private Field field;

    // Construction
    // ///////////////////////////////////////////////////////////////////////

    #region Construction

    /// <summary>
    /// C'tor.
    /// </summary>
    public EntityFieldValueEqualityComparer(Field field)
    {
      this.field = field;
    }

    #endregion

    // Collections.IEqualityComparer
    // ///////////////////////////////////////////////////////////////////////

    #region Collections.IEqualityComparer

    /// <summary>
    /// Check equality value1 and value2.
    /// </summary>
    /// <param name="value1">Value 1.</param>
    /// <param name="value2">Value 2.</param>
    /// <returns>
    /// True if value1 and value2 are equals.
    /// </returns>
    public virtual new bool Equals(object value1, object value2)
    {
      // Every branch assumes both values were read from or written to this field; the two values
      // are not checked against each other's type.
      switch (field.ContainerType)
      {
        case ContainerType.Simple:
          return SimpleValuesEqual(value1, value2);

        case ContainerType.Array:
          return ArrayValuesEqual(value1, value2);

        case ContainerType.Map:
          return MapValuesEqual(value1, value2);

        default:
          throw new InvalidOperationException(string.Format("Field container type \"{0}\" not supported", field.ContainerType));
      }
    }

    /// <summary>
    /// Get hash code for obj.
    /// </summary>
    /// <param name="entity">The item get hashcode.</param>
    /// <returns> Hashcode. </returns>
    public virtual int GetHashCode(object entity)
    {
      // Arrays and maps all hash to 0 and null also gives 0, which keeps equal values on equal
      // hashes without hashing contents.
      if (entity == null || field.ContainerType != ContainerType.Simple)
      {
        return 0;
      }

      return entity.GetHashCode();
    }

    #endregion

    // Implementation
    // ///////////////////////////////////////////////////////////////////////

    #region Implementation

    /// <summary>
    /// Check equality val1 and val2 for simple types.
    /// </summary>
    /// <param name="val1">Val 1.</param>
    /// <param name="val2">Val 2.</param>
    /// <returns>True if val1 and val2 are equals.</returns>
    private bool SimpleValuesEqual(object val1, object val2)
    {
      // A null first value throws here, so callers pass the new value first only when it is
      // non-null.
      return val1.Equals(val2);
    }

    /// <summary>
    /// Check equality list1 and list2 for arrays types.
    /// </summary>
    /// <param name="list1">List 1.</param>
    /// <param name="list2">List 2.</param>
    /// <returns>True if list1 and list2 are equals.</returns>
    private bool ArrayValuesEqual(object list1, object list2)
    {
      // The field value arrives as object; dynamic binds Count and SequenceEqual to the list's
      // runtime element type at run time.
      dynamic list1Dyn = list1;
      dynamic list2Dyn = list2;

      // Comparing counts first returns early on a length mismatch without walking either list.
      if (list1Dyn.Count != list2Dyn.Count)
      {
        return false;
      }

      // Order matters: [1, 2] and [2, 1] compare unequal, since lists are compared element by
      // element.
      return Linq.Enumerable.SequenceEqual(list1Dyn, list2Dyn);
    }

    /// <summary>
    /// Check equality dict1 and dict2 for maps types.
    /// </summary>
    /// <param name="dict1">Dict 1.</param>
    /// <param name="dict2">Dict 2.</param>
    /// <returns>True if dict1 and dict2 are equals.</returns>
    private bool MapValuesEqual(object dict1, object dict2)
    {
      dynamic dict1Dyn = dict1;
      dynamic dict2Dyn = dict2;

      // Equal counts are required here; the key loop below only checks that the keys of the first
      // map are in the second.
      if (dict1Dyn.Count != dict2Dyn.Count)
      {
        return false;
      }

      // Only string-to-string maps are compared; any other key or value type throws below, even
      // when the two maps are equal.
      if (dict1 is Generic.IDictionary<string, string>)
      {
        Generic.IDictionary<string, string> dict1Unboxed = dict1Dyn;
        Generic.IDictionary<string, string> dict2Unboxed = dict2Dyn;

        return MapValuesEqual(dict1Unboxed, dict2Unboxed);
      }

      throw new InvalidOperationException("Suport for this dictionary type not implemented.");
    }

    /// <summary>
    /// Check equality dict1 and dict2 for maps type - this version is used for String based maps.
    /// </summary>
    /// <param name="dict1">Dict 1.</param>
    /// <param name="dict2">Dict 2.</param>
    /// <returns>True if dict1 and dict2 are equals.</returns>
    private bool MapValuesEqual(Generic.IDictionary<string, string> dict1, Generic.IDictionary<string, string> dict2)
    {
      foreach (var kvp1 in dict1)
      {
        // Null keys are skipped rather than looked up, because TryGetValue on a null key may
        // throw.
        if (kvp1.Key == null)
        {
          continue;
        }

        var val2found = dict2.TryGetValue(kvp1.Key, out string val2);
        if (!val2found)
        {
          return false;
        }

        // string.Equals treats two null values as equal and one null against text as different.
        if (!string.Equals(kvp1.Value, val2))
        {
          return false;
        }
      }

      // With counts already equal, finding every key of the first map in the second with the same
      // value means the maps hold the same pairs.
      return true;
    }

    #endregion
  }
  /* *********************************************************************************** */
}
