/*
 * Attaches ad-hoc values to FunctionalBunch objects without changing that type, and adds small
 * string and sequence helpers. A weak table maps each bunch to a string-keyed dictionary that
 * holds its drawing origin and the ObjectIds of blocks placed for it. Setters create the
 * dictionary on first use, and getters fall back to default values when the bunch or key was never
 * set. Every cache access holds a lock on the table, so the inner dictionaries are not read and
 * written at once. The string helpers cut text around markers and pull the first number out of a
 * string.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.FunctionalBlockBuilder;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;

namespace JaldeMex.EAP.SingleLineDiagram
{
   public static class ExtendedProperties {
      /// <summary>
      /// Keys are held weakly, so an entry goes away once its bunch is collected. The inner
      /// dictionary mixes Point3d and ObjectId values under different keys.
      /// </summary>
      public static ConditionalWeakTable<Object, Dictionary<string,object>> ObjectCache = new ConditionalWeakTable<Object, Dictionary<string,object>>();
      public static void SetOrigin(this FunctionalBunch db, Point3d origin) {
         lock (ObjectCache) {
            string key = "origin";
            // GetOrCreateValue adds an empty dictionary the first time a bunch is seen.
            Dictionary<string, object> dict = ObjectCache.GetOrCreateValue(db);
            if (dict.ContainsKey(key)) {
               dict[key] = origin;
            } else { dict.Add(key, origin); }
         }
      }
      public static Point3d GetOrigin(this FunctionalBunch fb) {
         lock (ObjectCache) {
            string key = "origin";
            Dictionary<string, object> dict;
            if (ObjectCache.TryGetValue(fb, out dict)) {
               if (dict.ContainsKey(key)) {
                  return (Point3d)dict[key];
               }
            }
            // A bunch with no stored origin yields the point (0,0,0).
            return new Point3d();
         }
      }

      public static void SetObjectId(this FunctionalBunch db, NetBlockNameEnumerator blockType, ObjectId objectId, bool bHasBis = false) {
         lock (ObjectCache) {
            // The key is the enum member's name, with "bis" appended for a second block of the
            // same type, so the two are stored side by side.
            string key = (bHasBis) ? $"{blockType.ToString()}bis" : blockType.ToString();
            Dictionary<string, object> dict = ObjectCache.GetOrCreateValue(db);
            if (dict.ContainsKey(key)) {
               dict[key] = objectId;
            } else { dict.Add(key, objectId); }
         }
      }

      public static ObjectId GetObjectId(this FunctionalBunch fb, NetBlockNameEnumerator blockType, bool bHasBis = false) {
         lock (ObjectCache) {
            string key = (bHasBis) ? $"{blockType.ToString()}bis" : blockType.ToString();
            Dictionary<string, object> dict;
            if (ObjectCache.TryGetValue(fb, out dict)) {
               if (dict.ContainsKey(key)) {
                  return (ObjectId)dict[key];
               }
            }
            // A missing entry returns the default ObjectId, whose IsNull is true.
            return new ObjectId();
         }
      }

      public static void SetObjectId(this FunctionalBunch db, NetAttBlockNameEnumerator blockType, ObjectId objectId, bool bHasBis = false) {
         lock (ObjectCache) {
            // Names from both enumerations share one key space in the same per-bunch dictionary.
            string key = (bHasBis) ? $"{blockType.ToString()}bis" : blockType.ToString();
            Dictionary<string, object> dict = ObjectCache.GetOrCreateValue(db);
            if (dict.ContainsKey(key)) {
               dict[key] = objectId;
            } else { dict.Add(key, objectId); }
         }
      }
      public static ObjectId GetObjectId(this FunctionalBunch fb, NetAttBlockNameEnumerator blockType) {
         lock (ObjectCache) {
            // This lookup never appends "bis", so it reads only the plain entry.
            string key = blockType.ToString();
            Dictionary<string, object> dict;
            if (ObjectCache.TryGetValue(fb, out dict)) {
               if (dict.ContainsKey(key)) {
                  return (ObjectId)dict[key];
               }
            }
            return new ObjectId();
         }
      }
      public static ObjectIdCollection GetObjectIdCollection(this FunctionalBunch fb) {
         lock (ObjectCache) {
            ObjectIdCollection objIds = new ObjectIdCollection();
            Dictionary<string, object> dict;
            if (ObjectCache.TryGetValue(fb, out dict)) {
               foreach (KeyValuePair<string, object> kv in dict) {
                  // The exact-type check leaves out the stored origin, so only block ids end up in
                  // the collection.
                  if (kv.Value.GetType() == typeof(ObjectId)) {
                     objIds.Add((ObjectId)kv.Value);
                  }
               }
            }
            return objIds;
         }
      }

      /// <summary>
      /// Uses the first occurrence of a and the last of b. For example, "x(ab)y" with "(" and ")"
      /// gives posA 1, a start of 2 and posB 4, which returns "ab". It returns empty when either
      /// marker is missing or nothing lies between them.
      /// </summary>
      public static string Between(this string value, string a, string b) {
         var posA = value.IndexOf(a);
         var posB = value.LastIndexOf(b);
         if (posA == -1) {
            return "";
         }
         if (posB == -1) {
            return "";
         }
         var adjustedPosA = posA + a.Length;
         if (adjustedPosA >= posB) {
            return "";
         }
         return value.Substring(adjustedPosA, posB - adjustedPosA);
      }

      /// <summary>
      /// Returns the text before the first occurrence of a, or empty when a is absent.
      /// </summary>
      public static string Before(this string value, string a) {
         var posA = value.IndexOf(a);
         if (posA == -1) {
            return "";
         }
         return value.Substring(0, posA);
      }

      /// <summary>
      /// Uses the last occurrence, so "a.b.c" after "." gives "c". It returns empty when the marker
      /// is absent or ends the string.
      /// </summary>
      public static string After(this string value, string a) {
         var posA = value.LastIndexOf(a);
         if (posA == -1) {
            return "";
         }
         var adjustedPosA = posA + a.Length;
         if (adjustedPosA >= value.Length) {
            return "";
         }
         return value.Substring(adjustedPosA);
      }
      public static double ToDouble(this string value) {
         var result = 0.0;
         // Splits on runs of anything other than digits and dots and keeps the first non-empty
         // token that is not a lone dot. "12.5kV" gives 12.5, and text with no digits leaves the
         // result at 0.0.
         var list = Regex.Split(value, @"[^0-9\.]+").Where(c => c != "." && c.Trim() != "");
         if (list.Count() > 0) {
            result = double.Parse(list.ToList()[0], CultureInfo.InvariantCulture);
         }
         return result;
      }
      public static int ToInt(this string value) {
         // Truncates toward zero, so "7.9A" gives 7.
         return (int)value.ToDouble();
      }
      /// <summary>
      /// Returns the zero-based position of the first item that matches, or -1 if none does. Null
      /// arguments throw before any enumeration.
      /// </summary>
      public static int FindIndex<T>(this IEnumerable<T> items, Func<T, bool> predicate) {
         if (items == null) throw new ArgumentNullException(nameof(items));
         if (predicate == null) throw new ArgumentNullException(nameof(predicate));

         var retVal = 0;
         foreach (var item in items) {
            if (predicate(item))
               return retVal;
            retVal++;
         }
         return -1;
      }
   }
}
