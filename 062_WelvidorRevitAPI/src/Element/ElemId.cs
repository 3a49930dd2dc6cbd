using System;
using Generic = System.Collections.Generic;
using Linq = System.Linq;

using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Element
{
  /* *********************************************************************************** */
  /// <summary>
  /// ElementId functions.
  /// </summary> 
  public static class ElemId
  {
    // Create ElementId
    // ///////////////////////////////////////////////////////////////////////

    #region Create ElementId

    /// <summary>
    /// Create id using int32.
    /// </summary>
    /// <param name="id">Source.</param>
    /// <returns>ElementId.</returns>
    public static ElementId Create32(this int id)
    {
      // Builds an id from a 32-bit value through the int constructor.
      var elemId = new ElementId(id);
      return elemId;
    }

    /// <summary>
    /// Create id using int64.
    /// </summary>
    /// <param name="id">Source.</param>
    /// <returns>ElementId.</returns>
    public static ElementId Create(this long id)
    {
      // Builds an id from a 64-bit value through the long constructor.
      var elemId = new ElementId(id);
      return elemId;
    }

    #endregion

    // Reading ElementId
    // ///////////////////////////////////////////////////////////////////////

    #region Reading ElementId

    /// <summary>
    /// Get whether the id is valid.
    /// </summary>
    /// <param name="id">Source.</param>
    /// <returns>True if the id is valid.</returns>
    public static bool IsValid(this ElementId id)
    {
      if (id == null)
      {
        // A null id throws instead of counting as invalid; IsNullOrInvalid is the variant that
        // accepts null.
        throw new ArgumentException("id is null");
      }

      return id != ElementId.InvalidElementId;
    }

    /// <summary>
    /// Get whether the id is null or invalid.
    /// </summary>
    /// <param name="id">Source.</param>
    /// <returns>True if the id is null or invalid.</returns>
    public static bool IsNullOrInvalid(this ElementId id)
    {
      if (id == null)
      {
        return true;
      }

      // Ids are compared with the InvalidElementId constant, not with a raw number.
      if (id == ElementId.InvalidElementId)
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Return convert element id to int32.
    /// </summary>
    /// <param name="id">Element id.</param>
    /// <returns>Int32 value if is valid, -1 otherwise.</returns>
    public static int GetValue32(this ElementId id)
    {
      if (id == null)
      {
        throw new ArgumentException("id is null");
      }

      // Reads the 32-bit IntegerValue; the 64-bit reader below uses Value.
      return id.IntegerValue;
    }

    /// <summary>
    /// Return convert element id to int64.
    /// </summary>
    /// <param name="id">Element id.</param>
    /// <returns>Int64 value if is valid, -1 otherwise.</returns>
    public static long GetValue(this ElementId id)
    {
      if (id == null)
      {
        throw new ArgumentException("id is null");
      }

      return id.Value;
    }

    /// <summary>
    /// Return category.
    /// </summary>
    /// <param name="id">Element id.</param>
    /// <returns>Category value if is valid, OST_Invalid otherwise.</returns>
    public static BuiltInCategory GetCategoryValue(this ElementId id)
    {
      // The id's number is cast straight to the enum, so an id that is not a category still yields
      // an undefined enum value and does not throw.
      return (BuiltInCategory) GetValue(id);
    }

    /// <summary>
    /// Return int32 or null
    /// </summary>
    /// <param name="id">Element id.</param>
    /// <returns>Int32 value if is valid, null otherwise.</returns>
    public static int? GetValue32OrNull(this ElementId id)
    {
      if (id == null)
      {
        return null;
      }

      // A non-null id goes through the throwing reader, which no longer fails because null was
      // handled above.
      return GetValue32(id);
    }

    /// <summary>
    /// Return int64 or null.
    /// </summary>
    /// <param name="id">Element id.</param>
    /// <returns>Int64 value if is valid, null otherwise.</returns>
    public static long? GetValueOrNull(this ElementId id)
    {
      if (id == null)
      {
        return null;
      }

      return GetValue(id);
    }

    /// <summary>
    /// Return BuiltInCategory or null.
    /// </summary>
    /// <param name="id">Element id.</param>
    /// <returns>Category value if is valid, null otherwise.</returns>
    public static BuiltInCategory? GetCategoryValueOrNull(this ElementId id)
    {
      if (id == null)
      {
        return null;
      }

      return GetCategoryValue(id);
    }

    /// <summary>
    /// Return int32 if non-null, InvalidElementId(-1) otherwise.
    /// </summary>
    /// <param name="id">Element id.</param>
    /// <returns>Int32 value if is valid, -1 otherwise.</returns>
    public static int GetValue32OrInvalid(this ElementId id)
    {
      // A null id falls back to the value of InvalidElementId, so callers get a number in place of
      // null.
      return GetValue32OrNull(id) ?? GetValue32(ElementId.InvalidElementId);
    }

    /// <summary>
    /// Return return Int64 value if non-null, InvalidElementId(-1) otherwise.
    /// </summary>
    /// <param name="id">Element id.</param>
    /// <returns>Int64 value if is valid, -1 otherwise.</returns>
    public static long GetValueOrInvalid(this ElementId id)
    {
      // Same fallback as the 32-bit version, using the 64-bit value of InvalidElementId.
      return GetValueOrNull(id) ?? GetValue(ElementId.InvalidElementId);
    }

    /// <summary>
    /// Convert element id to string.
    /// </summary>
    /// <param name="id">Element id.</param>
    /// <returns>String value of the id.</returns>
    public static string ValueToStr(this ElementId id)
    {
      if (id == null)
      {
        throw new ArgumentException("id is null");
      }

      // Text is the 64-bit value in invariant-free ToString form, e.g. id 12345 gives "12345".
      return GetValue(id).ToString();
    }

    /// <summary>
    /// Convert element id to string or return null.
    /// </summary>
    /// <param name="id">Element id.</param>
    /// <returns>String value if is non-null, null otherwise.</returns>
    public static string ValueToStrOrNull(this ElementId id)
    {
      // A null id gives null text in place of throwing.
      return (id != null) ? (GetValue(id).ToString()) : (null);
    }

    #endregion

    // Convert ElementIds
    // ///////////////////////////////////////////////////////////////////////

    #region Convert ElementIds

    /// <summary>
    /// Convert element value to int32.
    /// </summary>
    /// <param name="value">Source.</param>
    /// <returns>Int32.</returns>
    public static int ConvertTo32(this long value)
    {
      // Convert.ToInt32 throws OverflowException for values outside the int range, e.g.
      // 3000000000, instead of wrapping them.
      return Convert.ToInt32(value);
    }

    /// <summary>
    /// Convert element ids values to int32.
    /// </summary>
    /// <param name="values">Source values.</param>
    /// <returns>Array of int32.</returns>
    public static Generic.IEnumerable<int> ConvertTo32(this Generic.IEnumerable<long> values)
    {
      if (values == null)
      {
        throw new ArgumentException("values is null");
      }

      // Select is deferred, so an overflowing value throws only when the sequence is enumerated,
      // not in this call.
      return Linq.Enumerable.Select(values, v => ConvertTo32(v));
    }

    /// <summary>
    /// Convert element ids values to List of int32.
    /// </summary>
    /// <param name="values">Source values.</param>
    /// <returns>List of Result.</returns>
    public static Generic.List<int> ConvertTo32List(this Generic.IEnumerable<long> values)
    {
      // Copying into a List enumerates now, so any overflow surfaces at this call.
      return new Generic.List<int>(ConvertTo32(values));
    }

    /// <summary>
    /// Convert element value to int64.
    /// </summary>
    /// <param name="value">Source.</param>
    /// <returns>Int64.</returns>
    public static long ConvertTo64(this int value)
    {
      // Widening int to long is implicit and never loses data.
      return value;
    }

    /// <summary>
    /// Convert element ids values to int64.
    /// </summary>
    /// <param name="values">Source values.</param>
    /// <returns>Array of int64.</returns>
    public static Generic.IEnumerable<long> ConvertTo64(this Generic.IEnumerable<int> values)
    {
      if (values == null)
      {
        throw new ArgumentException("values is null");
      }

      // Deferred like the 32-bit version; the null check itself runs at call time.
      return Linq.Enumerable.Select(values, v => ConvertTo64(v));
    }

    /// <summary>
    /// Convert element ids values to List of int64.
    /// </summary>
    /// <param name="values">Source values.</param>
    /// <returns>List of int64.</returns>
    public static Generic.List<long> ConvertTo64List(this Generic.IEnumerable<int> values)
    {
      return new Generic.List<long>(ConvertTo64(values));
    }

    #endregion
  }
  /* *********************************************************************************** */
}
